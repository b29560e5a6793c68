using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	// The puzzle: a stage entered, moves, cascades, crystals, missions, the limits, and the AI's own play.
	public class PuzzleTests
	{
		// a new user whose stages before the given one the server holds as cleared; with stones, the map is entered again
		// so that the game reads them (user/get)
		internal static GameServer.User NewUser(GameHost host, int upToStageId, int stones = 0)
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
					&& !host.tipsShown));
			}
			return user;
		}

		// the stage file the quest of the stage names (data/puzzle/stage_000N.json), as StageDetailModal reads it
		internal static PuzzleJSON StageFile(string path)
		{
			return JsonUtility.FromJson<PuzzleJSON>(File.ReadAllText(Path.Combine(Settings.DataPath, path)));
		}

		// the puzzle entered as StageDetailModal's start does it (with the stage file data/puzzle/stage_<file>.json, the
		// stage's own by default); the mission modal closed by a tap; the board ready for a move
		internal static PuzzleGrid Play(GameHost host, int stageId, int file = 0)
		{
			host.gameManager.saveData.TutorialPuzzle = 1;
			host.gameManager.scene.ChangeScene(GameSceneName.Puzzle, new PuzzleScene.Parameter {
				stageId = stageId, areaId = 1, stageName = (stageId - 1).ToString(), isClear = false,
				json = StageFile("puzzle/stage_" + (file > 0 ? file : stageId).ToString("0000") + ".json"), boosts = new int[0],
				eventId = 0, autoPlay = false, mapType = AreaMapType.Story
			});
			host.RunUntilOpen<PuzzleMissionModal>().OnClick();
			Engine.RunFrames(30);
			Assert.True(Engine.RunUntil(() => Ready(host)), string.Join("\n", Engine.Errors));
			return host.Find<PuzzleGrid>();
		}

		// no task is running: the footer's boost buttons take taps again
		internal static bool Ready(GameHost host)
		{
			return host.Find<PuzzleFooter>().transform.Find("wandButton").GetComponent<Button>().interactable;
		}

		// a finger drags the piece of one cell onto the next cell
		internal static void Swap(PuzzleGrid grid, int x1, int y1, int x2, int y2)
		{
			var source = Cell(grid, x1, y1);
			Cell(grid, x2, y2).OnPointerEnter(new UnityEngine.EventSystems.PointerEventData { pointerPress = source.gameObject });
		}

		// a cell by the stage file's position (x from the left, y from the bottom)
		internal static PuzzleCell Cell(PuzzleGrid grid, int x, int y)
		{
			return grid[x, 8 - y];
		}

		// the swap played to its end; gives the cells (x, y) whose piece went at some frame
		static bool[,] SwapAndWatch(GameHost host, PuzzleGrid grid, int x1, int y1, int x2, int y2)
		{
			var pieces = new PuzzlePiece[8, 9];
			var gone = new bool[8, 9];
			for (int x = 0; x < 8; x++) {
				for (int y = 0; y < 9; y++) {
					pieces[x, y] = Cell(grid, x, y).piece;
				}
			}
			Swap(grid, x1, y1, x2, y2);
			Assert.True(Engine.RunUntil(() => {
				for (int x = 0; x < 8; x++) {
					for (int y = 0; y < 9; y++) {
						gone[x, y] |= Cell(grid, x, y).piece != pieces[x, y];
					}
				}
				return Ready(host);
			}));
			return gone;
		}

		static PuzzleCrystalType[] Crystals(PuzzleGrid grid)
		{
			return Enumerable.Range(0, 72).Select(i => grid[i % 8, i / 8]).Where(c => c.hasPiece && c.piece.crystalType != PuzzleCrystalType.None).Select(c => c.piece.crystalType).ToArray();
		}

		internal static int Counter(Component view, string child)
		{
			return view.transform.Find(child).GetComponent<ImageCounter>().value;
		}

		[Fact]
		public void EnteringAStageSpendsAHeartAndBuildsTheBoardFromItsFile()
		{
			using (var host = new GameHost()) {
				var user = NewUser(host, 2);
				Stage stage = null;
				Assert.True(Engine.RunUntil(() => (stage = Engine.Objects.Where(go => go.activeInHierarchy && go.name == "stage_2").Select(go => go.GetComponent<Stage>()).SingleOrDefault()) != null));
				stage.OnClick();
				host.RunUntilOpen<StageDetailModal>().OnStart();
				Assert.True(host.RunUntilScene("Puzzle"));

				// the first puzzle explains itself first; then the goal of the stage file
				var tutorial = host.RunUntilShown<TutorialManager>();
				Assert.Equal(host.gameManager.text.GetText("TUTORIAL_STEP_4"), tutorial.transform.Find("naviText").GetComponent<Text>().text);
				tutorial.OnClickNext();
				var mission = host.RunUntilOpen<PuzzleMissionModal>();
				Assert.Equal(host.gameManager.text.GetText("QUEST_DESCRIPTION_0"), mission.transform.Find("targetText").GetComponent<Text>().text);
				Assert.Equal(2, user.playingQuestId);
				Assert.Equal(4, user.life);

				// the stone, the walls, the file's colours and no match to start with
				var grid = host.Find<PuzzleGrid>();
				Assert.Equal(PuzzleObstacleType.Stone, Cell(grid, 0, 0).piece.obstacleType);
				Assert.True(grid.wallList.HasWallBetween(Cell(grid, 3, 0), Cell(grid, 4, 0)));
				Assert.False(grid.wallList.HasWallBetween(Cell(grid, 3, 2), Cell(grid, 4, 2)));
				var colours = new[] { PuzzleColorType.White, PuzzleColorType.Pink, PuzzleColorType.Yellow, PuzzleColorType.Green, PuzzleColorType.Blue };
				for (int x = 0; x < 8; x++) {
					for (int y = x == 0 ? 1 : 0; y < 9; y++) {
						Assert.Contains(Cell(grid, x, y).piece.color, colours);
					}
				}
				Assert.Empty(new PuzzleSolver(grid).SolveAll());
			}
		}

		[Fact]
		public void AMatchingSwapRemovesDropsRefillsCascadesAndCostsAMove()
		{
			using (var host = new GameHost()) {
				NewUser(host, 3);
				var grid = Play(host, 3);
				var header = host.Find<PuzzleHeader>();
				var missions = header.GetComponentsInChildren<PuzzleMissionElement>();
				Assert.Equal(25, Counter(header, "limitView/counter"));
				Assert.Equal(new[] { 3, 9 }, missions.Select(m => Counter(m, "counter")));

				// no match: the pieces go back and no move is spent
				var left = Cell(grid, 5, 0).piece;
				var right = Cell(grid, 6, 0).piece;
				Swap(grid, 5, 0, 6, 0);
				Assert.False(Ready(host));
				Assert.True(Engine.RunUntil(() => Ready(host)));
				Assert.Same(left, Cell(grid, 5, 0).piece);
				Assert.Same(right, Cell(grid, 6, 0).piece);
				Assert.Equal(25, Counter(header, "limitView/counter"));

				// three black: they go, the pieces above fall, new ones fill the top, and the pink three that the fall lines up go too
				var above = Cell(grid, 0, 1).piece;
				Swap(grid, 2, 1, 2, 0);
				Assert.True(Engine.RunUntil(() => Ready(host)));
				Assert.Same(above, Cell(grid, 0, 0).piece);
				Assert.True(Enumerable.Range(0, 72).All(i => grid[i % 8, i / 8].hasPiece));
				Assert.Equal(24, Counter(header, "limitView/counter"));
				Assert.True(Engine.RunUntil(() => Counter(missions[0], "counter") == 0));
				Assert.True(Counter(missions[1], "counter") <= 6);
				Assert.True(Engine.RunUntil(() => Counter(header, "scoreView/counter") >= 60));
			}
		}

		[Fact]
		public void LinesSquaresLsAndTsMakeTheirCrystalsWhichGoOffAloneOrInPairs()
		{
			using (var host = new GameHost()) {
				var user = NewUser(host, 6);

				// stage 4's black shapes, each played on a new board: the crystal is left where the match was
				var shapes = new[] {
					new { swap = new[] { 6, 1, 6, 0 }, crystal = PuzzleCrystalType.Vline },   // a row of 4
					new { swap = new[] { 2, 3, 2, 2 }, crystal = PuzzleCrystalType.Magical }, // a row of 5
					new { swap = new[] { 2, 8, 1, 8 }, crystal = PuzzleCrystalType.Star },    // 2x2
					new { swap = new[] { 7, 3, 7, 4 }, crystal = PuzzleCrystalType.Around },  // L
					new { swap = new[] { 3, 7, 3, 6 }, crystal = PuzzleCrystalType.Cross },   // T
				};
				foreach (var shape in shapes) {
					user.life = 5;
					var grid = Play(host, 5);
					Assert.Empty(Crystals(grid));
					SwapAndWatch(host, grid, shape.swap[0], shape.swap[1], shape.swap[2], shape.swap[3]);
					Assert.Contains(shape.crystal, Crystals(grid));
				}

				// stage 5: a line crystal matched with two black sweeps its column
				user.life = 5;
				var board = Play(host, 6);
				var gone = SwapAndWatch(host, board, 2, 1, 2, 0);
				Assert.True(Enumerable.Range(0, 9).All(y => gone[1, y]));

				// two star crystals swapped go with the six pieces their stars hit
				user.life = 5;
				board = Play(host, 6);
				gone = SwapAndWatch(host, board, 0, 8, 1, 8);
				Assert.True(gone[0, 8] && gone[1, 8]);
				Assert.True(gone.Cast<bool>().Count(g => g) >= 8);

				// two magical crystals swapped hit the whole board
				user.life = 5;
				board = Play(host, 6);
				gone = SwapAndWatch(host, board, 6, 8, 7, 8);
				Assert.True(gone.Cast<bool>().All(g => g));
			}
		}

		[Fact]
		public void EachMissionCountsDownInTheHeader()
		{
			using (var host = new GameHost()) {
				var user = NewUser(host, 11);

				// stages 6 to 9: glass, stone, feather and mana by a black match at the bottom left (and maybe more, when the
				// random refill matches again)
				var missions = new[] {
					new { stage = 7, before = 5, after = 2 },   // the glass under the three goes
					new { stage = 8, before = 3, after = 1 },   // the stones beside them break
					new { stage = 9, before = 2, after = 1 },   // the feather above falls to the bottom row
					new { stage = 10, before = 4, after = 2 }   // the mana under one spreads to the other two
				};
				foreach (var mission in missions) {
					user.life = 5;
					var grid = Play(host, mission.stage);
					var counter = host.Find<PuzzleHeader>().GetComponentInChildren<PuzzleMissionElement>();
					Assert.Equal(mission.before, Counter(counter, "counter"));
					Swap(grid, 2, 1, 2, 0);
					Assert.True(Engine.RunUntil(() => Ready(host) && Counter(counter, "counter") <= mission.after));
				}
			}
		}

		[Fact]
		public void TheAIPlaysItsStageFileUntilTheMovesRunOut()
		{
			using (var host = new GameHost()) {
				NewUser(host, 2);
				host.gameManager.saveData.TutorialPuzzle = 1;
				var log = new StringWriter();
				Debug.Output = log;
				try {
					// its fixed address is the server's dev/quest/puzzle_0.json: five moves, a score out of reach
					host.gameManager.scene.ChangeScene(GameSceneName.PuzzleAI, null);
					Assert.True(host.RunUntilScene("Puzzle"));
					host.RunUntilOpen<PuzzleMissionModal>().OnClick();
					var limit = host.Find<PuzzleHeader>().transform.Find("limitView/counter").GetComponent<ImageCounter>();
					Assert.Equal(5, limit.value);

					// the hints are played by themselves; with no move left it starts over with the file loaded again
					var first = host.Find<PuzzleScene>();
					Assert.True(Engine.RunUntil(() => host.Find<PuzzleScene>() != first, 20000), string.Join("\n", Engine.Errors));
					Assert.Equal(0, limit.value);
					Assert.Contains("PuzzleAI: moves=5 ", log.ToString());
					Assert.DoesNotContain("api/user/quest/play", host.server.Actions);
				} finally {
					Debug.Output = null;
				}
			}
		}

		// the solver's view of a swap, as its hint search tries one: the pieces exchanged, the target solved, put back
		static PuzzleSolution SolveSwapped(PuzzleGrid grid, int x1, int y1, int x2, int y2)
		{
			PuzzleCell source = Cell(grid, x1, y1), target = Cell(grid, x2, y2);
			PuzzlePiece piece = source.piece;
			source.piece = target.piece;
			target.piece = piece;
			var solution = new PuzzleSolver(grid).Solve(target);
			target.piece = source.piece;
			source.piece = piece;
			return solution;
		}

		[Fact]
		public void TheSolverMatchesLinesSquaresAndCornersOfOneColour()
		{
			using (var host = new GameHost()) {
				NewUser(host, 6);
				var grid = Play(host, 5);

				var four = SolveSwapped(grid, 6, 1, 6, 0);
				Assert.Equal(new[] { 4, 1, 1 }, new[] { four.horizontalCount, four.verticalCount, four.squareCount });
				Assert.Equal(PuzzleColorType.Black, four.color);
				Assert.Equal(5, SolveSwapped(grid, 2, 3, 2, 2).horizontalCount);
				var square = SolveSwapped(grid, 2, 8, 1, 8);
				Assert.Equal(4, square.squareCount);
				Assert.Equal(4, square.ToArray().Length);

				// L and T: three each way; the L's ends lie four apart
				var l = SolveSwapped(grid, 7, 3, 7, 4);
				var t = SolveSwapped(grid, 3, 7, 3, 6);
				Assert.Equal(new[] { 3, 3, 5 }, new[] { l.horizontalCount, l.verticalCount, l.ToArray().Length });
				Assert.True(l.isLShaped);
				Assert.Equal(new[] { 3, 3, 5 }, new[] { t.horizontalCount, t.verticalCount, t.ToArray().Length });
				Assert.False(t.isLShaped);

				// two of a colour, or colours mixed, are no match; the board as it is holds none
				Assert.False(SolveSwapped(grid, 5, 0, 6, 0).isMatching);
				Assert.False(SolveSwapped(grid, 1, 7, 1, 6).isMatching);
				Assert.Empty(new PuzzleSolver(grid).SolveAll());
				var hint = new PuzzleSolver(grid).Hint();
				Assert.True(hint.solution.isMatching);
			}
		}

		[Fact]
		public void TheTimeLimitRunsFromTheFirstMoveAndItsEndOffersAContinue()
		{
			using (var host = new GameHost()) {
				NewUser(host, 5);
				var grid = Play(host, 4);
				var limit = host.Find<PuzzleHeader>().transform.Find("limitView/counter").GetComponent<ImageCounter>();
				Engine.RunFrames(90);
				Assert.Equal(60, limit.value);

				// a hinted move starts the clock: 30 frames a second
				var hint = new PuzzleSolver(grid).Hint();
				Swap(grid, hint.source.column, 8 - hint.source.row, hint.target.column, 8 - hint.target.row);
				Assert.True(Engine.RunUntil(() => limit.value == 59));
				Engine.RunFrames(300);
				Assert.InRange(limit.value, 48, 49);

				// at 0 the play is not over yet: a continue is offered
				var modal = host.RunUntilOpen<PuzzleContinueModal>();
				Assert.Equal(0, limit.value);
				Assert.Contains("api/user/quest/play", host.server.Actions);
				Assert.DoesNotContain("api/user/quest/play/result", host.server.Actions);
			}
		}
	}
}
