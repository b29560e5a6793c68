/*
 * Shows one login-bonus reward. A loading overlay covers the parent while the reward icon loads
 * from the asset bundle. The thumbnail, the localized message line, the mailbox notice and the "x"
 * count are then filled in before the modal attaches and animates in. Open finishes only after the
 * player closes it with OK, which is what lets a caller show rewards one after another.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LoginBonusModal : IModal
{
    [SerializeField]
    private Image thumbnail;
    [SerializeField]
    private Text countText;
    [Header("Localization")]
    [SerializeField]
    private Text getText;
    [SerializeField]
    private Text alertText;
    [SerializeField]
    private Text okButtonText;

    public IEnumerator Open(Transform parent, GameManager gameManager, int type_id, int id, int give_count)
    {
        var loading = gameManager.modal.CreateLoading();
        loading.Open(parent, false);

        var loader = gameManager.assetBundle.Icon(GameUtil.GetIconName(type_id, id));
        yield return loader.Load();
        thumbnail.sprite = loader.asset;

        gameManager.text.SetRawText(getText, gameManager.text.GetText(GameTextKey.GetNameKey(type_id, id)) + "を" + give_count + "個手に入れました", 28);
        gameManager.text.SetRawText(alertText, "※メールボックスで受け取れます", 20, true);

        countText.text = "x" + give_count;

        loading.Close();
        this.transform.SetParent(parent, false);
        yield return Show();
        // Holds the caller's yield until isOpening clears; OnClickOKButton starts Hide for that.
        yield return new WaitWhile(() => isOpening);
    }

    public void OnClickOKButton()
    {
        StartCoroutine(Hide());
    }
}
