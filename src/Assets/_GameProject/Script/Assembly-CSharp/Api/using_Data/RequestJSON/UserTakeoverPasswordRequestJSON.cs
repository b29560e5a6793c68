/*
 * Builds a takeover password request holding an email address and an integer create value.
 */
using System;

[Serializable]
public class UserTakeoverPasswordRequestJSON : IRequestJSON
{
    public Request request;

    [Serializable]
    public class Request
    {
        public string email;
        public int create;
    }

    public UserTakeoverPasswordRequestJSON(string _email, int create_type)
    {
        request = new Request {
            email = _email,
            create = create_type,
        };
    }
}
