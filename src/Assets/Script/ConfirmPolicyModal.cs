/*
 * Handles the privacy-consent step of the contact flow. Init sets the localized labels, and Open
 * attaches the modal under the given parent and shows it. Agreeing creates EditContactModal under
 * the same parent and waits for that modal's Open coroutine to end. Only then does this modal hide
 * and destroy itself, so the consent screen stays underneath while the form is in use.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ConfirmPolicyModal : IModal
{
    [SerializeField]
    private GameObject editContactModalPrefab;

    [Header("LocalizingTextList")]
    [SerializeField]
    private Text titleText;

    [SerializeField]
    private Text contact;

    [SerializeField]
    private Text description;

    [SerializeField]
    private Text agreeBtn;

    [SerializeField]
    private Text closeBtnText;


    private GameManager gameManager;
    private Transform parent;

    public ConfirmPolicyModal Init(GameManager gameManager)
    {

        this.gameManager = gameManager;

        //言語化テキストのセット
        gameManager.text.SetRawText(titleText, "ヘルプ", 42);
        gameManager.text.SetRawText(contact, "お問い合わせ", 32, true);
        gameManager.text.SetRawText(description, "お問い合わせいただいた際に収集する個人情報は、回答及びサービス向上のために利用致します。\nプライバシーポリシーをご確認頂き、ご同意の上お問い合わせください。", 24, true);
        gameManager.text.SetRawText(agreeBtn, "同意する", 32);
        gameManager.text.SetText(closeBtnText, "CLOSE", 32, false);


        return this;
    }

    public IEnumerator Open(Transform parent)
    {
        this.parent = parent;
        transform.SetParent(parent, false);
        yield return Show();
        yield return new WaitWhile(() => isOpening);
    }

    public void OnEditContactInfo()
    {
        StartCoroutine(OpenEditContact());
    }
    private IEnumerator OpenEditContact()
    {
        // Yielding on the nested Open keeps this coroutine alive until the edit modal stops
        // opening. The parent stored by Open is reused, so both modals sit in the same container.
        yield return Instantiate(editContactModalPrefab).GetComponent<EditContactModal>().Init(gameManager).Open(parent);
        OnClose();
    }


    public void OnClose()
    {
        StartCoroutine(Hide(isDestroy: true));
    }

}
