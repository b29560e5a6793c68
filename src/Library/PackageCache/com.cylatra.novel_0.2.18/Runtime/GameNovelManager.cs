/*
 * Plays a scripted scene line by line. Init wires the render layers and builds the action list.
 * Play loads the scene data, regroups its entries by line number, prefetches assets and starts
 * PlayCoroutine, which runs every action of a line at once through NextText and then waits for a
 * click if the line shows text. Stop hides everything, resets the actions and sets isEnd, which
 * both ends Play's wait and lets the next Play start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class GameNovelManager : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private Camera novelCamera;
    [SerializeField]
    private Canvas layers;
    [SerializeField]
    private Canvas effectLayer;
    [SerializeField]
    private Canvas backgroundLayer;
    [SerializeField]
    private Canvas uiLayer;
    private GameAssetBundleManager assetBundleManager;
    private GameManager gameManager;
    /// <summary>
    /// The 1-based key of the next line that NextText plays; once it passes novelLines.Count, the
    /// play ends.
    /// </summary>
    private int lineCount;
    private bool isNext;
    /// <summary>
    /// Clicks toggle this value. The setter notifies every action only on an actual change, so
    /// setting the same value again is silent.
    /// </summary>
    public bool IsNext
    {
        get
        {
            return isNext;
        }
        set
        {
            if (isNext != value)
            {
                foreach (NovelActionInterface action in this.actions)
                {
                    action.SetIsNext(value);
                }
            }
            this.isNext = value;
        }
    }

    [SerializeField]
    private MeshRenderer view;
    [SerializeField]
    private NovelActionText text;
    [SerializeField]
    private NovelActionCharacter character;
    [SerializeField]
    private NovelActionFade fade;
    [SerializeField]
    private NovelActionMagic magic;
    [SerializeField]
    private NovelActionPopUp popup;
    [SerializeField]
    private NovelActionChangeController change;
    [SerializeField]
    private NovelActionShake shake;
    [SerializeField]
    private NovelActionWait wait;
    [SerializeField]
    private NovelActionLayer layer;
    private Dictionary<int, NovelData> novelLines = new Dictionary<int, NovelData>();
    private IEnumerator playCoroutine;
    private List<NovelActionInterface> actions = new List<NovelActionInterface>();
    /// <summary>
    /// True while no scene is playing; Play refuses to start unless this is set.
    /// </summary>
    private bool isEnd;
    /// <summary>
    /// Records whether the line just started has enabled text, which decides whether PlayCoroutine
    /// waits for a click.
    /// </summary>
    private bool isText;

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(GameManager gameManager, SystemLanguage lang, string userName)
    {
        this.gameManager = gameManager;
        this.assetBundleManager = gameManager.assetBundle;
        // Sorting orders stack upward from the layers canvas: with layers at 10, the view is 11,
        // effect 12, background 13 and UI 14.
        this.view.sortingOrder = layers.sortingOrder + 1;
        this.effectLayer.sortingOrder = this.view.sortingOrder + 1;
        this.backgroundLayer.sortingOrder = this.effectLayer.sortingOrder + 1;
        this.uiLayer.sortingOrder = this.backgroundLayer.sortingOrder + 1;
        // Setting the orthographic size to half the screen height makes one world unit equal one
        // screen pixel vertically.
        this.novelCamera.orthographicSize = Screen.height / 2f;
        this.actions.Add(this.text.GetInstance(this.assetBundleManager, lang, userName));
        this.actions.Add(this.character.GetInstance(this.assetBundleManager));
        this.actions.Add(this.fade.GetInstance());
        this.actions.Add(this.magic.GetInstance());
        this.actions.Add(this.popup.GetInstance(this.assetBundleManager));
        // NextText starts the actions in this list order, and the change action is given the
        // characters held by the character field.
        this.actions.Add(this.change.GetInstance(this.assetBundleManager, this.character.GetCharacters()));
        this.actions.Add(this.shake.GetInstance());
        this.actions.Add(this.wait.GetInstance());
        this.actions.Add(this.layer.GetInstance());
        // Stop leaves the manager hidden with isEnd set, so the first Play is allowed.
        this.Stop();
    }

    /// <summary>
    /// 描画の設定
    /// </summary>
    public void Show(bool isShow)
    {
        this.layers.gameObject.SetActive(isShow);
        this.backgroundLayer.gameObject.SetActive(isShow);
        this.uiLayer.gameObject.SetActive(isShow);
        this.novelCamera.gameObject.SetActive(isShow);
        this.effectLayer.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// クリック時
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        this.NextLine();
    }

    /// <summary>
    /// ノベルの読み込み
    /// </summary>
    public IEnumerator Play(int novelId)
    {
        // A second Play while one is running returns at once, without waiting for the running
        // scene.
        if (!this.isEnd)
        {
            yield break;
        }
        var loading = gameManager.modal.CreateLoading();
        loading.Open(uiLayer.transform);
        this.isEnd = false;
        this.Show(true);
        yield return new WaitForEndOfFrame();
        // 文章から設定していく
        foreach (NovelActionInterface action in this.actions)
        {
            action.Init();
        }

        // ダウンロードしてくる
        GameAssetBundleLoader<NovelData> loader = assetBundleManager.NovelData(novelId);
        // The loaded asset holds every entry for the scene, and SetNovelList splits it into one
        // NovelData per line.
        yield return loader.Load();

        NovelData novel = loader.asset;
        this.SetNovelList(novel);
        this.IsNext = false;
        // Lines are numbered from 1.
        this.lineCount = 1;
        yield return this.text.GetAsset(novelId);
        // リスト分回して取得
        foreach (KeyValuePair<int, NovelData> line in this.novelLines)
        {
            yield return this.popup.GetAsset(line.Value);
            yield return this.change.GetAsset(line.Value);
            yield return this.character.GetAsset(line.Value);
        }

        loading.Close();
        this.playCoroutine = this.PlayCoroutine();
        this.StartCoroutine(this.playCoroutine);
        // Play only completes once Stop sets isEnd at the end of the scene.
        yield return new WaitUntil(() => { return this.isEnd; });
    }

    /// <summary>
    /// プレイ用コルーチン
    /// </summary>
    private IEnumerator PlayCoroutine()
    {
        while (true)
        {
            // NextText returns after every action of the line has finished, and it leaves IsNext
            // true.
            yield return this.StartCoroutine(this.NextText());
            //wait
            yield return new WaitWhile(() => { return this.isNext && isText;});
            if (isNext)
            {
                // Clears IsNext for lines that skipped the wait, so every line starts with it
                // false.
                this.IsNext = false;
            }

            // 終了確認
            if (this.lineCount > this.novelLines.Count)
            {
                // Stop also calls StopCoroutine on this coroutine through playCoroutine, and yield
                // break ends it in any case.
                this.Stop();
                yield break;
            }
        }
    }

    /// <summary>
    /// 辞書型に格納
    /// </summary>
    private void SetNovelList(NovelData novel)
    {
        // Each kind of entry is appended to the NovelData for its Number, which is created on
        // first use. For example, a text entry and a fade entry both numbered 3 end up together in
        // novelLines[3]. Entries of one kind keep their source order within a line.
        foreach (NovelData.TextData text in novel.Text)
        {
            if (!this.novelLines.ContainsKey(text.Number))
            {
                this.novelLines.Add(text.Number, ScriptableObject.CreateInstance<NovelData>());
            }

            this.novelLines[text.Number].Text.Add(text);
        }

        foreach (NovelData.CharacterData character in novel.Character)
        {
            if (!this.novelLines.ContainsKey(character.Number))
            {
                this.novelLines.Add(character.Number, ScriptableObject.CreateInstance<NovelData>());
            }

            this.novelLines[character.Number].Character.Add(character);
        }

        foreach (NovelData.FadeData fade in novel.Fade)
        {
            if (!this.novelLines.ContainsKey(fade.Number))
            {
                this.novelLines.Add(fade.Number, ScriptableObject.CreateInstance<NovelData>());
            }

            this.novelLines[fade.Number].Fade.Add(fade);
        }

        foreach (NovelData.ChangeData changeData in novel.Change)
        {
            if (!this.novelLines.ContainsKey(changeData.Number))
            {
                this.novelLines.Add(changeData.Number, ScriptableObject.CreateInstance<NovelData>());
            }

            this.novelLines[changeData.Number].Change.Add(changeData);
        }

        foreach (NovelData.MagicData magic in novel.Magic)
        {
            if (!this.novelLines.ContainsKey(magic.Number))
            {
                this.novelLines.Add(magic.Number, ScriptableObject.CreateInstance<NovelData>());
            }

            this.novelLines[magic.Number].Magic.Add(magic);
        }

        foreach (NovelData.PopUpData popup in novel.PopUp)
        {
            if (!this.novelLines.ContainsKey(popup.Number))
            {
                this.novelLines.Add(popup.Number, ScriptableObject.CreateInstance<NovelData>());
            }

            this.novelLines[popup.Number].PopUp.Add(popup);
        }

        foreach (NovelData.ShakeData shake in novel.Shake)
        {
            if (!this.novelLines.ContainsKey(shake.Number))
            {
                this.novelLines.Add(shake.Number, ScriptableObject.CreateInstance<NovelData>());
            }

            this.novelLines[shake.Number].Shake.Add(shake);
        }

        foreach (NovelData.WaitData wait in novel.Wait)
        {
            if (!this.novelLines.ContainsKey(wait.Number))
            {
                this.novelLines.Add(wait.Number, ScriptableObject.CreateInstance<NovelData>());
            }

            this.novelLines[wait.Number].Wait.Add(wait);
        }

        foreach (NovelData.LayerData layer in novel.Layer)
        {
            if (!this.novelLines.ContainsKey(layer.Number))
            {
                this.novelLines.Add(layer.Number, ScriptableObject.CreateInstance<NovelData>());
            }

            this.novelLines[layer.Number].Layer.Add(layer);
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Stop()
    {
        // 画像の設定
        this.Show(false);

        foreach (NovelActionInterface action in this.actions)
        {
            action.Init();
        }

        // 後始末
        this.novelLines.Clear();
        // playCoroutine stays null until the first Play reaches PlayCoroutine.
        if (null != this.playCoroutine)
        {
            this.StopCoroutine(this.playCoroutine);
        }
        // Setting isEnd releases Play's WaitUntil and allows the next Play.
        this.isEnd = true;
    }

    /// <summary>
    /// 次の行へ
    /// </summary>
    public void NextLine()
    {
        // A click while a line's actions run sets this true, and a click while waiting after a
        // text line sets it false and ends that wait.
        this.IsNext = this.IsNext ? false : true;
    }

    /// <summary>
    /// 次のテキスト読み込み
    /// </summary>
    public IEnumerator NextText()
    {
        List<Coroutine> lineActions = new List<Coroutine>();
        NovelData currentNovel = this.novelLines[this.lineCount];
        // Only the first text entry's IsEnable counts.
        isText = currentNovel.Text.Count != 0 && currentNovel.Text[0].IsEnable;
        // 全アクション回す

        foreach (NovelActionInterface action in this.actions)
        {
            // All actions start together on the same line. The loop that follows yields on each
            // coroutine in turn, so NextText resumes only after the slowest one finishes.
            lineActions.Add(
                // 全アクション起動
                this.StartCoroutine(
                    // このアクションの起動
                    action.PlayAction(currentNovel)
                )
            );
        }

        foreach (Coroutine cor in lineActions)
        {
            yield return cor;
        }
        // The line count advances before IsNext is raised, so the end check in PlayCoroutine sees
        // the next line number.
        this.lineCount++;

        // Setting IsNext true marks the line as done and is pushed to every action if the value
        // was false.
        this.IsNext = true;
    }
}
