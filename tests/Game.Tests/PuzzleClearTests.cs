using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.GameHost;
using static Game.Tests.PuzzleTests;

namespace Game.Tests
{
	// The puzzle's ways in and out: items, pause and give up, continue, clear (and the tutorial after stage 2, the review request), fail.
	public class PuzzleClearTests
	{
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
				// the one-move stage whose star is out of one move's reach: items spend no move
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
				// used: the item's name goes with its panel
				Assert.False(Field<Text>(footer, "descriptionText").gameObject.activeInHierarchy);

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
