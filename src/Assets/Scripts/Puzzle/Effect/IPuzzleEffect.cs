/// <summary>
/// An effect of a PuzzleEffectPool: it gets its SpriteStudio root once and is hidden when released
/// </summary>
public interface IPuzzleEffect
{
	void Init(Script_SpriteStudio_Root root);

	void Release();
}
