/*
 * Plays the "magical_magical" animation at a cell on the Skill2 layer and shows it by activating
 * the GameObject. Init hides it through Release, and isPlaying follows the animation's own playing
 * state.
 */
using UnityEngine;

public class SuperMagicalEffect : IPuzzleEffect
{
    private Script_SpriteStudio_Root root;

    public bool isPlaying { get { return root.AnimationCheckPlay(); } }

    public void Init(Script_SpriteStudio_Root root)
    {
        this.root = root;
        this.Release();
    }

    public void Play(PuzzleCell cell)
    {
        this.root.transform.localPosition = new Vector3(cell.localPosition.x, cell.localPosition.y, PuzzleLayer.Skill2Order);
        root.AnimationPlay(root.IndexGetAnimation("magical_magical"), 1);
        this.root.gameObject.SetActive(true);
    }

    public void Release()
    {
        this.root.gameObject.SetActive(false);
    }
}
