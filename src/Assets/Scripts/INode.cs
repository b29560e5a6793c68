/*
 * Base class for rows in a pooled scroll list. It caches the row's pixel height from its
 * RectTransform, places the row vertically, swaps its thumbnail sprite, and clears and deactivates
 * itself when it goes back to the pool. Subclasses override the Init variants, Show,
 * GetThumbnailUrl and LoadAssetBundle, whose defaults do nothing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public abstract class INode : MonoBehaviour
{
	public int height { get; protected set; }
	public int halfHeight { get; protected set; }
	public RectTransform rectTransform;
	public Image thumbnail;
	[SerializeField]
	private GameObject nodePrefab;

	private void Awake ()
	{
		SetNodeHeight();	
	}

	public virtual void SetNodeHeight ()
	{
		// Height is floored to whole pixels, and halfHeight uses integer division, so a height of
		// 101 gives 50.
		height = Mathf.FloorToInt(rectTransform.rect.height);
		halfHeight = Mathf.FloorToInt(height / 2);
	}

	public void SetThumnail (Sprite thumbnail)
	{
		// A row without a thumbnail Image simply ignores the sprite.
		if (this.thumbnail == null) return;
		this.thumbnail.sprite = thumbnail;
	}

	public virtual void Init (GameManager gameManager, IModal modal, Transform canvasTF)
	{

	}

	public virtual void InitWithController(GameManager gameManager, IModal modal, IModalScrollController controller, Transform canvasTF)
	{
		
	}

	public virtual void InitWithTab (GameManager gameManager, Transform canvasTF, IModal modal, IModalTab tab)
	{
		
	}

	public void SetPosition (float y)
	{
		// X stays 0, and callers pass a negative y so that row i sits i heights below the top.
		rectTransform.anchoredPosition = new Vector2(0, y);
	}

	public virtual void Show (IModalScrollViewData _data)
	{
		
	}

	public virtual void Hide ()
	{
		// Stops only the coroutines this row started itself. Clearing the sprite keeps a recycled
		// row from showing the previous item's image, and Show is expected to reactivate the row.
		StopAllCoroutines();
		if (thumbnail != null)
		{
			thumbnail.sprite = null;
		}
		gameObject.SetActive(false);
	}

	public virtual string GetThumbnailUrl ()
	{
		return null;
	}

	public virtual IEnumerator LoadAssetBundle (NodeThumbnail nodeThumbnail)
	{
		yield break;
	}
}
