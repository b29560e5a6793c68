using UnityEngine;
using UnityEngine.UI;

public class AreaMapCharaController : MonoBehaviour
{
    /// <summary>
    /// エリアマップキャラクター
    /// </summary>
    [SerializeField]
    Image charaObj;

    /// <summary>
    /// キャラクター画像を設定
    /// </summary>
    /// <param name="character">キャラクター画像</param>
    /// <param name="isShow">表示状態</param>
    public void SetCharacter(Sprite character, bool isShow)
    {
        this.charaObj.sprite = character;
        this.charaObj.SetNativeSize();

        this.charaObj.gameObject.SetActive(isShow);
    }
}
