// Stand-in for the game's server (not the real server): the friends collection and the walking characters (api/sanriofriends/...) from data/friends.json
// (series, their characters' rarity and present, the start characters, the day's present times).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GameServer
{
	public partial class Server
	{
		private IEnumerable<CharacterData> Characters { get { return FriendsData.series.SelectMany(s => s.characters); } }

		private HashSet<int> CharactersOf(User user)
		{
			if (user.characters == null) {
				user.characters = new HashSet<int>(Characters.Where(c => c.start).Select(c => c.character_id));
			}
			return user.characters;
		}

		private SeriesData SeriesOf(int characterId)
		{
			return FriendsData.series.FirstOrDefault(s => s.characters.Any(c => c.character_id == characterId));
		}

		// sanriofriends/series: every series, and whether the user holds a character of it.
		private object FriendsSeries(ApiRequest request)
		{
			HashSet<int> held = CharactersOf(FindUser(request));
			return new {
				total = FriendsData.series.Count,
				series_list = FriendsData.series.Select(s => new { series_id = s.series_id, is_have = s.characters.Any(c => held.Contains(c.character_id)) ? 1 : 0 }).ToArray()
			};
		}

		// sanriofriends/list(series_id): that series' characters (skins), held or not.
		private object FriendsList(ApiRequest request)
		{
			HashSet<int> held = CharactersOf(FindUser(request));
			int seriesId = ApiRequest.Int(request.Request, "series_id");
			SeriesData series = FriendsData.series.FirstOrDefault(s => s.series_id == seriesId);
			if (series == null) {
				throw new ApiError(404, "series not found");
			}
			return new {
				total = series.characters.Count,
				series_id = series.series_id,
				character_list = series.characters.Select(c => new { character_id = c.character_id, is_have = held.Contains(c.character_id) ? 1 : 0, rare_id = c.rare_id }).ToArray()
			};
		}

		// sanriofriends/detail(character_id): a held character's series, rarity and present.
		private object FriendsDetail(ApiRequest request)
		{
			User user = FindUser(request);
			int id = ApiRequest.Int(request.Request, "character_id");
			CharacterData character = Characters.FirstOrDefault(c => c.character_id == id);
			if (character == null || !CharactersOf(user).Contains(id)) {
				throw new ApiError(404, "character not found");
			}
			return new {
				character_id = id,
				series_id = SeriesOf(id).series_id,
				rare_id = character.rare_id,
				present_item = character.present_item.Select(g => new { goods_id = g.goods_id, goods_type_id = g.goods_type_id, give_count = g.give_count }).ToArray()
			};
		}

		// The start of the day's present time that has begun last (null before the first).
		private DateTime? PresentTime()
		{
			DateTime now = Now().LocalDateTime;
			return FriendsData.give_times.Select(t => now.Date + TimeSpan.Parse(t, CultureInfo.InvariantCulture)).Where(t => t <= now).Select(t => (DateTime?)t).Max();
		}

		// sanriofriends/walklist(user_id): the day's present times, and the characters walking in that user's garden: the rarest held of each series,
		// carrying a present (goods_flag) when it has one and the present of the present time begun last is not taken yet.
		private object FriendsWalkList(ApiRequest request)
		{
			FindUser(request);
			User user = OtherUser(ApiRequest.Int(request.Request, "user_id"));
			HashSet<int> held = CharactersOf(user);
			DateTime? time = PresentTime();
			bool giving = time != null && (user.presentTaken == null || user.presentTaken.Value.LocalDateTime < time.Value);
			DateTime today = Now().LocalDateTime.Date;
			return new {
				give_times = FriendsData.give_times.Select(t => {
					DateTime start = today + TimeSpan.Parse(t, CultureInfo.InvariantCulture);
					return new { start = start.ToString("yyyy-MM-dd HH:mm:ss"), end = start.AddMinutes(30).ToString("yyyy-MM-dd HH:mm:ss") };
				}).ToArray(),
				characters = FriendsData.series.Select(s => s.characters.Where(c => held.Contains(c.character_id)).OrderByDescending(c => c.rare_id).FirstOrDefault())
					.Where(c => c != null)
					.Select(c => new { id = c.character_id, series_id = SeriesOf(c.character_id).series_id, goods_flag = giving && c.present_item.Count > 0 ? 1 : 0 }).ToArray()
			};
		}

		// sanriofriends/present(character_id): a held character's present, once per present time, into the present box; the user and what was given.
		private object FriendsPresent(ApiRequest request)
		{
			User user = FindUser(request);
			int id = ApiRequest.Int(request.Request, "character_id");
			CharacterData character = Characters.FirstOrDefault(c => c.character_id == id);
			DateTime? time = PresentTime();
			if (character == null || !CharactersOf(user).Contains(id) || character.present_item.Count == 0) {
				throw new ApiError(404, "character not found");
			}
			if (time == null || (user.presentTaken != null && user.presentTaken.Value.LocalDateTime >= time.Value)) {
				throw new ApiError(403, "プレゼントはもう受け取りました");
			}
			user.presentTaken = Now();
			foreach (GoodsData goods in character.present_item) {
				user.presents.Add(new Message { goods_type_id = goods.goods_type_id, goods_id = goods.goods_id, give_count = goods.give_count });
			}
			Dictionary<string, object> answer = UserFields(user);
			answer["user_id"] = user.id.ToString();
			GoodsData first = character.present_item[0];
			answer["recent_result"] = new { goods_id = first.goods_id, goods_type_id = first.goods_type_id, give_count = first.give_count };
			return answer;
		}
	}

	// data/friends.json
	public class FriendsFile
	{
		// The day's present times ("HH:mm:ss", local), each 30 minutes long.
		public List<string> give_times = new List<string>();
		public List<SeriesData> series = new List<SeriesData>();
	}

	public class SeriesData
	{
		public int series_id;
		public List<CharacterData> characters = new List<CharacterData>();
	}

	public class CharacterData
	{
		public int character_id;
		public int rare_id;
		// A new user holds it.
		public bool start;
		public List<GoodsData> present_item = new List<GoodsData>();
	}
}
