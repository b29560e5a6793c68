// Stand-in for SpriteStudio 5 Player for Unity (Script_SpriteStudio_*): no animation data and nothing drawn; a root holds its play and hide state, and a played animation has no frames, so it has ended at once.
using System.Collections.Generic;
using UnityEngine;

public class Script_SpriteStudio_Root : MonoBehaviour
{
	public enum PlayStyle
	{
		NO_CHANGE = -1,
		NORMAL = 0,
		PINGPONG = 1,
	}

	// no animation data: each name asked for gets the next index, the same one each time
	readonly List<string> animationNames = new List<string>();

	public Script_SpriteStudio_ManagerDraw InstanceManagerDraw { get; set; }

	public bool FlagHideForce;

	public int IndexAnimation { get; set; }
	public int FrameNoNow { get; set; }
	public int FrameNoEnd { get; private set; }

	public int IndexGetAnimation(string Name)
	{
		if (string.IsNullOrEmpty(Name)) {
			return -1;
		}
		var index = animationNames.IndexOf(Name);
		if (index < 0) {
			animationNames.Add(Name);
			index = animationNames.Count - 1;
		}
		return index;
	}

	// No < 0 keeps the current animation; the animation has no frames: it plays to its end at once
	public bool AnimationPlay(int No = -1, int TimesPlay = -1, int FrameInitial = -1, float RateSpeed = 0f, PlayStyle KindStylePlay = PlayStyle.NO_CHANGE, string LabelStart = "", int FrameOffsetStart = int.MinValue, string LabelEnd = "", int FrameOffsetEnd = int.MaxValue)
	{
		if (No >= 0) {
			IndexAnimation = No;
		}
		FrameNoEnd = 0;
		FrameNoNow = FrameInitial >= 0 ? FrameInitial : 0;
		return true;
	}

	public void AnimationStop()
	{
	}

	public bool AnimationPause(bool bFlagPause)
	{
		return true;
	}

	public bool AnimationCheckPlay()
	{
		return false;
	}

	public bool HideSetForce(int IDParts, bool bFlagHideForce, bool bFlagHideForceChild = false)
	{
		FlagHideForce = bFlagHideForce;
		return true;
	}
}

public class Script_SpriteStudio_ManagerDraw : MonoBehaviour
{
	public Camera CameraTarget;
}

public class Script_SpriteStudio_Collider : MonoBehaviour
{
	public Script_SpriteStudio_Root InstanceRoot;
}
