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
		// a new user whose stages before the given one the server holds as cleared
		static GameServer.User NewUser(GameHost host, int upToStageId)
		{
			host.Boot();
			Assert.True(host.RunUntilScene("AreaMap"));
			var user = host.server.Users.Values.Single();
			for (int id = 2; id < upToStageId; id++) {
				user.clears[id] = new GameServer.QuestClear { clear_flag = 1, star_count = 3, hi_score = 1000 };
			}
			return user;
		}

		// the stage file the quest of the stage names (data/puzzle/stage_000N.json), as StageDetailModal reads it
		static PuzzleJSON StageFile(string path)
		{
			return JsonUtility.FromJson<PuzzleJSON>(File.ReadAllText(Path.Combine(Settings.DataPath, path)));
		}

		// the puzzle entered as StageDetailModal's start does it; the mission modal closed by a tap; the board ready for a move
		static PuzzleGrid Play(GameHost host, int stageId)
		{
			host.gameManager.saveData.TutorialPuzzle = 1;
			host.gameManager.scene.ChangeScene(GameSceneName.Puzzle, new PuzzleScene.Parameter {
				stageId = stageId, areaId = 1, stageName = (stageId - 1).ToString(), isClear = false,
				json = StageFile("puzzle/stage_" + stageId.ToString("0000") + ".json"), boosts = new int[0],
				eventId = 0, autoPlay = false, mapType = AreaMapType.Story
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
		static void Swap(GameHost host, PuzzleGrid grid, int x1, int y1, int x2, int y2)
		{
			var source = Cell(grid, x1, y1);
			Cell(grid, x2, y2).OnPointerEnter(new UnityEngine.EventSystems.PointerEventData { pointerPress = source.gameObject });
		}

		// a cell by the stage file's position (x from the left, y from the bottom)
		static PuzzleCell Cell(PuzzleGrid grid, int x, int y)
		{
			return grid[x, 8 - y];
		}

		static int Counter(Component view, string child)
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
				Assert.Equal(new[] { 6, 9 }, missions.Select(m => Counter(m, "counter")));

				// no match: the pieces go back and no move is spent
				var left = Cell(grid, 5, 0).piece;
				var right = Cell(grid, 6, 0).piece;
				Swap(host, grid, 5, 0, 6, 0);
				Assert.False(Ready(host));
				Assert.True(Engine.RunUntil(() => Ready(host)));
				Assert.Same(left, Cell(grid, 5, 0).piece);
				Assert.Same(right, Cell(grid, 6, 0).piece);
				Assert.Equal(25, Counter(header, "limitView/counter"));

				// three black: they go, the pieces above fall, new ones fill the top, and the pink three that the fall lines up go too
				var above = Cell(grid, 0, 1).piece;
				Swap(host, grid, 2, 1, 2, 0);
				Assert.True(Engine.RunUntil(() => Ready(host)));
				Assert.Same(above, Cell(grid, 0, 0).piece);
				Assert.True(Enumerable.Range(0, 72).All(i => grid[i % 8, i / 8].hasPiece));
				Assert.Equal(24, Counter(header, "limitView/counter"));
				Assert.True(Engine.RunUntil(() => Counter(missions[0], "counter") == 3));
				Assert.True(Counter(missions[1], "counter") <= 6);
				Assert.True(Engine.RunUntil(() => Counter(header, "scoreView/counter") >= 60));
			}
		}
	}
}
