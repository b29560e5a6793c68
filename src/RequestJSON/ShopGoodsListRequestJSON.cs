using System;
using UnityEngine;

/// <summary>
/// ショップアイテム取得のリクエスト
/// </summary>
[Serializable]
public class ShopGoodsListRequestJSON : IRequestJSON
{
	/// <summary>
	/// These numbers are sent as display_type, so renumbering changes what is requested.
	/// </summary>
	public enum Type
	{
		Heart = 1,
		Drop = 2,
		Stone = 3,
		Decoration = 4,
		StageBoost = 5,
		PuzzleBoost = 6
	}

	[Serializable]
	public class Request
	{
		/// <summary>
		/// 端末タイプ
		/// </summary>
		public string platform; 
		public int display_type ;
		public int offset ;
		public int limit ;
	}

	public Request request;

	/// <summary>
	/// Initializes a new instance of the <see cref="ShopGoodsListRequestJSON"/> class.
	/// </summary>
	/// <param name="type">Type.</param>
	public ShopGoodsListRequestJSON( Type type ) : base()
	{
		// 端末のタイプ
		var _platform = "all";
		// Any other platform, including the editor, keeps "all".
		switch( Application.platform )
		{
		case RuntimePlatform.IPhonePlayer:
			_platform = "ios";
			break;
		case RuntimePlatform.Android:
			_platform = "android";
			break;
		}
		// offset 0 and limit 10000 fetch the list in one page.
		this.request = new Request()
		{
			platform = _platform,
			display_type = (int)type,
			offset = 0,
			limit = 10000
		};
	}
}
