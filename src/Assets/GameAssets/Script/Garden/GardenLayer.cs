/*
 * Owns the garden's drawing layers and keeps sprites culled and ordered each frame. Loop first
 * marks the sprites whose colliders overlap a box around the view, and lets each listed sprite
 * show or hide itself. It then insertion-sorts the sprite list by depth and writes each sprite's
 * list index into its local z. Init must run before Loop.
 */
using System.Collections.Generic;
using UnityEngine;

public class GardenLayer : MonoBehaviour
{
	private static readonly Vector3 VisibilityBoxOffset = new Vector3(96f, 80f, 10000f);

	[SerializeField]
	private Canvas canvas;

	[SerializeField]
	private RectTransform imageLayer;

	[SerializeField]
	private Script_SpriteStudio_ManagerDraw spriteLayer;

	[SerializeField]
	private Canvas selectedBackgroundLayer;

	[SerializeField]
	private Canvas selectedImageLayer;

	[SerializeField]
	private Script_SpriteStudio_ManagerDraw selectedSpriteLayer;

	[SerializeField]
	private Canvas selectedUILayer;

	private Camera mainCamera;

	private List<IGardenSprite> spriteList;

	public void Init(Camera mainCamera)
	{
		this.mainCamera = mainCamera;
		spriteLayer.CameraTarget = mainCamera;
		selectedSpriteLayer.CameraTarget = mainCamera;
		spriteList = new List<IGardenSprite>();
		// Fixed sorting orders stack the layers: the content canvas at -30, the sprite mesh at
		// -20, and the selected background and UI at -10.
		canvas.sortingOrder = -30;
		spriteLayer.GetComponent<MeshRenderer>().sortingOrder = -20;
		selectedBackgroundLayer.sortingOrder = -10;
		selectedUILayer.sortingOrder = -10;
	}

	public void Loop()
	{
		UpdateSpriteVisibility();
		SortSpriteList();
	}

	private void UpdateSpriteVisibility()
	{
		// The box is centred on the world origin, with half extents equal to the orthographic view
		// plus a margin. For example, size 540 and aspect 16/9 give half extents of 1056 by 620.
		Collider[] colliders = Physics.OverlapBox(Vector3.zero, new Vector3(mainCamera.orthographicSize * mainCamera.aspect + VisibilityBoxOffset.x, mainCamera.orthographicSize + VisibilityBoxOffset.y, VisibilityBoxOffset.z));
		for (int i = 0; i < colliders.Length; i++)
		{
			Script_SpriteStudio_Collider spriteCollider = colliders[i].gameObject.GetComponent<Script_SpriteStudio_Collider>();
			if (spriteCollider != null)
			{
				spriteCollider.InstanceRoot.transform.parent.GetComponent<IGardenSprite>().SetVisibleFlag();
			}
		}
		// This must come after the flag pass, because UpdateVisibility consumes and clears the
		// flag.
		for (int j = 0; j < spriteList.Count; j++)
		{
			spriteList[j].UpdateVisibility();
		}
	}

	private void SortSpriteList()
	{
		// A single insertion-sort pass. The list is kept between frames, so each pass starts from
		// the previous order.
		for (int i = 1; i < spriteList.Count; i++)
		{
			IGardenSprite sprite = spriteList[i];
			if (CompareSprite(spriteList[i - 1], sprite) > 0)
			{
				spriteList.Remove(sprite);
				int index = i - 1;
				while (index > 0 && CompareSprite(spriteList[index - 1], sprite) > 0)
				{
					index--;
				}
				spriteList.Insert(index, sprite);
			}
		}
		// Each sprite's list index becomes its local z, written only when the value changed.
		for (int j = 0; j < spriteList.Count; j++)
		{
			Transform transform = spriteList[j].transform;
			if (j != transform.localPosition.z)
			{
				transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, j);
			}
		}
	}

	/// <summary>
	/// A positive result means source belongs after target. It compares the closest cells by their
	/// column + row sum, which GridToLocal turns into a lower y as the sum grows. Ties fall to
	/// rendering priority, then to the screen offset. Example: with the same cell and priority and
	/// target 10 units right of source, the result is 1. It never returns 0.
	/// </summary>
	private int CompareSprite(IGardenSprite source, IGardenSprite target)
	{
		GardenCell sourceCell = source.GetClosestCellFrom(target);
		GardenCell targetCell = target.GetClosestCellFrom(source);
		int difference = targetCell.column - sourceCell.column + (targetCell.row - sourceCell.row);
		if (difference != 0)
		{
			return difference;
		}
		difference = target.renderingPriority - source.renderingPriority;
		if (difference != 0)
		{
			return difference;
		}
		Vector3 delta = target.transform.localPosition - source.transform.localPosition;
		if (!(delta.x - delta.y > 0f))
		{
			return -1;
		}
		return 1;
	}

	public void SetSelectedHeight(int height)
	{
		selectedImageLayer.transform.localPosition = new Vector3(0f, height, 0f);
		selectedSpriteLayer.transform.localPosition = new Vector3(0f, height, 0f);
	}

	public void AddToImageLayer(IGardenImage image)
	{
		image.transform.SetParent(imageLayer, worldPositionStays: false);
	}

	public void AddToSpriteLayer(IGardenSprite sprite)
	{
		sprite.transform.SetParent(spriteLayer.transform, worldPositionStays: false);
		sprite.SetDrawManager(spriteLayer);
		// The sprite is inserted at the front, and the next Loop sorts it into place.
		spriteList.Insert(0, sprite);
	}

	public void AddToSelectedImageLayer(IGardenImage image)
	{
		image.transform.SetParent(selectedImageLayer.transform, worldPositionStays: false);
	}

	public void AddToSelectedSpriteLayer(IGardenSprite sprite)
	{
		sprite.transform.SetParent(selectedSpriteLayer.transform, worldPositionStays: false);
		sprite.SetDrawManager(selectedSpriteLayer);
		// Removing it from the list stops sorting and visibility updates for it while it is
		// selected.
		spriteList.Remove(sprite);
	}
}
