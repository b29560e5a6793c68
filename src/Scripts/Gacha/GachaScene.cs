/*
 * Drives the gacha scene through its phases: top, movie, result, then result list. Enter
 * initialises every phase, hides all but the top and runs the top page. Each Goto method hides the
 * current phase, stops the coroutine held in showCoroutine and starts the next phase's Show with
 * the same gachaItemList, so the movie phase fills the list and both result phases read it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static GachaScene;

public class GachaScene: IGameScene
{
	public class GachaItem
	{
		public int rare;
		public string name;
		public bool isNew;
		public Sprite thumbnail;
	}

	public class Parameter : IGameSceneParameter
	{
		public int pickupType;

		public Parameter (int pickupType)
		{
			this.pickupType = pickupType;
		}
	}
	
	[SerializeField] CommonHeader header;
	[SerializeField] GachaTopPhase topPhase;
	[SerializeField] GachaMoviePhase moviePhase;
	[SerializeField] GachaResultPhase resultPhase;
	[SerializeField] GachaResultListPhase resultListPhase;
	[SerializeField] GameObject tutorialManager;
	[Header("Prefab")]
	[SerializeField] Canvas canvas;
	
	List<GachaItem> gachaItemList;
	IEnumerator showCoroutine;

	override public IEnumerator Enter (IGameSceneParameter parameter)
	{
		Parameter p = parameter as Parameter;
		// A missing or other parameter type gives -1, which selects a scroll target only if some
		// gacha has display_type -1.
		int pickupType = p != null ? p.pickupType : -1;
		
		// 音楽停止
		gameManager.audio.StopMainBGM ();

		// ヘッダー生成
		header.Init (canvas.transform, gameManager);

		topPhase.Init (this, gameManager);
		moviePhase.Init (this, gameManager);
		resultPhase.Init (this, gameManager);
		resultListPhase.Init (this, gameManager);
		
		moviePhase.Hide ();
		resultPhase.Hide ();
		resultListPhase.Hide ();
		gachaItemList = new List<GachaItem>();
		
		showCoroutine = topPhase.Show(pickupType);
		yield return StartCoroutine(showCoroutine);
	}

	public void GotoMoviePhase(int id)
	{
		header.gameObject.SetActive(false);
		topPhase.Hide ();

		// Stopping the previous Show keeps two phase coroutines from running at once.
		StopCoroutine (showCoroutine);
		showCoroutine = moviePhase.Show (id, gachaItemList);
		StartCoroutine(showCoroutine);
	}

	public void GotoResultPhase()
	{
		moviePhase.Hide ();

		header.gameObject.SetActive(true);
		header.Init(canvas.transform, gameManager);

		StopCoroutine (showCoroutine);
		showCoroutine = resultPhase.Show (gachaItemList);
		StartCoroutine (showCoroutine);

		// Analytics receives the number of items drawn.
		gameManager.analytics.TrackGachaEvent (gachaItemList.Count);
	}

	public void GotoResultListPhase()
	{
		resultPhase.Hide ();

		StopCoroutine (showCoroutine);
		showCoroutine = resultListPhase.Show (gachaItemList);
		StartCoroutine (showCoroutine);
	}
}
