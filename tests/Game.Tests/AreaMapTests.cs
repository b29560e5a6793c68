using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.GameHost;

namespace Game.Tests
{
	// The area map: its stages as the server holds them, the stage detail, boosts, scenarios, map presents, and the way back from a clear.
	public class AreaMapTests
	{
		// a new user (the start's tutorial map), whose stages the server then holds as cleared with three stars
		static GameServer.User NewUser(GameHost host, params int[] clearedStageIds)
		{
			host.Boot();
			Assert.True(host.RunUntilScene("AreaMap"));
			var user = host.server.Users.Values.Single();
			foreach (var id in clearedStageIds) {
				user.clears[id] = new GameServer.QuestClear { clear_flag = 1, star_count = 3, hi_score = 1000 };
			}
			return user;
		}

		// the area map entered again (as from My Page or a puzzle), run until its Show has begun
		static AreaMapScene Enter(GameHost host, AreaMapScene.Parameter parameter = null)
		{
			var before = host.Find<AreaMapScene>();
			host.gameManager.scene.ChangeScene(GameSceneName.AreaMap, parameter);
			Assert.True(Engine.RunUntil(() => host.Find<AreaMapScene>() != null && host.Find<AreaMapScene>() != before
				&& !host.tipsShown), string.Join("\n", Engine.Errors));
			return host.Find<AreaMapScene>();
		}

		static Stage StageIcon(int stageId)
		{
			return Engine.Objects.Where(go => go.activeInHierarchy && go.name == "stage_" + stageId).Select(go => go.GetComponent<Stage>()).SingleOrDefault();
		}

		static void Drag(AreaMapScroller scroller, float distance)
		{
			Pointer.position = new Vector3(0, 600, 0);
			scroller.OnBeginDrag(null);
			for (int i = 0; i < 5; i++) {
				Pointer.position = Pointer.position + new Vector3(0, distance / 5, 0);
				Engine.RunFrame();
			}
			scroller.OnEndDrag(null);
		}

		[Fact]
		public void MapShowsClearedAndPlayableStagesAndScrollsToTheNextArea()
		{
			using (var host = new GameHost()) {
				// area 1 (stages 2..16) and area 2 (18..32) cleared, and the first stage of area 3
				NewUser(host, Enumerable.Range(2, 15).Concat(Enumerable.Range(18, 15)).Concat(new[] { 34 }).ToArray());

				// back from stage 2 of area 1: the map shows area 1 and the one after it
				Enter(host, AreaMapScene.Parameter.CreateReturnOption(AreaMapType.Story, 3, 1, false));
				Assert.True(Engine.RunUntil(() => StageIcon(18) != null));
				Assert.Null(StageIcon(34));
				Assert.Equal("2", Shown(StageIcon(3), "stageNumberText"));
				Assert.True(StageIcon(3).transform.Find("stars2").gameObject.activeSelf);

				// scrolling up reaches area 2 and loads area 3 from quest/list: its first stage cleared, the next playable, the rest locked
				Drag(host.Find<AreaMapScroller>(), -100);
				Assert.True(Engine.RunUntil(() => StageIcon(34) != null));
				Assert.Contains("api/quest/list", host.server.Actions.Skip(host.server.Actions.LastIndexOf("api/quest/detail")));
				Assert.True(StageIcon(34).transform.Find("stars0").gameObject.activeSelf);
				Assert.True(StageIcon(35).transform.Find("button").GetComponent<Button>().interactable);
				Assert.False(StageIcon(35).transform.Find("stars0").gameObject.activeSelf);
				Assert.False(StageIcon(36).transform.Find("button").GetComponent<Button>().interactable);

				// an event's stage opened from My Page (stage 3 of area 1, whose number is area 3's): the map opens on area 3
				Enter(host, AreaMapScene.Parameter.CreateReturnOption(AreaMapType.Story, 1, 4, true));
				Assert.True(Engine.RunUntil(() => StageIcon(34) != null));
			}
		}

