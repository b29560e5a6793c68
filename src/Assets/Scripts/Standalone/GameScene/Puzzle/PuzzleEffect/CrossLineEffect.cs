/*
 * Shows a line animation centred on a cell, rotated about the z axis by the given degrees, using
 * the "3_line" clip when large is true and "1_line" otherwise.
 */
using UnityEngine;

public class CrossLineEffect : IPuzzleEffect
{
    private Script_SpriteStudio_Root root;

    public bool isPlaying { get { return this.root.AnimationCheckPlay(); } }

    public void Init(Script_SpriteStudio_Root root)
    {
        this.root = root;
        this.Release();
    }

    public void Play(PuzzleCell cell, float rotation, bool large)
    {
        this.root.transform.localPosition = new Vector3(cell.localPosition.x, cell.localPosition.y, PuzzleLayer.SkillOrder);
        // Sets the rotation outright rather than adding to it, so the angle from an earlier Play
        // never accumulates.
        this.root.transform.rotation = Quaternion.Euler(0, 0, rotation);
        this.root.AnimationPlay(this.root.IndexGetAnimation(large ? "3_line" : "1_line"));
        this.root.gameObject.SetActive(true);
    }

    public void Release()
    {
        this.root.gameObject.SetActive(false);
    }
}
