// Stand-in for the game's server (not the real server): the notices (api/notice/list) from data/notices.json.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Server
	{
		// notice/list(platform, display_type, offset, limit): the notices of that display type for the platform and the user, open now, by priority.
		// Display types: 0 news (an apology names its compensation_id), 1 campaign, 2 banner, 3 pickup (title: the gacha id, description: its image).
		private object NoticeList(ApiRequest request)
		{
			User user = FindUser(request);
			int displayType = ApiRequest.Int(request.Request, "display_type");
			string platform = ApiRequest.Text(request.Request, "platform", "all");
			int offset = Math.Max(0, ApiRequest.Int(request.Request, "offset"));
			int limit = ApiRequest.Int(request.Request, "limit");
			DateTime now = Now().LocalDateTime;
			DateTime start, end;
			List<NoticeData> open = NoticeData.notices
				.Where(n => n.display_type == displayType && (n.platform == "all" || n.platform == platform)
					&& (n.designated_user_id == 0 || n.designated_user_id == user.id)
					&& (!TryTime(n.start_at, out start) || start <= now) && (!TryTime(n.end_at, out end) || now <= end))
				.OrderBy(n => n.priority).ThenBy(n => n.id)
				.ToList();
			return new {
				total = open.Count,
				results = open.Skip(offset).Take(limit > 0 ? limit : open.Count).Select(n => new {
					n.id, n.start_at, n.end_at, n.platform, n.display_type, n.notice_type, n.priority, n.title, n.description,
					n.designated_user_id, n.compensation_id, read_flag = false
				}).ToArray()
			};
		}
	}

	// data/notices.json: the notices, in the form the game reads them (a gacha's notice: notice_type 1, its title the
	// gacha's display type, its description the catalog's NoticeData as JSON).
	public class NoticeFile
	{
		public List<NoticeData> notices = new List<NoticeData>();
	}

	public class NoticeData
	{
		public int id;
		public string start_at;
		public string end_at;
		public string platform = "all";
		public int display_type;
		public int notice_type;
		public int priority;
		public string title = "";
		public string description = "";
		public int designated_user_id;
		public int compensation_id;
	}
}
