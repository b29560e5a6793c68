/*
 * A scene data asset that holds one list per kind of entry, each entry carrying the line Number it
 * belongs to. GameNovelManager builds its per-line containers from the same type with
 * CreateInstance. As a result, a loaded asset and a single line have the same shape when they
 * reach the actions.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObject/NovelData")]
public class NovelData : ScriptableObject
{
    /// <summary>
    /// 文章用のデータ構造
    /// </summary>
    [System.Serializable]
    public class TextData
    {
        /// <summary>
        /// The line key that SetNovelList groups by; lines are read from 1 upward and must run
        /// without gaps.
        /// </summary>
        public int Number;
        /// <summary>
        /// On the first text entry of a line, true makes playback wait for a click after that line.
        /// </summary>
        public bool IsEnable;
        public string TextKey;
        public string NameKey;
        /// <summary>
        /// Apart from Number and IsEnable, GameNovelManager reads none of these fields. Each entry
        /// reaches the actions whole, inside its line's NovelData.
        /// </summary>
        public int TextPosition;
    }

    /// <summary>
    /// キャラクターの画像
    /// </summary>
    [System.Serializable]
    public class CharacterData
    {
        /// <summary>
        /// Uses the same line key as TextData.Number; character entries sharing a number with text
        /// entries play on that same line.
        /// </summary>
        public int Number;
        public bool IsEnable;
        public int Position;
        public string Character;
        public string Face;
        public Vector3 OffsetPosition;
    }

    /// <summary>
    /// フェードのデータ構造
    /// </summary>
    [System.Serializable]
    public class FadeData
    {
        public int Number; // 行番号
        public bool IsEnable;
        public bool IsAll;
        public float StartDelay; // 開始待機時間
        public float FadeTime; // フェードにかかる時間
        public float StopTime; // 停止時間
        public Color Color; // フェードをかけるときの色
    }


    /// <summary>
    /// ターン表示のデータ構造
    /// </summary>
    [System.Serializable]
    public class ChangeData
    {
        public int Number;
        public bool IsEnable;
        public int Position;
        public string Character;
        public string Face;
        public float StartDelay;
        public Vector3 CharacterOffsetPosition;
        public Vector3 OffsetPosition;
    }

    /// <summary>
    /// 魔陣用のデータ構造
    /// </summary>
    [System.Serializable]
    public class MagicData
    {
        public int Number;
        public bool IsEnable;
        public float StartDelay;
        public Vector3 OffsetPosition;
    }

    /// <summary>
    /// ポップアップに関するデータ
    /// </summary>
    [System.Serializable]
    public class PopUpData
    {
        public int Number;
        public bool IsEnable;
        public string ItemName;
        public float StartDelay;
        public Vector3 OffsetPosition;
    }

    /// <summary>
    /// シェイクに関するデータ
    /// </summary>
    [System.Serializable]
    public class ShakeData
    {
        /// <summary>
        /// Shake entries have no IsEnable field, and neither do Wait and Layer entries, unlike the
        /// other kinds.
        /// </summary>
        public int Number;
        public float StartDelay;
        public int ShakeType;
        public int ShakeCount;
    }

    /// <summary>
    /// ウェイトに関するデータ
    /// </summary>
    [System.Serializable]
    public class WaitData
    {
        /// <summary>指定の行で、止める行</summary>
        public int Number;
        /// <summary>開始までにかける秒数(Time.DeltaTime)</summary>
        public float DelayTime;
    }

    /// <summary>
    /// レイヤー変更に関するデータ
    /// </summary>
    [System.Serializable]
    public class LayerData
    {
        /// <summary>指定の行で、変更する行</summary>
        public int Number;
        /// <summary>右レイヤー</summary>
        public int RightLayer;
        /// <summary>左レイヤー</summary>
        public int LeftLayer;
        /// <summary>中央レイヤー</summary>
        public int CenterLayer;
        public bool CharacterLayer;
    }

    /// <summary>文章一覧</summary>
    public List<TextData> Text = new List<TextData>();
    /// <summary>キャラクター一覧</summary>
    public List<CharacterData> Character = new List<CharacterData>();
    /// <summary>フェード一覧</summary>
    public List<FadeData> Fade = new List<FadeData>();
    /// <summary>変化一覧</summary>
    public List<ChangeData> Change = new List<ChangeData>();
    /// <summary>魔法一覧</summary>
    public List<MagicData> Magic = new List<MagicData>();
    /// <summary>ポップアップ</summary>
    public List<PopUpData> PopUp = new List<PopUpData>();
    /// <summary>シェイク</summary>
    public List<ShakeData> Shake = new List<ShakeData>();
    /// <summary>ウェイト</summary>
    public List<WaitData> Wait = new List<WaitData>();
    /// <summary>レイヤー</summary>
    public List<LayerData> Layer = new List<LayerData>();
}