		[Fact]
		public void StageDetailShowsTheGoalAndStartsThePuzzleOrAsksForHearts()
		{
			using (var host = new GameHost()) {
				var user = NewUser(host, 2);

				// with no heart left the heart modal opens
				user.life = 0;
				user.lifeClock = System.DateTimeOffset.Now;
				Enter(host);
				Assert.True(Engine.RunUntil(() => StageIcon(3) != null));
				StageIcon(3).OnClick();
				var detail = host.RunUntilOpen<StageDetailModal>();
				detail.OnStart();
				host.RunUntilOpen<HeartRecoverModal>();
				Assert.Equal("AreaMap", host.scene);

				// with hearts, stage 2's file is shown with its colour target, and start enters its puzzle
				user.life = 5;
				user.lifeClock = null;
				Enter(host);
				Assert.True(Engine.RunUntil(() => StageIcon(3) != null));
				StageIcon(3).OnClick();
				detail = host.RunUntilOpen<StageDetailModal>();
				Assert.Equal("2", Shown(detail, "stageNumberText"));
				Assert.Equal(host.gameManager.text.GetText("QUEST_DESCRIPTION_3"), Shown(detail, "target"));

				detail.OnStart();
				Assert.True(host.RunUntilScene("Puzzle"));
				Assert.True(Engine.RunUntil(() => user.playingQuestId == 3));
				Assert.Equal(4, user.life);
			}
		}

		[Fact]
		public void BoostsArePickedAndBoughtWithStones()
		{
			using (var host = new GameHost()) {
				var user = NewUser(host, 2);
				user.stone = 7;
				user.SetGoods(5, 2, 1);
				var map = Enter(host);
				Assert.True(Engine.RunUntil(() => StageIcon(3) != null));

				StageIcon(3).OnClick();
				var detail = host.RunUntilOpen<StageDetailModal>();
				var nodes = detail.GetComponentsInChildren<BoosterItemNode>();
				Assert.Equal(new[] { "x0", "x1", "x0" }, nodes.Take(3).Select(node => Shown(node, "numberText")));

				// the circle held is picked
				nodes[1].OnClick();
				Assert.Equal("x0", Shown(nodes[1], "numberText"));

				// no broom: its tap offers the packs for sale; the pack of one is bought with stones
				nodes[0].OnClick();
				var buy = host.RunUntilOpen<BuyBoostItemModal>();
				var packs = buy.GetComponentsInChildren<BuyBoostItemNode>();
				Assert.Equal(new[] { "x1", "x3" }, packs.Select(pack => Shown(pack, "countText")));
				packs[0].OnBuy();
				host.RunUntilOpen<ConfirmModal>();
				host.Newest<ConfirmModalContainer>().OnClickOKButton();
				host.RunUntilOpen<AlertModal>().OnClickOKButton();
				Assert.True(Engine.RunUntil(() => host.Find<AlertModal>() == null));
				Assert.Equal(2, user.stone);
				Assert.Equal(2, host.gameManager.data.stone);
				Assert.Equal(1, user.GoodsCount(5, 1));

				// too few stones for the pack of three: the stone shop is opened
				packs[1].OnBuy();
				host.RunUntilOpen<ConfirmModal>();
				host.Newest<ConfirmModalContainer>().OnClickOKButton();
				Assert.True(Engine.RunUntil(() => host.server.Actions.Contains("api/store/product")));
				Assert.Equal(1, user.GoodsCount(5, 1));

				buy.OnCloseBtn();
				Assert.True(Engine.RunUntil(() => Shown(nodes[0], "numberText") == "x1"));

				// the puzzle starts with the picked circle, which the server takes
				detail.OnStart();
				Assert.True(host.RunUntilScene("Puzzle"));
				Assert.True(Engine.RunUntil(() => user.playingQuestId == 3));
				Assert.Equal(0, user.GoodsCount(5, 2));
				Assert.Equal(1, user.GoodsCount(5, 1));
			}
		}

