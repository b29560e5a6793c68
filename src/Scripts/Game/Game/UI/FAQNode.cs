/*
 * One question row in an FAQ category. Init stores the indexes and labels the row with the same
 * key scheme FAQDetailModal uses, and OnClick opens a new FAQDetailModal for that question.
 */
using UnityEngine;
using UnityEngine.UI;

public class FAQNode : MonoBehaviour {
    [SerializeField]
    private GameObject FAQDetailModalPrefab;
    [SerializeField]
    private Text question;

    private GameManager gameManager;
    private Transform modalParent;

    private int parentId, id;

    public void Init(int parentId, int id, GameManager gameManager, Transform modalParent) {
        this.gameManager = gameManager;
        this.modalParent = modalParent;

        this.parentId = parentId;
        this.id = id;

        gameManager.text.SetText(question, "FAQ_ELEMENT_" + (parentId + 1) + "_" + (id + 1), 28, true);
    }
    public void OnClick() {
        // The detail modal's Open runs as a coroutine on this row, so it stops if the row's
        // GameObject is destroyed or deactivated.
        StartCoroutine(
            Instantiate(FAQDetailModalPrefab).GetComponent<FAQDetailModal>().Open(parentId, id, modalParent, gameManager)
        );
    }
}
