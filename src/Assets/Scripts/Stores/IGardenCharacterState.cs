/// <summary>
/// キャラクターの状態。IGardenCharacterStateMachine が切り替えて毎フレーム Loop する。
/// </summary>
public interface IGardenCharacterState
{
	// 状態が終わり次の状態へ移れるとき true
	bool isDone
	{
		get;
	}

	// 状態に入るときに呼ばれる
	void Init();

	// 状態の間、毎フレーム呼ばれる
	void Loop();
}

// 待機
public interface IGardenCharacterStateIdle : IGardenCharacterState
{
}

// 歩行
public interface IGardenCharacterStateWalk : IGardenCharacterState
{
}

// 喜ぶ（タップされたとき）
public interface IGardenCharacterStateCheer : IGardenCharacterState
{
}
