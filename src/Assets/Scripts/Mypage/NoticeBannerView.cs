/*
 * Fills the my-page notice banner from the server's notice list. Init hides the banner image and
 * requests up to 20 notices of the banner type. When any come back, it parses the first result's
 * description as JSON NoticeData and hands it to the single banner element to load. With no
 * results the image stays hidden.
 */
using System.Collections;
using UnityEngine;

public class NoticeBannerView : MonoBehaviour
{
    [SerializeField]
#pragma warning disable 0649
    private NoticeBannerElement bannerElement;
#pragma warning restore 0649
    private GameManager gameManager;

    public IEnumerator Init(GameManager gameManager)
    {
        this.gameManager = gameManager;

        bannerElement.SetImageEnable(false);

        yield return RequestNotice();
    }

    private IEnumerator RequestNotice()
    {
        string platform = GetPlatformName();
        int type = 2; //バナー
        int offset = 0;
        int limit = 20;

        GameAPIRequest<NoticeListResponseJSON> request = gameManager.api.Post(
            new NoticeListRequestJSON(platform, type, offset, limit));
        yield return request.Send();

        if(request.result.response.results.Length == 0)
        {
            yield break;
        }

        NoticeData noticeData = JsonUtility.FromJson<NoticeData>(request.result.response.results[0].description);
        bannerElement.Init(noticeData);

        yield return bannerElement.LoadBanner();
    }

    private string GetPlatformName()
    {
        // Returns a fixed platform name, whatever device the code runs on.
        return "android";
    }
}
