/*
 * Builds the FAQ category list. After showing a loading overlay and setting the labels, Open loads
 * the FAQTextList asset and creates one FAQBlock under the scroll content for each FAQCount entry.
 * Each block gets the category index, that entry's question count and the modal parent. Open then
 * closes the overlay, shows the modal and returns only when isOpening turns false.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FAQModal : IModal {
    [SerializeField]
    private GameObject FAQBlockPrefab;
    [SerializeField]
    private Transform scrollContent;

    [Header("LocalizingTextList")]
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text closeBtnText;
    
    public IEnumerator Open(GameManager gameManager, Transform parent) {
        var loading = gameManager.GetComponent<ModalFactory>().CreateLoading();
        loading.Open(parent, false);

        gameManager.text.SetRawText(titleText, "ヘルプ", 42, false);
        gameManager.text.SetText(closeBtnText, "CLOSE", 32, false);

        var loader = gameManager.assetBundle.FAQTextListData();
        yield return loader.Load();

        for(int i = 0; i < loader.asset.FAQCount.Length; i++) {
            var obj = Instantiate(FAQBlockPrefab);
            // Passing false keeps the prefab's local position, rotation and scale relative to the
            // scroll content.
            obj.transform.SetParent(scrollContent, false);
            obj.transform.GetComponent<FAQBlock>().Init(i, loader.asset.FAQCount[i], gameManager, parent);
        }

        loading.Close();
        transform.SetParent(parent, false);
        yield return Show();
        yield return new WaitWhile(() => isOpening);
    }
    public void OnClose() {
        StartCoroutine(Hide(true));
    }
}
