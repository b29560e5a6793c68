/*
 * Fills the heart request list. Init sets up the scroll view with this object's transform as
 * content and loads the list once. CallApiInternal posts ListRequestRequestJSON behind a loading
 * overlay, adds each returned user to the scroll view and resizes its content.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class HeartRequestController : MonoBehaviour {
    [SerializeField]
    private ModalScrollView scrollView;
    [SerializeField]
    private ScrollRect scrollRect;
    [SerializeField]
    private GameObject nodePrefab;

    private int offset;

    private GameManager gameManager;
    private Transform canvasTF;

    /// <summary>
    /// Page size; a response shorter than this clears isNextLoad, so later calls load nothing.
    /// </summary>
    private int limit = 10;

    private bool isNextLoad = true;

    public IEnumerator Init(GameManager gameManager, Transform canvasTF, IModal modal) {
        this.gameManager = gameManager;
        this.canvasTF = canvasTF;

        scrollView.Init(nodePrefab, gameManager, transform, scrollRect, modal, canvasTF);
        yield return CallApiInternal();
    }

    private void CallApi () {
        StartCoroutine(CallApiInternal());
    }

    private IEnumerator CallApiInternal() {
        if (isNextLoad) {
            var loading = gameManager.modal.CreateLoading();
            loading.Open(canvasTF, false);

            var request = gameManager.api.Post(new ListRequestRequestJSON());
            yield return request.Send();

            // offset moves by the full limit on each load, e.g. by 10 per call whatever count was
            // returned.
            offset += limit;
            if (request.result.response.Length < limit)
                isNextLoad = false;

            foreach (var requestUser in request.result.response) {
                scrollView.Add(requestUser);
            }
            scrollView.SetContentHeight();

            loading.Close();
        }
    }
}
