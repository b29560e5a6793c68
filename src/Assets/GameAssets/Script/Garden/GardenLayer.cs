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
		Collider[] array = Physics.OverlapBox(Vector3.zero, new Vector3(mainCamera.orthographicSize * mainCamera.aspect + VisibilityBoxOffset.x, mainCamera.orthographicSize + VisibilityBoxOffset.y, VisibilityBoxOffset.z));
		for (int i = 0; i < array.Length; i++)
		{
			Script_SpriteStudio_Collider script_SpriteStudio_Collider = array[i].gameObject.GetComponent<Script_SpriteStudio_Collider>();
			if (script_SpriteStudio_Collider != null)
			{
				script_SpriteStudio_Collider.InstanceRoot.transform.parent.GetComponent<IGardenSprite>().SetVisibleFlag();
			}
		}
		for (int j = 0; j < spriteList.Count; j++)
		{
			spriteList[j].UpdateVisibility();
		}
	}

	private void SortSpriteList()
	{
		for (int i = 1; i < spriteList.Count; i++)
		{
			IGardenSprite gardenSprite = spriteList[i];
			if (CompareSprite(spriteList[i - 1], gardenSprite) > 0)
			{
				spriteList.Remove(gardenSprite);
				int num = i - 1;
				while (num > 0 && CompareSprite(spriteList[num - 1], gardenSprite) > 0)
				{
					num--;
				}
				spriteList.Insert(num, gardenSprite);
			}
		}
		for (int j = 0; j < spriteList.Count; j++)
		{
			Transform transform = spriteList[j].transform;
			if (j != transform.localPosition.z)
			{
				transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, j);
			}
		}
	}

	private int CompareSprite(IGardenSprite source, IGardenSprite target)
	{
		GardenCell closestCellFrom = source.GetClosestCellFrom(target);
		GardenCell closestCellFrom2 = target.GetClosestCellFrom(source);
		int num = closestCellFrom2.column - closestCellFrom.column + (closestCellFrom2.row - closestCellFrom.row);
		if (num != 0)
		{
			return num;
		}
		num = target.renderingPriority - source.renderingPriority;
		if (num != 0)
		{
			return num;
		}
		Vector3 vector = target.transform.localPosition - source.transform.localPosition;
		if (!(vector.x - vector.y > 0f))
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
		spriteList.Remove(sprite);
	}
}
