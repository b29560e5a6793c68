/*
 * Builds a user edit request with push token, name, profile, language and an SNS account block.
 * Its option flags ask for neither admin-user nor SNS-account data. The constructor fills the
 * defaults, and the setters then overwrite single fields in place.
 */
using System;
using UnityEngine;

[Serializable]
public class UserEditRequestWithSnsAccountJSON : IRequestJSON
{
	public Request request;

	public OptionList options;

	[Serializable]
	public class Request
	{
		public string push_token;
		public string name;
		public string profile;
		public string language;
		public SNSAccount sns_account;
	}

	[Serializable]
	public class SNSAccount
	{
		public int sns_type;
		public string sns_id;
		public string sns_token;
		public string sns_secret;
	}

	[Serializable]
	public class OptionList
	{
		public bool with_admin_user;
		public bool with_sns_account;
	}

	public UserEditRequestWithSnsAccountJSON (string name, string profile)
	{
		// The SNS account is created empty here so the SNS setters can write into it directly; its
		// type starts at 0 and its strings at null.
		request = new Request {
			push_token = null,
			name = name,
			profile = profile,
			language = "jp",
			sns_account = new SNSAccount {
			}
		};

		options = new OptionList {
			with_admin_user = false,
			with_sns_account = false
		};
	}

	public void SetPushToken (string token)
	{
		this.request.push_token = token;
	}

	public void SetLanguage (SystemLanguage language)
	{
		// Every language except Japanese maps to "en", so French also sends "en".
		this.request.language = (language == SystemLanguage.Japanese) ? "jp" : "en";
	}

	public void SetFacebookAccount (string id, string accessToken)
	{
		this.request.sns_account.sns_type = 1;
		this.request.sns_account.sns_id = id;
		this.request.sns_account.sns_token = accessToken;
	}

	public void LogoutSnsAccount ()
	{
		// Only the type goes back to 0; any id and token set earlier stay in the request.
		this.request.sns_account.sns_type = 0;
	}
}
