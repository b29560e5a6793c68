/*
 * Builds the map reward list, lowest requirement first. Each reward is marked reached when the
 * current clear grade total is at least its requirement: a total of 12 reaches a requirement of 10
 * but not one of 15. The sort reorders data.reward itself.
 */
using System.Collections;
using UnityEngine;

public class MapPresentContentGenerator : MonoBehaviour {

    [SerializeField]
    private GameObject mapPresentNodePrefab;

    [SerializeField]
    private Transform contentTransform;

    public IEnumerator Init(MapRewardListResponseJSON.Response data, Transform parentTop, GameManager gameManager) {

        System.Array.Sort(data.reward, (a, b) => a.requisite_total_of_clear_grade - b.requisite_total_of_clear_grade);

        foreach (MapRewardListResponseJSON.Reward reward in data.reward) {
            bool isCleared = data.total_of_current_clear_grade < reward.requisite_total_of_clear_grade ? false : true;
            GameObject _obj = Instantiate(mapPresentNodePrefab);
            _obj.transform.SetParent(contentTransform, false);
            yield return _obj.GetComponent<MapPresentNode>().Init(isCleared, reward, parentTop, gameManager);
        }
    }
}
