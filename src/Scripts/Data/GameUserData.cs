/*
 * Keeps the user's numbers and settings as last reported by the server. Each Apply overload copies
 * only the fields that its response type carries and leaves the rest untouched. Most overloads
 * route currency through ApplyWallet and hearts through ApplyLife. ApplyLife stamps the local
 * clock, so recoveryTimeLeft can count down between requests without asking the server again.
 * Values are copied as given, with no range checks.
 */
using UnityEngine;

/*
 * サーバーから受け取ったユーザーの数値と設定
 */
public class GameUserData
{
	public string userName;
	public string thumbnail;
	public string contactId;
	public int heart;
	public int maxHeart;
	public int stone;
	public int drop;

	public string store_url;
	public string contactMailAddress;
	public int lifRecoveryPrice;
	public int send_heart_interval;
	public int cadge_incentive_item_kind;
	public int cadge_incentive_item_id;
	public int cadge_incentive_item_number;

	// 次のハート回復までの秒数: 答えを受け取ってから経った時間だけ減る
	public int recoveryTimeLeft {
		// Subtracts whole seconds elapsed since the last life update and clamps at zero: if the
		// server said 120 and 30.7 seconds have passed, Floor gives 30 and the result is 90; after
		// 125 seconds it is 0.
		get { return Mathf.Max(0, recoveryRestTime - Mathf.FloorToInt(Time.time - recoveryReceivedTime)); }
	}
	/// <summary>
	/// Countdown as received from the server, not the current value; recoveryTimeLeft derives the
	/// live figure from it.
	/// </summary>
	int recoveryRestTime;
	/// <summary>
	/// Time.time at the moment recoveryRestTime was set, the base for the elapsed-time subtraction.
	/// </summary>
	float recoveryReceivedTime;

	public void Apply(VersionGetResponseJSON json)
	{
		VersionGetResponseJSON.Response response = json.response;
		store_url = response.store_url;
		contactMailAddress = response.contact_mail_address;
		lifRecoveryPrice = response.life_recovery_price;
		send_heart_interval = response.send_heart_interval;
		cadge_incentive_item_kind = response.cadge_incentive_item_kind;
		cadge_incentive_item_id = response.cadge_incentive_item_id;
		cadge_incentive_item_number = response.cadge_incentive_item_number;
	}

	public void Apply(UserGetResponseJSON json)
	{
		UserGetResponseJSON.Response response = json.response;
		userName = response.name;
		thumbnail = response.thumbnail_url;
		// admin_user must be present in the response, or this line throws NullReferenceException
		// before the wallet and life are applied.
		contactId = response.admin_user.contact_id;
		ApplyWallet(response.stone, response.drop);
		ApplyLife(response.life.max_life, response.life.life, response.life.recovery_rest_time);
	}

	public void Apply(UserEditResponseJSON json)
	{
		// Only the name and wallet change; thumbnail, contact id and hearts keep their earlier
		// values.
		userName = json.response.name;
		ApplyWallet(json.response.stone, json.response.drop);
	}

	public void Apply(UserTakeoverResponseJSON json)
	{
		UserTakeoverResponseJSON.Response response = json.response;
		userName = response.name;
		contactId = response.admin_user.contact_id;
		ApplyWallet(response.stone, response.drop);
		ApplyLife(response.life.max_life, response.life.life, response.life.recovery_rest_time);
	}

	public void Apply(GachaLotteryResponseJSON json)
	{
		GachaLotteryResponseJSON.User user = json.response.user;
		ApplyWallet(user.stone, user.drop);
		ApplyLife(user.life.max_life, user.life.life, user.life.recovery_rest_time);
	}

	public void Apply(LifeRecoveryResponseJSON json)
	{
		LifeRecoveryResponseJSON.Response response = json.response;
		ApplyWallet(response.stone, response.drop);
		ApplyLife(response.life.max_life, response.life.life, response.life.recovery_rest_time);
	}

	public void Apply(ShopGoodsBuyResponseJSON json)
	{
		ApplyWallet(json.response.user.stone, json.response.user.drop);
	}

	public void Apply(MessageReceiveResponseJSON json)
	{
		MessageReceiveResponseJSON.Response response = json.response;
		ApplyWallet(response.stone, response.drop);
		ApplyLife(response.life.max_life, response.life.life, response.life.recovery_rest_time);
	}

	public void Apply(MessageReceiveMultipleResponseJSON json)
	{
		MessageReceiveMultipleResponseJSON.Response response = json.response;
		ApplyWallet(response.stone, response.drop);
		ApplyLife(response.life.max_life, response.life.life, response.life.recovery_rest_time);
	}

	public void Apply(CompensationReceiveResponseJSON json)
	{
		CompensationReceiveResponseJSON.User user = json.response.user;
		ApplyWallet(user.stone, user.drop);
		ApplyLife(user.life.max_life, user.life.life, user.life.recovery_rest_time);
	}

	public void Apply(SNSIncentiveExecuteResponseJSON json)
	{
		SNSIncentiveExecuteResponseJSON.Response response = json.response;
		ApplyWallet(response.stone, response.drop);
		ApplyLife(response.life.max_life, response.life.life, response.life.recovery_rest_time);
	}

	public void Apply(GardenGetResponseJSON json)
	{
		// Sets the name and thumbnail only, from whatever the garden response carries.
		userName = json.response.name;
		thumbnail = json.response.thumbnail_url;
	}

	public void Apply(UserQuestPlayContinueResponseJSON json)
	{
		// Only stone is updated here, without ApplyWallet, so drop and hearts keep their previous
		// values.
		stone = json.response.stone;
	}

	public void Apply(MapRewardReceiveResponseJSON json)
	{
		MapRewardReceiveResponseJSON.User user = json.response.user;
		ApplyWallet(user.stone, user.drop);
		ApplyLife(user.life.max_life, user.life.life, user.life.recovery_rest_time);
	}

	void ApplyWallet(int stone, int drop)
	{
		this.stone = stone;
		this.drop = drop;
	}

	void ApplyLife(int maxHeart, int heart, int recoveryTimeLeft)
	{
		this.maxHeart = maxHeart;
		this.heart = heart;
		this.recoveryRestTime = recoveryTimeLeft;
		// Stamping the time together with the rest time restarts the local countdown, so every
		// response that carries life resets it.
		this.recoveryReceivedTime = Time.time;
	}
}
