/*
 * Minimal modal that attaches under the given parent, animates in, and lets Open finish once OK
 * starts Hide and isOpening clears.
 */
using System.Collections;
using UnityEngine;

public class ScreenshotErrorModal : IModal
{
    public IEnumerator Open(Transform parent)
    {
        transform.SetParent(parent, false);
        yield return Show();
        yield return new WaitWhile(() => isOpening);
    }

    public void OnClickOKButton()
    {
        StartCoroutine(Hide());
    }
}
