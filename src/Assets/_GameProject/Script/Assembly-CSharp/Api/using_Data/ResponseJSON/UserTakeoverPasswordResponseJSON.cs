/*
 * Holds a takeover password reply with the sender email, the user email and the takeover password.
 */
using System;

[Serializable]
public class UserTakeoverPasswordResponseJSON : IResponseJSON
{
    public Response response;

    [Serializable]
    public class Response
    {
        public string from_email;
        public string email;
        public string takeover_password;
    }
}
