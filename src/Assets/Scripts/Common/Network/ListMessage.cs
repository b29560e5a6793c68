/*
 * Describes, for Unity's JsonUtility, the reply to a message list request, and supplies fixed JSON
 * text through a static Debug method. The outer object holds one Response, which carries an array
 * of List rows and an Unread block of three counts. Each row nests a Goods record. JsonUtility
 * matches public fields to JSON keys by exact name, so every field name here must equal the key in
 * the text. Keys absent from the text leave their field at its default: 0 for ints, and null for
 * strings, arrays and nested objects. Debug is static and does not depend on any instance.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ListMessageResponseJSON : IResponseJSON
{
	[System.Serializable]
	public class Response
	{
		public List[] list;
		public Unread unread;
	}
	
	/// <summary>
	/// Each row implements IModalScrollViewData, so an array of these can be passed to code that
	/// accepts that interface. message_id is a string while user_id is an int, and the Debug text
	/// quotes message_id and leaves user_id bare to match.
	/// </summary>
	[System.Serializable]
	public class List : IModalScrollViewData
	{
		public string message_id;
		public int message_type;
		public int user_id;
		public string thumbnail_url;
		public string name;
		public int is_follow;
		public int remaining_time;
		public Goods goods;
	}
	
	/// <summary>
	/// None of the Debug texts contains an unread key.
	/// </summary>
	[System.Serializable]
	public class Unread
	{
	        public int presents;
	        public int messages;
	        public int likes;
	}

	[System.Serializable]
	public class Goods
	{
		public int id;
		public int type;
		public int give_count;
	}
	
	// レスポンスデータ
	public Response response;
	
	// コンストラクタ
    public ListMessageResponseJSON()
    {
    }
	
	// デバッグデータ
	public static ListMessageResponseJSON Debug(int offset, int limit){
		// Only the exact pairs (0, 10) and (10, 10) get rows; any other pair, such as (0, 20) or
		// (20, 10), falls to the last branch. The text for (0, 10) lists ten rows with message_id
		// "11" to "20" and user_id 1 to 10. message_type alternates between 0 and 1, and
		// give_count between 20 and 10.
		if(offset == 0 && limit == 10) {
			return JsonUtility.FromJson<ListMessageResponseJSON>(
				"\n\t\t\t{\n\t\t\t\t\"response\" : [\n" +
				"\t\t\t\t\t{\"user_id\" : 1, \"message_id\" : \"11\", \"message_type\" : 0, \"name\" : \"あいうえお\", \"thumbnail_url\" : \"http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg\", \"goods\" : {\"id\" : 0, \"type\" : 0, \"give_count\" : 20}},\n" +
				"\t\t\t\t\t{\"user_id\" : 2, \"message_id\" : \"12\", \"message_type\" : 1, \"name\" : \"かきくけこ\", \"thumbnail_url\" : \"http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg\", \"goods\" : {\"id\" : 1, \"type\" : 1, \"give_count\" : 10}},\n" +
				"\t\t\t\t\t{\"user_id\" : 3, \"message_id\" : \"13\", \"message_type\" : 0, \"name\" : \"あいうえお\", \"thumbnail_url\" : \"http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg\", \"goods\" : {\"id\" : 2, \"type\" : 0, \"give_count\" : 20}},\n" +
				"\t\t\t\t\t{\"user_id\" : 4, \"message_id\" : \"14\", \"message_type\" : 1, \"name\" : \"かきくけ\", \"thumbnail_url\" : \"http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg\", \"goods\" : {\"id\" : 3, \"type\" : 1, \"give_count\" : 10}},\n" +
				"\t\t\t\t\t{\"user_id\" : 5, \"message_id\" : \"15\", \"message_type\" : 0, \"name\" : \"あいうえ\", \"thumbnail_url\" : \"http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg\", \"goods\" : {\"id\" : 4, \"type\" : 0, \"give_count\" : 20}},\n" +
				"\t\t\t\t\t{\"user_id\" : 6, \"message_id\" : \"16\", \"message_type\" : 1, \"name\" : \"かきく\", \"thumbnail_url\" : \"http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg\", \"goods\" : {\"id\" : 5, \"type\" : 1, \"give_count\" : 10}},\n" +
				"\t\t\t\t\t{\"user_id\" : 7, \"message_id\" : \"17\", \"message_type\" : 0, \"name\" : \"あいう\", \"thumbnail_url\" : \"http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg\", \"goods\" : {\"id\" : 6, \"type\" : 0, \"give_count\" : 20}},\n" +
				"\t\t\t\t\t{\"user_id\" : 8, \"message_id\" : \"18\", \"message_type\" : 1, \"name\" : \"かき\", \"thumbnail_url\" : \"http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg\", \"goods\" : {\"id\" : 7, \"type\" : 1, \"give_count\" : 10}},\n" +
				"\t\t\t\t\t{\"user_id\" : 9, \"message_id\" : \"19\", \"message_type\" : 0, \"name\" : \"あい\", \"thumbnail_url\" : \"http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg\", \"goods\" : {\"id\" : 8, \"type\" : 0, \"give_count\" : 20}},\n" +
				"\t\t\t\t\t{\"user_id\" : 10, \"message_id\" : \"20\", \"message_type\" : 1, \"name\" : \"か\", \"thumbnail_url\" : \"http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg\", \"goods\" : {\"id\" : 9, \"type\" : 1, \"give_count\" : 10}}\n" +
				"\t\t\t\t]\n\t\t\t}\n\t\t");
		} else if(offset == 10 && limit == 10) {
			// The second page text lists five rows, message_id "21" to "25", reusing user_id 1 to
			// 5, so this page holds fewer rows than the limit of 10.
			return JsonUtility.FromJson<ListMessageResponseJSON>(
				"\n\t\t\t{\n\t\t\t\t\"response\" : [\n" +
				"\t\t\t\t\t{\"user_id\" : 1, \"message_id\" : \"21\", \"message_type\" : 0, \"name\" : \"あいうえお\", \"thumbnail_url\" : \"http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg\", \"goods\" : {\"id\" : 0, \"type\" : 0, \"give_count\" : 20}},\n" +
				"\t\t\t\t\t{\"user_id\" : 2, \"message_id\" : \"22\", \"message_type\" : 1, \"name\" : \"かきくけこ\", \"thumbnail_url\" : \"http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg\", \"goods\" : {\"id\" : 1, \"type\" : 1, \"give_count\" : 10}},\n" +
				"\t\t\t\t\t{\"user_id\" : 3, \"message_id\" : \"23\", \"message_type\" : 0, \"name\" : \"あいうえお\", \"thumbnail_url\" : \"http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg\", \"goods\" : {\"id\" : 2, \"type\" : 0, \"give_count\" : 20}},\n" +
				"\t\t\t\t\t{\"user_id\" : 4, \"message_id\" : \"24\", \"message_type\" : 1, \"name\" : \"かきくけ\", \"thumbnail_url\" : \"http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg\", \"goods\" : {\"id\" : 3, \"type\" : 1, \"give_count\" : 10}},\n" +
				"\t\t\t\t\t{\"user_id\" : 5, \"message_id\" : \"25\", \"message_type\" : 0, \"name\" : \"あいうえ\", \"thumbnail_url\" : \"http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg\", \"goods\" : {\"id\" : 4, \"type\" : 0, \"give_count\" : 20}}\n" +
				"\t\t\t\t]\n\t\t\t}\n\t\t");
		} else {
			// Every other offset and limit pair parses text whose response key is an empty array.
			return JsonUtility.FromJson<ListMessageResponseJSON>("\n\t\t\t{\n\t\t\t\t\"response\" : []\n\t\t\t}\n\t\t");
		}
	}
}
