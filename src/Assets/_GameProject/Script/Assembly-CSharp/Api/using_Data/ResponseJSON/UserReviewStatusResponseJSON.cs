/*
 * Holds a review status reply: the review flag and one incentive entry giving a goods id, goods
 * type and count.
 */
using System;

[Serializable]
public class UserReviewStatusResponseJSON : IResponseJSON
{
    public Response response;

    [Serializable]
    public class Response
    {
        public int review_flag;
        public ReviewIncentive incentive;
    }

    [Serializable]
    public class ReviewIncentive
    {
        public int goods_id;
        public int goods_type_id;
        public int give_count;
    }
}
