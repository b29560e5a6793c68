// Stand-in for the game's server (not the real server): the quest tree (maps, areas, stages) and the api/quest/... actions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class Server
	{
		public const int StoryMapId = 0;
		public const int ChallengeMapId = 100000;

		private bool IsRoot(int id)
		{
			return id == StoryMapId || id == ChallengeMapId;
		}

		private QuestData FindQuest(int id)
		{
			return QuestData.quests.FirstOrDefault(q => q.id == id);
		}

		// A stage (a quest with a stage file) or status 404.
		private QuestData FindStage(int id)
		{
			QuestData stage = FindQuest(id);
			if (stage == null || string.IsNullOrEmpty(stage.puzzle)) {
				throw new ApiError(404, "quest not found");
			}
			return stage;
		}

		private List<QuestData> Children(int id)
		{
			return QuestData.quests.Where(q => q.quest_id == id).OrderBy(q => q.id).ToList();
		}

		// The map (0 or 100000) that a quest is under.
		private int RootOf(QuestData quest)
		{
			int parent = quest.quest_id;
			for (int depth = 0; depth < 10 && !IsRoot(parent); depth++) {
				QuestData up = FindQuest(parent);
				if (up == null) {
					break;
				}
				parent = up.quest_id;
			}
			return parent;
		}

		// The stages of a map in playing order: area by area, stage by stage.
		private List<QuestData> StagesOf(int root)
		{
			return Children(root).SelectMany(area => Children(area.id)).Where(q => !string.IsNullOrEmpty(q.puzzle)).ToList();
		}

		// A stage is open when it is its map's first, or the stage before it is cleared.
		private bool IsOpen(User user, QuestData stage)
		{
			List<QuestData> stages = StagesOf(RootOf(stage));
			int index = stages.FindIndex(q => q.id == stage.id);
			return index <= 0 || IsCleared(user, stages[index - 1].id);
		}

		private bool IsCleared(User user, int stageId)
		{
			QuestClear clear;
			return user.clears.TryGetValue(stageId, out clear) && clear.clear_flag == 1;
		}

		// The user's record of a stage, or for an area the sum of its stages'; null when never played.
		private object QuestStatus(User user, QuestData quest)
		{
			QuestClear clear;
			if (!string.IsNullOrEmpty(quest.puzzle)) {
				if (!user.clears.TryGetValue(quest.id, out clear)) {
					return null;
				}
				return new { star_count = clear.star_count, hi_score = clear.hi_score, clear_flag = clear.clear_flag };
			}
			List<QuestData> stages = Children(quest.id);
			List<QuestClear> played = stages.Where(s => user.clears.ContainsKey(s.id)).Select(s => user.clears[s.id]).ToList();
			if (played.Count == 0) {
				return null;
			}
			return new {
				star_count = played.Sum(c => c.star_count),
				hi_score = 0,
				clear_flag = stages.Count > 0 && stages.All(s => IsCleared(user, s.id)) ? 1 : 0
			};
		}

		// One quest as quest/list and quest/detail answer it.
		private Dictionary<string, object> QuestFields(User user, QuestData quest, bool withReward)
		{
			return new Dictionary<string, object> {
				{ "id", quest.id },
				{ "quest_id", quest.quest_id },
				{ "tutorial_id", quest.tutorial_id },
				{ "title", quest.title },
				{ "description", quest.description },
				{ "play_cost", quest.play_cost },
				{ "continue_cost", quest.continue_cost },
				{ "status", QuestStatus(user, quest) },
				{ "reward", withReward ? GoodsAnswer(quest.reward) : new object[0] },
				{ "condition", new object[0] },
				{ "scenario", new object[0] },
				{ "puzzle", string.IsNullOrEmpty(quest.puzzle) ? null : new { json = new { url = Url + quest.puzzle } } }
			};
		}

		private bool WithReward(ApiRequest request)
		{
			return ApiRequest.Member(request.Options, "with_mst_quest_reward").ValueKind != JsonValueKind.False;
		}

		// quest/list(quest_id, limit, offset): the quest's children in id order.
		private object QuestList(ApiRequest request)
		{
			User user = FindUser(request);
			int id = ApiRequest.Int(request.Request, "quest_id");
			int limit = ApiRequest.Int(request.Request, "limit");
			int offset = Math.Max(0, ApiRequest.Int(request.Request, "offset"));
			if (!IsRoot(id) && FindQuest(id) == null) {
				throw new ApiError(404, "quest not found");
			}
			List<QuestData> children = Children(id);
			IEnumerable<QuestData> page = children.Skip(offset);
			if (limit > 0) {
				page = page.Take(limit);
			}
			bool withReward = WithReward(request);
			return new {
				total = children.Count,
				results = page.Select(q => QuestFields(user, q, withReward)).ToArray()
			};
		}

		// quest/detail(quest_id): the quest and the number of its parent's children.
		private object QuestDetail(ApiRequest request)
		{
			User user = FindUser(request);
			QuestData quest = FindQuest(ApiRequest.Int(request.Request, "quest_id"));
			if (quest == null) {
				throw new ApiError(404, "quest not found");
			}
			Dictionary<string, object> answer = QuestFields(user, quest, WithReward(request));
			answer["parent_total"] = Children(quest.quest_id).Count;
			return answer;
		}

		// The last cleared stage of a map, as user/get and user/auth answer it; {} for no clear.
		private object HeadOfStage(User user, int root)
		{
			QuestData head = StagesOf(root).LastOrDefault(s => IsCleared(user, s.id));
			if (head == null) {
				return new { };
			}
			return new {
				id = head.id,
				quest_id = head.quest_id,
				tutorial_id = head.tutorial_id,
				title = head.title,
				description = head.description,
				play_cost = head.play_cost,
				continue_flag = head.continue_cost > 0 ? 1 : 0,
				continue_cost = head.continue_cost
			};
		}
	}
}
