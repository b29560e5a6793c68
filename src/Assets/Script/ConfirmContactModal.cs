/*
 * Shows the contact form's contents for a final check, then hands the message to the device's mail
 * app through a mailto URL. Init must run before Open: it fills the labels, copies the ContactInfo
 * into the display fields and builds the mail body with device details appended. When the user
 * sends, the editing modal that created this one is closed first. The mailer is then launched with
 * a URL-encoded subject and body, and after a short wait this modal hides and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class ConfirmContactModal : IModal
{

    [Header("LocalizingTextList")]
    [SerializeField]
    private Text titleText;

    [SerializeField]
    private Text confirmText;

    [SerializeField]
    private Text mailTitle;


    [SerializeField]
    private Text inquiryTitle;


    [SerializeField]
    private Text detailTitle;


    [SerializeField]
    private Text cancelBtn;

    [SerializeField]
    private Text sendBtn;

    [SerializeField]
    private Text closeBtnText;

    [Header("ConfirmContent")]
    [SerializeField]
    private Text mailAddress;

    [SerializeField]
    private Text inquiryType;

    [SerializeField]
    private Text detail;

    private GameManager gameManager;
    private Transform parent;
    private ContactInfo data;
    private EditContactModal editContactModal;
    private string body;

    /// <summary>
    /// Label-to-value pairs appended to the mail body, one line per entry. Init adds fixed keys, so
    /// a second Init on the same instance would throw on the duplicate keys.
    /// </summary>
    private Dictionary<string, string> userInfoList = new Dictionary<string, string>();

    /// <summary>
    /// Returns this so the caller can chain Open, as EditContactModal does.
    /// </summary>
    public ConfirmContactModal Init(ContactInfo data, GameManager gameManager, EditContactModal editContactModal)
    {
        this.gameManager = gameManager;
        this.data = data;
        this.editContactModal = editContactModal;

        //言語化テキストのセット
        gameManager.text.SetRawText(titleText, "ヘルプ", 42);
        gameManager.text.SetRawText(confirmText, "ご入力いただいた内容を送信します。\nよろしいですか？", 32, true);
        gameManager.text.SetRawText(mailTitle, "メールアドレス", 32, true);
        gameManager.text.SetRawText(inquiryTitle, "お問い合わせ内容", 32, true);
        gameManager.text.SetRawText(detailTitle, "詳細", 32, true);
        gameManager.text.SetText(cancelBtn, "CANCEL", 32, true);
        gameManager.text.SetRawText(sendBtn, "メール起動", 32);
        gameManager.text.SetText(closeBtnText, "CLOSE", 32, false);

        //入力内容
        mailAddress.text = data.mailAddress;
        inquiryType.text = data.inquiryType;
        detail.text = data.detail;


        //送信用メール用コンテンツ
        userInfoList.Add("お問い合わせコード", gameManager.data.contactId);
        userInfoList.Add("端末", SystemInfo.deviceModel);
        userInfoList.Add("OS", SystemInfo.operatingSystem);
        string version = string.Empty;
        
        version = Config.VersionCodeForAndroid.ToString();
        // The version entry is the numeric Android version code from Config, while the build
        // number entry uses Config.VersionName.
        userInfoList.Add("アプリVersion", version);
        userInfoList.Add("ビルド番号", Config.VersionName);
        // Width then height in pixels, for example 1080x1920.
        userInfoList.Add("解像度", Screen.width.ToString() + "x" + Screen.height.ToString());


        // The body is the user's detail text, a blank line, a note asking the sender not to change
        // what follows, then the device lines, for example "App crashes\n\n<note>\nOS : ...".
        body = data.detail + "\n\n下記情報の変更や削除はなさらずに、そのまま送信してください。";

        foreach (KeyValuePair<string, string> user in userInfoList)
        {
            body += "\n" + user.Key + " : " + user.Value;
        }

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
        // Open only finishes once the inherited isOpening flag turns false, so a caller yielding
        // on Open waits that long.
        yield return new WaitWhile(() => isOpening);
    }


    public void OnClose()
    {
        StartCoroutine(Hide(isDestroy: true));
    }

    public void OnSend()
    {
        StartCoroutine(SendInternal());
    }

    private IEnumerator SendInternal()
    {
        // The edit modal is closed first so that only this modal remains while the mail app takes
        // over.
        editContactModal.OnClose();
        // The recipient comes from game data. The address the user typed is shown in this modal
        // but is not put into the mail.
        string email = gameManager.data.contactMailAddress;
        string subject = "お問い合わせ(" + data.inquiryType + ")";
        //件名と本文をURLエンコードする
        subject = System.Uri.EscapeDataString(subject);
        string escapedBody = System.Uri.EscapeDataString(body);

        //メーラーを起動
        Application.OpenURL("mailto:" + email +
                            "?subject=" + subject + "&body=" + escapedBody);
        // After the mailer is launched, a quarter-second wait passes before this modal closes
        // itself.
        yield return new WaitForSeconds(0.25f);
        OnClose();
    }

}
