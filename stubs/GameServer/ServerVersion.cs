// Stand-in for the game's server (not the real server): its settings and the api/version/get action.
namespace GameServer
{
	public partial class Server
	{
		public string PublishVersion = "1.1.11";
		public int PublishBuildNumber = 1;
		public bool ForceUpdate;
		public string StoreUrl = "https://play.google.com/store";
		public string ContactMailAddress = "support@puzzle-game.example";
		public int LifeRecoveryPrice = 1;
		public int ContinuePrice = 1;
		public int LifeRecoveryTime = 1800;
		public int SendHeartInterval = 24;
		public int CadgeIncentiveItemKind = 1;
		public int CadgeIncentiveItemId = 1;
		public int CadgeIncentiveItemNumber = 1;
		public int MaxNameLength = 10;

		private object VersionGet(ApiRequest request)
		{
			return new {
				publish_version = PublishVersion,
				publish_build_number = PublishBuildNumber,
				review_version = PublishVersion,
				review_build_number = PublishBuildNumber,
				force_update = ForceUpdate ? 1 : 0,
				store_url = StoreUrl,
				contact_mail_address = ContactMailAddress,
				connected_sns = 0,
				language = "jp",
				campaign_give_count = 0,
				campaign_goods_id = 0,
				campaign_goods_type_id = 0,
				campaign_receive_flag = 0,
				continue_price = ContinuePrice,
				life_recovery_price = LifeRecoveryPrice,
				cadge_incentive_item_kind = CadgeIncentiveItemKind,
				cadge_incentive_item_id = CadgeIncentiveItemId,
				cadge_incentive_item_number = CadgeIncentiveItemNumber,
				send_heart_interval = SendHeartInterval
			};
		}
	}
}
