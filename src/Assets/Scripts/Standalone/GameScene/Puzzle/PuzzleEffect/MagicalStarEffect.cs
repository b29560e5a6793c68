/*
 * Moves a "star" animation in a straight line between two cells over eight calls to Loop, which
 * the caller drives repeatedly. isPlaying stays true through frame 8.
 */
using UnityEngine;

public class MagicalStarEffect : IPuzzleEffect
{
    private Script_SpriteStudio_Root root;
    private PuzzleCell from;
    private PuzzleCell to;
    private int currentFrame;

    public bool isPlaying { get { return currentFrame <= 8; } }

    public void Init(Script_SpriteStudio_Root root)
    {
        this.root = root;
        this.Release();
    }

    public void Play(PuzzleCell from, PuzzleCell to)
    {
        this.from = from;
        this.to = to;
        this.currentFrame = 0;
        this.root.transform.localPosition = new Vector3(from.localPosition.x, from.localPosition.y, PuzzleLayer.Skill2Order);
        root.AnimationPlay(root.IndexGetAnimation("star"), 0);
        this.root.gameObject.SetActive(true);
    }

    public void Loop()
    {
        currentFrame++;
        if (currentFrame <= 8)
        {
            // Each call advances by a linear step of 1/8. Frame 4 sits halfway, frame 8 lands on
            // the target, and the ninth call only ends isPlaying.
            this.root.transform.localPosition = new Vector3(Mathf.Lerp(from.localPosition.x, to.localPosition.x, currentFrame / 8f), Mathf.Lerp(from.localPosition.y, to.localPosition.y, currentFrame / 8f), PuzzleLayer.Skill2Order);
        }
    }

    public void Release()
    {
        this.root.gameObject.SetActive(false);
    }
}
