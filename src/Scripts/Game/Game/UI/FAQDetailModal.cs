/*
 * Shows the detail page for one FAQ question. Open sets the title, question, answer and close
 * labels from localization keys, and for some questions it loads an icon and an image from the
 * asset bundle. It then attaches itself under the parent and plays the show animation. A loading
 * overlay covers the asset loads and is closed before the modal appears. Open finishes only once
 * isOpening turns false, so a caller that yields on it resumes after OnClose has hidden the modal.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FAQDetailModal : IModal {
    [Header("Image")]
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Image image;

    [Header("LocalizingTextList")]
    [SerializeField]
    private Text title;
    [SerializeField]
    private Text question;
    [SerializeField]
    private Text answer;
    [SerializeField]
    private Text closeBtn;
    public IEnumerator Open(int parentId, int id, Transform parent, GameManager gameManager) {
        var loading = gameManager.GetComponent<ModalFactory>().CreateLoading();
        loading.Open(parent, false);
        gameManager.text.SetRawText(title, "ヘルプ", 42, false);
        // Keys use 1-based numbers built from the 0-based indexes, e.g. parentId 0 and id 2 give
        // "FAQ_ELEMENT_1_3"; FAQNode builds the same key for its row.
        gameManager.text.SetText(question, "FAQ_ELEMENT_" + (parentId + 1) + "_" + (id + 1), 32, true);
        gameManager.text.SetText(answer, "FAQ_DESCRIPTION_" + (parentId + 1) + "_" + (id + 1), 24, true);
        gameManager.text.SetText(closeBtn, "CLOSE", 32, false);

        // Only category index 2 with id 6 or more has pictures; every other question disables both
        // Image components.
        if (parentId == 2 && id >= 6) {
            var iconLoader = gameManager.assetBundle.FAQDetailIcon(parentId, id);
            yield return iconLoader.Load();
            // The rect spans the whole texture and the pivot is Vector2.zero, the sprite's
            // bottom-left corner; the icon finishes loading before the image starts.
            icon.sprite = Sprite.Create(iconLoader.asset,
                new Rect(0, 0, iconLoader.asset.width, iconLoader.asset.height),
                Vector2.zero);

            var imageLoader = gameManager.assetBundle.FAQDetailImage(parentId, id);
            yield return imageLoader.Load();
            image.sprite = Sprite.Create(imageLoader.asset,
                new Rect(0, 0, imageLoader.asset.width, imageLoader.asset.height),
                Vector2.zero);
        }
        else {
            icon.enabled = false;
            image.enabled = false;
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
