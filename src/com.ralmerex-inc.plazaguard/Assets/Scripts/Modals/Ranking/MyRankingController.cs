/*
 * Fills the player's own ranking row. Init sets the name and thumbnail only for the puzzle tab,
 * Replace writes the rank, total and the star or follower marker for any tab, and
 * EmptyFollowerRank shows placeholders.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MyRankingController : MonoBehaviour
{
	// INSPECTOR
	// ================================================================
	[SerializeField]
	private GameObject starImg;

	[SerializeField]
	private GameObject followerTextObj;

	[SerializeField]
	private Image thumbnailImg;

	[SerializeField]
	private Text nameText;

	[SerializeField]
	private Text totalText;

	[SerializeField]
	private Text rankText;


	// PUBLIC
	// ================================================================
	public IEnumerator Init(int tabType, RankingListResponseJSON.MyRank data, GameManager gameManager)
	{
		// On any other tab Init does nothing, so the name and thumbnail keep whatever they showed
		// before.
		if(tabType == (int)RankingModal.TabType.Puzzle)
		{
			if(string.IsNullOrEmpty(data.name))
			{
				nameText.text = "名無しさん";
			}
			else
			{
				nameText.text = data.name;
			}

			if(!string.IsNullOrEmpty(data.thumbnail_url))
			{
				var _request = new WebRequestUtil.TextureRequest(data.thumbnail_url);
				yield return _request.Send();
				thumbnailImg.sprite = _request.sprite;
			}
		}
	}

	public void Replace(int type, RankingListResponseJSON.MyRank data)
	{
		// A rank of 0 is displayed as "-" rather than "0"; any other value is printed as-is.
		if(data.rank == 0)
		{
			rankText.text = "-";
		}
		else
		{
			rankText.text = data.rank.ToString();
		}

		totalText.text = data.number.ToString();

		// Both markers are hidden first so that exactly one is active after the branch: the star
		// for Puzzle, the follower text for every other tab.
		starImg.SetActive(false);
		followerTextObj.SetActive(false);
		if(type == (int)RankingModal.TabType.Puzzle)
		{
			starImg.SetActive(true);
		}
		else
		{
			followerTextObj.SetActive(true);
		}
	}

	public void EmptyFollowerRank()
	{
		rankText.text = "-";
		totalText.text = "-";
		starImg.SetActive(false);
		followerTextObj.SetActive(true);
	}
}
