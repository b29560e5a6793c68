/*
 * Drives the on-screen sprite for each kind of puzzle piece. The crystal, feather, normal, spider
 * and stone views each override the shared IPuzzlePieceView hooks. Each one picks and plays a
 * Script_SpriteStudio_Root animation from the piece's colour, crystal type or life. A view is set
 * up with Init, drawn with Show, ticked with Loop, hidden with Hide, and handed back with Release,
 * which returns it to a matching pool on PuzzlePieceManager. Hide and the inherited visible flag
 * are kept apart: crystal and normal views keep visible true for 20 Loop ticks after Hide, spider
 * and stone views keep it until their break animation stops, and the feather view clears it at
 * once.
 */
using System;
using UnityEngine;

#region Crystal
/// <summary>
/// Crystal view. The animation is chosen by crystal type and, for most types, by colour. The game
/// object is switched off at Hide, while visible lags behind by a tick countdown.
/// </summary>
public class PuzzleCrystalView : IPuzzlePieceView
{
    /// <summary>
    /// Loop ticks left before visible drops to false after Hide; 0 means no countdown is running.
    /// </summary>
    private int hidingDelay;

    public PuzzleCrystalView()
    {
    }

    #region Method

    /// <summary>
    /// Starts the sprite switched off so the view stays unseen until Show, and clears any countdown
    /// left over from earlier use.
    /// </summary>
    public override void Init(Script_SpriteStudio_Root root)
    {
        base.Init(root);

        root.gameObject.SetActive(false);

        hidingDelay = 0;
    }

