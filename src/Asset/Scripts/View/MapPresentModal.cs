/*
 * Runs the map reward modal, which shows collected stars against total stars and a reward list.
 * Init sets the fixed texts and stores the stage id. Open shows a loading modal, requests rewards
 * for that stage, fills the star totals and waits for the content generator. It then closes the
 * loading modal, attaches itself to the parent and yields while isOpening is true, so a caller
 * yielding on Open waits through that whole sequence.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;

public class MapPresentModal : IModal
{
    [Header("LocalizingTextList")]
	[SerializeField] private Text titleEn;
	[SerializeField] private Text titleJp;
	[SerializeField] private Text description;
    [SerializeField] private Text closeBtnText;
	[SerializeField] private Text totalStarCountText;
	[SerializeField] private Text starMaxText;

	[SerializeField] private MapPresentContentGenerator mapPresentContentGenerator;

	private GameManager gameManager;
    private int currentMaxStageId;

    public MapPresentModal Init(int currentMaxStageId, GameManager gameManager) {
		this.gameManager = gameManager;
        this.currentMaxStageId = currentMaxStageId;

		gameManager.text.SetRawText (titleEn, "MAP", 42);
		gameManager.text.SetRawText (titleJp, "プレゼント", 36);
		gameManager.text.SetRawText (description, "星".ChangeColor("#ff0156") + "を集めると" + "素敵なプレゼント".ChangeColor ("#ff0156") + "がもらえるよ♪", 24); 
		gameManager.text.SetText (closeBtnText, "CLOSE", 36);

		return this;
	}

	public IEnumerator Open (Transform parent) {
        yield return OpenInternal (parent);
    }

    private IEnumerator OpenInternal(Transform parent) {

        // ローディングモーダル出す
		LoadingModal loading = gameManager.GetComponent<ModalFactory>().CreateLoading ();
		loading.Open (parent);
		var _rewardRequest = gameManager.api.Post (new MapRewardListRequestJSON (this.currentMaxStageId));
		yield return _rewardRequest.Send ();
        // A null reward list shows dashes for both star totals and skips building the content.
        if (_rewardRequest.result.response.reward != null) {
            this.totalStarCountText.text = _rewardRequest.result.response.total_of_current_clear_grade.ToString ();
            this.starMaxText.text = _rewardRequest.result.response.total_of_clear_grade.ToString ();

            yield return mapPresentContentGenerator.Init (_rewardRequest.result.response, parent, gameManager);
        } else {
            this.totalStarCountText.text = "-";
            this.starMaxText.text = "-";
        }

		// The loading modal closes only after the request and any content building have finished,
		// in either branch.
		loading.Close ();

		transform.SetParent (parent, false);
		yield return Show();
		yield return new WaitWhile(() => isOpening);
	}

	public void OnClickCloseBtn() {
		// Hide is started as a coroutine rather than awaited, so the click handler returns at
		// once.
		StartCoroutine(Hide(true));
	}

}
