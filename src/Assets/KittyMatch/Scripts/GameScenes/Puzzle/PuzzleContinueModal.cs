/*
 * Offers to continue a failed puzzle with extra limit and bombs. Open stores the stage, continue
 * count and cost, shows the boost icons and counts, builds the message and the stone balance, and
 * enables the video and stone buttons. ContinueInternal applies the bonus. It is paid by stones
 * through a server request, or, when PuzzleConfirmWatchModal calls it with isMovieView true,
 * applied without a request. Cancel tells PuzzleScene to drop the bonus; both paths end by hiding.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PuzzleContinueModal : IModal 
{
    [SerializeField] private Image limitBonusImage = null;
    [SerializeField] private Sprite moveLimitSprite = null;
    [SerializeField] private Sprite timeLimitSprite = null;
    [SerializeField] private GameObject bonusPlusObject = null;
    [SerializeField] private GameObject bonusCrystal1Object = null;
    [SerializeField] private ImageCounter bonusCrystal1Counter = null;
    [SerializeField] private GameObject bonusCrystal2Object = null;
    [SerializeField] private ImageCounter bonusCrystal2Counter = null;
    [SerializeField] private GameObject bonusCrystal3Object = null;
    [SerializeField] private ImageCounter bonusCrystal3Counter = null;
    [SerializeField] private Text stoneAmountCounter = null;
    [SerializeField] private Text costCounter = null;
    [SerializeField] private GameObject movieButton = null;
    [SerializeField] private GameObject continueButton = null;

    [Header("Localization")]
    [SerializeField] private Text kittyMessage = null;
    [SerializeField] private Text amountLabel = null;
    [SerializeField] private Text movieButtonLabel = null;
    [SerializeField] private Text continueButtonLabel = null;
    [SerializeField] private Text closeButtonLabel = null;

    [Header("Prefab")]
    [SerializeField] private GameObject stoneShopModalPrefab = null;
    [SerializeField] private GameObject confirmWatchModalPrefab = null;

    private Transform parent;
    private PuzzleScene puzzleScene;
    private GameManager gameManager;
    private int stageID;
    private int continueCount;
    private int continueCost;

    public IEnumerator Open(Transform parent, GameManager gameManager, PuzzleScene puzzleScene,
        int stageID, int continueCount, bool continuableByWatchingVideo, int continueCost, int[] continueBoosts, IPuzzleLimit limit)
    {
        this.parent = parent;
        this.gameManager = gameManager;
        this.puzzleScene = puzzleScene;
        this.stageID = stageID;
        this.continueCount = continueCount;
        this.continueCost = continueCost;

        limitBonusImage.sprite = limit.type == PuzzleLimitType.Time ? timeLimitSprite : moveLimitSprite;
        // continueBoosts needs at least three entries. The plus sign appears when any of the first
        // three is positive: {0,2,0} shows the plus and only the second crystal, with count 2.
        bonusPlusObject.SetActive( continueBoosts[0] > 0 || continueBoosts[1] > 0 || continueBoosts[2] > 0 );
        bonusCrystal1Object.SetActive( continueBoosts[0] > 0 );
        bonusCrystal1Counter.value = continueBoosts[0];
        bonusCrystal2Object.SetActive( continueBoosts[1] > 0 );
        bonusCrystal2Counter.value = continueBoosts[1];
        bonusCrystal3Object.SetActive( continueBoosts[2] > 0 );
        bonusCrystal3Counter.value = continueBoosts[2];

        gameManager.text.SetRawText(kittyMessage, "%limit%%crystal%を追加して\n再チャレンジしよう！", 24);
        // Placeholders are replaced in the label text after SetRawText, so this must follow it.
        // %limit% becomes "15time" or "5move" by limit type, and %crystal% becomes the bomb phrase
        // only when the plus sign is visible, otherwise empty.
        kittyMessage.text = kittyMessage.text
            .Replace("%limit%", (limit.type == PuzzleLimitType.Time ? "15time" : "5move").ChangeColor("#ff0156"))
            .Replace("%crystal%", bonusPlusObject.activeSelf ? ("と" + "ボム".ChangeColor("#ff0156")) : string.Empty);

        stoneAmountCounter.text = gameManager.data.stone.ToString();
        costCounter.text = continueCost.ToString();

        movieButton.SetActive( continuableByWatchingVideo );
        // A cost of zero hides the stone continue button.
        continueButton.SetActive( continueCost > 0 );

        transform.SetParent(parent, false);
        yield return Show();
        yield return new WaitWhile(()=>isOpening);
    }

    public void OnPlusBtn()//黒塗り＋ボタン
    {
        StartCoroutine(OnClickPlusBtnInternal());
    }

    public IEnumerator OnClickPlusBtnInternal()//黒塗り＋ボタン
    {
        // Opens the stone shop on top of this modal, which stays open.
        GameObject modalObject = Instantiate(stoneShopModalPrefab);
        yield return modalObject.GetComponent<StoneShopModal>().Open( parent, gameManager );
    }

    public void OnClickCancelBtn()
    {
        puzzleScene.CancelContinueBonus();
        StartCoroutine( Hide(true));
    }

    public void OnClickWatchBtn()
    {
        StartCoroutine(OnClickWatchBtnInternal());
    }

    public IEnumerator OnClickWatchBtnInternal()
    {
        GameObject modalObject = Instantiate(confirmWatchModalPrefab);
        yield return modalObject.GetComponent<PuzzleConfirmWatchModal>().Open(parent, gameManager, this);
    }

    public void OnClickContinueBtn()
    {
        StartCoroutine(ContinueInternal());
    }

    /// <summary>
    /// isMovieView true skips the stone check and the request, so ApplyContinueBonus receives a
    /// null json.
    /// </summary>
    public IEnumerator ContinueInternal(bool isMovieView = false)
    {
        var loading = gameManager.modal.CreateLoading();
        loading.Open( parent );

        UserQuestPlayContinueResponseJSON json = null;
        if( !isMovieView )
        {
            // Equal amounts pass: a cost of 10 continues with 10 stones, while 8 stones leads to
            // the shop offer instead.
            var isRetry = continueCost <= gameManager.data.stone;
            if( !isRetry )
            {
                var confirm = gameManager.modal.CreateConfirm();
                yield return confirm.OpenWithRawText( parent, "まほう石が足りません!\nショップを開きますか？" );
                if( confirm.isOK )
                {
                    yield return Instantiate(stoneShopModalPrefab).GetComponent<StoneShopModal>().Open( parent, gameManager );
                    // Refreshes the balance after the shop so the player can press continue again;
                    // this coroutine then ends without applying the bonus, and the modal stays
                    // open.
                    stoneAmountCounter.text = gameManager.data.stone.ToString();
                }
                loading.Close();
                yield break;
            }
            
            var request = gameManager.api.Post( new UserQuestPlayContinueRequestJSON(stageID, continueCount));
            yield return request.Send();

            json = request.result;
            // Local data is updated from the response before the scene receives it.
            gameManager.data.Apply(request.result);
        }

        puzzleScene.ApplyContinueBonus( json );
        loading.Close();
        // Hide runs as a separate coroutine, so this one returns without waiting for the close.
        StartCoroutine( Hide(true));
    }
}