		[Fact]
		public void ScenarioIconPlaysTheNovelToItsEnd()
		{
			using (var host = new GameHost()) {
				NewUser(host, 2);
				Enter(host);
				Assert.True(Engine.RunUntil(() => StageIcon(3) != null));

				// stage 1 (id 2) is cleared and opens scenario 0
				var icon = Engine.Objects.Single(go => go.activeInHierarchy && go.name == "scenarioIconPrefab(Clone)");
				icon.GetComponent<Button>().onClick.Invoke();

				var novel = host.Find<GameNovelManager>();
				var text = novel.GetComponentInChildren<NovelActionText>(true);
				var lines = new System.Collections.Generic.List<string>();
				for (int i = 0; i < 10 && Engine.RunUntil(() => text.transform.Find("textEnd").gameObject.activeInHierarchy, 600); i++) {
					lines.Add(Shown(text, "mainText"));
					Engine.RunFrames(30);
					Assert.Equal(lines.Last(), Shown(text, "mainText"));
					novel.OnPointerClick(null);
					Engine.RunFrames(2);
				}
				Assert.Equal(3, lines.Count);
				Assert.Contains(host.gameManager.data.userName, lines.Last());
				Assert.True(Engine.RunUntil(() => Shown(text, "mainText") == ""));
			}
		}

		[Fact]
		public void MapPresentIsReceivedOnceTheStarsAreThere()
		{
			using (var host = new GameHost()) {
				var user = NewUser(host, 2, 3, 4, 5);
				user.life = 3;
				Enter(host);
				Assert.True(Engine.RunUntil(() => StageIcon(3) != null));

				host.Find<AreaMap>().OnCharacterClick();
				var modal = host.RunUntilOpen<MapPresentModal>();
				Assert.Equal("12", Shown(modal, "totalStarCountText"));

				// 12 stars: the first present (a heart, at 10) is received, the next (at 25) is not yet
				var nodes = modal.GetComponentsInChildren<MapPresentNode>();
				nodes[0].OnGetBtn();
				host.RunUntilOpen<AlertModal>();
				Assert.Equal(4, user.life);
				Assert.Equal(4, host.gameManager.data.heart);
				Assert.Contains(1, user.receivedMapRewards);
				Assert.False(nodes[1].transform.Find("getBtn").gameObject.activeSelf);
				// on screen: the first reads received, the next does not
				Assert.True(nodes[0].transform.Find("getEndBtn/getEndBtnText").gameObject.activeInHierarchy);
				Assert.False(nodes[1].transform.Find("getEndBtn/getEndBtnText").gameObject.activeInHierarchy);
			}
		}

		[Fact]
		public void FirstClearPlaysTheScenarioGivesEachRewardAndMovesOn()
		{
			using (var host = new GameHost()) {
				var user = NewUser(host, 2, 3, 4, 5);

				// stage 5 (id 6) played and cleared, as the puzzle does it
				var api = host.gameManager.api;
				var play = api.Post(new UserQuestPlayRequestJSON(6, new int[0]));
				var result = api.Post(new UserQuestPlayResultRequestJSON(6, 1, 5000, 0));
				host.gameManager.StartCoroutine(Sequence(play.Send(), result.Send()));
				Assert.True(Engine.RunUntil(() => result.result != null));
				Assert.NotEmpty(result.result.response.reward);

				var map = Enter(host, AreaMapScene.Parameter.CreateStageResult(AreaMapType.Story, 6, 1, true, result.result, false));

				// its scenario (stage id 6 opens scenario 1) plays first; a tap ends it
				var novel = host.Find<GameNovelManager>();
				var text = novel.GetComponentInChildren<NovelActionText>(true);
				Assert.True(Engine.RunUntil(() => text.transform.Find("textEnd").gameObject.activeInHierarchy));
				novel.OnPointerClick(null);

				// one modal per reward
				foreach (var reward in result.result.response.reward) {
					var gift = host.RunUntilOpen<GetStageGiftModal>();
					Assert.Equal("x" + reward.give_count, Shown(gift, "itemCountText"));
					gift.OnClickOKButton();
					Assert.True(Engine.RunUntil(() => host.Find<GetStageGiftModal>() == null));
				}

				// the thumbnail moves on to the next stage
				var thumbnail = host.Find<ThumbnailController>();
				var next = StageIcon(7).GetComponent<RectTransform>().anchoredPosition;
				Assert.True(Engine.RunUntil(() => thumbnail.GetComponent<RectTransform>().anchoredPosition == next));
				Assert.True(StageIcon(7).transform.Find("button").GetComponent<Button>().interactable);
			}
		}

		static IEnumerator Sequence(params IEnumerator[] steps)
		{
			foreach (var step in steps) {
				yield return step;
			}
		}
	}
}
