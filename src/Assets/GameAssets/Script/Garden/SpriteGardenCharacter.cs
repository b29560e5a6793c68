/*
 * Shows a garden character through a SpriteStudio root and takes part in GardenLayer's culling and
 * sorting as a single-cell sprite. Init starts a coroutine that runs one frame later. It finds the
 * root, makes child box colliders enabled triggers for the layer's overlap test, and installs the
 * state machine. Until then root is null, so Play, SetDrawManager and UpdateVisibility do nothing.
 */
using System.Collections;
using UnityEngine;

public class SpriteGardenCharacter : IGardenCharacter, IGardenSprite
{
	private Script_SpriteStudio_Root root;
	private bool visibleFlag;

	public GardenRenderingPriority renderingPriority
	{
		get
		{
			return GardenRenderingPriority.Character;
		}
	}

	public bool isPlaying
	{
		get
		{
			return root != null && root.AnimationCheckPlay();
		}
	}

	public override void Init(GardenCell cell)
	{
		base.Init(cell);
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
		SetStateMachine(new SpriteGardenCharacterStateMachine(this));
	}

	public override void AddTo(GardenLayer layer)
	{
		base.AddTo(layer);
		layer.AddToSpriteLayer(this);
	}

	public void Play(string name, int times)
	{
		if (root != null)
		{
			root.AnimationPlay(root.IndexGetAnimation(name), times, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
		}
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
		// HideSetForce is called only when visibility changes. The flag is then cleared, so the
		// sprite stays shown only while GardenLayer marks it every frame.
		if (root.FlagHideForce && visibleFlag)
		{
			root.HideSetForce(0, bFlagHideForce: false, bFlagHideForceChild: false);
		}
		else if (!root.FlagHideForce && !visibleFlag)
		{
			root.HideSetForce(0, bFlagHideForce: true, bFlagHideForceChild: false);
		}
		visibleFlag = false;
	}

	public GardenCell GetClosestCellFrom(IGardenSprite source)
	{
		return cell;
	}

	Transform IGardenSprite.transform
	{
		get
		{
			return transform;
		}
	}
}
