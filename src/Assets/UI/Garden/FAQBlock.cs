/*
 * Builds one FAQ section: a localized title and count question nodes created from a prefab under
 * nodeParent, each given its section id and index.
 */
using UnityEngine;
using UnityEngine.UI;

public class FAQBlock : MonoBehaviour
{
    [SerializeField] GameObject FAQNodePrefab;
    [SerializeField] Text title;
    [SerializeField] Transform nodeParent;

    public void Init(int id, int count, GameManager gameManager, Transform modalParent)
    {
        // Title keys are one-based while node ids stay zero-based; e.g. id 0 uses "FAQ_TITLE_1".
        gameManager.text.SetText(title, "FAQ_TITLE_" + (id + 1), 32, true);
        for (int index=0; index<count; index++)
        {
            GameObject obj = Instantiate(FAQNodePrefab);
            obj.transform.SetParent(nodeParent, false);
            obj.transform.GetComponent<FAQNode>().Init(id, index, gameManager, modalParent);
        }
    }
}
