// Stand-in for the game's server (not the real server): the goods a user holds (api/user/goods/...).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Server
	{
		// The game's goods kinds by name: "deco" decorations, "boost" stage boosts (1..3), "puzzle" puzzle boosts (1..4: wand, powder, circle, broom).
		private static int GoodsKind(string name)
		{
			switch (name) {
			case "deco": return GoodsDecoration;
			case "boost": return GoodsStageBoost;
			case "puzzle": return GoodsPuzzleBoost;
			default: throw new ApiError(400, "unknown goods_type " + name);
			}
		}

		// user/goods/list(goods_type): the goods of that kind the user holds or held (have_number may be 0; placed decorations are not held), by goods id.
		private object UserGoodsList(ApiRequest request)
		{
			User user = FindUser(request);
			int kind = GoodsKind(ApiRequest.Text(request.Request, "goods_type", ""));
			Dictionary<int, int> held;
			if (!user.goods.TryGetValue(kind, out held)) {
				held = new Dictionary<int, int>();
			}
			return held.OrderBy(p => p.Key).Select(p => {
				ShopGoodsData sale = ShopGoodsData.FirstOrDefault(g => g.goods_type_id == kind && g.goods_id == p.Key);
				// a decoration's release date, season and rarity from data/garden.json, and when the user got it
				DecorationData deco = kind == GoodsDecoration ? GardenData.decorations.FirstOrDefault(d => d.id == p.Key) : null;
				DateTimeOffset got;
				return new {
					category_ids = sale != null && sale.category_ids != null ? sale.category_ids.ToArray() : new int[0],
					goods_id = p.Key,
					have_number = p.Value,
					get_date = kind == GoodsDecoration && user.decorationGetDates.TryGetValue(p.Key, out got) ? got.LocalDateTime.ToString("yyyy-MM-dd HH:mm:ss") : "",
					release_date = deco != null ? deco.release_date : "",
					season_month = deco != null ? deco.season_month : 0,
					rare_id = deco != null ? deco.rare_id : 0
				};
			}).ToArray();
		}

		// user/goods/use(goods_type, goods_id): one used; refused when none is left.
		private object UserGoodsUse(ApiRequest request)
		{
			User user = FindUser(request);
			int kind = GoodsKind(ApiRequest.Text(request.Request, "goods_type", ""));
			int id = ApiRequest.Int(request.Request, "goods_id");
			int have = user.GoodsCount(kind, id);
			if (have < 1) {
				throw new ApiError(402, "アイテムがありません");
			}
			user.SetGoods(kind, id, have - 1);
			return new { have_number = have - 1 };
		}
	}
}
