/*
 * Plays the "cristal_frontstar" animation at a cell on the piece-effect layer. Unlike the effects
 * that call SetActive, it toggles visibility through HideSetForce, passing false on Play and true
 * on Release.
 */
using UnityEngine;

public class ExplodingCrystalEffect : IPuzzleEffect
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
        this.root.transform.localPosition = new Vector3(cell.localPosition.x, cell.localPosition.y, PuzzleLayer.PieceEffectOrder);
        root.AnimationPlay(root.IndexGetAnimation("cristal_frontstar"), 0);
        root.HideSetForce(0, false, false);
    }

    public void Release()
    {
        root.HideSetForce(0, true, false);
    }
}
