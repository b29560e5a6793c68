// The player's puzzle board: a finger's swipe from one cell to the next and its tap on a cell, as Unity's event system
// sends them; the board on screen in text (each cell's piece as the code's types name it, the header's counters); a
// developer's scene played by itself once the game has booted, as Unity's editor plays one.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

static class Board
{
	// colours by PuzzleColorType (None: a magical crystal), crystals by PuzzleCrystalType, obstacles by PuzzleObstacleType
	const string Colours = "*WPYGBKR";
	const string Crystals = " vhxosmr";
	const string Obstacles = " VXSC";

	// the cell where a finger lands: the active cell of that column and row as the code counts them (row 0 at the top),
	// that a ray hits (a cell out of the stage shows no image)
	static PuzzleCell Cell(int column, int row)
	{
		var cell = Engine.Objects.Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<PuzzleCell>())
			.LastOrDefault(c => c.column == column && c.row == row && c.GetComponent<Image>().enabled);
		if (cell == null) {
			Console.WriteLine("no cell at column " + column + ", row " + row);
		}
		return cell;
	}

	// swipe C R C2 R2: the finger goes down on one cell (the event system's pointerPress is the object that takes the
	// press, the cell's click handler), enters the next and is lifted there (no click: it was pressed elsewhere);
	// cell C R: the finger goes down and up on one cell, a click
	public static void Touch(int[] at)
	{
		var from = Cell(at[0], at[1]);
		var to = at.Length == 4 ? Cell(at[2], at[3]) : from;
		if (from == null || to == null) {
			return;
		}
		var data = Program.Touch(from.gameObject);
		if (from == to) {
			foreach (var handler in from.GetComponents<IPointerClickHandler>()) {
				handler.OnPointerClick(data);
			}
			return;
		}
		foreach (var handler in to.GetComponents<IPointerEnterHandler>()) {
			handler.OnPointerEnter(data);
		}
		foreach (var handler in from.GetComponents<IPointerUpHandler>()) {
			handler.OnPointerUp(data);
		}
	}

	// a scene played by itself, as the editor plays a developer's scene: the game's scene manager loads it with no
	// parameter, and the editor's console shows the game's log lines from then on
	public static void LoadScene(string name)
	{
		var gameManager = UnityEngine.Object.FindObjectOfType<GameManager>();
		if (gameManager == null || !Enum.TryParse<GameSceneName>(name, out var scene)) {
			Console.WriteLine("no scene " + name + " (the game boots first)");
			return;
		}
		Debug.Output = Console.Out;
		gameManager.scene.ChangeScene(scene);
	}

	// the number an image counter shows: its digits' images, or its value where the prefab holds no digit
	public static string Shown(ImageCounter counter)
	{
		var digits = counter.GetComponentsInChildren<ImageDigit>().Where(d => d.gameObject.activeSelf).Select(d => d.digit.ToString()).ToArray();
		return digits.Length > 0 ? string.Concat(digits) : Mathf.Max(0, counter.value).ToString();
	}

	// the board: the header's counters on one line, then the rows from the top, each cell's piece and what lies on the
	// cell, walls between cells as | and under them as ---
	public static void Print()
	{
		var header = UnityEngine.Object.FindObjectOfType<PuzzleHeader>();
		var cells = Engine.Objects.Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<PuzzleCell>()).ToArray();
		if (header == null || cells.Length == 0) {
			return;
		}
		var grid = new PuzzleCell[PuzzleGrid.Width, PuzzleGrid.Height];
		foreach (var cell in cells) {
			grid[cell.column, cell.row] = cell;
		}
		var walls = grid[0, 0].GetComponentInParent<PuzzleGrid>().wallList;
		// the footer's items grey out while pieces move (a swipe then is not taken)
		var footer = UnityEngine.Object.FindObjectOfType<PuzzleFooter>();
		var moving = footer != null && footer.GetComponentsInChildren<Button>().All(b => !b.interactable);
		Console.WriteLine("   board:" + string.Concat(header.GetComponentsInChildren<ImageCounter>().Where(c => c.gameObject.activeInHierarchy).Select(c => "  " + Label(c) + " " + Shown(c))) + (moving ? "  (moving)" : ""));
		Console.WriteLine("       " + string.Join("   ", Enumerable.Range(0, PuzzleGrid.Width)));
		for (int y = 0; y < PuzzleGrid.Height; y++) {
			var line = new StringBuilder("   " + y + "  ");
			var under = new StringBuilder("      ");
			for (int x = 0; x < PuzzleGrid.Width; x++) {
				line.Append(x > 0 && walls.HasWallBetween(grid[x - 1, y], grid[x, y]) ? "|" : " ").Append(Code(grid[x, y]));
				under.Append(y + 1 < PuzzleGrid.Height && walls.HasWallBetween(grid[x, y], grid[x, y + 1]) ? " ---" : "    ");
			}
			Console.WriteLine(line.ToString().TrimEnd());
			if (under.ToString().Trim().Length > 0) {
				Console.WriteLine(under.ToString().TrimEnd());
			}
		}
	}

	// the header counter's name: the limit's title (moves or time), the score, a mission's target, the target score
	static string Label(ImageCounter counter)
	{
		var parent = counter.transform.parent;
		if (parent.GetComponents<PuzzleLimitView>().Length > 0) {
			return parent.Find("titleImage").GetComponent<Image>().sprite.name.Replace("Sprite", "");
		}
		if (parent.GetComponents<PuzzleScoreView>().Length > 0) {
			return "score";
		}
		var mission = parent.GetComponents<PuzzleMissionElement>().FirstOrDefault();
		if (mission != null) {
			// the mission's icon
			return ((PuzzleMissionTarget)typeof(PuzzleMissionElement).GetField("target", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(mission)).type.ToString();
		}
		return "target";
	}

	// three letters a cell: its piece (colour and crystal, obstacle and its life, F a feather, . none), then what lies on
	// the cell (# glass, % ivy, ~ mana); blank where the stage has no cell
	static string Code(PuzzleCell cell)
	{
		if (cell == null || !cell.exists) {
			return "   ";
		}
		var piece = cell.piece;
		string code;
		if (piece == null) {
			code = ". ";
		} else if (piece.type == PuzzlePieceType.Feather) {
			code = "F ";
		} else if (piece.obstacleType != PuzzleObstacleType.None) {
			code = Obstacles[(int)piece.obstacleType] + piece.actualLife.value.ToString();
		} else {
			code = Colours[(int)piece.color].ToString() + Crystals[(int)piece.crystalType];
		}
		return code + (cell.hasIvy ? "%" : cell.hasGlass ? "#" : cell.hasMana ? "~" : " ");
	}
}
