/*
 * Shows one pickup notice as an image that leads to the gacha scene. Open sets the
 * don't-show-today toggle from the saved date, downloads the image named by the notice
 * description, and then waits until closing finishes. On close, the saved date becomes today when
 * the toggle is on and DateTime.MinValue otherwise. MinValue keeps the day check in MypageScene
 * passing on the next visit.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MypagePickupModal : IModal
{
    [SerializeField]
#pragma warning disable 0649
    private Image image;
    [SerializeField]
    private Toggle dontShowTodayToggle;
#pragma warning restore 0649
    private GameManager gameManager;
    private NoticeListResponseJSON.Result json;

    public IEnumerator Open(Transform parent, GameManager gameManager, NoticeListResponseJSON.Result json)
    {
        this.gameManager = gameManager;
        this.json = json;
        System.DateTime lastPickupCheckDayOfDontShowToday = System.DateTime.Parse(gameManager.saveData.PickupDontShowToday);
        // The toggle starts on when the saved date is today or later: saved today gives 0 days, so
        // on; saved yesterday gives 1, so off. The saved string must parse, or DateTime.Parse
        // throws.
        this.dontShowTodayToggle.isOn = (System.DateTime.Today - lastPickupCheckDayOfDontShowToday).Days <= 0;

        var loading = gameManager.modal.CreateLoading();
        loading.Open(parent, false);
        var imageRequest = new WebRequestUtil.TextureRequest(Config.MediaURLWithHost + "/images/popup/" + json.description);
        yield return imageRequest.Send();
        this.image.sprite = imageRequest.sprite;
        loading.Close();
        this.transform.SetParent(parent, false);
        yield return Show();
        yield return new WaitWhile(() => isOpening);
    }

    public void OnClickThumbnail()
    {
        gameManager.analytics.TrackPopupClickEvent();
        // The notice title must hold an integer for the GachaScene parameter; a non-numeric title
        // makes int.Parse throw.
        gameManager.scene.ChangeScene(GameSceneName.Gacha, new GachaScene.Parameter(int.Parse(json.title)));
    }

    public void OnClickCloseButton()
    {
        if (this.dontShowTodayToggle.isOn)
        {
            gameManager.saveData.PickupDontShowToday = System.DateTime.Today.ToShortDateString();
        }
        else
        {
            gameManager.saveData.PickupDontShowToday = System.DateTime.MinValue.ToShortDateString();
        }

        StartCoroutine(Hide());
    }
}
