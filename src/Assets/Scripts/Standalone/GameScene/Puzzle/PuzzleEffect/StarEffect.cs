/*
 * Flies a "star" animation from one cell to another along an arc, after an optional delay counted
 * in Loop calls. Play sets currentFrame to minus the delay and shows the root only when the delay
 * is zero. Loop counts up, reveals the root at frame 0, moves it over frames 1 to 30, and clears
 * isPlaying on frame 30.
 */
using UnityEngine;

public class StarEffect : IPuzzleEffect
{
    private Script_SpriteStudio_Root root;
    private PuzzleCell from;
    private PuzzleCell to;
    private int currentFrame;
    private float ascentOffset;
    private float ascentSpeed;
    private float scale;
    private float scalingSpeed;

    public bool isPlaying { get; private set; }

    public void Init(Script_SpriteStudio_Root root)
    {
        this.root = root;
        this.isPlaying = false;
        this.Release();
    }

    public void Play(PuzzleCell from, PuzzleCell to, int delay)
    {
        this.from = from;
        this.to = to;
        this.currentFrame = -delay;
        this.ascentOffset = 0f;
        this.ascentSpeed = 24f;
        this.scale = 1f;
        this.scalingSpeed = 0.15f;
        root.transform.localPosition = new Vector3(from.localPosition.x, from.localPosition.y, PuzzleLayer.Skill2Order);
        root.AnimationPlay(root.IndexGetAnimation("star"), 0);
        this.root.gameObject.SetActive(delay == 0);
        this.isPlaying = true;
    }

    public void Loop()
    {
        if (!isPlaying)
        {
            return;
        }
        currentFrame++;
        if (currentFrame <= 0)
        {
            if (currentFrame == 0)
            {
                this.root.gameObject.SetActive(true);
            }
            return;
        }
        if (currentFrame <= 30)
        {
            Vector2 pos = Vector2.Lerp(from.localPosition, to.localPosition, currentFrame/30f);
            // The offset is applied before it is updated, and the speed falls by 1.6 per frame
            // from 24, so after k updates the offset is 24k − 0.8k(k+1). It peaks at about 168 at
            // k = 15 and comes back to about 0 at frame 30 (k = 29), so the star lands on the
            // target.
            pos.y += ascentOffset;
            this.root.transform.localPosition = new Vector3(pos.x, pos.y, PuzzleLayer.SkillOrder);
            // Scale follows the same shape, 1 + 0.15k − 0.005k(k+1). It peaks near 2.05 and
            // returns to about 1 at frame 30.
            this.root.transform.localScale = new Vector3(scale, scale, 1f);
            ascentSpeed -= 1.6f;
            scalingSpeed -= 0.01f;
            ascentOffset += ascentSpeed;
            scale += scalingSpeed;
            if (currentFrame == 30)
            {
                isPlaying = false;
            }
        }
    }

    public void Release()
    {
        this.root.gameObject.SetActive(false);
    }
}
