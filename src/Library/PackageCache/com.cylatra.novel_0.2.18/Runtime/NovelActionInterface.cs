using System.Collections;

//ノベルの各アクションが持つ操作
public interface NovelActionInterface
{
	//次表示の為に初期化
	void Init();

	//次の行へ進むかを伝える
	void SetIsNext(bool isNext);

	//この行のアクションを操作していく
	IEnumerator PlayAction(NovelData data);
}
