/*
 * Represents one board position. It holds the piece placed on it, overlay state for glass, ivy and
 * mana with their animations, and links to the neighbour cells a piece may move to. The grid calls
 * Init for every position, Show only for positions the level uses, then SetDestination. The space
 * and stable properties combine these links to decide whether a piece here can still fall,
 * teleport, slide or slip. Damage and mana methods update counters, play animations and sounds,
 * and raise events on the shared event manager, while pointer handlers turn drags and taps into
 * swap and tap events.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PuzzleCell : MonoBehaviour, IPuzzleRemovable, IPointerEnterHandler, IPointerClickHandler
{
    public const int Size = 90;

    public const int HalfSize = 45;

    [SerializeField]
    private GameObject glassPrefab;

    [SerializeField]
    private GameObject ivyPrefab;

    [SerializeField]
    private GameObject manaPrefab;

    private PuzzleEventManager eventManager;

    private PuzzleGrid grid;

    private PuzzleSoundManager soundManager;

    private bool isLocked;

    private safeint glassLife;

    /// <summary>
    /// Ivy has two counters. SetMark lowers the predicted life when a hit is reserved, and
    /// TakeDamage lowers the actual life when the hit lands. markable follows the predicted counter
    /// and hasIvy the actual one, so a cell whose pending marks equal its ivy life stops being
    /// markable while its ivy is still shown.
    /// </summary>
    private safeint ivyPredictedLife;

    private safeint ivyActualLife;

    private Script_SpriteStudio_Root glassRoot;

    private Script_SpriteStudio_Root ivyRoot;

    private Script_SpriteStudio_Root manaRoot;

    public PuzzlePiece piece { get; set; }

    public int column { get; private set; }

    public int row { get; private set; }

    public Vector2 localPosition { get; private set; }

    public bool exists { get; private set; }

    /// <summary>
    /// A locked cell reports no space even when it is empty; Lock and Unlock change only this.
    /// </summary>
    public bool hasSpace
    {
        get { return !this.isLocked && this.piece == null; }
    }

    public bool hasPiece
    {
        get { return this.piece != null; }
    }

    public bool hasGlass
    {
        get { return this.glassLife.value > 0; }
    }

    public bool hasIvy
    {
        get { return this.ivyActualLife.value > 0; }
    }

    public bool hasMana { get; private set; }

    public bool pieceGenerator { get; private set; }

    public bool featherCollector { get; private set; }

    public PuzzleGravityType gravity { get; private set; }

    public PuzzleCell dropDestination { get; private set; }

    public PuzzleCell teleportDestination { get; private set; }

    public PuzzleCell leftSlideDestination { get; private set; }

    public PuzzleCell rightSlideDestination { get; private set; }

    public bool markable
    {
        get { return this.ivyPredictedLife.value > 0; }
    }

    public bool mutatable
    {
        get { return false; }
    }

    /// <summary>
    /// False when no drop destination was assigned, as at a board edge, beside a missing cell or
    /// behind a wall.
    /// </summary>
    public bool hasDropSpace
    {
        get { return this.dropDestination != null && this.dropDestination.hasSpace; }
    }

    public bool hasTeleportSpace
    {
        get { return this.teleportDestination != null && this.teleportDestination.hasSpace; }
    }

    /// <summary>
    /// A slide needs the diagonal destination to be empty and a passable corner (IsOpenToSlide). It
    /// also needs nothing further to fall into: the destination's own drop target must be absent or
    /// stable.
    /// </summary>
    public bool hasLeftSlideSpace
    {
        get
        {
            return this.leftSlideDestination != null && this.leftSlideDestination.hasSpace && this.IsOpenToSlide(this.leftSlideDestination) && (this.leftSlideDestination.dropDestination == null || this.leftSlideDestination.dropDestination.stable);
        }
    }

    public bool hasRightSlideSpace
    {
        get
        {
            return this.rightSlideDestination != null && this.rightSlideDestination.hasSpace && this.IsOpenToSlide(this.rightSlideDestination) && (this.rightSlideDestination.dropDestination == null || this.rightSlideDestination.dropDestination.stable);
        }
    }

    /// <summary>
    /// Differs from the slide only in its last condition: the destination must have its own drop
    /// space, so the piece keeps falling after it arrives.
    /// </summary>
    public bool hasLeftSlipSpace
    {
        get { return this.leftSlideDestination != null && this.leftSlideDestination.hasSpace && this.IsOpenToSlide(this.leftSlideDestination) && this.leftSlideDestination.hasDropSpace; }
    }

    public bool hasRightSlipSpace
    {
        get { return this.rightSlideDestination != null && this.rightSlideDestination.hasSpace && this.IsOpenToSlide(this.rightSlideDestination) && this.rightSlideDestination.hasDropSpace; }
    }

    /// <summary>
    /// A cell with no piece is never stable. With a piece, it is stable when ivy holds it, when the
    /// piece is unswappable and alive, or when the piece is droppable and either its view is stuck
    /// or none of the six moves is available. A swappable piece that is not droppable is therefore
    /// not stable. The slide checks read a neighbour's stable, so this evaluates recursively along
    /// the chain of destinations.
    /// </summary>
    public bool stable
    {
        get
        {
            return this.hasPiece && (this.hasIvy || (!this.piece.swappable && this.piece.isAlive) || (this.piece.droppable && (this.piece.view.stuck || (!this.hasDropSpace && !this.hasTeleportSpace && !this.hasLeftSlideSpace && !this.hasRightSlideSpace && !this.hasLeftSlipSpace && !this.hasRightSlipSpace))));
        }
    }

    /// <summary>
    /// Called for all 72 positions; exists stays false and the image stays hidden until Show, so
    /// unused positions are invisible and count as absent everywhere.
    /// </summary>
    public void Init(PuzzleEventManager eventManager, PuzzleGrid grid, PuzzleSoundManager soundManager, int column, int row)
    {
        this.eventManager = eventManager;
        this.grid = grid;
        this.soundManager = soundManager;
        this.column = column;
        this.row = row;
        this.localPosition = PuzzleUtil.GridToLocal(column, row);
        this.glassLife = new safeint(0);
        this.ivyPredictedLife = new safeint(0);
        this.ivyActualLife = new safeint(0);
        this.isLocked = false;
        this.GetComponent<RectTransform>().anchoredPosition = this.localPosition;
        this.GetComponent<Image>().enabled = false;
    }

    /// <summary>
    /// Glass and ivy objects are created only when their life is above zero, so later damage calls,
    /// which return early without glass or ivy, always find them. The mana object is created for
    /// every shown cell and hidden when the cell starts without mana, which lets SpreadMana reveal
    /// it later.
    /// </summary>
    public void Show(int glassLife, int ivyLife, bool hasMana, bool pieceGenerator, bool featherCollector, PuzzleGravityType gravity)
    {
        this.exists = true;
        this.glassLife.value = glassLife;
        this.ivyPredictedLife.value = ivyLife;
        this.ivyActualLife.value = ivyLife;
        this.hasMana = hasMana;
        this.pieceGenerator = pieceGenerator;
        this.featherCollector = featherCollector;
        this.gravity = gravity;
        this.GetComponent<Image>().enabled = true;
        if (this.hasGlass)
        {
            this.glassRoot = UnityEngine.Object.Instantiate<GameObject>(this.glassPrefab).GetComponent<Script_SpriteStudio_Root>();
            this.glassRoot.transform.localPosition = new Vector3(0f, 0f, PuzzleLayer.GlassOrder);
            this.glassRoot.transform.SetParent(this.transform, false);

            // Glass life 3 or more picks glass_break_01, 2 picks glass_break_02 and 1 picks
            // glass_break_03; the animation is then stopped.
            if (glassLife >= 3)
            {
                this.glassRoot.AnimationPlay(this.glassRoot.IndexGetAnimation("glass_break_01"), 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
            }
            else if (glassLife == 2)
            {
                this.glassRoot.AnimationPlay(this.glassRoot.IndexGetAnimation("glass_break_02"), 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
            }
            else
            {
                this.glassRoot.AnimationPlay(this.glassRoot.IndexGetAnimation("glass_break_03"), 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
            }

            this.glassRoot.AnimationStop();
        }

        if (this.hasIvy)
        {
            this.ivyRoot = UnityEngine.Object.Instantiate<GameObject>(this.ivyPrefab).GetComponent<Script_SpriteStudio_Root>();
            this.ivyRoot.transform.localPosition = new Vector3(0f, 0f, PuzzleLayer.IvyOrder);
            this.ivyRoot.transform.SetParent(this.transform, false);
            this.ivyRoot.AnimationPlay(this.ivyRoot.IndexGetAnimation("ivy_break"), 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
            this.ivyRoot.AnimationStop();
        }

        this.manaRoot = UnityEngine.Object.Instantiate<GameObject>(this.manaPrefab).GetComponent<Script_SpriteStudio_Root>();
        this.manaRoot.transform.localPosition = new Vector3(0f, 0f, PuzzleLayer.ManaOrder);
        this.manaRoot.transform.SetParent(this.transform, false);
        this.manaRoot.AnimationPlay(this.manaRoot.IndexGetAnimation("mana"), 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);

        if (!this.hasMana)
        {
            this.manaRoot.AnimationStop();
            this.manaRoot.gameObject.SetActive(false);
        }
    }

    public void SetDestination(PuzzleCell dropDestination, PuzzleCell teleportDestination, PuzzleCell leftSlideDestination, PuzzleCell rightSlideDestination)
    {
        this.dropDestination = dropDestination;
        this.teleportDestination = teleportDestination;
        this.leftSlideDestination = leftSlideDestination;
        this.rightSlideDestination = rightSlideDestination;
    }

    /// <summary>
    /// Checks the two corner cells shared by this cell and a diagonal destination: (this column,
    /// destination row) and (destination column, this row). The way is open if either corner
    /// exists, has no ivy, and is empty or holds a swappable piece. Example: from column 3, row 2
    /// to column 4, row 3, the corners are (3, 3) and (4, 2).
    /// </summary>
    private bool IsOpenToSlide(PuzzleCell slideDestination)
    {
        PuzzleCell left = this.grid[this.column, slideDestination.row];
        PuzzleCell right = this.grid[slideDestination.column, this.row];
        return (left.exists && !left.hasIvy && (!left.hasPiece || left.piece.swappable)) || (right.exists && !right.hasIvy && !(right.hasPiece && !right.piece.swappable));
    }

    /// <summary>
    /// Reserves a hit on the ivy without changing what is shown; markable turns false once the
    /// predicted life reaches zero.
    /// </summary>
    public void SetMark()
    {
        this.ivyPredictedLife.value--;
    }

    /// <summary>
    /// Only ivy reacts to this call; the score, effect and mana arguments are not used, and a cell
    /// without ivy ignores it. The break animation, sound and onRemoveIvy fire once, on the hit
    /// that brings the actual life to zero, because hasIvy is false afterwards.
    /// </summary>
    public void TakeDamage(int score, PuzzleRemoveEffectType effectType, bool canSpreadMana)
    {
        if (!this.hasIvy)
            return;

        this.ivyActualLife.value--;

        if (this.ivyActualLife.value <= 0)
        {
            this.ivyRoot.AnimationPlay(this.ivyRoot.IndexGetAnimation("ivy_break"), 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
            this.soundManager.ivy.Play();
            this.eventManager.cell.onRemoveIvy.Invoke(this);
        }
    }

    /// <summary>
    /// Each hit lowers glass life by one and picks the stage from what remains. 2 or more plays
    /// glass_break_01 and 1 plays glass_break_02, both with the crack sound; 0 plays glass_break_03
    /// with the break sound and raises onRemoveGlass. Example: life 2 drops to 1 and plays
    /// glass_break_02.
    /// </summary>
    public void TakeDamageGlass()
    {
        if (!this.hasGlass)
            return;

        this.glassLife.value--;

        if (this.glassLife.value >= 2)
        {
            this.glassRoot.AnimationPlay(this.glassRoot.IndexGetAnimation("glass_break_01"), 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
            this.soundManager.glass_crack.Play();
        }
        else if (this.glassLife.value == 1)
        {
            this.glassRoot.AnimationPlay(this.glassRoot.IndexGetAnimation("glass_break_02"), 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
            this.soundManager.glass_crack.Play();
        }
        else
        {
            this.glassRoot.AnimationPlay(this.glassRoot.IndexGetAnimation("glass_break_03"), 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
            this.soundManager.glass_break.Play();
            this.eventManager.cell.onRemoveGlass.Invoke(this);
        }
    }

    /// <summary>
    /// Does nothing on a cell that already has mana, so the animation, sound and onSpreadMana
    /// happen only on the change.
    /// </summary>
    public void SpreadMana()
    {
        if (this.hasMana)
            return;

        this.hasMana = true;
        this.manaRoot.gameObject.SetActive(true);
        this.manaRoot.AnimationPlay(this.manaRoot.IndexGetAnimation("mana"), 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
        this.soundManager.mana.Play();
        this.eventManager.cell.onSpreadMana.Invoke(this);
    }

    public void Lock()
    {
        this.isLocked = true;
    }

    public void Unlock()
    {
        this.isLocked = false;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {

        // pointerPress is the object the current press started on, so dragging from one cell into
        // a neighbour arrives here with the start cell as the source.
        GameObject source = eventData.pointerPress;

        if (!source)
            return;

        PuzzleCell sourceCell = source.GetComponent<PuzzleCell>();

        if (!sourceCell)
            return;

        // Only orthogonal neighbours count, at a Manhattan distance of 1, for example rows 2 and 3
        // in the same column. Diagonal or same-cell entries are ignored, and CanSwap is not
        // consulted here.
        if (Mathf.Abs(this.row - sourceCell.row) + Mathf.Abs(this.column - sourceCell.column) == 1)
        {
            this.eventManager.swap.onSwap.Invoke(sourceCell, this);
        }
    }

    /// <summary>
    /// Every click raises onTap, whether or not the cell exists or holds a piece.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        this.eventManager.cell.onTap.Invoke(this);
    }
}
