/*
 * Builds a user edit request with name, profile, language and push token. Its options ask for
 * neither admin-user nor SNS-account data.
 */
using System;
using UnityEngine;

[Serializable]
public class UserEditRequestJSON : IRequestJSON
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
    }

    [Serializable]
    public class OptionList
    {
        public bool with_admin_user;
        public bool with_sns_account;
    }

    public UserEditRequestJSON(string name, string profile)
    {
        // The push token starts as null, not as an empty string, until SetPushToken is called.
        request = new Request
        {
            push_token = null,
            name = name,
            profile = profile,
            language = "jp"
        };

        options = new OptionList
        {
            with_admin_user = false,
            with_sns_account = false
        };
    }

    public void SetPushToken(string token)
    {
        this.request.push_token = token;
    }

    public void SetLanguage(SystemLanguage language)
    {
        // Any language except Japanese is sent as "en".
        this.request.language = (language == SystemLanguage.Japanese) ? "jp" : "en";
    }
}
