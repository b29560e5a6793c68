// Stand-in for the game's server (not the real server): one user's state, kept in memory.
namespace GameServer
{
	public class User
	{
		public int id;
		public string deviceId;
		public int deviceType;
		public string osVersion;
		public string name = "";
		public string profile = "";
		public int stone;
		public int drop;
		public int life = 5;
		public int maxLife = 5;
		public string contactId;
		public string language;
		public int currentAreaId = 1;
		public int currentStageId = 1;
	}
}
