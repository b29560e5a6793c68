/*
 * Virtualized vertical list: data items go into dataList, but only the rows visible in the
 * viewport get row objects, and these are recycled from a pool as the user scrolls. Init must run
 * first; it stores the collaborators and returns an event that fires once the user scrolls past
 * the middle. Callers use that event to fetch more items and then call SetContentHeight.
 * Thumbnails are cached per data index in thumbnailList, so a row that scrolls back into view
 * reuses its loaded sprite instead of loading again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[Serializable]
public sealed class ModalScrollViewEvent : UnityEvent
{
}


public class ModalScrollView : MonoBehaviour
{
	[SerializeField]
	private Sprite commonUserThumbnail;
	private INode node;
	private GameObject nodePrefab;
	public List<IModalScrollViewData> dataList = new List<IModalScrollViewData>();
	public List<INode> nodeList { get ; private set; }
	private ScrollRect scrollRect;
	protected Transform contentTF;
	public ModalScrollViewEvent onExpandContent { get; private set; }
	private GameManager gameManager;
	private IModal modal;
	private Transform canvasTF;
	private IModalTab tab;
	private IModalScrollController controller;
	private bool isInitialized = false;
	/// <summary>
	/// Armed flag for onExpandContent; it is cleared when the event fires and re-armed by
	/// SetContentHeight.
	/// </summary>
	private bool isExpanded = true;
	private List<INode> activeNodeList;
	/// <summary>
	/// Pool of hidden rows, reused before any new row is instantiated.
	/// </summary>
	private Stack<INode> inactiveNodeList;
	/// <summary>
	/// Indexed by data index, holding null for rows that have never been shown.
	/// </summary>
	private List<NodeThumbnail> thumbnailList;

	public ModalScrollViewEvent Init (GameObject nodePrefab, GameManager gameManager, Transform contentTF, ScrollRect scrollRect, IModal modal, Transform canvasTF, IModalTab tab = null, IModalScrollController controller = null)
	{
		this.nodePrefab = nodePrefab;
		node = nodePrefab.GetComponent<INode>();
		// The prefab itself is measured, so the row height is known before any instance exists.
		node.SetNodeHeight();
		this.gameManager = gameManager;
		this.contentTF = contentTF;
		this.scrollRect = scrollRect;
		this.modal = modal;
		this.canvasTF = canvasTF;
		this.tab = tab;
		this.controller = controller;
		onExpandContent = new ModalScrollViewEvent();
		activeNodeList = new List<INode>();
		inactiveNodeList = new Stack<INode>();
		thumbnailList = new List<NodeThumbnail>();
		dataList = new List<IModalScrollViewData>();
		nodeList = new List<INode>();
		isInitialized = true;
		return onExpandContent;
	}

	public void Add <T> (T data) where T : IModalScrollViewData
	{
		dataList.Add(data);
	}

	public void SetContentHeight ()
    {
        AdjustContentHeight();
        isExpanded = true;
    }

	public void AdjustContentHeight ()
	{
		var contentSize = scrollRect.content.sizeDelta;
		// Content is at least as tall as the viewport; for example, 30 items of height 136 give
		// 4080.
		contentSize.y = Mathf.Max(scrollRect.viewport.rect.height, dataList.Count * node.height);
        scrollRect.content.sizeDelta = contentSize;
        Render();
	}

	public void Render ()
	{
		// Render is hooked to scrolling and can be called before Init.
		if (!isInitialized)
			return;
		
		// Every visible row is hidden and returned to the pool, and then the visible range is
		// rebuilt from scratch.
		for (int j = activeNodeList.Count - 1; j >= 0; j--)
		{
			var node = activeNodeList[j];
			node.Hide();
			inactiveNodeList.Push(node);
			activeNodeList.RemoveAt(j);
		}

		// First visible index comes from the scroll offset: an offset of 250 with rows of 100
		// gives 2.
		var startIndex = Mathf.Max(0, Mathf.FloorToInt(scrollRect.content.anchoredPosition.y/node.height));
		// This is a pixel budget, not a row count: viewport height plus one row covers a partly
		// visible row at each edge.
		var displayCountInScreen = Mathf.FloorToInt(scrollRect.viewport.rect.height + node.height);

		// heightCount grows by one row height per row, so a 600 viewport with rows of 100 gives a
		// budget of 700 and up to 7 rows.
		for (int i = startIndex, heightCount = 0; i < dataList.Count && heightCount < displayCountInScreen; i++, heightCount += node.height)
		{
			INode _node;

			if (inactiveNodeList.Count > 0)
			{
				_node = inactiveNodeList.Pop();
			}
			else
			{
				_node = AddNode(i);
			}

			_node.SetPosition(-(i * _node.height));
			_node.Show(dataList[i]);
			SetThumbnail (i, _node);
			activeNodeList.Add(_node);
		}

		// Scroll view 拡張用判定 上からスクロールして0.5を切ったら
		if (scrollRect.verticalNormalizedPosition <= 0.5 && isExpanded == true)
		{
			onExpandContent.Invoke();
			isExpanded = false;
		}
	}

	/// <summary>
	/// A new row is initialized once: with the tab if one was given, otherwise with the controller,
	/// otherwise with plain Init. Pooled rows keep that setup.
	/// </summary>
	private INode AddNode (int index)
	{
		var _node = Instantiate(nodePrefab).GetComponent<INode>();
		nodeList.Add(_node);

		if (tab != null) 
		{
			_node.InitWithTab(gameManager, canvasTF, modal, tab);
		} else if (controller != null)
		{
			_node.InitWithController(gameManager, modal, controller, canvasTF);
		}
		else
		{
			_node.Init(gameManager, modal, canvasTF);
		}
		// Passing false keeps the prefab's local layout instead of preserving its world position.
		_node.transform.SetParent(scrollRect.content, false);

		return _node;
	}

	/// <summary>
	/// On a cache miss a load starts: URLs containing "http" are fetched by NodeThumbnail, and
	/// anything else goes to the row's LoadAssetBundle. On a cache hit the stored sprite is
	/// assigned, and that sprite is still null while its load is running.
	/// </summary>
	private void SetThumbnail (int index, INode inode)
	{
		if (thumbnailList.Count - 1 < index || thumbnailList[index] == null) // ダウンロードしてないとき
		{
			var url = inode.GetThumbnailUrl ();
			var thumbnail = new NodeThumbnail ();

			if (!String.IsNullOrEmpty (url) && url.Contains ("http")) // Web上の外部サーバから取る場合
			{
				StartCoroutine (thumbnail.LoadThumbnail (url, inode));
			}
			else 
			{
				StartCoroutine (inode.LoadAssetBundle (thumbnail));
			}

			while (thumbnailList.Count <= index) // 飛ばした行の分も空けて、この行の位置に置く
			{
				thumbnailList.Add (null);
			}
			thumbnailList[index] = thumbnail;
		}
		else if (thumbnailList[index].isLoadingThumbnail)
		{
			inode.SetThumnail (thumbnailList[index].thumbnail);
		}
		else
		{
			inode.SetThumnail (thumbnailList[index].thumbnail);
		}
	}

	public void DeleteFromDataList (int index)
	{
		dataList.RemoveAt(index);
		// Keeps thumbnailList aligned with dataList, so later indices still match their images
		// after the shift.
		if (index < thumbnailList.Count && thumbnailList.Count > 0)
		{
			thumbnailList.RemoveAt(index);
		}
	}

	public int GetThumbnailListCount ()
	{
		return thumbnailList.Count;
	}

	public void ClearDataList ()
	{
		dataList.Clear();
		nodeList.Clear();
		thumbnailList.Clear();
	}

	public void ResetViewContent ()
	{
		// 1 is the top of a vertical ScrollRect, and clearing the cache makes every row load its
		// thumbnail again.
		scrollRect.verticalNormalizedPosition = 1;
		thumbnailList.Clear();
	}

	/// <summary>
	/// Wired to the ScrollRect's value change, so the visible rows follow the scroll position.
	/// </summary>
	public void OnValueChanged (Vector2 v)
	{
		Render();
	}
}
