// Stand-in for the game's server (not the real server): gardens (api/garden/...),
// from the users' state and data/garden.json (the sections a new garden has unlocked and the decorations it comes with, the decorations' release dates, seasons and rarities).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class Server
	{
		private const int SectionCells = 12;
		private const int SectionCount = 4;

		private List<GardenSection> GardenOf(User user)
		{
			if (user.garden == null) {
				user.garden = GardenData.start_sections.Select(s => new GardenSection { x = s.x, y = s.y }).ToList();
				foreach (GoodsData goods in GardenData.start_decorations) {
					Give(user, GoodsDecoration, goods.goods_id, goods.give_count);
				}
			}
			return user.garden;
		}

		// A user by id: status 404 when unknown.
		private User OtherUser(int id)
		{
			User user;
			if (!Users.TryGetValue(id, out user)) {
				throw new ApiError(404, "user not found");
			}
			return user;
		}

		// garden/get(user_id): that user's garden (the requester's or another's), name, likes, and whether the requester follows and liked it today.
		private object GardenGet(ApiRequest request)
		{
			User self = FindUser(request);
			User user = OtherUser(ApiRequest.Int(request.Request, "user_id"));
			return new {
				thumbnail_url = ThumbnailUrl(user),
				name = user.name,
				remaining_time = 0,
				clear_stage_no = user.clears.Values.Count(c => c.clear_flag > 0),
				is_follow = self.follows.Contains(user.id) ? 1 : 0,
				is_like = LikedToday(self, user) ? 1 : 0,
				number = user.likes.Count,
				login_bonus_id_list = (user == self ? LoginBonusIds(user) : new int[0]).Select(id => new { login_bonus_id = id }).ToArray(),
				garden = GardenOf(user).Select(s => new {
					offset = new { x = s.x, y = s.y },
					deco = s.deco.Select(d => new { id = d.id, x = d.x, y = d.y, is_reversed = d.is_reversed }).ToArray()
				}).ToArray()
			};
		}

		// garden/save(garden: [{offset, deco}]): the unlocked sections' decorations as placed; the decorations held and not placed are what is left.
		// Refused when a section is locked, a cell outside its section, or more of a decoration placed than the user holds.
		private object GardenSave(ApiRequest request)
		{
			User user = FindUser(request);
			List<GardenSection> before = GardenOf(user);
			JsonElement list = ApiRequest.Member(request.Request, "garden");
			if (list.ValueKind != JsonValueKind.Array) {
				throw new ApiError(400, "bad request");
			}
			var after = before.Select(s => new GardenSection { x = s.x, y = s.y }).ToList();
			foreach (JsonElement section in list.EnumerateArray()) {
				JsonElement offset = ApiRequest.Member(section, "offset");
				GardenSection target = after.FirstOrDefault(s => s.x == ApiRequest.Int(offset, "x") && s.y == ApiRequest.Int(offset, "y"));
				if (target == null) {
					throw new ApiError(400, "section locked");
				}
				JsonElement decos = ApiRequest.Member(section, "deco");
				foreach (JsonElement deco in decos.ValueKind == JsonValueKind.Array ? decos.EnumerateArray() : Enumerable.Empty<JsonElement>()) {
					var placed = new PlacedDecoration { id = ApiRequest.Int(deco, "id"), x = ApiRequest.Int(deco, "x"), y = ApiRequest.Int(deco, "y"), is_reversed = ApiRequest.Int(deco, "is_reversed") };
					if (placed.x < 0 || placed.x >= SectionCells || placed.y < 0 || placed.y >= SectionCells) {
						throw new ApiError(400, "bad cell");
					}
					target.deco.Add(placed);
				}
			}
			var placedBefore = before.SelectMany(s => s.deco).GroupBy(d => d.id).ToDictionary(g => g.Key, g => g.Count());
			var placedAfter = after.SelectMany(s => s.deco).GroupBy(d => d.id).ToDictionary(g => g.Key, g => g.Count());
			var left = new Dictionary<int, int>();
			foreach (int id in placedBefore.Keys.Union(placedAfter.Keys)) {
				int count;
				int held = user.GoodsCount(GoodsDecoration, id) + (placedBefore.TryGetValue(id, out count) ? count : 0);
				left[id] = held - (placedAfter.TryGetValue(id, out count) ? count : 0);
				if (left[id] < 0) {
					throw new ApiError(402, "デコが足りません");
				}
			}
			foreach (var pair in left) {
				user.SetGoods(GoodsDecoration, pair.Key, pair.Value);
			}
			user.garden = after;
			return new { };
		}

		// garden/visit: a garden to visit, another user's picked at random.
		private object GardenVisit(ApiRequest request)
		{
			User self = FindUser(request);
			List<User> others = Users.Values.Where(u => u.id != self.id).ToList();
			if (others.Count == 0) {
				throw new ApiError(404, "user not found");
			}
			return new { user_id = others[new Random().Next(others.Count)].id };
		}
	}

	// data/garden.json
	public class GardenFile
	{
		// A new garden: its unlocked sections, and the decorations it comes with (held, not placed).
		public List<GardenOffset> start_sections = new List<GardenOffset>();
		public List<GoodsData> start_decorations = new List<GoodsData>();
		public List<DecorationData> decorations = new List<DecorationData>();
	}

	public class GardenOffset
	{
		public int x;
		public int y;
	}

	public class DecorationData
	{
		public int id;
		public string release_date = "";
		public int season_month;
		public int rare_id;
	}
}
