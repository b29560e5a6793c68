// Stand-in for the game's server (not the real server): playing a stage (api/user/quest/play/...) and the hearts' recovery clock.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class Server
	{
		// Hearts come back one per LifeRecoveryTime seconds while below the maximum.
		private void SyncLife(User user)
		{
			if (user.life >= user.maxLife) {
				user.lifeClock = null;
				return;
			}
			DateTimeOffset now = Now();
			if (user.lifeClock == null) {
				user.lifeClock = now;
				return;
			}
			long step = Math.Max(1, LifeRecoveryTime);
			long elapsed = (long)(now - user.lifeClock.Value).TotalSeconds;
			if (elapsed < step) {
				return;
			}
			long recovered = elapsed / step;
			user.life = (int)Math.Min(user.maxLife, user.life + recovered);
			user.lifeClock = user.life >= user.maxLife ? (DateTimeOffset?)null : user.lifeClock.Value.AddSeconds(recovered * step);
		}

		// Seconds until the next heart, 0 when full.
		private int LifeRestTime(User user)
		{
			SyncLife(user);
			if (user.lifeClock == null) {
				return 0;
			}
			int rest = LifeRecoveryTime - (int)(Now() - user.lifeClock.Value).TotalSeconds;
			return Math.Max(1, rest);
		}

		private object LifeAnswer(User user)
		{
			int rest = LifeRestTime(user);
			return new { max_life = user.maxLife, life = user.life, recovery_rest_time = rest, recovery_time = LifeRecoveryTime };
		}

		// The user's stones, drops and hearts, as the answers that change them carry them.
		private object WalletAnswer(User user)
		{
			return new { stone = user.stone, drop = user.drop, life = LifeAnswer(user) };
		}

		private object ContinueCostAnswer(QuestData stage)
		{
			return new[] { new { goods_id = 1, goods_type_id = GoodsStone, cost_count = stage.continue_cost } };
		}

		private object ContinueRewardAnswer()
		{
			return QuestData.continue_reward.Select(g => new { goods_id = g.goods_id, goods_type_id = g.goods_type_id, give_count = g.give_count }).ToArray();
		}

		// The stage that the user is playing, or status 409.
		private QuestData PlayingStage(User user, ApiRequest request)
		{
			int id = ApiRequest.Int(request.Request, "quest_id");
			QuestData stage = FindStage(id);
			if (user.playingQuestId != id) {
				throw new ApiError(409, "このステージはプレイ中ではありません");
			}
			return stage;
		}

		// user/quest/play(quest_id, items): an open stage, play_cost hearts spent, the chosen stage boosts used.
		private object UserQuestPlay(ApiRequest request)
		{
			User user = FindUser(request);
			QuestData stage = FindStage(ApiRequest.Int(request.Request, "quest_id"));
			if (!IsOpen(user, stage)) {
				throw new ApiError(403, "このステージはまだ遊べません");
			}
			SyncLife(user);
			if (user.life < stage.play_cost) {
				throw new ApiError(402, "ハートが足りません");
			}
			bool wasFull = user.life >= user.maxLife;
			user.life -= stage.play_cost;
			if (wasFull && user.life < user.maxLife) {
				user.lifeClock = Now();
			}
			var used = new List<int>();
			JsonElement items = ApiRequest.Member(request.Request, "items");
			if (items.ValueKind == JsonValueKind.Array) {
				foreach (JsonElement item in items.EnumerateArray()) {
					int id;
					if (item.ValueKind != JsonValueKind.Number || !item.TryGetInt32(out id) || used.Contains(id)) {
						continue;
					}
					int have = user.GoodsCount(GoodsStageBoost, id);
					if (have > 0) {
						user.SetGoods(GoodsStageBoost, id, have - 1);
						used.Add(id);
					}
				}
			}
			user.playingQuestId = stage.id;
			user.continueCount = 0;
			return new {
				items = used.ToArray(),
				continue_cost = ContinueCostAnswer(stage),
				rewards = ContinueRewardAnswer()
			};
		}

		// user/quest/play/continue(quest_id, continue_count): the stage's continue_cost in stones spent; rewards are the bonus boosts the continue brings in play.
		private object UserQuestPlayContinue(ApiRequest request)
		{
			User user = FindUser(request);
			QuestData stage = PlayingStage(user, request);
			if (user.stone < stage.continue_cost) {
				throw new ApiError(402, "まほう石が足りません");
			}
			user.stone -= stage.continue_cost;
			user.continueCount++;
			return new {
				stone = user.stone,
				continue_cost = ContinueCostAnswer(stage),
				rewards = ContinueRewardAnswer()
			};
		}

		// Stars for a score by the stage file's star scores; a clear has one at least.
		private int ClearGrade(QuestData stage, int score)
		{
			PuzzleStars stars = Stars(stage);
			if (stars.thirdStarScore > 0 && score >= stars.thirdStarScore) {
				return 3;
			}
			if (stars.secondStarScore > 0 && score >= stars.secondStarScore) {
				return 2;
			}
			return 1;
		}

		// user/quest/play/result(quest_id, play_result, score): the play recorded; a first clear opens the next stage and gives the stage's rewards.
		private object UserQuestPlayResult(ApiRequest request)
		{
			User user = FindUser(request);
			QuestData stage = PlayingStage(user, request);
			bool cleared = ApiRequest.Int(request.Request, "play_result") == 1;
			int score = Math.Max(0, ApiRequest.Int(request.Request, "score"));
			user.playingQuestId = 0;
			user.continueCount = 0;

			QuestClear record;
			if (!user.clears.TryGetValue(stage.id, out record)) {
				record = new QuestClear();
				user.clears[stage.id] = record;
			}
			record.hi_score = Math.Max(record.hi_score, score);
			if (!cleared) {
				return new { clear_grade = 0, reward = new object[0] };
			}
			bool firstClear = record.clear_flag == 0;
			int grade = ClearGrade(stage, score);
			record.clear_flag = 1;
			record.star_count = Math.Max(record.star_count, grade);
			if (!firstClear) {
				return new { clear_grade = grade, reward = new object[0] };
			}
			Give(user, stage.reward);
			if (RootOf(stage) == StoryMapId) {
				List<QuestData> stages = StagesOf(StoryMapId);
				int index = stages.FindIndex(q => q.id == stage.id);
				QuestData next = index + 1 < stages.Count ? stages[index + 1] : stage;
				user.currentStageId = next.id;
				user.currentAreaId = next.quest_id;
			}
			return new {
				clear_grade = grade,
				reward = stage.reward.Select(g => new { goods_id = g.goods_id, give_count = g.give_count, goods_type_id = g.goods_type_id }).ToArray()
			};
		}

		// user/quest/play/giveup(quest_id): the play ends; the heart stays spent.
		private object UserQuestPlayGiveup(ApiRequest request)
		{
			User user = FindUser(request);
			QuestData stage = PlayingStage(user, request);
			user.playingQuestId = 0;
			user.continueCount = 0;
			if (!user.clears.ContainsKey(stage.id)) {
				user.clears[stage.id] = new QuestClear();
			}
			return new { };
		}
	}
}
