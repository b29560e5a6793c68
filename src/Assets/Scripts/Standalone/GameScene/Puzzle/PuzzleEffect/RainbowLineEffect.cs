/*
 * Draws the "line" animation from one cell to another and shows it until Release.
 */
using UnityEngine;

public class RainbowLineEffect : IPuzzleEffect
{
    private Script_SpriteStudio_Root root;

    public void Init(Script_SpriteStudio_Root root)
    {
        this.root = root;
        this.Release();
    }

    public void Play(PuzzleCell from, PuzzleCell to)
    {
        root.transform.localPosition = new Vector3(from.localPosition.x, from.localPosition.y, PuzzleLayer.SkillOrder);
        root.transform.rotation = Quaternion.identity;
        // Uniform scale is distance/128, and the rotation subtracts 45 degrees, so the art's
        // 45-degree axis lies along the path. For example, from (0,0) to (128,128) the distance is
        // about 181, the scale about 1.41 and the rotation 0.
        float scale = Vector2.Distance(from.localPosition, to.localPosition)/128f;
        root.transform.localScale = new Vector3(scale, scale, 1f);
        root.transform.Rotate(0, 0, (Mathf.Atan2(to.localPosition.y - from.localPosition.y, to.localPosition.x - from.localPosition.x) * Mathf.Rad2Deg) - 45f);
        root.AnimationPlay(root.IndexGetAnimation("line"));
        root.gameObject.SetActive(true);
    }

    public void Release()
    {
        root.gameObject.SetActive(false);
    }
}
