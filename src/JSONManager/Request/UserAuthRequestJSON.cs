using System;
using UnityEngine;

[Serializable]
public class UserAuthRequestJSON : IRequestJSON
{
	[Serializable]
	public class Request
	{
		public string push_token ; 
	}

	[Serializable]
	public class OptionList{
		public bool with_admin_user ; //管理画面でのユーザー設定値一覧
		public bool with_sns_account ; //SNSアカウント一覧
		public bool review ;
		public bool head_of_stage ; //head_of_stageタグを追加
	}


	public Request request;
	public OptionList options;


	/// <summary>
	/// Initializes a new instance of the <see cref="UserAuthRequestJSON"/> class.
	/// </summary>
	public UserAuthRequestJSON() : base()
	{
		// push_token keeps this initial value until SetPushToken is called.
		this.request = new Request()
		{
			push_token = string.Empty
		};

		// Admin user settings and head_of_stage are requested, and SNS accounts and review are
		// not.
		this.options = new OptionList()
		{
			with_admin_user = true,
			with_sns_account = false,
			review = false,
			head_of_stage = true
		};
	}

	/// <summary>
	/// Pushトークンを渡す
	/// </summary>
	/// <param name="token">Token.</param>
	public void SetPushToken( string token)
	{
		// This overwrites any earlier token and stores the value as given, with no check.
		this.request.push_token = token;
	}
}
