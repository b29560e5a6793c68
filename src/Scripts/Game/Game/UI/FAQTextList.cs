/*
 * Asset data that FAQModal reads to lay out its categories.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObject/FAQTextList")]
public class FAQTextList : ScriptableObject {
    /// <summary>
    /// One entry per FAQ category, each giving the number of questions it holds.
    /// </summary>
    public int[] FAQCount;
}
