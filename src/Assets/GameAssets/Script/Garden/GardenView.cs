/*
 * Drives the garden. Init creates the grid, the entity loader and the section flags, and wires up
 * the layer and controllers; Loop updates them each frame. Importing a garden response places
 * saved decorations per section and covers each locked section with a decoration of id 0.
 * Importing a walk list places characters, picks a gift character, adds gift balloons and
 * schedules the next gift notification. Load and OnAddDecoration hand new decorations to the
 * controller one copy at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TouchScript.Layers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class GardenView : MonoBehaviour
{
	private const int ReceiveTime = 30;

	[SerializeField]
	private GardenLayer layer;

	[SerializeField]
	private GardenContentController contentController;

	[SerializeField]
	private GardenDecorationController decorationController;

	[Header("Balloon")]
	[SerializeField]
	private GameObject giftBalloonPrefab;

	private GameManager gameManager;

	private List<IGardenDecoration> decorationList;

	private List<IGardenCharacter> characterList;

	private GardenGrid grid;

	private GardenEntityLoader entityLoader;

	/// <summary>
	/// Indexed [y, x] over the 4 by 4 section grid. A true value marks a section that appears in
	/// the imported garden.
	/// </summary>
	private bool[,] unlockedSectionFlags;

	public GardenEvent onAdd
	{
		get
		{
			return decorationController.onAdd;
		}
	}

	public GardenEvent onRemove
	{
		get
		{
			return decorationController.onRemove;
		}
	}

	public GardenEvent onSelect
	{
		get
		{
			return decorationController.onSelect;
		}
	}

	public GardenEvent onDeselect
	{
		get
		{
			return decorationController.onDeselect;
		}
	}

	public GardenEvent onChanged
	{
		get
		{
			return decorationController.onChanged;
		}
	}

	public GardenCharacterEvent onGift
	{
		get;
		private set;
	}

	public void Init(GameManager gameManager, bool interactable)
	{
		this.gameManager = gameManager;
		gameObject.AddComponent<CameraLayer>();
		decorationList = new List<IGardenDecoration>();
		characterList = new List<IGardenCharacter>();
		grid = new GardenGrid();
		entityLoader = new GardenEntityLoader(gameManager.assetBundle);
		unlockedSectionFlags = new bool[GardenUtil.SectionGridHeight, GardenUtil.SectionGridWidth];
		onGift = new GardenCharacterEvent();
		// Needs an active object tagged MainCamera. Otherwise FindWithTag returns null and
		// GetComponent throws.
		Camera mainCamera = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
		layer.Init(mainCamera);
		contentController.Init(mainCamera);
		decorationController.Init(mainCamera, layer, contentController, interactable);
		decorationController.onAdd.AddListener(OnAddDecoration);
		decorationController.onRemove.AddListener(OnRemoveDecoration);
	}

	public void Loop()
	{
		contentController.Loop();
		decorationController.Loop();
		for (int i = 0; i < characterList.Count; i++)
		{
			characterList[i].Loop();
		}
		// The layer runs last so that culling and sorting see this frame's movements.
		layer.Loop();
	}

	public void Dispose()
	{
		// Only Init sets grid, so the controllers are disposed only after Init has run.
		if (grid != null)
		{
			contentController.Dispose();
			decorationController.Dispose();
		}
	}

	public void Load(int id, int quantity, bool hasOwner)
	{
		if (!decorationController.isSelected)
		{
			StartCoroutine(LoadInternal(id, quantity, hasOwner));
		}
	}

	private IEnumerator LoadInternal(int id, int quantity, bool hasOwner)
	{
		yield return entityLoader.LoadDecorationAsync(id, quantity, hasOwner);
		IGardenDecoration decoration = entityLoader.FetchDecoration();
		// The decoration is placed at the cell under the negated anchored position of the content.
		decoration.Init(grid.GetCell(-contentController.rectTransform.anchoredPosition.x, -contentController.rectTransform.anchoredPosition.y), false, hasOwner);
		decoration.onTap.AddListener(OnTapDecoration);
		// FetchDecoration has already decremented quantity, so quantity + 1 includes the fetched
		// copy. For example, Load(7, 3, …) selects with 3.
		decorationController.Select(decoration, entityLoader.quantity + 1);
	}

	public IEnumerator Import(GardenGetResponseJSON json, bool showProgress)
	{
		float loadedCount = 0f;
		float totalCount = 0f;
		if (showProgress)
		{
			for (int j = 0; j < json.response.garden.Length; j++)
			{
				totalCount += json.response.garden[j].deco.Length;
			}
			gameManager.scene.SetProgress(0f);
		}
		for (int i = 0; i < json.response.garden.Length; i++)
		{
			GardenGetResponseJSON.Garden garden = json.response.garden[i];
			// offset.x and offset.y must lie within 0–3, or the array access throws.
			unlockedSectionFlags[garden.offset.y, garden.offset.x] = true;
			Vector2 offset = new Vector2(garden.offset.x * GardenUtil.SectionCellWidth, garden.offset.y * GardenUtil.SectionCellHeight);
			for (int k = 0; k < garden.deco.Length; k++)
			{
				GardenGetResponseJSON.Deco decorationData = garden.deco[k];
				// A quantity of 1 lets the next FetchDecoration return exactly one instance. The
				// coroutine runs only for ids that are not yet cached.
				if (!entityLoader.LoadDecoration(decorationData.id, 1, hasOwner: true))
				{
					yield return entityLoader.LoadDecorationAsync(decorationData.id, 1, hasOwner: true);
				}
				IGardenDecoration decoration = entityLoader.FetchDecoration();
				// The cell is the section offset times 12 plus the saved position. For example,
				// offset (2, 1) and position (3.4, 4.0) give cell (27, 16).
				decoration.Init(grid.GetCell(Mathf.FloorToInt(decorationData.x + offset.x), Mathf.FloorToInt(decorationData.y + offset.y)), decorationData.is_reversed > 0, hasOwner: true);
				decoration.onTap.AddListener(OnTapDecoration);
				decoration.Add(layer);
				decorationList.Add(decoration);
				if (showProgress)
				{
					loadedCount += 1f;
					gameManager.scene.SetProgress(loadedCount / totalCount);
				}
			}
		}
		// A stock of 16 covers every section of the 4 by 4 grid, so each locked section can
		// receive one decoration.
		if (!entityLoader.LoadDecoration(0, 16, hasOwner: false))
		{
			yield return entityLoader.LoadDecorationAsync(0, 16, hasOwner: false);
		}
		for (int y = 0; y < GardenUtil.SectionGridHeight; y++)
		{
			for (int x = 0; x < GardenUtil.SectionGridWidth; x++)
			{
				if (!unlockedSectionFlags[y, x])
				{
					IGardenDecoration decoration = entityLoader.FetchDecoration();
					// Each filler sits at its section's first cell; section x 1, y 2 gives cell
					// (12, 24). Fillers get no tap listener and stay out of decorationList, so
					// Export leaves them out.
					decoration.Init(grid.GetCell(x * GardenUtil.SectionCellWidth, y * GardenUtil.SectionCellHeight), isReversed: false, hasOwner: false);
					decoration.Add(layer);
				}
			}
		}
	}

	public IEnumerator Import(DradavanFriendsWalkListResponseJSON json)
	{
		bool duringGiftTime = false;
		DateTime endTime = DateTime.Now;
		DateTime now = DateTime.Now;
		// Saved times are written with now.ToString() and read back with DateTime.Parse, both
		// under the current culture.
		DateTime lastReceived = DateTime.Parse(gameManager.saveData.GardenGiftReceived);
		List<DateTime> startTimeList = new List<DateTime>();
		foreach (DradavanFriendsWalkListResponseJSON.GiveTime giveTime in json.response.give_times)
		{
			// A window opens GardenGiftWaitTime minutes after the listed start and lasts
			// ReceiveTime, 30 minutes. For example, a start of 12:00 with a wait of 15 gives a
			// window from 12:15 to 12:45.
			DateTime giftStart = DateTime.Parse(giveTime.start) + TimeSpan.FromMinutes(gameManager.saveData.GardenGiftWaitTime);
			DateTime giftEnd = giftStart + TimeSpan.FromMinutes(ReceiveTime);
			startTimeList.Add(giftStart);
			// The next day's start is also added as a candidate, so a notification can still be
			// scheduled once today's windows have passed.
			startTimeList.Add(giftStart + TimeSpan.FromDays(1.0));
			// Skips windows that are not open now, or that already contain the last receipt time.
			if (!(giftStart <= now) || !(now <= giftEnd) || (giftStart <= lastReceived && lastReceived <= giftEnd))
			{
				continue;
			}
			duringGiftTime = true;
			// When several windows are open, the last one in the list sets endTime.
			endTime = giftEnd;
			// A gift character is drawn at most once per window. A new draw happens only when the
			// stored set time is earlier than this window's start.
			if (DateTime.Parse(gameManager.saveData.GardenCharacterSetTime) < giftStart)
			{
				DradavanFriendsWalkListResponseJSON.Character[] giftCharacters = json.response.characters.Where((DradavanFriendsWalkListResponseJSON.Character goods) => goods.goods_flag != 0).ToArray();
				if (giftCharacters.Length > 0)
				{
					DradavanFriendsWalkListResponseJSON.Character character = giftCharacters[UnityEngine.Random.Range(0, giftCharacters.Length)];
					gameManager.saveData.GardenCharacterId = character.id;
					gameManager.saveData.GardenCharacterSeriesId = character.series_id;
					gameManager.saveData.GardenCharacterSetTime = now.ToString();
				}
			}
			if (gameManager.saveData.GardenCharacterId != 0)
			{
				DradavanFriendsWalkListResponseJSON.Character[] seriesCharacters = json.response.characters.Where((DradavanFriendsWalkListResponseJSON.Character character) => character.series_id == gameManager.saveData.GardenCharacterSeriesId).ToArray();
				if (seriesCharacters.Length > 0)
				{
					// Rewrites the id of the first listed character in the stored series, or of a
					// random character, so the stored pick walks in the garden.
					seriesCharacters[0].id = gameManager.saveData.GardenCharacterId;
				}
				else if (json.response.characters.Length > 0)
				{
					json.response.characters[UnityEngine.Random.Range(0, json.response.characters.Length)].id = gameManager.saveData.GardenCharacterId;
				}
			}
		}
		// Finds the smallest positive span to a future start. It stays TimeSpan.MaxValue when no
		// start is later than now.
		TimeSpan minSpan = TimeSpan.MaxValue;
		foreach (DateTime startTime in startTimeList)
		{
			TimeSpan span = startTime - now;
			if (now < startTime && span < minSpan)
			{
				minSpan = span;
			}
		}
		gameManager.notification.ScheduleGardenGift(minSpan, "ポポロキャラのプレゼント", "ポポロキャラクターズがプレゼントを持ってきたよ♪受け取れる時間は限定だから見逃さずに！");
		for (int i = 0; i < json.response.characters.Length; i++)
		{
			DradavanFriendsWalkListResponseJSON.Character characterData = json.response.characters[i];
			// Each character loads its prefab again, because the loader keeps only the latest
			// character prefab.
			yield return entityLoader.LoadCharacterAsync(characterData.id);
			IGardenCharacter character = entityLoader.FetchCharacter();
			character.Init(grid.GetRandomWalkableCell());
			// A balloon needs an open window, a positive goods flag and the stored character id.
			if (duringGiftTime && characterData.goods_flag > 0 && characterData.id == gameManager.saveData.GardenCharacterId)
			{
				GardenGiftBalloon gardenGiftBalloon = Instantiate(giftBalloonPrefab).GetComponent<GardenGiftBalloon>();
				gardenGiftBalloon.Init(character, endTime);
				character.SetGiftBalloon(gardenGiftBalloon);
				// OnGiftCharacter unsubscribes itself, so each character forwards only one gift.
				character.onGift.AddListener(OnGiftCharacter);
			}
			character.AddTo(layer);
			characterList.Add(character);
		}
		yield return null;
	}

	public GardenSaveRequestJSON Export()
	{
		return new GardenSaveRequestJSON(decorationList, unlockedSectionFlags);
	}

	private void OnTapDecoration(IGardenDecoration decoration, PointerEventData eventData)
	{
		// A tapped decoration is selected with a count of 0.
		decorationController.Select(decoration, 0);
	}

	private void OnAddDecoration(IGardenDecoration decoration)
	{
		decorationList.Add(decoration);
		// Chains copies: while stock remains, the next copy is placed beside the one just added
		// and selected. With a quantity of 3, the selections pass 3, 2 and 1, and the fourth fetch
		// returns null.
		IGardenDecoration nextDecoration = entityLoader.FetchDecoration();
		if (nextDecoration != null)
		{
			nextDecoration.Init(decoration.cell.grid.GetNextCell(decoration), isReversed: false, entityLoader.hasOwner);
			nextDecoration.onTap.AddListener(OnTapDecoration);
			decorationController.Select(nextDecoration, entityLoader.quantity + 1);
		}
	}

	private void OnRemoveDecoration(IGardenDecoration decoration)
	{
		decorationList.Remove(decoration);
	}

	private void OnGiftCharacter(IGardenCharacter character)
	{
		character.onGift.RemoveListener(OnGiftCharacter);
		onGift.Invoke(character);
	}
}
