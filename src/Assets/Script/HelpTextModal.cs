/*
 * Shows a text page opened from the help menu; Open builds the content before showing, so there is
 * no Init step. It shows a loading modal, sets the title from the key and creates one text object
 * per line under the scroll content. Then it closes the loading modal, attaches to the parent and
 * shows itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class HelpTextModal : IModal
{
    [SerializeField]
    private GameObject helpTextPrefab;

    [SerializeField]
    private Transform scrollContent;

    [Header("LocalizingTextList")]
    [SerializeField]
    private Text titleText;

    [SerializeField]
    private Text contentTitleText;

    [SerializeField]
    private Text closeBtnText;

    public IEnumerator Open(string textKey, int count, Transform parent, GameManager gameManager)
    {
        LoadingModal loading = gameManager.GetComponent<ModalFactory>().CreateLoading();
        loading.Open(parent, false);
        
        //言語化テキストのセット
        gameManager.text.SetText(titleText, "HELP", 42, false);
        gameManager.text.SetText(contentTitleText, textKey + "_TITLE", 32, true);
        //Text Content
        for (int i=0;i<count;i++)
        {
            // Line keys are numbered from 0; for example, key TERM with count 3 loads
            // TERM_CONTENT_0 through TERM_CONTENT_2. A count of 0 or less adds no lines.
            GameObject _helpTextObject = Instantiate(helpTextPrefab);
            _helpTextObject.transform.SetParent(scrollContent,false);
            Text _helpText = _helpTextObject.GetComponent<Text>();
            gameManager.text.SetText(_helpText, textKey + "_CONTENT_" + i, 24, true);
            
        }

        gameManager.text.SetText(closeBtnText, "CLOSE", 32, false);
        loading.Close();

        transform.SetParent(parent, false);
        yield return Show();
        yield return new WaitWhile(() => isOpening);
    }

    public void OnClose()
    {
        StartCoroutine(Hide(isDestroy: true));
    }
}
