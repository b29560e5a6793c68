/*
 * Displays one notice banner and opens its detail link on tap. Init must supply the notice data
 * before LoadBanner downloads the banner image. The image is enabled only when a sprite arrived,
 * and a click with a null or empty URL does nothing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class NoticeBannerElement : MonoBehaviour
{
    [SerializeField]
#pragma warning disable 0649
    private Image bannerImage;
#pragma warning restore 0649
    private NoticeData noticeData;

    public void Init(NoticeData noticeData)
    {
        this.noticeData = noticeData;
    }

    public void SetImageEnable(bool enable)
    {
        bannerImage.enabled = enable;
    }

    public IEnumerator LoadBanner()
    {
        //バナーをダウンロード
        WebRequestUtil.TextureRequest request = new WebRequestUtil.TextureRequest(
            Config.MediaURLWithHost + "/images/campaign/banner/" + noticeData.banner);
        yield return request.Send();
        bannerImage.sprite = request.sprite;
        bannerImage.enabled = bannerImage.sprite != null;
    }

    public void OnClick()
    {
        if (!string.IsNullOrEmpty(noticeData.detail.url))
        {
            Application.OpenURL(noticeData.detail.url);
        }
    }
}
