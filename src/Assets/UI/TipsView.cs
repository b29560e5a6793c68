/*
 * Loading screen that shows one random tip: a figure from asset bundles, a character on the left
 * or right and a localized caption. It starts with a spinner and switches to a progress gauge on
 * the first SetProgress call. Show and Hide fire animator triggers and wait until the animated
 * canvas alpha reaches 1 or 0. Init must run first; it caches components and hides both views.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
[RequireComponent(typeof(Animator))]
public class TipsView : MonoBehaviour
{
    /// <summary>
    /// Count of tips; characterSet and characterPosition need at least this many entries.
    /// </summary>
    const int TotalTips = 11;
    [SerializeField] GameObject backgroundObject;
    [SerializeField] Image figureImage;
    [SerializeField] Text captionText;
    [SerializeField] Image characterImageLeft;
    [SerializeField] Image characterImageRight;
    [SerializeField] Sprite[] characterSet;
    /// <summary>
    /// Per tip: true places the character on the left, false on the right.
    /// </summary>
    [SerializeField] bool[] characterPosition;
    [SerializeField] GameObject spinner;
    [SerializeField] GameObject gauge;
    [SerializeField] RectTransform gaugeBarRectTransform;

    GameAssetBundleManager assetBundleManager;
    GameTextManager textManager;
    CanvasGroup canvasGroup;
    Animator animator;

    public void Init(GameAssetBundleManager assetBundleManager, GameTextManager textManager)
    {
        this.assetBundleManager = assetBundleManager;
        this.textManager = textManager;
        canvasGroup = GetComponent<CanvasGroup>();
        animator = GetComponent<Animator>();
        gameObject.SetActive(false);
        backgroundObject.SetActive(false);
    }

    public IEnumerator Show()
    {
        // The integer overload excludes the upper bound, so id ranges from 0 to 10.
        int id = Random.Range(0, TotalTips);

        GameAssetBundleLoader<Texture2D> loader = assetBundleManager.TipMasterData(id);
        yield return loader.Load();

        // The sprite covers the whole loaded texture, with its pivot at the bottom-left corner.
        figureImage.sprite = Sprite.Create(loader.asset, new Rect(0, 0, loader.asset.width, loader.asset.height), Vector2.zero);
        figureImage.SetNativeSize();
        if (characterPosition[id])
        {
            characterImageLeft.sprite = characterSet[id];
            characterImageLeft.SetNativeSize();
        }
        else
        {
            characterImageRight.sprite = characterSet[id];
            characterImageRight.SetNativeSize();
        }
        // Only the side chosen for this tip stays visible.
        characterImageLeft.gameObject.SetActive(characterPosition[id]);
        characterImageRight.gameObject.SetActive(!characterPosition[id]);

        textManager.SetText(captionText, "TIPS_TEXT_" + id, 28, true);
        spinner.SetActive(true);
        // The spinner shows until real progress arrives through SetProgress.
        gauge.SetActive(false);

        backgroundObject.SetActive(true);
        gameObject.SetActive(true);
        animator.SetTrigger("Show");
        // 表示が終わるまで待機
        yield return new WaitWhile(() => !Mathf.Approximately(canvasGroup.alpha, 1));
    }

    public IEnumerator Hide()
    {
        animator.SetTrigger("Hide");
        // Objects are deactivated only after the fade reaches 0, so the Hide animation plays
        // fully.
        yield return new WaitWhile(() => !Mathf.Approximately(canvasGroup.alpha, 0));
        gameObject.SetActive(false);
        backgroundObject.SetActive(false);
    }

    public void SetProgress(float value)
    {
        // The first progress update permanently replaces the spinner with the gauge.
        spinner.SetActive(false);
        gauge.SetActive(true);
        // グレーの背景のゲージの長さは: 199
        gaugeBarRectTransform.anchoredPosition = new Vector2(value * 199, 0);
    }
}
