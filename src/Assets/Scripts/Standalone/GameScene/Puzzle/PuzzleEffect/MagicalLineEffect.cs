/*
 * Stretches a "rainbow" line animation from one cell towards another and shows it until Release.
 */
using UnityEngine;

public class MagicalLineEffect : IPuzzleEffect
{
    private Script_SpriteStudio_Root root;

    public bool isPlaying { get { return this.root.AnimationCheckPlay(); } }

    public void Init(Script_SpriteStudio_Root root)
    {
        this.root = root;
        this.Release();
    }

    public void Play(PuzzleCell from, PuzzleCell to)
    {
        root.transform.localPosition = new Vector3(from.localPosition.x, from.localPosition.y, PuzzleLayer.SkillOrder);
        root.transform.rotation = Quaternion.identity;
        // The sprite is scaled on y by distance/1000 and turned by the angle to the target minus
        // 90 degrees, so its up axis points at the target. For example, from (0,0) to (0,500)
        // gives a y scale of 0.5 and zero rotation.
        root.transform.localScale = new Vector3(1f, Vector2.Distance(from.localPosition, to.localPosition)/1000f, 1f);
        root.transform.Rotate(0, 0, (Mathf.Atan2(to.localPosition.y - from.localPosition.y, to.localPosition.x - from.localPosition.x) * Mathf.Rad2Deg) - 90f);
        root.AnimationPlay(root.IndexGetAnimation("rainbow"));
        root.gameObject.SetActive(true);
    }

    public void Release()
    {
        root.gameObject.SetActive(false);
    }
}
