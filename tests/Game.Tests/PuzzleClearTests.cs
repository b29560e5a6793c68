using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	// The puzzle's ways in and out: items, pause and give up, continue, clear (and the tutorial after stage 2, the review request), fail.
	public class PuzzleClearTests
	{
		// a new user whose stages before the given one the server holds as cleared; with stones, the map is entered again
		// so that the game reads them (user/get)
		static GameServer.User NewUser(GameHost host, int upToStageId, int stones = 0)
		{
			host.Boot();
			Assert.True(host.RunUntilScene("AreaMap"));
			var user = host.server.Users.Values.Single();
			for (int id = 2; id < upToStageId; id++) {
				user.clears[id] = new GameServer.QuestClear { clear_flag = 1, star_count = 3, hi_score = 1000 };
			}
			if (stones > 0) {
				user.stone = stones;
				var map = host.Find<AreaMapScene>();
				host.gameManager.scene.ChangeScene(GameSceneName.AreaMap, AreaMapScene.Parameter.CreateReturnOption(AreaMapType.Story, upToStageId, 1, false));
				Assert.True(Engine.RunUntil(() => host.Find<AreaMapScene>() != map && host.gameManager.data.stone == stones
					&& !host.gameManager.transform.Find("sceneManager/tipsView").gameObject.activeInHierarchy));
			}
			return user;
		}

		// the puzzle entered as StageDetailModal's start does it, with the stage file data/puzzle/stage_<file>.json; the mission modal
		// closed by a tap; the board ready for a move
		static PuzzleGrid Play(GameHost host, int stageId, int file)
		{
			host.gameManager.saveData.TutorialPuzzle = 1;
			var json = JsonUtility.FromJson<PuzzleJSON>(File.ReadAllText(Path.Combine(Settings.DataPath, "puzzle/stage_" + file.ToString("0000") + ".json")));
			host.gameManager.scene.ChangeScene(GameSceneName.Puzzle, new PuzzleScene.Parameter {
				stageId = stageId, areaId = 1, stageName = (stageId - 1).ToString(), isClear = false,
				json = json, boosts = new int[0], eventId = 0, autoPlay = false, mapType = AreaMapType.Story
			});
			host.RunUntilOpen<PuzzleMissionModal>().OnClick();
			Engine.RunFrames(30);
			Assert.True(Engine.RunUntil(() => Ready(host)), string.Join("\n", Engine.Errors));
			return host.Find<PuzzleGrid>();
		}

		// no task is running: the footer's boost buttons take taps again
		static bool Ready(GameHost host)
		{
			return host.Find<PuzzleFooter>().transform.Find("wandButton").GetComponent<Button>().interactable;
		}

		// a finger drags the piece of one cell onto the next cell
		static void Swap(PuzzleGrid grid, int x1, int y1, int x2, int y2)
		{
			var source = Cell(grid, x1, y1);
			Cell(grid, x2, y2).OnPointerEnter(new UnityEngine.EventSystems.PointerEventData { pointerPress = source.gameObject });
		}

		// a cell by the stage file's position (x from the left, y from the bottom)
		static PuzzleCell Cell(PuzzleGrid grid, int x, int y)
		{
			return grid[x, 8 - y];
		}

		// the confirm modal open on top
		static ConfirmModalContainer Confirm(GameHost host)
		{
			host.RunUntilOpen<ConfirmModal>();
			return host.Newest<ConfirmModalContainer>();
		}

		// a finger taps a cell (with an item chosen) and the item's task plays to its end
		static void Tapped(GameHost host, PuzzleCell cell)
		{
			cell.OnPointerClick(null);
			Assert.False(Ready(host));
			Assert.True(Engine.RunUntil(() => Ready(host)), string.Join("\n", Engine.Errors));
		}

		static bool LineCrystal(PuzzlePiece piece)
		{
			return piece.crystalType == PuzzleCrystalType.Vline || piece.crystalType == PuzzleCrystalType.Hline;
		}

		static string Shown(Component view, string child)
		{
			return view.transform.Find(child).GetComponent<Text>().text;
		}

		static int Counter(Component view, string child)
		{
			return view.transform.Find(child).GetComponent<ImageCounter>().value;
		}

		[Fact]
		public void AClearTurnsTheMovesLeftIntoScorePostsItAndAfterStage2TheTutorialLeadsToTheMap()
		{
			using (var host = new GameHost()) {
				var user = NewUser(host, 2);
				// stage 2 on the one-move stage: three moves, the first star at 30
				var grid = Play(host, 2, 11);
				var header = host.Find<PuzzleHeader>();
				Swap(grid, 2, 1, 2, 0);

				// the black three meet the first star with two moves left: they turn into line crystals, which go off
				Assert.True(Engine.RunUntil(() => Enumerable.Range(0, 72).Any(i => grid[i % 8, i / 8].hasPiece && LineCrystal(grid[i % 8, i / 8].piece))));
				Assert.InRange(Counter(header, "limitView/counter"), 1, 2);
				int moveScore = Counter(header, "scoreView/counter");
				var modal = host.RunUntilOpen<PuzzleClearModal>();
				Assert.Equal(0, Counter(header, "limitView/counter"));
				var score = Shown(modal, "scoreText");
				Assert.True(int.Parse(score.Replace(",", "")) > moveScore, score + " after " + moveScore);

				// the result: the clear and score recorded, the next stage opened, the stage's reward (3 wands) given
				Assert.Equal(score, user.clears[2].hi_score.ToString("#,0"));
				Assert.Equal(1, user.clears[2].clear_flag);
				Assert.Equal(3, user.currentStageId);
				Assert.Equal(3, user.GoodsCount(6, 1));

				// stage 2's first clear: the tutorial's steps, one per tap, then the map with the result, which plays stage 2's scenario
				modal.OnClickOKButton();
				Assert.True(host.RunUntilScene("Tutorial"));
				host.Find<TutorialScene>().OnClickNext();
				Engine.RunFrame();
				Assert.Equal("Tutorial", host.scene);
				for (int taps = 0; host.scene == "Tutorial" && taps < 20; taps++) {
					host.Find<TutorialScene>().OnClickNext();
					Engine.RunFrame();
				}
				Assert.True(host.RunUntilScene("AreaMap"));
				var novel = host.RunUntilShown<GameNovelManager>();
				var text = novel.GetComponentInChildren<NovelActionText>(true);
				Assert.True(Engine.RunUntil(() => text.transform.Find("textEnd").gameObject.activeInHierarchy));
			}
		}

		[Fact]
		public void EachItemActsOnTheBoardIsUsedUpAndWithNoneLeftIsBought()
		{
			using (var host = new GameHost()) {
				var user = NewUser(host, 12, 10);
				for (int id = 1; id <= 4; id++) {
					user.SetGoods(6, id, 1);
				}
				// the one-move stage whose star is out of reach: items spend no move
				var grid = Play(host, 12, 12);
				var footer = host.Find<PuzzleFooter>();
				var header = host.Find<PuzzleHeader>();
				Assert.Equal(1, Counter(footer, "wandQuantityCounter"));

				// the broom swaps two pieces that make no match
				var left = Cell(grid, 5, 0).piece;
				var right = Cell(grid, 6, 0).piece;
				footer.OnClickBroomButton();
				Swap(grid, 5, 0, 6, 0);
				Assert.True(Engine.RunUntil(() => Ready(host)));
				Assert.Same(left, Cell(grid, 6, 0).piece);
				Assert.Same(right, Cell(grid, 5, 0).piece);

				// the powder turns the tapped piece into a crystal
				footer.OnClickPowderButton();
				Assert.True(footer.transform.Find("boostPanel").gameObject.activeSelf);
				Tapped(host, Cell(grid, 4, 4));
				Assert.NotEqual(PuzzleCrystalType.None, Cell(grid, 4, 4).piece.crystalType);

				// the wand takes the tapped piece away
				var piece = Cell(grid, 6, 6).piece;
				footer.OnClickWandButton();
				Tapped(host, Cell(grid, 6, 6));
				Assert.NotSame(piece, Cell(grid, 6, 6).piece);

				// the circle shuffles the board
				var before = Enumerable.Range(0, 72).Select(i => grid[i % 8, i / 8].piece).ToArray();
				footer.OnClickCircleButton();
				Tapped(host, Cell(grid, 0, 8));
				Assert.Contains(Enumerable.Range(0, 72), i => grid[i % 8, i / 8].piece != before[i]);

				// each was posted (user/goods/use) and counted down; no move spent
				Assert.True(Engine.RunUntil(() => Enumerable.Range(1, 4).All(id => user.GoodsCount(6, id) == 0)));
				Assert.Equal(4, host.server.Actions.Count(a => a == "api/user/goods/use"));
				Assert.Equal(0, Counter(footer, "wandQuantityCounter"));
				Assert.Equal(0, Counter(footer, "broomQuantityCounter"));
				Assert.Equal(1, Counter(header, "limitView/counter"));

				// none left: the buy modal sells three for 10 stones
				footer.OnClickWandButton();
				var buy = host.RunUntilOpen<PuzzleBuyBoostModal>();
				Assert.Equal(host.gameManager.text.GetText("PUZZLE_ITEM_1"), Shown(buy, "descriptionText"));
				buy.GetComponentInChildren<PuzzleBuyBoostElement>().OnClickPurchaseButton();
				Assert.Equal("まほうのつえを購入しますか？", Shown(Confirm(host), "bodyText"));
				Confirm(host).OnClickOKButton();
				Assert.Equal("まほうのつえx3\n個を購入しました♪", Shown(host.RunUntilOpen<AlertModal>(), "bodyText"));
				Assert.Equal(0, user.stone);
				Assert.Equal(3, user.GoodsCount(6, 1));
				Assert.Equal(3, Counter(footer, "wandQuantityCounter"));
			}
		}

		[Fact]
		public void PauseResumesAndGivingUpPostsItAndGoesToTheMap()
		{
			using (var host = new GameHost()) {
				var user = NewUser(host, 2);
				Play(host, 2, 2);
				var scene = host.Find<PuzzleScene>();

				scene.ShowPauseModal();
				var pause = host.RunUntilOpen<PuzzlePauseModal>();
				Assert.Equal("STAGE 1", Shown(pause, "stageLabel"));
				pause.OnClickResumeButton();
				Assert.True(Engine.RunUntil(() => host.Find<PuzzlePauseModal>() == null));

				scene.ShowPauseModal();
				host.RunUntilOpen<PuzzlePauseModal>().OnClickGiveupButton();
				host.RunUntilOpen<PuzzleGiveupModal>().OnClickOKButton();
				Assert.Equal("本当にギブアップしますか？", Shown(Confirm(host), "bodyText"));
				Confirm(host).OnClickOKButton();
				Assert.True(host.RunUntilScene("AreaMap"));
				Assert.Contains("api/user/quest/play/giveup", host.server.Actions);
				Assert.Equal(0, user.playingQuestId);
				Assert.Equal(0, user.clears[2].clear_flag);
			}
		}

		[Fact]
		public void StonesPaidForAContinueAddMovesAndABonusCrystalAndPlayGoesOn()
		{
			using (var host = new GameHost()) {
				var user = NewUser(host, 12, 5);
				var grid = Play(host, 12, 12);
				var limit = host.Find<PuzzleHeader>().transform.Find("limitView/counter").GetComponent<ImageCounter>();
				Swap(grid, 2, 1, 2, 0);

				var modal = host.RunUntilOpen<PuzzleContinueModal>();
				Assert.Equal(0, limit.value);
				Assert.Equal("5", Shown(modal, "costCounter"));
				modal.OnClickContinueBtn();
				Assert.True(Engine.RunUntil(() => host.Find<PuzzleContinueModal>() == null));
				Assert.Equal(0, user.stone);
				Assert.Equal(1, user.continueCount);
				Assert.Equal(0, host.gameManager.data.stone);

				// five moves more, and the continue's broom bonus: a line crystal
				Assert.Equal(5, limit.value);
				Assert.True(Engine.RunUntil(() => Enumerable.Range(0, 72).Any(i => grid[i % 8, i / 8].hasPiece && LineCrystal(grid[i % 8, i / 8].piece))));
				Assert.True(Engine.RunUntil(() => Ready(host)));
				var hint = new PuzzleSolver(grid).Hint();
				Swap(grid, hint.source.column, 8 - hint.source.row, hint.target.column, 8 - hint.target.row);
				Assert.True(Engine.RunUntil(() => limit.value == 4));
			}
		}

		[Fact]
		public void TooFewStonesLeadToTheStoneShopAndDecliningTheContinueFailsWithARetry()
		{
			using (var host = new GameHost()) {
				var user = NewUser(host, 12);
				var grid = Play(host, 12, 12);
				Swap(grid, 2, 1, 2, 0);

				// a video instead: ad/status gives the views left, but no video is ready
				var modal = host.RunUntilOpen<PuzzleContinueModal>();
				modal.OnClickWatchBtn();
				var watch = host.RunUntilOpen<PuzzleConfirmWatchModal>();
				Assert.Equal("3回", Shown(watch, "restPlayCountText"));
				watch.OnClickOKBtn();
				var alert = host.RunUntilOpen<AlertModal>();
				Assert.Equal("動画の準備に時間がかかってます\nしばらくたってからもう一度お試しください", Shown(alert, "bodyText"));
				alert.OnClickOKButton();
				watch.OnClickCancelBtn();
				Assert.True(Engine.RunUntil(() => host.Find<PuzzleConfirmWatchModal>() == null));
				Assert.DoesNotContain("api/ad/reward", host.server.Actions);

				// the continue with no stones: the code offers the stone shop
				modal.OnClickContinueBtn();
				Assert.Equal("まほう石が足りません!\nショップを開きますか？", Shown(Confirm(host), "bodyText"));
				Confirm(host).OnClickOKButton();
				host.RunUntilOpen<StoneShopModal>().OnClickCloseButton();
				Assert.True(Engine.RunUntil(() => host.Find<StoneShopModal>() == null));
				Assert.DoesNotContain("api/user/quest/play/continue", host.server.Actions);

				// declined: the failure is posted and the failed modal offers a retry, which opens the stage again from the map
				modal.OnClickCancelBtn();
				var failed = host.RunUntilOpen<PuzzleFailedModal>();
				Assert.Contains("api/user/quest/play/result", host.server.Actions);
				Assert.Equal(0, user.playingQuestId);
				Assert.Equal(0, user.clears[12].clear_flag);
				failed.OnClickRetryButton();
				Assert.True(host.RunUntilScene("AreaMap"));
				host.RunUntilOpen<StageDetailModal>();
			}
		}

		[Fact]
		public void TheClearOfStage14AsksForAReviewWhichGivesStonesAndOpensTheStore()
		{
			using (var host = new GameHost()) {
				var user = NewUser(host, 15);
				// stage 14 (id 15) is the one-move stage
				var grid = Play(host, 15, 11);
				Swap(grid, 2, 1, 2, 0);

				// before the clear modal: the review request; a review posts status, then execute, and opens the store
				var review = host.RunUntilOpen<ReviewModal>();
				Assert.Equal(1, user.clears[15].clear_flag);
				review.OnClickReviewBtn();
				var alert = host.RunUntilOpen<AlertModal>();
				Assert.Equal("アイテムを取得しました！", Shown(alert, "bodyText"));
				Assert.Equal(new[] { "api/user/review/status", "api/user/review/execute" }, host.server.Actions.Where(a => a.StartsWith("api/user/review/")));
				Assert.True(user.reviewed);
				Assert.Equal(5, user.stone);
				Assert.Equal(host.server.StoreUrl, Application.openedURLs.Last());
				alert.OnClickOKButton();
				Assert.True(Engine.RunUntil(() => host.Find<AlertModal>() == null));

				// closed: the clear modal, whose close goes back to the map
				Assert.Null(host.Find<PuzzleClearModal>());
				review.OnClickCancelBtn();
				host.RunUntilOpen<PuzzleClearModal>().OnClickOKButton();
				Assert.True(host.RunUntilScene("AreaMap"));
			}
		}
	}
}
