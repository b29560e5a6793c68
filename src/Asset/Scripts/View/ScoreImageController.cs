/*
 * Turns a target score into a row of digit images, with one sprite per decimal digit taken from
 * numbers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// スコア目標値の数字画像を生成します。
/// </summary>

public class ScoreImageController : MonoBehaviour {
    [SerializeField] private GameObject scoreNumberPrefab;
    [SerializeField] private Sprite[] numbers;

    // 桁数読み取り時の変数
    int remainder;
    // 各桁の数字画像
    List<GameObject> displayNumberPrefabs = new List<GameObject>();

    public IEnumerator SetNumber(int targetScore) {
        // Digits are taken from the lowest place first: 305 puts 5, 0 and 3 into the list in that
        // order. A score of 0 or less creates no images.
        while (targetScore > 0) {
        // いちのくらい
        remainder = targetScore % 10;
        var obj = Instantiate(scoreNumberPrefab);
            obj.GetComponent<Image>().sprite = numbers[remainder];
        displayNumberPrefabs.Add(obj);

        // 次の桁へ進める
        targetScore /= 10;
        };

        yield return SetCollectOrder();
        yield return null;
    }

    IEnumerator SetCollectOrder() {
        // Parenting in reverse list order puts the highest digit first among the new children, so
        // 305 reads 3, 0, 5.
        for (int i = displayNumberPrefabs.Count - 1; i >= 0; i--) {
            displayNumberPrefabs[i].transform.SetParent(transform, false);
        }

        yield return null;
    }
}