    /// <summary>
    /// Picks the animation name in two steps: the crystal type selects the family (line_tate,
    /// line_yoko, cross, friend or around) and the colour selects the suffix.
    /// </summary>
    public override void Show(PuzzlePiece piece, PuzzleColorType color, PuzzleCrystalType crystalType, int life, PuzzleCounterType counterType)
    {
        base.Show(piece, color, crystalType, life, counterType);

        // Magical and Rainbow use one animation whatever the colour; every crystal type not named
        // here falls through to the around family.
        switch (crystalType)
        {
            case PuzzleCrystalType.Vline:

                switch (color)
                {
                    case PuzzleColorType.Pink:
                        root.AnimationPlay(root.IndexGetAnimation("crystal_line_tate_pink"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
                        break;
                    case PuzzleColorType.Yellow:
                        root.AnimationPlay(root.IndexGetAnimation("crystal_line_tate_yellow"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
                        break;
                    case PuzzleColorType.Green:
                        root.AnimationPlay(root.IndexGetAnimation("crystal_line_tate_green"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
                        break;
                    case PuzzleColorType.Blue:
                        root.AnimationPlay(root.IndexGetAnimation("crystal_line_tate_blue"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
                        break;
                    case PuzzleColorType.Black:
                        root.AnimationPlay(root.IndexGetAnimation("crystal_line_tate_black"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
                        break;
                    case PuzzleColorType.White:
                    // White shares the default branch, so white and any unlisted colour play the
                    // red-suffixed animation; the same mapping repeats in every colour switch
                    // below.
                    default:
                        root.AnimationPlay(root.IndexGetAnimation("crystal_line_tate_red"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
                        break;
                }
                break;
            case PuzzleCrystalType.Hline:

                switch (color)
                {
                    case PuzzleColorType.Pink:
                        root.AnimationPlay(root.IndexGetAnimation("crystal_line_yoko_pink"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
                        break;
                    case PuzzleColorType.Yellow:
                        root.AnimationPlay(root.IndexGetAnimation("crystal_line_yoko_yellow"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
                        break;
                    case PuzzleColorType.Green:
                        root.AnimationPlay(root.IndexGetAnimation("crystal_line_yoko_green"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
                        break;
                    case PuzzleColorType.Blue:
                        root.AnimationPlay(root.IndexGetAnimation("crystal_line_yoko_blue"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
                        break;
                    case PuzzleColorType.Black:
                        root.AnimationPlay(root.IndexGetAnimation("crystal_line_yoko_black"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
                        break;
                    case PuzzleColorType.White:
                    default:
                        root.AnimationPlay(root.IndexGetAnimation("crystal_line_yoko_red"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
                        break;
                }
                break;
            case PuzzleCrystalType.Cross:

                switch (color)
                {
                    case PuzzleColorType.Pink:
                        root.AnimationPlay(root.IndexGetAnimation("crystal_cross_pink"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
                        break;
                    case PuzzleColorType.Yellow:
                        root.AnimationPlay(root.IndexGetAnimation("crystal_cross_yellow"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
                        break;
                    case PuzzleColorType.Green:
                        root.AnimationPlay(root.IndexGetAnimation("crystal_cross_green"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
                        break;
                    case PuzzleColorType.Blue:
                        root.AnimationPlay(root.IndexGetAnimation("crystal_cross_blue"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
                        break;
                    case PuzzleColorType.Black:
                        root.AnimationPlay(root.IndexGetAnimation("crystal_cross_black"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
                        break;
                    case PuzzleColorType.White:
                    default:
                        root.AnimationPlay(root.IndexGetAnimation("crystal_cross_red"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
                        break;
                }
                break;
            case PuzzleCrystalType.Star:

                switch (color)
                {
                    case PuzzleColorType.Pink:
                        root.AnimationPlay(root.IndexGetAnimation("crystal_friend_pink"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
                        break;
                    case PuzzleColorType.Yellow:
                        root.AnimationPlay(root.IndexGetAnimation("crystal_friend_yellow"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
                        break;
                    case PuzzleColorType.Green:
                        root.AnimationPlay(root.IndexGetAnimation("crystal_friend_green"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
                        break;
                    case PuzzleColorType.Blue:
                        root.AnimationPlay(root.IndexGetAnimation("crystal_friend_blue"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
                        break;
                    case PuzzleColorType.Black:
                        root.AnimationPlay(root.IndexGetAnimation("crystal_friend_black"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
                        break;
                    case PuzzleColorType.White:
                    default:
                        root.AnimationPlay(root.IndexGetAnimation("crystal_friend_red"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
                        break;
                }
                break;
            case PuzzleCrystalType.Magical:
                root.AnimationPlay(root.IndexGetAnimation("crystal_magical"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
                break;
            case PuzzleCrystalType.Rainbow:
                root.AnimationPlay(root.IndexGetAnimation("crystal_rainbow"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
                break;
            // Example: a Pink crystal of a type not listed above plays crystal_around_pink.
            default:
                switch (color)
                {
                    case PuzzleColorType.Pink:
                        root.AnimationPlay(root.IndexGetAnimation("crystal_around_pink"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
                        break;
                    case PuzzleColorType.Yellow:
                        root.AnimationPlay(root.IndexGetAnimation("crystal_around_yellow"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
                        break;
                    case PuzzleColorType.Green:
                        root.AnimationPlay(root.IndexGetAnimation("crystal_around_green"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
                        break;
                    case PuzzleColorType.Blue:
                        root.AnimationPlay(root.IndexGetAnimation("crystal_around_blue"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
                        break;
                    case PuzzleColorType.Black:
                        root.AnimationPlay(root.IndexGetAnimation("crystal_around_black"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
                        break;
                    case PuzzleColorType.White:
                    default:
                        root.AnimationPlay(root.IndexGetAnimation("crystal_around_red"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
                        break;
                }
                break;
        }

        // The object is activated only after the animation is set. The countdown is reset so that
        // a Show during a pending hide cancels it, rather than letting visible drop to false later
        // while the piece is shown.
        root.gameObject.SetActive(true);
        hidingDelay = 0;
        visible = true;
    }

    public override void Loop()
    {
        base.Loop();

        // Example: after Hide sets 20, the 20th Loop call brings the count to 0 and clears
        // visible; the object itself has been inactive since Hide.
        if (0 < hidingDelay)
        {
            hidingDelay--;
            if (hidingDelay <= 0)
                visible = false;
        }
    }

    /// <summary>
    /// The sprite vanishes at once, but visible stays true for 20 more Loop ticks.
    /// </summary>
    public override void Hide()
    {
        root.gameObject.SetActive(false);
        hidingDelay = 20;
    }

    /// <summary>
    /// Unlike Hide, this clears the countdown and visible immediately, then returns this instance
    /// to the crystal pool.
    /// </summary>
    public override void Release(PuzzlePieceManager pieceManager)
    {
        root.gameObject.SetActive(false);
        hidingDelay = 0;
        visible = false;

        pieceManager.crystalViewPool.Release(this);
    }
    #endregion
}
#endregion

#region Feather
/// <summary>
/// Feather view: plays a single animation regardless of colour, type or life, with no delayed
/// hiding and no per-tick work beyond the base Loop.
/// </summary>
public class PuzzleFeatherView : IPuzzlePieceView
{
    public PuzzleFeatherView()
    {
    }

    #region Method
    public override void Show(PuzzlePiece piece, PuzzleColorType color, PuzzleCrystalType crystalType, int life, PuzzleCounterType counterType)
    {
        base.Show(piece, color, crystalType, life, counterType);

        // Passes 0 as the second argument, where the other views pass 1.
        root.AnimationPlay(root.IndexGetAnimation("feather"), 0, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
        root.gameObject.SetActive(true);

        visible = true;
    }

    /// <summary>
    /// Clears visible in the same call, so a hidden feather stops counting as visible straight
    /// away.
    /// </summary>
    public override void Hide()
    {
        root.gameObject.SetActive(false);
        visible = false;
    }

    public override void Release(PuzzlePieceManager pieceManager)
    {
        root.gameObject.SetActive(false);
        visible = false;

        pieceManager.featherViewPool.Release(this);
    }
    #endregion
}
#endregion

#region Normal
/// <summary>
/// Normal view: the colour selects the piece animation, which is held still and then replayed at
/// random intervals. Hiding uses HideSetForce rather than deactivating the object.
/// </summary>
public class PuzzleNormalView : IPuzzlePieceView
{
    /// <summary>
    /// Loop ticks until the next replay; it is reloaded from a random range after each replay.
    /// </summary>
    private int animationCount;
    /// <summary>
    /// Gives the same 20-tick lag between Hide and visible going false as the crystal view.
    /// </summary>
    private int hidingDelay;

    public PuzzleNormalView()
    {
    }

    #region Method
    public override void Init(Script_SpriteStudio_Root root)
    {
        base.Init(root);

        animationCount = 0;
        hidingDelay = 0;
    }

    public override void Show(PuzzlePiece piece, PuzzleColorType color, PuzzleCrystalType crystalType, int life, PuzzleCounterType counterType)
    {
        base.Show(piece, color, crystalType, life, counterType);

        // White and any unlisted colour share the default animation.
        switch (color)
        {
            case PuzzleColorType.Pink:
                root.AnimationPlay(root.IndexGetAnimation("piece_mymelo"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
                break;
            case PuzzleColorType.Yellow:
                root.AnimationPlay(root.IndexGetAnimation("piece_purin"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
                break;
            case PuzzleColorType.Green:
                root.AnimationPlay(root.IndexGetAnimation("piece_kero"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
                break;
            case PuzzleColorType.Blue:
                root.AnimationPlay(root.IndexGetAnimation("piece_cinnamon"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
                break;
            case PuzzleColorType.Black:
                root.AnimationPlay(root.IndexGetAnimation("piece_batsumaru"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
                break;
            case PuzzleColorType.White:
            default:
                root.AnimationPlay(root.IndexGetAnimation("piece_kitty"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
                break;
        }

        // Loading and then stopping leaves the chosen animation set but not running until
        // animationCount runs out. The HideSetForce call with false undoes the call with true that
        // Hide or Release made on a reused view.
        root.AnimationStop();
        root.HideSetForce(0, false, false);

        // Random.Range with int arguments excludes the upper bound, so the first replay comes
        // after 60 to 1199 ticks, which spreads start times across pieces.
        animationCount = UnityEngine.Random.Range(60, 1200);
        hidingDelay = 0;
        visible = true;
    }

    public override void Loop()
    {
        base.Loop();

        // Keeps counting down even while hidden, since Hide neither stops nor resets this counter.
        animationCount--;
        if (animationCount <= 0)
        {
            // Passes -1 instead of an index from IndexGetAnimation. After each replay the next
            // wait is 300 to 1199 ticks, so its minimum is longer than the first wait's.
            root.AnimationPlay(-1, -1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
            animationCount = UnityEngine.Random.Range(300, 1200);
        }

        if (0 < hidingDelay)
        {
            hidingDelay--;
            if (hidingDelay <= 0)
                visible = false;
        }
    }

    /// <summary>
    /// Forces the hide with true where Show used false. The object stays active, so Loop keeps
    /// replaying, and visible lags by 20 ticks.
    /// </summary>
    public override void Hide()
    {
        root.HideSetForce(0, true, false);

        hidingDelay = 20;
    }

    /// <summary>
    /// Unlike Hide, this clears the countdown and visible at once before returning the view to the
    /// normal pool.
    /// </summary>
    public override void Release(PuzzlePieceManager pieceManager)
    {
        root.HideSetForce(0, true, false);

        hidingDelay = 0;
        visible = false;

        pieceManager.normalViewPool.Release(this);
    }
    #endregion
}
#endregion

#region Spider
/// <summary>
/// Spider view: Show plays spider_increase, and Hide plays spider_break, then waits for it to stop
/// before switching the object off.
/// </summary>
public class PuzzleSpiderView : IPuzzlePieceView
{
    /// <summary>
    /// True from Hide until Loop sees the break animation stop.
    /// </summary>
    private bool isHiding;

    public PuzzleSpiderView()
    {
    }

    #region Method
    public override void Init(Script_SpriteStudio_Root root)
    {
        base.Init(root);

        isHiding = false;
    }

    public override void Show(PuzzlePiece piece, PuzzleColorType color, PuzzleCrystalType crystalType, int life, PuzzleCounterType counterType)
    {
        base.Show(piece, color, crystalType, life, counterType);

        root.AnimationPlay(root.IndexGetAnimation("spider_increase"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
        root.gameObject.SetActive(true);

        visible = true;
    }

    public override void Loop()
    {
        base.Loop();

        // Waits until AnimationCheckPlay returns false before deactivating the object and clearing
        // visible, so visible stays true while spider_break plays.
        if ((isHiding == true) && (root.AnimationCheckPlay() == false))
        {
            root.gameObject.SetActive(false);
            isHiding = false;

            visible = false;
        }
    }

    /// <summary>
    /// Leaves the object active so the break animation can be seen; Loop does the deactivation
    /// afterwards.
    /// </summary>
    public override void Hide()
    {
        root.AnimationPlay(root.IndexGetAnimation("spider_break"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);

        isHiding = true;
    }

    /// <summary>
    /// Deactivates and clears visible at once, without waiting for a break animation in progress.
    /// </summary>
    public override void Release(PuzzlePieceManager pieceManager)
    {
        root.gameObject.SetActive(false);
        visible = false;

        pieceManager.spiderViewPool.Release(this);
    }
    #endregion
}
#endregion

#region Stone
/// <summary>
/// Stone view: the resting frame reflects the remaining life, Damage plays a crack stage, and Hide
/// plays the last stage before Loop switches the object off.
/// </summary>
public class PuzzleStoneView : IPuzzlePieceView
{
    private bool isHiding;

    public PuzzleStoneView()
    {
    }

    #region Method
    public override void Init(Script_SpriteStudio_Root root)
    {
        base.Init(root);

        isHiding = false;
    }

    public override void Show(PuzzlePiece piece, PuzzleColorType color, PuzzleCrystalType crystalType, int life, PuzzleCounterType counterType)
    {
        base.Show(piece, color, crystalType, life, counterType);

        // Maps life to a stage: 3 or more gives stone_break_01, exactly 2 gives stone_break_02,
        // and 1, 0 or a negative value gives stone_break_03.
        if (3 <= life)
            root.AnimationPlay(root.IndexGetAnimation("stone_break_01"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
        else if (2 == life)
            root.AnimationPlay(root.IndexGetAnimation("stone_break_02"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
        else
            root.AnimationPlay(root.IndexGetAnimation("stone_break_03"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);

        // Stopped right away so the stone rests on the chosen stage instead of playing it through.
        root.AnimationStop();

        root.gameObject.SetActive(true);

        visible = true;
    }

    public override void Loop()
    {
        base.Loop();

        // Same wait as the spider view: the object stays active and visible stays true until the
        // break animation stops.
        if ((isHiding == true) && (root.AnimationCheckPlay() == false))
        {
            root.gameObject.SetActive(false);
            isHiding = false;

            visible = false;
        }
    }

    public override void Hide()
    {
        // Reuses the final stage, stone_break_03, as the break animation. This time it plays
        // through, because nothing here stops it.
        root.AnimationPlay(root.IndexGetAnimation("stone_break_03"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);

        isHiding = true;
    }

    /// <summary>
    /// Plays, without stopping, the stage Show would pick for one more life point. Damage(2) or
    /// higher plays stone_break_01, which is Show's choice at 3. Damage(1), 0 or lower plays
    /// stone_break_02, which is Show's choice at 2.
    /// </summary>
    public override void Damage(int life)
    {
        if (2 <= life)
            root.AnimationPlay(root.IndexGetAnimation("stone_break_01"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
        else
            root.AnimationPlay(root.IndexGetAnimation("stone_break_02"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
    }

    /// <summary>
    /// Deactivates and pools the view without waiting for a break animation started by Hide.
    /// </summary>
    public override void Release(PuzzlePieceManager pieceManager)
    {
        root.gameObject.SetActive(false);
        visible = false;

        pieceManager.stoneViewPool.Release(this);
    }
    #endregion
}
#endregion
