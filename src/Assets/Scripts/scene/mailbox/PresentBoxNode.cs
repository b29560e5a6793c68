/*
 * Shows one row in the present list. Show fills in the sender name, item count and description
 * from a present record and caches the item name, and the button passes both back to
 * PresentBoxController.OnGetBtn. The thumbnail comes from an icon asset bundle keyed by goods type
 * and id rather than from a URL.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

public class PresentBoxNode : INode
{
    [SerializeField]
    private Text countText;

    [Header("ButtonContent")]

    [SerializeField]
    private Button button;

    [SerializeField]
    private Text btnText;

    [Header("Description")]

    [SerializeField]
    private Text description;

    [SerializeField]
    private Text nameText;

    private GameManager gameManager;
    private ListPresentResponseJSON.List data;
    private PresentBoxController controller;
    /// <summary>
    /// Set by Show; OnClickBtn sends it with the record, so the button must not be used before
    /// Show.
    /// </summary>
    private string itemName = string.Empty;

    public override void InitWithController(GameManager gameManager, IModal modal, IModalScrollController controller, Transform canvasTF)
    {
        this.gameManager = gameManager;
        this.controller = controller as PresentBoxController;
    }

    public override void Show(IModalScrollViewData _data)
    {
        data = _data as ListPresentResponseJSON.List;
        var name = data.name;

        if (string.IsNullOrEmpty(data.name))
        {
            name = "名無しさん";
        }

        // For example, a give_count of 5 shows "x5".
        countText.text = "x" + data.goods.give_count.ToString();

        gameManager.text.SetRawText(
            nameText,
            name,
            28,
            true
        );

        itemName = gameManager.text.GetText(GameTextKey.GetNameKey(data.goods.type, data.goods.id));

        gameManager.text.SetRawText(
            description,
            itemName + "が届いたよ♪",
            28,
            true
        );

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Loads the icon sprite, waits for it, then hands it to the thumbnail with this node as owner.
    /// </summary>
    public override IEnumerator LoadAssetBundle(NodeThumbnail nodeThumbnail)
    {
        GameAssetBundleLoader<Sprite> loader = gameManager.assetBundle.Icon(GameUtil.GetIconName(data.goods.type, data.goods.id));
        yield return loader.Load();

        nodeThumbnail.SetThumbnail(loader.asset, this);
    }

    public void OnClickBtn()
    {
        controller.OnGetBtn(data, itemName);
    }
}
