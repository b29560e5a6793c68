/*
 * Checks what the game's start depends on: JsonUtility writing request classes and reading
 * response classes, a saved receipt list surviving a restart, and the order of the scene manager's
 * calls. The later tests drive a GameHost through Boot and Restart. OrderScene logs into one
 * static list that all its instances share.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	// The rules the start rests on: JsonUtility as the game's JSON classes need it, and the scene manager's order.
	public class RulesTests
	{
		[Fact]
		public void RequestJsonCarriesInheritedAndNestedFields()
		{
			var json = new UserCreateRequestJSON();
			json.SetLanguage(SystemLanguage.English);
			json.SetRequestBody("device-1", 7);

			var body = JsonUtility.ToJson(json);

			// The checks cover values set through SetLanguage and SetRequestBody, and also ones
			// never set here: with_admin_user and the nested sns_account, whose sns_type is still
			// 0.
			Assert.Contains("\"did\":\"device-1\"", body);
			Assert.Contains("\"user_id\":7", body);
			Assert.Contains("\"language\":\"en\"", body);
			Assert.Contains("\"with_admin_user\":true", body);
			Assert.Contains("\"sns_account\":{\"sns_type\":0", body);
		}

		[Fact]
		public void ResponseJsonFillsFieldsIgnoresUnknownAndCreatesMissingObjects()
		{
			// The unknown extra array is skipped and the quoted user_id stays a string.
			// head_of_stage is absent from the input but still comes back non-null, in its default
			// state.
			var json = JsonUtility.FromJson<UserAuthResponseJSON>(
				"{\"status\":404,\"message\":\"m\",\"extra\":[1,2],\"response\":{\"user_id\":\"12\",\"life\":{\"max_life\":5,\"life\":3}}}");

			Assert.Equal(404, json.status);
			Assert.Equal("m", json.message);
			Assert.Equal("12", json.response.user_id);
			Assert.Equal(3, json.response.life.life);
			Assert.NotNull(json.response.head_of_stage);
			Assert.True(json.response.head_of_stage.IsDefault());
		}

		[Fact]
		public void SavedListOfSerializableClassesSurvivesARestart()
		{
			using (var host = new GameHost()) {
				host.Boot();
				Assert.True(host.RunUntilScene("AreaMap"));
				var list = host.gameManager.saveData.unprocessedReceiptList;
				list.Add("stone_100", "¥120", "JPY", "t-1", "receipt", 120);
				host.gameManager.saveData.unprocessedReceiptList = list;

				// After Restart the game reaches Mypage, and the one saved transaction must keep
				// id t-1 and price 120.
				host.Restart();
				Assert.True(host.RunUntilScene("Mypage"));

				var saved = Assert.Single(host.gameManager.saveData.unprocessedReceiptList.transactions);
				Assert.Equal("t-1", saved.transactionID);
				Assert.Equal(120, saved.price);
			}
		}

		public class OrderScene : IGameScene
		{
			public static readonly List<string> calls = new List<string>();

			public override IEnumerator Enter(IGameSceneParameter param)
			{
				// Enter yields once between its two entries, so Entered shows that the manager
				// resumed it. Loop logs only its first call, so repeated calls leave one entry.
				calls.Add(name + ".Enter");
				yield return null;
				calls.Add(name + ".Entered");
			}

			public override IEnumerator Show()
			{
				calls.Add(name + ".Show");
				yield break;
			}

			public override void Loop()
			{
				if (!calls.Contains(name + ".Loop")) {
					calls.Add(name + ".Loop");
				}
			}

			public override IEnumerator Exit()
			{
				calls.Add(name + ".Exit");
				yield return null;
			}
		}

		[Fact]
		public void SceneManagerRunsEnterShowLoopThenExitBeforeTheNextScene()
		{
			using (var host = new GameHost()) {
				Engine.Scenes["Visit"] = typeof(OrderScene);
				Engine.Scenes["Stroll"] = typeof(OrderScene);
				// The list is static, so it is cleared before Boot to drop entries left by earlier
				// runs.
				OrderScene.calls.Clear();
				host.Boot();
				Assert.True(host.RunUntilScene("AreaMap"));

				host.gameManager.scene.ChangeScene(GameSceneName.Visit);
				Assert.True(Engine.RunUntil(() => OrderScene.calls.Contains("Visit.Loop")));
				host.gameManager.scene.ChangeScene(GameSceneName.Stroll);
				Assert.True(Engine.RunUntil(() => OrderScene.calls.Contains("Stroll.Loop")));

				// Visit.Exit precedes Stroll.Enter, so the old scene exits before the next one
				// enters. No Stroll.Exit appears because no later change is made.
				Assert.Equal(new[] { "Visit.Enter", "Visit.Entered", "Visit.Show", "Visit.Loop", "Visit.Exit", "Stroll.Enter", "Stroll.Entered", "Stroll.Show", "Stroll.Loop" }, OrderScene.calls);
			}
		}
	}
}
