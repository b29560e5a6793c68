// Stand-in for the game's server (not the real server): the master data it answers from, read from the data folder's files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class Server
	{
		// The goods kinds (goods_type_id) that the game names.
		public const int GoodsHeart = 1;
		public const int GoodsDrop = 2;
		public const int GoodsStone = 3;
		public const int GoodsDecoration = 4;
		public const int GoodsStageBoost = 5;
		public const int GoodsPuzzleBoost = 6;

		// data/quests.json, data/map_rewards.json, data/shop_goods.json, data/ads.json, data/events.json, data/store_products.json
		public QuestFile QuestData { get; private set; }
		public List<MapRewardData> MapRewardData { get; private set; }
		public List<ShopGoodsData> ShopGoodsData { get; private set; }
		public List<AdData> AdData { get; private set; }
		public List<EventData> EventData { get; private set; }
		// data/login_bonuses.json, data/compensations.json
		public List<LoginBonusData> LoginBonusData { get; private set; }
		public List<CompensationData> CompensationData { get; private set; }
		public List<StoreProductData> StoreProductData { get; private set; }
		// data/gachas.json, data/notices.json, data/garden.json, data/friends.json
		public GachaFile GachaData { get; private set; }
		public NoticeFile NoticeData { get; private set; }
		public GardenFile GardenData { get; private set; }
		public FriendsFile FriendsData { get; private set; }

		private static readonly JsonSerializerOptions dataOptions = new JsonSerializerOptions {
			IncludeFields = true,
			ReadCommentHandling = JsonCommentHandling.Skip,
			AllowTrailingCommas = true
		};

		// (Re)reads the data files; a missing file reads as empty.
		public void LoadData()
		{
			QuestData = Read<QuestFile>("quests.json") ?? new QuestFile();
			MapRewardData = (Read<MapRewardFile>("map_rewards.json") ?? new MapRewardFile()).rewards;
			ShopGoodsData = (Read<ShopGoodsFile>("shop_goods.json") ?? new ShopGoodsFile()).shop_goods;
			AdData = (Read<AdFile>("ads.json") ?? new AdFile()).ads;
			EventData = (Read<EventFile>("events.json") ?? new EventFile()).event_list;
			LoginBonusData = (Read<LoginBonusFile>("login_bonuses.json") ?? new LoginBonusFile()).login_bonuses;
			CompensationData = (Read<CompensationFile>("compensations.json") ?? new CompensationFile()).compensations;
			StoreProductData = (Read<StoreProductFile>("store_products.json") ?? new StoreProductFile()).products;
			GachaData = Read<GachaFile>("gachas.json") ?? new GachaFile();
			NoticeData = Read<NoticeFile>("notices.json") ?? new NoticeFile();
			GardenData = Read<GardenFile>("garden.json") ?? new GardenFile();
			FriendsData = Read<FriendsFile>("friends.json") ?? new FriendsFile();
			puzzleCache.Clear();
		}

		private T Read<T>(string name) where T : class
		{
			string file = Path.Combine(dataFolder, name);
			if (!File.Exists(file)) {
				return null;
			}
			return JsonSerializer.Deserialize<T>(File.ReadAllText(file), dataOptions);
		}

		private readonly Dictionary<string, PuzzleStars> puzzleCache = new Dictionary<string, PuzzleStars>();

		// The star scores of a stage file (data/puzzle/...), read once.
		private PuzzleStars Stars(QuestData stage)
		{
			PuzzleStars stars;
			if (string.IsNullOrEmpty(stage.puzzle)) {
				return new PuzzleStars();
			}
			if (!puzzleCache.TryGetValue(stage.puzzle, out stars)) {
				stars = Read<PuzzleStars>(stage.puzzle) ?? new PuzzleStars();
				puzzleCache[stage.puzzle] = stars;
			}
			return stars;
		}

		// Gives goods to a user: hearts, drops and stones to the wallet, the rest to the goods held.
		private void Give(User user, int typeId, int goodsId, int count)
		{
			switch (typeId) {
			case GoodsHeart:
				SyncLife(user);
				user.life += count;
				if (user.life >= user.maxLife) {
					user.lifeClock = null;
				}
				break;
			case GoodsDrop:
				user.drop += count;
				break;
			case GoodsStone:
				user.stone += count;
				break;
			default:
				if (typeId == GoodsDecoration && !user.decorationGetDates.ContainsKey(goodsId)) {
					user.decorationGetDates[goodsId] = Now();
				}
				user.SetGoods(typeId, goodsId, user.GoodsCount(typeId, goodsId) + count);
				break;
			}
		}

		private void Give(User user, IEnumerable<GoodsData> list)
		{
			foreach (GoodsData goods in list) {
				Give(user, goods.goods_type_id, goods.goods_id, goods.give_count);
			}
		}

		// The day's counts start again on a new day.
		private void SyncDay(User user)
		{
			DateTime today = Now().LocalDateTime.Date;
			if (user.countDay != today) {
				user.countDay = today;
				user.adViewsToday.Clear();
				user.shopBuysToday.Clear();
			}
		}

		private static object GoodsAnswer(IEnumerable<GoodsData> list)
		{
			return list.Select(g => new { id = g.id, goods_id = g.goods_id, goods_type_id = g.goods_type_id, give_count = g.give_count }).ToArray();
		}
	}

	// data/quests.json: the quest tree, one entry per quest. Roots are 0 (story map) and 100000 (challenge map);
	// an area's quest_id is its root, a stage's quest_id is its area. Stages carry a puzzle file.
	public class QuestFile
	{
		// Given at each continue (the bonus boosts that the continue brings): goods_id 1..3.
		public List<GoodsData> continue_reward = new List<GoodsData>();
		public List<QuestData> quests = new List<QuestData>();
	}

	public class QuestData
	{
		public int id;
		public int quest_id;
		public int tutorial_id;
		public string title = "";
		public string description = "";
		public int play_cost;
		public int continue_cost;
		// The stage file, relative to the data folder (e.g. "puzzle/stage_0002.json"); null for an area.
		public string puzzle;
		// Given at the first clear.
		public List<GoodsData> reward = new List<GoodsData>();
	}

	public class GoodsData
	{
		public int id;
		public int goods_type_id;
		public int goods_id;
		public int give_count;
	}

	// data/map_rewards.json: the presents of each area's map, for stars collected in it.
	public class MapRewardFile
	{
		public List<MapRewardData> rewards = new List<MapRewardData>();
	}

	public class MapRewardData
	{
		public int id;
		public int quest_id;
		public int requisite_total_of_clear_grade;
		public int goods_type_id;
		public int goods_id;
		public int give_count;
	}

	// data/shop_goods.json: the goods for sale.
	public class ShopGoodsFile
	{
		public List<ShopGoodsData> shop_goods = new List<ShopGoodsData>();
	}

	public class ShopGoodsData
	{
		public int id;
		public string start_at = "";
		public string end_at = "";
		public string platform = "all";
		public int display_type;
		public int priority;
		public string title = "";
		public string description = "";
		public int goods_id;
		public int goods_type_id;
		public int give_count;
		public int price;
		// 3: stones, 2: drops
		public int price_type = 3;
		public int day_limit_count;
		public int unlock_quest_id;
		public List<GoodsData> shop_goods_summary = new List<GoodsData>();
		public List<int> category_ids = new List<int>();
	}

	// data/ads.json: the reward ads, their daily limits and rewards.
	public class AdFile
	{
		public List<AdData> ads = new List<AdData>();
	}

	public class AdData
	{
		public int id;
		public string name = "";
		public int percent;
		public int priority;
		public int limit_count;
		public List<GoodsData> reward = new List<GoodsData>();
	}

	// data/events.json: the events ("yyyy-MM-dd HH:mm:ss" times, local).
	public class EventFile
	{
		public List<EventData> event_list = new List<EventData>();
	}

	public class EventData
	{
		public int id;
		public int quest_id;
		public string publish_start_at = "";
		public string publish_end_at = "";
		public string start_at = "";
		public string end_at = "";
		// The event ranking's rewards: ranks from..to get the goods.
		public List<EventRewardData> reward_list = new List<EventRewardData>();
	}

	public class EventRewardData
	{
		public int from;
		public int to;
		public List<GoodsData> goods_list = new List<GoodsData>();
	}

	// data/store_products.json: the stone store's products (the store's product ids) and the stones each gives.
	public class StoreProductFile
	{
		public List<StoreProductData> products = new List<StoreProductData>();
	}

	public class StoreProductData
	{
		public string product_id = "";
		public int quantity_pay;
		public int quantity_free;
		public int goods_type_id = 3;
		public int goods_id = 1;
	}

	// The star scores of a stage file.
	public class PuzzleStars
	{
		public int firstStarScore;
		public int secondStarScore;
		public int thirdStarScore;
	}
}
