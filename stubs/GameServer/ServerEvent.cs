// Stand-in for the game's server (not the real server): the events (api/event/detail), from data/events.json.
using System;
using System.Globalization;
using System.Linq;

namespace GameServer
{
	public partial class Server
	{
		private static bool TryTime(string text, out DateTime time)
		{
			return DateTime.TryParseExact(text ?? "", "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out time);
		}

		// event/detail: the events published now (publish_start_at <= now <= publish_end_at; an empty time is open).
		private object EventDetail(ApiRequest request)
		{
			FindUser(request);
			DateTime now = Now().LocalDateTime;
			return new {
				event_list = EventData.Where(e => {
					DateTime start, end;
					return (!TryTime(e.publish_start_at, out start) || start <= now) && (!TryTime(e.publish_end_at, out end) || now <= end);
				}).Select(e => new {
					id = e.id,
					quest_id = e.quest_id,
					publish_start_at = e.publish_start_at,
					publish_end_at = e.publish_end_at,
					start_at = e.start_at,
					end_at = e.end_at
				}).ToArray()
			};
		}
	}
}
