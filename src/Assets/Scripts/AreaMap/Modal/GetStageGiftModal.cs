/*
 * Shows one reward in a modal. Init must run first, because Open uses the stored GameManager for
 * texts and icon loading. Open is a coroutine: it fills in the image, name and count, attaches the
 * modal under the parent, shows it, then waits while isOpening is true. The OK button starts Hide.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ステージ初クリアの報酬を1つ見せるモーダル
/// </summary>
public class GetStageGiftModal : IModal
{
    [SerializeField] private Image itemImage;
    [Header("LocalizingTextList")]
    [SerializeField] private Text itemNameText;
    [SerializeField] private Text itemCountText;
    [SerializeField] private Text okBtnText;

    private GameManager gameManager;

    public void Init(GameManager gameManager)
    {
        this.gameManager = gameManager;
        gameManager.text.SetRawText(okBtnText, "OK", 36);
    }

    /// <summary>
    /// 報酬を表示し、閉じるまで待つ。画像がnullならアイコンを読み込む
    /// </summary>
    public IEnumerator Open(Transform parent, Sprite itemSprite, int goodsTypeId, int goodsId, int count)
    {
        if (itemSprite == null)
        {
            // The icon is loaded by name from the asset bundle, and the coroutine waits on the
            // loader before taking its asset.
            var loader = gameManager.assetBundle.Icon(GameUtil.GetIconName(goodsTypeId, goodsId));
            yield return loader.Load();
            itemSprite = loader.asset;
        }
        itemImage.sprite = itemSprite;
        gameManager.text.SetRawText(itemNameText, gameManager.text.GetText(GameTextKey.GetNameKey(goodsTypeId, goodsId)), 28);
        // A count of 3 shows as "x3".
        itemCountText.text = "x" + count.ToString();

        // With false the modal keeps its local position, not its world position.
        transform.SetParent(parent, false);
        yield return Show();
        yield return new WaitWhile(() => isOpening);
    }

    public void OnClickOKButton()
    {
        StartCoroutine(Hide(true));
    }
}
