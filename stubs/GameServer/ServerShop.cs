// Stand-in for the game's server (not the real server): the shop (api/shop/goods/...), goods for sale from data/shop_goods.json, paid in stones or drops.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class Server
	{
		private int nextPurchaseId = 1;

		private int ShopBuysToday(User user, int id)
		{
			int count;
			return user.shopBuysToday.TryGetValue(id, out count) ? count : 0;
		}

		private bool OnSale(ShopGoodsData goods, string platform, DateTime now)
		{
			DateTime start, end;
			if (!string.IsNullOrEmpty(platform) && platform != "all" && goods.platform != "all" && goods.platform != platform) {
				return false;
			}
			return (!TryTime(goods.start_at, out start) || start <= now) && (!TryTime(goods.end_at, out end) || now <= end);
		}

		// shop/goods/list(platform, display_type, offset, limit): the goods on sale of that display type (0: all), by priority.
		private object ShopGoodsList(ApiRequest request)
		{
			User user = FindUser(request);
			SyncDay(user);
			int displayType = ApiRequest.Int(request.Request, "display_type");
			string platform = ApiRequest.Text(request.Request, "platform", "all");
			int offset = Math.Max(0, ApiRequest.Int(request.Request, "offset"));
			int limit = ApiRequest.Int(request.Request, "limit");
			DateTime now = Now().LocalDateTime;
			IEnumerable<ShopGoodsData> list = ShopGoodsData
				.Where(g => (displayType == 0 || g.display_type == displayType) && OnSale(g, platform, now))
				.OrderBy(g => g.priority).ThenBy(g => g.id)
				.Skip(offset);
			if (limit > 0) {
				list = list.Take(limit);
			}
			return new {
				shop_goods = list.Select(g => new {
					id = g.id,
					start_at = g.start_at,
					end_at = g.end_at,
					platform = g.platform,
					designated_user_id = 0,
					display_type = g.display_type,
					priority = g.priority,
					shop_goods_summary_number = g.shop_goods_summary.Count,
					title = g.title,
					description = g.description,
					goods_id = g.goods_id,
					goods_type_id = g.goods_type_id,
					give_count = g.give_count,
					price = g.price,
					price_type = g.price_type,
					day_limit_count = g.day_limit_count,
					unlock_quest_id = g.unlock_quest_id,
					shop_goods_summary = g.shop_goods_summary.Select((s, i) => new { id = s.id, number = i + 1, goods_id = s.goods_id, goods_type_id = s.goods_type_id, give_count = s.give_count }).ToArray(),
					can_bay = g.day_limit_count == 0 || ShopBuysToday(user, g.id) < g.day_limit_count,
					category_ids = g.category_ids.ToArray()
				}).ToArray()
			};
		}

		// shop/goods/buy([{shop_goods_id, count}]): the whole price taken from stones (price_type 3) or drops (2), refused when short; the goods given.
		private object ShopGoodsBuy(ApiRequest request)
		{
			User user = FindUser(request);
			SyncDay(user);
			if (request.Request.ValueKind != JsonValueKind.Array) {
				throw new ApiError(400, "bad request");
			}
			DateTime now = Now().LocalDateTime;
			var lines = new List<KeyValuePair<ShopGoodsData, int>>();
			int stones = 0, drops = 0;
			foreach (JsonElement line in request.Request.EnumerateArray()) {
				int id = ApiRequest.Int(line, "shop_goods_id");
				int count = ApiRequest.Int(line, "count");
				ShopGoodsData goods = ShopGoodsData.FirstOrDefault(g => g.id == id);
				if (goods == null || !OnSale(goods, "all", now)) {
					throw new ApiError(404, "goods not found");
				}
				if (count < 1) {
					throw new ApiError(400, "bad count");
				}
				if (goods.day_limit_count > 0 && ShopBuysToday(user, id) + count > goods.day_limit_count) {
					throw new ApiError(403, "本日の購入上限です");
				}
				if (goods.price_type == GoodsDrop) {
					drops += goods.price * count;
				} else {
					stones += goods.price * count;
				}
				lines.Add(new KeyValuePair<ShopGoodsData, int>(goods, count));
			}
			if (lines.Count == 0) {
				throw new ApiError(400, "bad request");
			}
			if (user.stone < stones) {
				throw new ApiError(402, "まほう石が足りません");
			}
			if (user.drop < drops) {
				throw new ApiError(402, "ドロップが足りません");
			}
			user.stone -= stones;
			user.drop -= drops;
			int time = (int)Now().ToUnixTimeSeconds();
			var bought = new List<object>();
			foreach (var line in lines) {
				ShopGoodsData goods = line.Key;
				int count = line.Value;
				user.shopBuysToday[goods.id] = ShopBuysToday(user, goods.id) + count;
				if (goods.shop_goods_summary.Count > 0) {
					foreach (GoodsData part in goods.shop_goods_summary) {
						Give(user, part.goods_type_id, part.goods_id, part.give_count * count);
					}
				} else {
					Give(user, goods.goods_type_id, goods.goods_id, goods.give_count * count);
				}
				bought.Add(new {
					unique_id = nextPurchaseId++,
					user_id = user.id,
					create_time = time,
					id = goods.id,
					number = count,
					goods_id = goods.goods_id,
					goods_type_id = goods.goods_type_id,
					give_count = goods.give_count * count
				});
			}
			return new { user = new { stone = user.stone, drop = user.drop }, shop_goods = bought.ToArray() };
		}
	}
}
