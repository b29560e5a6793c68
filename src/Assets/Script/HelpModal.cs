/*
 * Drives the help menu: Init sets the localized labels, and Open places the modal under a parent
 * and waits while it is open. Its buttons spawn child modals under the same parent. These are FAQ,
 * the privacy-consent step that leads into the contact form, and text pages built by HelpTextModal
 * from a key and a line count. Closing hides and destroys only this modal.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class HelpModal : IModal
{
    [Header("ModalPrefabs")]
    [SerializeField]
    private GameObject faqModalPrefab;
    [SerializeField]
    private GameObject confirmPolicyModalPrefab;
    [SerializeField]
    private GameObject helpTextModalPrefab;

    [Header("LocalizingTextList")]
    [SerializeField]
    private Text titleText;

    [SerializeField]
    private Text faq;

    [SerializeField]
    private Text term;

    [SerializeField]
    private Text credit;

    [SerializeField]
    private Text asct;

    [SerializeField]
    private Text psa;

    [SerializeField]
    private Text contact;

    [SerializeField]
    private Text closeBtnText;

    private GameManager gameManager;
    private Transform parent;

    public HelpModal Init(GameManager gameManager)
    {
        this.gameManager = gameManager;

        //言語化テキストのセット
        gameManager.text.SetRawText(titleText, "ヘルプ", 42);
        gameManager.text.SetRawText(faq, "FAQ", 32, true);
        gameManager.text.SetRawText(term, "ご利用規約", 32, true);
        gameManager.text.SetRawText(credit, "クレジット", 32, true);
        gameManager.text.SetRawText(asct, "特定商取引法の表記", 32, true);
        gameManager.text.SetRawText(psa, "資金決済法に基づく表記", 32, true);
        gameManager.text.SetRawText(contact, "お問い合わせ", 32, true);
        gameManager.text.SetText(closeBtnText, "CLOSE", 32, false);

        return this;
    }
    public IEnumerator Open(Transform parent)
    {
        this.parent = parent;
        yield return OpenInternal();
    }
    public IEnumerator OpenInternal()
    {
        transform.SetParent(parent, false);
        yield return Show();
        yield return new WaitWhile(() => isOpening);
    }

    #region リンク設定

    public void OnFAQ()
    {
        // FAQModal receives gameManager in its Open call instead of through an Init step.
        StartCoroutine(Instantiate(faqModalPrefab).GetComponent<FAQModal>().Open(gameManager, parent));
    }

    public void OnConfirmPolicy()
    {
        StartCoroutine(Instantiate(confirmPolicyModalPrefab).GetComponent<ConfirmPolicyModal>().Init(gameManager).Open(parent));
    }

    #endregion

    public void OnClose()
    {
        StartCoroutine(Hide(isDestroy: true));
    }

    #region 規約のコンテンツ

    /// <summary>
    /// The key packs a text prefix and a line count joined by an underscore; for example, "TERM_3"
    /// opens HelpTextModal with prefix TERM and 3 lines. Only the first two parts are used, so the
    /// prefix cannot contain an underscore. A missing count makes keySplit[1] throw, and a
    /// non-numeric one makes int.Parse throw.
    /// </summary>
    public void OnClickTextView(string key)
    {
        string[] keySplit = key.Split('_');
        StartCoroutine(this.OnClickTextViewInternal(keySplit[0], int.Parse(keySplit[1])));
    }

    public IEnumerator OnClickTextViewInternal(string key, int count)
    {
        yield return Instantiate(helpTextModalPrefab).GetComponent<HelpTextModal>().Open(key, count, this.parent, this.gameManager);
    }
    #endregion
}
