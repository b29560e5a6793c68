/*
 * Creates one PuzzleMissionElement per mission target, spreads them over two rows, and passes Loop
 * and Dispose on to every element. Init must run first, because the list is created there.
 */
using System.Collections.Generic;
using UnityEngine;

public class PuzzleMissionView : MonoBehaviour
{
	[SerializeField] private Transform  raw1Transform;
	[SerializeField] private Transform  raw2Transform;
	[SerializeField] private GameObject elementPrefab;

	private List<PuzzleMissionElement> elementList;

	/// <summary>
	/// Reads elementList, so it throws a NullReferenceException before Init.
	/// </summary>
	public bool isEmpty { get { return elementList.Count == 0; } }

	public void Init(PuzzleEventManager eventManager, IPuzzleMission mission)
	{
		elementList = new List<PuzzleMissionElement>();
		for (int i = 0; i < mission.Count; i++) {
			var element = Instantiate(elementPrefab).GetComponent<PuzzleMissionElement>();
			element.Init(eventManager, mission[i]);
			elementList.Add(element);

			// With 1 to 3 targets, all go in row 1. With 4, two go in each row. With 5 or 6, three
			// go in row 1 and the rest in row 2. Any index above 5 gets no parent.
			switch (i) {
			case 0:
			case 1:
				element.transform.SetParent(raw1Transform, false);
				break;
			case 2:
				element.transform.SetParent(mission.Count != 4 ? raw1Transform : raw2Transform, false);
				break;
			case 3:
			case 4:
			case 5:
				element.transform.SetParent(raw2Transform, false);
				break;
			}
		}
	}

	public void Loop()
	{
		for (int i = 0; i < elementList.Count; i++) {
			elementList[i].Loop();
		}
	}

	public void Dispose()
	{
		for (int i = 0; i < elementList.Count; i++) {
			elementList[i].Dispose();
		}
	}
}
