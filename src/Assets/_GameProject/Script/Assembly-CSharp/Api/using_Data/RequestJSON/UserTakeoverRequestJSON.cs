/*
 * Builds a takeover request with push token, email and takeover password, all stored exactly as
 * passed.
 */
using System;

[Serializable]
public class UserTakeoverRequestJSON : IRequestJSON
{
    public Request request;

    [Serializable]
    public class Request
    {
        public string push_token;
        public string email;
        public string takeover_password;
    }

    public UserTakeoverRequestJSON(string token, string _email, string pass)
    {
        request = new Request {
            push_token = token, 
            email = _email, 
            takeover_password = pass
        };
    }
}
