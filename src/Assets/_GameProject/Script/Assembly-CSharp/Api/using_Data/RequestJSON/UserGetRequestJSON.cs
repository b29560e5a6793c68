/*
 * Builds a user fetch request with an empty body and option flags that choose which extra data to
 * return. By default only the story head stage is requested.
 */
using System;

[Serializable]
public class UserGetRequestJSON : IRequestJSON
{
    public Request request;
    public OptionList options;

    [Serializable]
    public class Request
    {
    }

    [Serializable]
    public class OptionList
    {
        public bool with_admin_user;
        public bool with_sns_account;
        public bool review;
        public bool head_of_stage;
        public bool head_of_challenge_stage;
    }

    public UserGetRequestJSON()
    {
        request = new Request();

        options = new OptionList
        {
            with_admin_user = false,
            with_sns_account = false,
            review = false,
            head_of_stage = true,
            head_of_challenge_stage = false,
        };
    }

    public void ChangeHeadOfStage(bool isStory)
    {
        // The two head flags are always set opposite each other: true requests only head_of_stage,
        // and false requests only head_of_challenge_stage.
        options.head_of_stage = isStory;
        options.head_of_challenge_stage = !isStory;
    }
}
