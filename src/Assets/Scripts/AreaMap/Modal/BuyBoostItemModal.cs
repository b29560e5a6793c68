/*
 * Lists every stage boost pack for one item. It fetches the shop's stage boost goods, keeps those
 * whose goods_id equals itemId, and spawns one BuyBoostItemNode per pack under contentTF. Init
 * must run before Open, which shows a loading modal over the request and the sprite load, then
 * shows itself. The BoosterItemNode given to Init goes to every row, so purchases update its
 * count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BuyBoostItemModal : IModal {
    [SerializeField]
    private Transform contentTF;

    [SerializeField]
    private GameObject boostItemNodePrefab;

    [Header("LocalizingTextList")]
    [SerializeField]
    private Text title;
    [SerializeField]
    private Text description;
    [SerializeField]
    private Text closeBtnText;
    
    private GameManager gameManager;
    private Transform parentTop;
    private int itemId;
    private BoosterItemNode itemNode;

    public BuyBoostItemModal Init(GameManager gameManager, Transform parentTop,int itemId,BoosterItemNode itemNode) {
        this.gameManager = gameManager;
        this.parentTop = parentTop;
        this.itemId = itemId;
        this.itemNode = itemNode;
        return this;
    }

    public IEnumerator Open() {

        LoadingModal _loading = gameManager.modal.CreateLoading();
        _loading.Open(parentTop, false);

        ShopGoodsListResponseJSON.Item[] boostItemDataList = new ShopGoodsListResponseJSON.Item[] { };
        List<ShopGoodsListResponseJSON.Item> nodeItemDataList = new List<ShopGoodsListResponseJSON.Item>();



        GameAPIRequest<ShopGoodsListResponseJSON> _request = gameManager.api.Post(new ShopGoodsListRequestJSON(ShopGoodsListRequestJSON.Type.StageBoost));
        yield return _request.Send();

        boostItemDataList = _request.result.response.shop_goods;

        for (int i = 0; i < boostItemDataList.Length; i++) {
            if (boostItemDataList[i].goods_id == itemId) {
                nodeItemDataList.Add(boostItemDataList[i]);
            }
        }
        // Smallest pack first: give counts 10, 1, 5 become 1, 5, 10. The title, description and
        // icon key all come from this first pack, so at least one pack must match itemId.
        nodeItemDataList.Sort((a, b) => a.give_count - b.give_count);

        gameManager.text.SetText(title, GameTextKey.GetNameKey(nodeItemDataList[0].goods_type_id, nodeItemDataList[0].goods_id), 36);
        gameManager.text.SetText(description, "BOOST_DESCRIPTION_" + nodeItemDataList[0].goods_id, 24);
        gameManager.text.SetText(closeBtnText, "CLOSE", 36);

        //画像のダウンロード
        GameAssetBundleLoader<Sprite> loader = gameManager.assetBundle.Icon("Icon_Boost_" + nodeItemDataList[0].goods_id);
        // Loaded once and shared by every row, since all packs are the same item.
        yield return loader.Load();
        Debug.Log(parentTop);
        Sprite sprite = loader.asset;
        foreach (ShopGoodsListResponseJSON.Item item in nodeItemDataList) {
            yield return Instantiate(boostItemNodePrefab).GetComponent<BuyBoostItemNode>().Init(item, gameManager, contentTF, parentTop, sprite, itemNode);
        }
        transform.SetParent(parentTop, false);
        _loading.Close();
        yield return Show();
        // Open finishes only after the modal closes, so callers can wait on it.
        yield return new WaitWhile(() => isOpening);
    }

    public void OnCloseBtn() {
        StartCoroutine(Hide(true));
    }
}
