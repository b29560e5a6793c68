/// <summary>
/// IGardenCharacterStateMachine.ChangeState で指定する状態名。
/// </summary>
public enum GardenCharacterStateName
{
	Idle,
	Walk,
	Cheer,
	// 歩行頻度に従って Walk か Idle を選ぶ
	Random,
}
