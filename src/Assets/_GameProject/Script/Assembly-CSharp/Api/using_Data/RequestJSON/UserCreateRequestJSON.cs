/*
 * Builds a user creation request with push token, language and a full SNS account block. The
 * constructor fills every field with a default, and the setters then replace the token, the
 * language or the Facebook details.
 */
using System;
using UnityEngine;

[Serializable]
public class UserCreateRequestJSON : IRequestJSON
{
    public Request request;

    public OptionList options;

    [Serializable]
    public class Request
    {
        public string push_token;
        public string language;
        public SNSAccount sns_account;
    }

    [Serializable]
    public class SNSAccount
    {
        public int sns_type;
        public string sns_id;
        public string sns_name;
        public string sns_token;
        public string sns_secret;
    }

    [Serializable]
    public class OptionList
    {
        public bool with_admin_user;
        public bool with_sns_account;
        public bool review;
    }

    public UserCreateRequestJSON()
    {
        // Every SNS string starts as an empty string rather than null, with type 0, so an unlinked
        // account still sends every field. Language defaults to "jp".
        request = new Request
        {
            push_token = string.Empty,
            language = "jp",
            sns_account = new SNSAccount
            {
                sns_type = 0,
                sns_id = string.Empty,
                sns_name = string.Empty,
                sns_token = string.Empty,
                sns_secret = string.Empty
            },
        };

        // Only admin-user data is requested by default.
        options = new OptionList
        {
            with_admin_user = true,
            with_sns_account = false,
            review = false,
        };
    }

    public void SetPushToken(string token)
    {
        this.request.push_token = token;
    }

    public void SetLanguage(SystemLanguage language)
    {
        // Any value other than Japanese becomes "en", so English and Korean both give "en".
        this.request.language = (language == SystemLanguage.Japanese) ? "jp" : "en";
    }

    public void SetFacebookAccount(string id, string accessToken)
    {
        // Type 1 is written together with the id and token, while sns_name and sns_secret keep
        // their empty defaults.
        this.request.sns_account.sns_type = 1;
        this.request.sns_account.sns_id = id;
        this.request.sns_account.sns_token = accessToken;
    }
}
