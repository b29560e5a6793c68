/*
 * Chooses up to count targets for a star crystal, taking hard cells (markable cells, glass,
 * obstacles) before the rest, with each group shuffled. At frame 10, Loop launches one star effect
 * per target and then drives them with LoopStars. Once none is flying and frame 40 is reached, it
 * returns the pooled effects and ends.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Star crystal (the friend): sends count stars from the origin, first to what is hard to reach
/// (ivy, glass, obstacles), then to any piece; each star hits its target, or with a mix turns it
/// into that crystal and sets it off.
/// </summary>
public class StarCrystalTask : ExplodingCrystalTask
{
    private int count = 0;

    private List<StarEffect> effectList = null;
    private ExplodingCrystalEffect explodingEffect = null;

    public StarCrystalTask(PuzzleCell origin, PuzzleCell associated, int count, PuzzleCrystalType mix, int power, int bonus)
        : base(origin, associated, mix, power, bonus)
    {
        this.count = count;
        effectList = new List<StarEffect>();
    }

    public override void Play()
    {
        base.Play();

        List<PuzzleCell> hardList = new List<PuzzleCell>();
        List<PuzzleCell> otherList = new List<PuzzleCell>();

        for (int r = 0; r < PuzzleGrid.Height; r++)
        {
            for (int c = 0; c < PuzzleGrid.Width; c++)
            {
                PuzzleCell cell = grid[c, r];

                if (cell == origin || cell == associated)
                {
                    continue;
                }

                // Cells where neither the cell nor its piece can be marked are skipped. After this
                // test, a cell that is not markable itself must have a piece, so the piece.type
                // check below never reads a missing piece.
                if (!cell.markable && !(cell.hasPiece && cell.piece.markable))
                {
                    continue;
                }

                if (cell.markable || cell.hasGlass || cell.piece.type == PuzzlePieceType.Obstacle)
                {
                    hardList.Add(cell);
                }
                else
                {
                    otherList.Add(cell);
                }
            }
        }

        hardList.Shuffle();
        otherList.Shuffle();
        hardList.AddRange(otherList);

        // Stops when markList holds count entries or the candidates run out: count 3 with one hard
        // cell and five others takes the hard cell and two others.
        for (int i = 0; i < hardList.Count && markList.Count < count; i++)
        {
            AddToMarkList(hardList[i], markList);
        }

        explodingEffect = effectManager.explodingCrystalEffectPool.Acquire();
        explodingEffect.Play(origin);
        soundManager.bomb_friend.Play();
    }

    public override void Loop()
    {
        base.Loop();

        switch (currentFrame)
        {
            case 1:
                RemoveExploding();
                break;
            case 10:
                // one star after another
                for (int i = 0; i < markList.Count; i++)
                {
                    StarEffect effect = effectManager.starEffectPool.Acquire();
                    // Each star gets (i + 1) * 4 as its third argument: 4, 8, 12 and so on.
                    effect.Play(origin, grid[markList[i].column, markList[i].row], (i + 1) * 4);
                    effectList.Add(effect);
                }
                break;
        }

        // Stars are only looped once they exist, from frame 11 on.
        if (currentFrame <= 10)
        {
            return;
        }

        bool flying = LoopStars(effectList, effect => effect.isPlaying, effect => effect.Loop());

        // Ending waits for frame 40 at least, however fast the stars land.
        if (!flying && currentFrame >= 40)
        {
            for (int i = effectList.Count - 1; i >= 0; i--)
            {
                effectManager.starEffectPool.Release(effectList[i]);
                effectList.RemoveAt(i);
            }
            effectManager.explodingCrystalEffectPool.Release(explodingEffect);
            isPlaying = false;
        }
    }
}
