/*
 * Runs a contact form: the user enters an address, picks an inquiry type from a dropdown and
 * writes details, all held in one ContactInfo instance. Input callbacks update that instance and
 * re-run the per-field checks, which toggle the caution objects. Confirming re-checks the inquiry
 * and detail fields. If both pass, it creates ConfirmContactModal with the same ContactInfo and a
 * reference back to this modal, which the confirm modal closes when sending.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Plain holder for the three form values. The edit modal passes its own instance by reference to
/// the confirm modal.
/// </summary>
public class ContactInfo
{
    public string mailAddress;
    public string inquiryType;
    public string detail;
    public ContactInfo(string mailAddress, string inquiryType, string detail)
    {
        this.mailAddress = mailAddress;
        this.inquiryType = inquiryType;
        this.detail = detail;
    }
}


public class EditContactModal : IModal
{

    [SerializeField]
    private GameObject confirmContactModalPrefab;

    [Header("DropDown")]
    [SerializeField]
    private Dropdown inquiryDropDown;

    [Header("InputField")]
    [SerializeField]
    private InputField mailInput;

    [SerializeField]
    private InputField detailInput;

    [Header("LocalizingTextList")]
    [SerializeField]
    private Text titleText;

    [SerializeField]
    private Text mailAddress;

    [SerializeField]
    private Text inquiryType;

    [SerializeField]
    private Text detail;

    [SerializeField]
    private Text caution;

    [SerializeField]
    private Text sendBtn;

    [SerializeField]
    private Text closeBtnText;

    [Header("Caution")]
    [SerializeField]
    private GameObject mailCaution;

    [SerializeField]
    private GameObject inquiryCaution;

    [SerializeField]
    private GameObject detailCaution;

    private GameManager gameManager;
    private GameTextManager textManager;

    private Transform parent;

    private bool inquiryFilled;
    private bool detailFilled;

    /// <summary>
    /// Starts with empty strings, so the detail check fails until the user types something.
    /// </summary>
    private ContactInfo contactInfo = new ContactInfo(string.Empty, string.Empty, string.Empty);

    /// <summary>
    /// Needs at least one dropdown option, because option 0's label is copied in as the default
    /// inquiry type; OnInquiryTypeChanged only fires when the selection changes. Must run before
    /// Open, and returns this so Open can be chained.
    /// </summary>
    public EditContactModal Init(GameManager gameManager)
    {

        this.gameManager = gameManager;

        //言語化テキストのセット
        gameManager.text.SetRawText(titleText, "ヘルプ", 42);
        gameManager.text.SetRawText(mailAddress, "メールアドレス", 32, true);
        gameManager.text.SetRawText(inquiryType, "お問い合わせ内容", 32, true);
        gameManager.text.SetRawText(detail, "詳細", 32, true);
        gameManager.text.SetRawText(caution, "1000文字まで", 24, true);
        gameManager.text.SetRawText(sendBtn, "確認", 32);
        gameManager.text.SetText(closeBtnText, "CLOSE", 32, false);

        //初期データのセット
        contactInfo.inquiryType = inquiryDropDown.options[0].text;

        //ドロップダウンの初期値によってボタンのアクティブ状態を決定
        inquiryFilled = CheckInquiryFilled();

        return this;
    }

    public void OnMailAddressChanged(string value)
    {
        contactInfo.mailAddress = value;
    }

    public void OnInquiryTypeChanged(int value)
    {
        // The index from the dropdown event selects the option label; for example, value 2 stores
        // the text of the third option.
        contactInfo.inquiryType = inquiryDropDown.options[value].text;
        //確認
        inquiryFilled = CheckInquiryFilled();
    }

    public void OnDetailChanged(string value)
    {
        contactInfo.detail = value;
        //確認
        detailFilled = CheckDetailFilled();
    }

    public IEnumerator Open(Transform parent)
    {
        this.parent = parent;
        transform.SetParent(parent, false);
        yield return Show();
        yield return new WaitWhile(() => isOpening);
    }

    /// <summary>
    /// 必須項目が記入されているか
    /// </summary>
    private bool CheckFormFilled()
    {
        // Both checks run before the && so that each caution is updated even when the first check
        // fails. The mail address check is not part of this result.
        inquiryFilled = CheckInquiryFilled();
        detailFilled = CheckDetailFilled();
        return inquiryFilled && detailFilled;
    }


    public bool CheckMailFilled()
    {

        // The normal color is reset to white in both outcomes; only whether the caution object is
        // visible differs.
        ColorBlock colorBlock = mailInput.colors;
        colorBlock.normalColor = Color.white;
        mailCaution.SetActive(false);

        // Emailアドレスが正しくない場合
        if (!IsValidMailAddress(contactInfo.mailAddress))
        {
            mailCaution.SetActive(true);
            mailInput.colors = colorBlock;
            return false;
        }
        mailInput.colors = colorBlock;
        return true;
    }

    /// <summary>
    /// Accepts any non-empty string; null and empty are the only rejected values.
    /// </summary>
    private bool IsValidMailAddress(string address)
    {
        // null、空文字
        if (string.IsNullOrEmpty(address))
        {
            return false;
        }

        return true;
    }

    public bool CheckInquiryFilled()
    {
        // There is no failing case here: the caution is hidden and true is returned for any
        // selection.
        ColorBlock colorBlock = inquiryDropDown.colors;
        colorBlock.normalColor = Color.white;
        inquiryCaution.SetActive(false);

        inquiryDropDown.colors = colorBlock;
        return true;
    }
    public bool CheckDetailFilled()
    {
        // Fails only on an exactly empty string, so detail made only of whitespace passes. The
        // caution stays visible until text is entered.
        ColorBlock colorBlock = detailInput.colors;
        colorBlock.normalColor = Color.white;
        detailCaution.SetActive(false);

        //入力がない場合
        if (contactInfo.detail == string.Empty)
        {
            detailCaution.SetActive(true);
            detailInput.colors = colorBlock;
            return false;
        }

        detailInput.colors = colorBlock;
        return true;
    }

    public void OnConfirmContact()
    {

        // When the check fails nothing opens, and the cautions set by the checks show what is
        // missing.
        if (this.CheckFormFilled())
        {
            StartCoroutine(Instantiate(confirmContactModalPrefab).GetComponent<ConfirmContactModal>()
            .Init(contactInfo, gameManager, this)
            .Open(parent));
        }
    }

    public void OnClose()
    {
        StartCoroutine(Hide(isDestroy: true));
    }
}
