/*
 * Turns one notice result into a clickable campaign row. Show parses the result's description JSON
 * into campaign data. GetThumbnailUrl builds the banner address from that data. OnClick either
 * opens the campaign's own link or hands the data to the CampaignListModal stored by Init, which
 * shows the detail panel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class CampaignListElement : INode
{
    const int PADDING = 16;
    [SerializeField] Image banner;

    CampaignListModal modal;

    NoticeListResponseJSON.Result data;
    NoticeData campaignData;

    public override void SetNodeHeight()
    {
        // Row height is the floored rect height plus 16 px of spacing; e.g. a rect 100.7 high
        // gives 116, and halfHeight becomes 58 by integer division.
        height = Mathf.FloorToInt(rectTransform.rect.height) + PADDING;
        halfHeight = Mathf.FloorToInt(height / 2);
    }

    public override void Init(GameManager gameManager, IModal modal, Transform canvasTF)
    {
        // The `as` cast leaves modal null if an IModal of another type is passed.
        this.modal = modal as CampaignListModal;
    }

    public override void Show(IModalScrollViewData _data)
    {
        this.data = _data as NoticeListResponseJSON.Result;
        // The notice's description field holds the campaign settings as JSON, so campaignData, and
        // every method reading it, is only usable after Show.
        this.campaignData = JsonUtility.FromJson<NoticeData>(data.description);
        gameObject.SetActive(true);
    }

    public override string GetThumbnailUrl()
    {
        if (!string.IsNullOrEmpty(campaignData.banner)) {
            return Config.MediaURLWithHost + "/images/campaign/banner/" + campaignData.banner;
        }
        // A missing banner name yields null rather than a URL.
        return null;
    }

    private IEnumerator LoadThumbnail()
    {
        if (!string.IsNullOrEmpty(campaignData.banner))
        {
            WebRequestUtil.TextureRequest _requestThumbnail = new WebRequestUtil.TextureRequest(Config.MediaURLWithHost + "/images/campaign/banner/" + campaignData.banner);
            yield return _requestThumbnail.Send();
            banner.sprite = _requestThumbnail.sprite;
            banner.SetNativeSize();
        }
    }

    public void OnClick()
    {
        // An external URL takes priority; only campaigns without one open the in-app detail view.
        if (!string.IsNullOrEmpty(campaignData.detail.url))
        {
            Application.OpenURL(campaignData.detail.url);
        }
        else
        {
            modal.OnClickElement(campaignData);
        }
    }
}
