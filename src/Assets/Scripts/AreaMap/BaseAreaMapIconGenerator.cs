/*
 * Base for map icon spawners. Create puts a prefab instance under this object and records it, so
 * Delete can destroy every icon made so far. Init stores the game manager for subclasses.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseAreaMapIconGenerator : MonoBehaviour {
    protected GameManager gameManager;
    protected List<GameObject> iconObjList = new List<GameObject>();

    public void Init(GameManager gameManager) {
        this.gameManager = gameManager;
    }

    public void Delete() {
        foreach (GameObject obj in iconObjList) {
            Destroy(obj);
        }
    }

    protected GameObject Create(GameObject prefab) {
        GameObject obj = Instantiate(prefab);
        obj.transform.SetParent(transform, false);
        iconObjList.Add(obj);
        return obj;
    }
}
