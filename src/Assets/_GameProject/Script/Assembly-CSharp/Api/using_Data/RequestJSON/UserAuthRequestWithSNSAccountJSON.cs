/*
 * Builds an authentication request carrying a push token and an SNS account block. The constructor
 * sets defaults, and the setters then change the token or the account fields in place.
 */
using System;

[Serializable]
public class UserAuthRequestWithSNSAccountJSON : IRequestJSON
{
    public Request request;

    public OptionList options;

    [Serializable]
    public class Request
    {
        public string push_token;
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
        public bool review;
        public bool head_of_stage;
    }

    public UserAuthRequestWithSNSAccountJSON()
    {
        // The push token starts as an empty string, and the account starts with type 0 and null
        // strings.
        request = new Request
        {
            push_token = string.Empty,
            sns_account = new SNSAccount(),
        };

        // Admin-user and head-of-stage data are requested by default, while SNS-account and review
        // data are not.
        options = new OptionList
        {
            with_admin_user = true,
            with_sns_account = false,
            review = false,
            head_of_stage = true,
        };
    }

    public void SetPushToken(string token)
    {
        this.request.push_token = token;
    }

    public void SetFacebookAccount(string id, string accessToken)
    {
        // SetFacebookAccount writes type 1 with the id and token and leaves sns_secret untouched.
        this.request.sns_account.sns_type = 1;
        this.request.sns_account.sns_id = id;
        this.request.sns_account.sns_token = accessToken;
    }

    public void LogoutSnsAccount()
    {
        // Only the type is reset to 0; the stored id and token remain.
        this.request.sns_account.sns_type = 0;
    }
}
