/*
 * Base class for the tab controllers that FriendListModal uses. Its virtual methods do nothing and
 * Init yields a single frame; FriendListController overrides all three.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IFriendListController : MonoBehaviour {
    [SerializeField]
    protected GameObject nodePrefab;
    [SerializeField]
    protected Transform contentTransform;

    public virtual IEnumerator Init(FriendListModal.Tabs tab, GameManager gameManager, Transform canvasTF, FriendListModal modal)
    {
        yield return null;
    }
    public virtual void RenderScrollContent() {

    }
    public virtual void InactivateSendBtn(string id) {

    }
}
