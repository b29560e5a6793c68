/*
 * スクロールするモーダルの一覧データ
 */
public interface IModalScrollViewData
{
}

/*
 * スクロールするモーダルの一覧を扱うコントローラー
 */
public interface IModalScrollController
{
}

/*
 * モーダルのタブ
 */
public interface IModalTab
{
}
