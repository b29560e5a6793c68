/*
 * Heart request dialog. Init stores gameManager and the parent and sets the labels, including the
 * resend interval from game data. Open runs the controller's first load behind a loading overlay,
 * then attaches and shows the modal and returns only when isOpening turns false. Init must come
 * before Open, which relies on both stored values.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HeartRequestModal : IModal {

    [Header("LocalizeText")]
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text noteText;

    [SerializeField]
    private Text closeBtnText;

    [SerializeField]
    private HeartRequestController controller;

    private GameManager gameManager;
    private Transform parent;

    public HeartRequestModal Init(GameManager gameManager, Transform parent) {
        this.gameManager = gameManager;
        this.parent = parent;

        gameManager.text.SetRawText(titleText, "おねだり", 42, false);
        gameManager.text.SetRawText(noteText, "同じ友達へのおねだりは" + (gameManager.data.send_heart_interval + "時間に1回").ChangeColor("#ff0156") + "までだよ♪", 24, false);
        gameManager.text.SetText(closeBtnText, "CLOSE", 36, false);
        return this;
    }

    public IEnumerator Open() {
        var loading = gameManager.GetComponent<ModalFactory>().CreateLoading();
        loading.Open(parent, false);


        // The parent doubles as the canvas under which the controller opens its own loading
        // overlay.
        yield return controller.Init(gameManager, parent, this);
        transform.SetParent(parent, false);

        loading.Close();
        yield return Show();
        yield return new WaitWhile(()=> isOpening);
    }
    public void OnClose() {
        StartCoroutine(Hide(true));
    }
}
