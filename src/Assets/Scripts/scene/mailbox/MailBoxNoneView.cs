/*
 * Puts the given message string into the view's text component.
 */
using UnityEngine;
using UnityEngine.UI;

public class MailBoxNoneView : MonoBehaviour
{
    [SerializeField]
    private Text messageText;

    public void SetText(string message)
    {
        messageText.text = message;
    }
}
