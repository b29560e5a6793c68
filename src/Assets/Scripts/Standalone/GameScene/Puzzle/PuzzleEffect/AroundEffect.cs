/*
 * Plays the "around" animation at a cell's board position on the skill layer. Init hides the root
 * through Release, Play shows it, and isPlaying reports whether the animation is still running.
 */
using UnityEngine;

public class AroundEffect : IPuzzleEffect
{
    private Script_SpriteStudio_Root root;

    public bool isPlaying { get { return this.root.AnimationCheckPlay(); } }

    public void Init(Script_SpriteStudio_Root root)
    {
        this.root = root;
        this.Release();
    }

    public void Play(PuzzleCell cell)
    {
        this.root.transform.localPosition = new Vector3(cell.localPosition.x, cell.localPosition.y, PuzzleLayer.SkillOrder);
        this.root.AnimationPlay(this.root.IndexGetAnimation("around"));
        this.root.gameObject.SetActive(true);
    }

    public void Release()
    {
        this.root.gameObject.SetActive(false);
    }
}
