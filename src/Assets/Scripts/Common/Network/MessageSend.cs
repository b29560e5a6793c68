/*
 * Builds a message send request for one user and reads back the same user profile shape that
 * MessageReplyResponseJSON uses. The constructor takes the user id as an int and stores it as a
 * string. It fixes all_friends at 0 and wraps the item id and type in a nested Goods object.
 */
using UnityEngine;

[System.Serializable]
public class MessageSendRequestJSON : IRequestJSON
{
	[System.Serializable]
	public class Request
	{
		[System.Serializable]
		public class Goods
		{
			public int id;
			public int type;
		}

		/// <summary>
		/// With only the first two arguments, as in new MessageSendRequestJSON(3, 42), the request
		/// gets message_type 3, user_id "42", goods.id equal to MessageSendCategory.Heart cast to
		/// int, and goods.type 1.
		/// </summary>
		public int message_type;
		/// <summary>
		/// No constructor argument reaches all_friends; it can only be changed by assigning the
		/// field after construction.
		/// </summary>
		public int all_friends;
		public string user_id;
		public Goods goods;
	}
	
	// リクエストデータ
	public Request request;
	
	// コンストラクタ
    public MessageSendRequestJSON(int messageType, int userId, int itemId = (int)MessageSendCategory.Heart, int itemType = 1)
    {
		// パラメータ代入
		this.request = new Request()
		{
			message_type     = messageType,
			all_friends      = 0,
			user_id          = userId.ToString(),
			
			goods            = new Request.Goods()
			{
				id       = itemId,
				type     = itemType
			}
		};
    }	
}

[System.Serializable]
public class MessageSendResponseJSON : IResponseJSON
{
	[System.Serializable]
	public class Response
	{
		public string user_id;
		public string name;
		public string profile;
		public int sns_account_id;
		public int device_type;
		public string os_version;
		public int stone;
		public int drop;
		public int    current_area_id;
		public int current_stage_id;
		public int number_of_follow;
		public int number_of_follower;
		public string language;
		public int review_flag;
		public AdminUser admin_user;
		public SNSAccount sns_account;
		public LifeStatus life;
		public ReviewIncentive incentive;
	}

	[System.Serializable]
	public class AdminUser
	{
		public int id;
		public int social_id;
		public string contact_id;
	}

	[System.Serializable]
	public class SNSAccount
	{
		public int sns_type;
	}

	[System.Serializable]
	public class LifeStatus
	{
		public int max_life;
		public int life;
		public int recovery_rest_time;
		public int recovery_time;
	}

	[System.Serializable]
	public class ReviewIncentive
	{
		public int goods_id;
		public int goods_type_id;
		public int give_count;
	}
	
	// レスポンスデータ
	public Response response;
	
	// コンストラクタ
    public MessageSendResponseJSON()
    {
    }
}
