/*
 * Builds the body for saving a garden by splitting absolute decoration cells into a section offset
 * and a position within that section. First, one Garden entry is made for each unlocked section,
 * in row-major order. Then each decoration is attached to the entry whose offset matches its
 * section. The response body is empty.
 */
using System;
using System.Collections.Generic;

// 庭園保存
[Serializable]
public class GardenSaveRequestJSON : IRequestJSON
{
	public Request request;

	public GardenSaveRequestJSON(List<IGardenDecoration> list, bool[,] unlockedSectionFlags)
	{
		request = new Request();
		request.garden = new List<Garden> ();

		// Walks the section grid row by row, so entries appear in the order (0,0), (1,0) and so
		// on, with x as the column.
		for (int row = 0; row < GardenUtil.SectionGridHeight; row++) {
			for (int col = 0; col < GardenUtil.SectionGridWidth; col++) {
				Garden garden = new Garden () {
					offset = new Offset () {
						x = col,
						y = row
					},
					deco = new List<Deco> ()
				};

				// Locked sections get no entry at all, so decorations that fall in them are
				// dropped later.
				if (unlockedSectionFlags [row, col] == false) {
					continue;
				}

				request.garden.Add(garden);
			}
		}
		for (int i = 0; i < list.Count; i++) {
			IGardenDecoration gardenDecoration = list[i];
			UnityEngine.Debug.Log (gardenDecoration.cell.column + "," + gardenDecoration.cell.row);
			// The remainder gives the cell inside the section. If SectionCellWidth were 8, column
			// 19 would give x = 3.
			Deco deco = new Deco () {
				id = gardenDecoration.id,
				x = gardenDecoration.cell.column % GardenUtil.SectionCellWidth,
				y = gardenDecoration.cell.row % GardenUtil.SectionCellHeight,
				is_reversed = gardenDecoration.isReversed ? 1 : 0
			};

			// Integer division gives the section index. With the same width of 8, column 19 would
			// give xAt = 2.
			int xAt = gardenDecoration.cell.column / GardenUtil.SectionCellWidth;
			int yAt = gardenDecoration.cell.row / GardenUtil.SectionCellHeight;

			// Scans linearly for the matching section. If none matches, for example because the
			// section is locked, the decoration is not sent.
			for (int j = 0; j < request.garden.Count; j++) {
				Garden garden = request.garden [j];
				if (xAt == garden.offset.x && yAt == garden.offset.y) {
					garden.deco.Add (deco);
					break;
				}
			}
		}
	}

	[Serializable]
	public class Request
	{
		public List<Garden> garden;
	}

	[Serializable]
	public class Garden
	{
		public Offset offset;
		public List<Deco> deco;
	}

	[Serializable]
	public class Offset
	{
		public int x;
		public int y;
	}

	[Serializable]
	public class Deco
	{
		public int id;
		public int x;
		public int y;
		public int is_reversed;
	}
}

[Serializable]
public class GardenSaveResponseJSON : IResponseJSON
{
	public Response response;

	[Serializable]
	public class Response
	{}
}
