/*
 * Shows a decoration through a SpriteStudio root and takes part in GardenLayer's culling and
 * sorting. Init waits one frame in a coroutine before it finds the root and enables child box
 * colliders as triggers. Calls guarded on root do nothing before that. Add puts the decoration in
 * the sorted sprite layer, and Select moves it to the selected layer, outside the sorted list.
 */
using System.Collections;
using UnityEngine;

public class SpriteGardenDecoration : IGardenDecoration, IGardenSprite
{
	private Script_SpriteStudio_Root root;
	private bool visibleFlag;

	public GardenRenderingPriority renderingPriority
	{
		get
		{
			return GardenRenderingPriority.Decoration;
		}
	}

	public override void Init(GardenCell cell, bool isReversed, bool hasOwner)
	{
		base.Init(cell, isReversed, hasOwner);
		visibleFlag = false;
		StartCoroutine(InitInternal());
	}

	private IEnumerator InitInternal()
	{
		yield return null;
		root = GetComponentInChildren<Script_SpriteStudio_Root>();
		BoxCollider[] colliders = GetComponentsInChildren<BoxCollider>();
		for (int i = 0; i < colliders.Length; i++)
		{
			colliders[i].enabled = true;
			colliders[i].isTrigger = true;
		}
	}

	public override void Select(GardenLayer layer)
	{
		base.Select(layer);
		layer.AddToSelectedSpriteLayer(this);
	}

	public override void Add(GardenLayer layer)
	{
		base.Add(layer);
		layer.AddToSpriteLayer(this);
	}

	public void SetDrawManager(Script_SpriteStudio_ManagerDraw drawManager)
	{
		if (root != null)
		{
			root.InstanceManagerDraw = drawManager;
		}
	}

	public void SetVisibleFlag()
	{
		visibleFlag = true;
	}

	public void UpdateVisibility()
	{
		if (!root)
		{
			return;
		}
		// Decorations with id 0 are never hidden or paused here.
		if (id == 0)
		{
			return;
		}
		// A hidden decoration also pauses its animation, and resumes it when shown again.
		if (root.FlagHideForce && visibleFlag)
		{
			root.HideSetForce(0, bFlagHideForce: false, bFlagHideForceChild: false);
			root.AnimationPause(bFlagPause: false);
		}
		else if (!root.FlagHideForce && !visibleFlag)
		{
			root.HideSetForce(0, bFlagHideForce: true, bFlagHideForceChild: false);
			root.AnimationPause(bFlagPause: true);
		}
		visibleFlag = false;
	}

	public GardenCell GetClosestCellFrom(IGardenSprite source)
	{
		// Returns the footprint cell nearest the other sprite's cell, so a large decoration sorts
		// by its nearest part.
		return cell.grid.GetClosestCell(source, this);
	}

	Transform IGardenSprite.transform
	{
		get
		{
			return transform;
		}
	}
}
