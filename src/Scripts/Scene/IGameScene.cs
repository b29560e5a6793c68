/*
 * Base for every scene. The scene manager calls Init with the game manager, then Enter while the
 * tips view is showing, then Show once it hides, then Loop each frame and Exit before the next
 * load. Every hook defaults to doing nothing.
 */
using System.Collections;
using UnityEngine;

/*
 * シーンの基底クラス
 * シーンマネージャーが Enter → Show → 毎フレーム Loop → 次のシーンへ移る前に Exit の順で呼ぶ
 */
public abstract class IGameScene : MonoBehaviour
{
	protected GameManager gameManager;

	public void Init(GameManager gameManager)
	{
		this.gameManager = gameManager;
	}

	public virtual IEnumerator Enter(IGameSceneParameter param)
	{
		yield break;
	}

	public virtual IEnumerator Show()
	{
		yield break;
	}

	public virtual void Loop()
	{
	}

	public virtual IEnumerator Exit()
	{
		yield break;
	}
}

/*
 * シーンへ渡すパラメーター
 */
public interface IGameSceneParameter
{
}

public enum GameSceneName
{
	Boot,
	Title,
	Tutorial,
	Mypage,
	AreaMap,
	Puzzle,
	PuzzleAI,
	Gacha,
	Shop,
	Stroll,
	Visit,
	DradavanFriends,
	Edit,
}
