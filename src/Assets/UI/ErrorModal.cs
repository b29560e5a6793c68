/*
 * Error dialog that shows a message and a choice of retry, close or return to title. Init stores
 * the scene and text managers and hides the dialog. Open resolves a text key, and OpenWithRawText
 * takes a ready string. Either one sets the labels, picks which buttons appear, shows the dialog
 * and waits until it closes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class ErrorModal : IModal
{
    [SerializeField] Button retryButton;
    [SerializeField] Button rebootButton;
    [SerializeField] Button closeButton;
    [Header("Localization")]
    [SerializeField] Text errorText;
    [SerializeField] Text rebootButtonText;
    [SerializeField] Text retryButtonText;
    [SerializeField] Text closeButtonText;

    GameSceneManager sceneManager;
    GameTextManager textManager;

    #region mono
    public void Init(GameSceneManager sceneManager, GameTextManager textManager)
    {
        this.sceneManager = sceneManager;
        this.textManager = textManager;
        gameObject.SetActive(false);
    }
    #endregion

    #region modal
    public IEnumerator Open(string textKey, bool canRetry, bool canClose = false)
    {
        // Resolves the key to text first and shares the raw-text path.
        yield return OpenWithRawText(textManager.GetText(textKey), canRetry, canClose);
    }

    public IEnumerator OpenWithRawText(string text, bool canRetry, bool canClose = false)
    {
        // Labels are set only when the text manager reports it is available; button visibility is
        // applied either way.
        if (textManager.available)
        {
            textManager.SetRawText(errorText, text, 28, true);
            textManager.SetText(rebootButtonText, "BACK_TO_TITLE", 36, false);
            textManager.SetText(retryButtonText, "RETRY", 36, false);
            textManager.SetText(closeButtonText, "CLOSE", 36, false);
        }
        // With canClose only the close button shows; otherwise reboot always shows, and retry
        // shows only if canRetry (e.g. canRetry true, canClose false gives retry and reboot).
        rebootButton.gameObject.SetActive(!canClose);
        retryButton.gameObject.SetActive(canRetry && !canClose);
        closeButton.gameObject.SetActive(canClose);
        // Stops coroutines on this component, such as a Hide begun by Close, before showing again.
        StopAllCoroutines();
        yield return Show();
        yield return new WaitWhile(() => isOpening);
    }

    public void Close()
    {
        // Hiding is skipped when the dialog is already inactive, since a coroutine cannot start on
        // an inactive object.
        if (gameObject.activeSelf)
        {
            StartCoroutine(Hide(false));
        }
    }
    #endregion

    #region event
    /// <summary>
    /// Retry just closes the dialog; whoever awaits Open decides what to retry.
    /// </summary>
    public void OnClickRetryButton()
    {
        Close();
    }

    public void OnClickCloseButton()
    {
        Close();
    }

    public void OnClickRebootButton()
    {
        sceneManager.ChangeScene(GameSceneName.Boot);
    }
    #endregion
}
