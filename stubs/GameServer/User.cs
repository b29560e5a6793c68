// Stand-in for the game's server (not the real server): one user's state, kept in memory.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public class User
	{
		public int id;
		public string deviceId;
		public int deviceType;
		public string osVersion;
		public string name = "";
		public string profile = "";
		public string pushToken = "";
		public int snsType;
		public int stone;
		public int drop;
		public int life = 5;
		public int maxLife = 5;
		// When the heart now recovering started to recover; null while the hearts are full.
		public DateTimeOffset? lifeClock;
		public string contactId;
		public string language;
		public int currentAreaId = 1;
		public int currentStageId = 1;

		// Each played stage's record, by stage id.
		public Dictionary<int, QuestClear> clears = new Dictionary<int, QuestClear>();
		// The stage being played (user/quest/play until result or giveup), 0 when none, and its continues.
		public int playingQuestId;
		public int continueCount;

		// Goods held: goods_type_id -> goods_id -> count (4 deco, 5 stage boost, 6 puzzle boost, ...).
		public Dictionary<int, Dictionary<int, int>> goods = new Dictionary<int, Dictionary<int, int>>();
		// The map presents received, by reward id.
		public HashSet<int> receivedMapRewards = new HashSet<int>();
		// The present box: goods waiting (ad rewards not taken directly, hearts sent by other users).
		public List<Message> presents = new List<Message>();
		// The message box (gifts, heart requests, follow notices) and the like box, newest last.
		public List<Message> messages = new List<Message>();
		public List<Message> likes = new List<Message>();
		// The users this user follows; when a heart or a heart request was last sent to each user.
		public HashSet<int> follows = new HashSet<int>();
		public Dictionary<int, DateTimeOffset> heartSentAt = new Dictionary<int, DateTimeOffset>();
		public Dictionary<int, DateTimeOffset> requestSentAt = new Dictionary<int, DateTimeOffset>();

		// Login bonuses by id; apology gifts received; the take-over code and its email ("" when none); the store review;
		// when the garden photo was published (null: never).
		public Dictionary<int, LoginBonusState> loginBonuses = new Dictionary<int, LoginBonusState>();
		public HashSet<int> receivedCompensations = new HashSet<int>();
		public string takeoverPassword = "";
		public string takeoverEmail = "";
		public bool reviewed;
		public DateTimeOffset? thumbnailSavedAt;

		// Daily counts: the day they count for, ad views by ad id, shop buys by shop goods id.
		public DateTime countDay;
		public Dictionary<int, int> adViewsToday = new Dictionary<int, int>();
		public Dictionary<int, int> shopBuysToday = new Dictionary<int, int>();
		// Free gacha draws, by "day/gacha id"; SNS share incentives had.
		public Dictionary<string, int> gachaFreeDraws = new Dictionary<string, int>();
		public int snsIncentives;

		// The garden: its unlocked sections with the decorations placed in them (null until first asked: the start sections).
		public List<GardenSection> garden;
		// When each decoration was first got, by goods id.
		public Dictionary<int, DateTimeOffset> decorationGetDates = new Dictionary<int, DateTimeOffset>();
		// When this user last liked each user.
		public Dictionary<int, DateTimeOffset> likedAt = new Dictionary<int, DateTimeOffset>();
		// The friends (characters) held, by character id (null until first asked: the start characters), and when a walking character's present was last taken.
		public HashSet<int> characters;
		public DateTimeOffset? presentTaken;

		public int GoodsCount(int typeId, int goodsId)
		{
			Dictionary<int, int> kind;
			int count;
			return goods.TryGetValue(typeId, out kind) && kind.TryGetValue(goodsId, out count) ? count : 0;
		}

		public void SetGoods(int typeId, int goodsId, int count)
		{
			Dictionary<int, int> kind;
			if (!goods.TryGetValue(typeId, out kind)) {
				kind = new Dictionary<int, int>();
				goods[typeId] = kind;
			}
			kind[goodsId] = count;
		}
	}

	// One stage's record for a user.
	public class QuestClear
	{
		public int clear_flag;
		public int star_count;
		public int hi_score;
	}

	// Some goods: a kind, an id in that kind, a count.
	public class Goods
	{
		public int goods_type_id;
		public int goods_id;
		public int give_count;
	}

	// One mail of a box: from a user (0: the game), of a type (0 gift, 1 heart request, 3 follow), with goods for a gift.
	public class Message : Goods
	{
		private static int lastId;

		public string id = System.Threading.Interlocked.Increment(ref lastId).ToString();
		public int type;
		public int fromUserId;
		public bool read;
	}

	// One section of a garden (12 x 12 cells at offset x, y) and the decorations placed in it, at cells x, y within it.
	public class GardenSection
	{
		public int x;
		public int y;
		public List<PlacedDecoration> deco = new List<PlacedDecoration>();
	}

	public class PlacedDecoration
	{
		public int id;
		public int x;
		public int y;
		public int is_reversed;
	}
}
