/*
 * Defines the request and response bodies for fetching a user's garden. The request fixes platform
 * "all" and display_type 0, and the response gives profile data plus the garden as sections. Each
 * section holds a section offset and decorations at positions inside it, the same shape
 * GardenSaveRequestJSON builds.
 */
using System;

[Serializable]
public class GardenGetRequestJSON : IRequestJSON
{
	public Request request;

	/// <summary>
	/// The id argument is sent as user_id.
	/// </summary>
	public GardenGetRequestJSON(int id)
	{
		request = new Request()
		{
			user_id = id,
			platform = "all",
			display_type = 0
		};
	}

	[Serializable]
	public class Request
	{
		public int user_id;
		public string platform;
		public int display_type;
	}
}

[Serializable]
public class GardenGetResponseJSON : IResponseJSON
{
	public Response response;

	[Serializable]
	public class Response
	{
		public string thumbnail_url;
		public string name;
		public int remaining_time;
		public int clear_stage_no;
		public int is_follow;
		public int is_like;
		public int number;
		public LoginBonusId[] login_bonus_id_list;
		public Garden[] garden;
	}

	[Serializable]
	public class Garden
	{
		/// <summary>
		/// This is the section's position in the section grid, not a cell position.
		/// </summary>
		public Offset offset;
		public Deco[] deco;
	}

	[Serializable]
	public class Offset
	{
		public int x;
		public int y;
	}

	[Serializable]
	public class Deco
	{
		public int id;
		/// <summary>
		/// This is a cell position within its section, not within the whole garden.
		/// </summary>
		public int x;
		public int y;
		public int is_reversed;
	}

	[Serializable]
	public class LoginBonusId
	{
		public int login_bonus_id;
	}
}
