/*
 * Holds fixed integer power values for crystals: one per single crystal type, plus a "Mix" and a
 * "Bonus" value for each listed pair of types. From looks up only the single-type values and does
 * not read the Mix or Bonus constants. The members are const, so the compiler copies their values
 * into the code that uses them; after a change, that code must be rebuilt to see the new value.
 */
using UnityEngine;

public static class PuzzleCrystalPower
{
	/// <summary>
	/// Single-crystal values: the two line types are equal at 10, and Star is the highest at 100.
	/// </summary>
	public const int Vline    = 10;
	public const int Hline    = 10;
	public const int Cross    = 30;
	public const int Around   = 20;
	public const int Star     = 100;
	public const int Magical  = 40;
	public const int Rainbow  = 30;

	/// <summary>
	/// Values for combined pairs. MixStarStar, at 170, is the largest in the class.
	/// </summary>
	public const int MixCrossXline    = 60;
	public const int MixCrossCross    = 70;
	public const int MixAroundVline   = 65;
	public const int MixAroundHline   = 70;
	public const int MixAroundCross   = 60;
	public const int MixAroundAround  = 70;
	public const int MixStarVline     = 40;
	public const int MixStarHline     = 45;
	public const int MixStarCross     = 55;
	public const int MixStarAround    = 50;
	public const int MixStarStar      = 170;
	public const int MixMagicalCross  = 50;
	public const int MixMagicalAround = 55;
	public const int MixMagicalStar   = 50;
	public const int MixSuperMagical  = 70;
	public const int MixMagicalRainbow = 120;
	public const int MixRainbowXLine  = 40;
	public const int MixRainbowCross  = 46;
	public const int MixRainbowAround = 45;
	public const int MixRainbowStar   = 40;
	public const int MixRainbowRainbow= 100;

	/// <summary>
	/// Bonus values per pair. BonusMagicalRainbow (140), BonusRainbowRainbow (150) and the other
	/// Rainbow pairs are the highest.
	/// </summary>
	public const int BonusXlineXline    = 30;
	public const int BonusCrossXline    = 50;
	public const int BonusCrossCross    = 60;
	public const int BonusAroundXline   = 50;
	public const int BonusAroundCross   = 60;
	public const int BonusAroundAround  = 70;
	public const int BonusStarXline     = 30;
	public const int BonusStarCross     = 50;
	public const int BonusStarAround    = 50;
	public const int BonusStarStar      = 30;
	public const int BonusMagicalXline  = 70;
	public const int BonusMagicalCross  = 80;
	public const int BonusMagicalAround = 90;
	public const int BonusMagicalStar   = 60;
	public const int BonusSuperMagical  = 90;
	public const int BonusMagicalRainbow = 140;
	public const int BonusRainbowXline  = 100;
	public const int BonusRainbowCross  = 110;
	public const int BonusRainbowAround = 120;
	public const int BonusRainbowStar   = 80;
	public const int BonusRainbowRainbow= 150;

	/// <summary>
	/// Maps a crystal type to its single-crystal value. Any type that is not listed returns 0 and
	/// does not throw.
	/// </summary>
	public static int From(PuzzleCrystalType type) {
		switch (type) {
		case PuzzleCrystalType.Vline:    return Vline;
		case PuzzleCrystalType.Hline:    return Hline;
		case PuzzleCrystalType.Cross:    return Cross;
		case PuzzleCrystalType.Around:   return Around;
		case PuzzleCrystalType.Star:     return Star;
		case PuzzleCrystalType.Magical:  return Magical;
		case PuzzleCrystalType.Rainbow:  return Rainbow;
		default: return 0;
		}
	}
}
