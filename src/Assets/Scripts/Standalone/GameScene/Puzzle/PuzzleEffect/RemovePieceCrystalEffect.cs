/// <summary>
/// Plays the "middle" animation at a piece's view position on the piece-effect layer, toggling
/// visibility through HideSetForce. Init starts the effect hidden, and Play returns the effect
/// itself so a caller can chain the call or keep the reference.
/// </summary>
public class RemovePieceCrystalEffect : IPuzzleEffect
{
    private Script_SpriteStudio_Root root;

    public bool isPlaying { get { return root.AnimationCheckPlay(); } }

    public void Init(Script_SpriteStudio_Root root)
    {
        this.root = root;
        this.Release();
    }

    public RemovePieceCrystalEffect Play(PuzzlePiece piece)
    {
        this.root.transform.localPosition = new UnityEngine.Vector3(piece.view.transform.localPosition.x, piece.view.transform.localPosition.y, PuzzleLayer.PieceEffectOrder);
        this.root.AnimationPlay(this.root.IndexGetAnimation("middle"));
        this.root.HideSetForce(0, false, false);
        return this;
    }

    public void Release()
    {
        this.root.HideSetForce(0, true, false);
    }
}
