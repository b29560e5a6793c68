/*
 * Plays "frontenergy" once at a cell. The caller's repeated Loop calls then switch to the "loop"
 * clip as soon as that first clip stops, and set isLooping. Visibility goes through HideSetForce
 * rather than SetActive.
 */
using UnityEngine;

public class ExplodingRainbowEffect : IPuzzleEffect
{
    private Script_SpriteStudio_Root root;

    public bool isLooping { get; private set; }
    public bool isPlaying { get { return root.AnimationCheckPlay(); } }

    public void Init(Script_SpriteStudio_Root root)
    {
        this.root = root;
        this.Release();
    }

    public void Play(PuzzleCell cell)
    {
        this.root.transform.localPosition = new Vector3(cell.localPosition.x, cell.localPosition.y, PuzzleLayer.Skill2Order);
        root.AnimationPlay(root.IndexGetAnimation("frontenergy"), 1);
        root.HideSetForce(0, false, false);
        this.isLooping = false;
    }

    public void Loop()
    {
        // The same check also restarts "loop" whenever it stops playing.
        if (!this.isPlaying)
        {
            root.AnimationPlay(root.IndexGetAnimation("loop"), 0);
            this.isLooping = true;
        }
    }

    public void Release()
    {
        root.HideSetForce(0, true, false);
    }
}
