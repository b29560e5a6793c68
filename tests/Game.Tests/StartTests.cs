/*
 * Boots the game against GameHost's local server and checks five ways the title can end: a new
 * device creating and naming a user, a known device signing in to Mypage, a server error offering
 * reboot, an unreachable server offering retry, and a forced update opening the store. Tests wait
 * on scenes, modals or the server's action log, then press modal buttons directly.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.GameHost;

namespace Game.Tests
{
	// The start: Boot inits the managers, Title checks the version and signs the device in.
	public class StartTests
	{
		static bool Visible(Component modal, string child)
		{
			// Transform.Find returns null for an unknown child, so a wrong name throws instead of
			// returning false. activeInHierarchy also counts a child hidden by a parent as not
			// shown.
			return modal.transform.Find(child).gameObject.activeInHierarchy;
		}

		[Fact]
		public void NewDeviceCreatesUserAndGoesToTutorialMap()
		{
			using (var host = new GameHost()) {
				// the title waits for the tap on screen: the loading tips are gone
				host.Boot(tapTitle: false);
				Assert.True(UnityEngine.StandIn.Engine.RunUntil(() => host.Find<TitleScene>() != null && !host.tipsShown));
				host.TapTitle();

				Assert.True(host.RunUntilScene("AreaMap"));
				var user = Assert.Single(host.server.Users.Values);
				Assert.Equal(user.id, host.gameManager.saveData.userId);
				Assert.Equal(host.gameManager.saveData.deviceId, user.deviceId);
				// A new device gets a token, checks the version, then creates a user, in that
				// order.
				Assert.Equal(new[] { "api/token", "api/version/get", "api/user/create" }, host.server.Actions.Take(3));
				Assert.Equal(host.server.StoreUrl, host.gameManager.data.store_url);

				// the first visit asks for a name: an empty one shows the warning
				var form = host.RunUntilShown<TutorialFormModal>();
				Assert.False(Visible(form, "warning"));
				// OK with an empty field shows the warning. With a name typed, OK opens a confirm
				// modal whose OK sends the name.
				form.OnOkButton();
				Assert.True(Visible(form, "warning"));

				form.transform.Find("inputField").GetComponent<InputField>().text = "Taro";
				form.OnOkButton();
				host.RunUntilShown<ConfirmModalContainer>().OnClickOKButton();

				var navigate = host.RunUntilShown<NavigateUserModal>();
				Assert.Equal("Taro", user.name);
				Assert.Equal("Taro", host.gameManager.data.userName);
				Assert.True(UnityEngine.StandIn.Engine.RunUntil(() => host.Find<TutorialFormModal>() == null));
				Assert.Equal(host.gameManager.text.GetText("TUTORIAL_0"), Shown(navigate, "naviText"));

				// it points at stage 1: its tap opens stage 1's detail
				navigate.GetComponentInChildren<Stage_1>().OnClick();
				var detail = host.RunUntilShown<StageDetailModal>();
				Assert.Equal("1", Shown(detail, "stageNumberText"));
			}
		}

		[Fact]
		public void KnownDeviceSignsInAndGoesToMypage()
		{
			using (var host = new GameHost()) {
				host.Boot();
				Assert.True(host.RunUntilScene("AreaMap"));
				int userId = host.gameManager.saveData.userId;

				host.Restart();

				Assert.True(host.RunUntilScene("Mypage"));
				// Restart reuses the saved user: auth is called, the server still has one user,
				// and the API client holds the first run's id.
				Assert.Contains("api/user/auth", host.server.Actions);
				Assert.Single(host.server.Users);
				Assert.Equal(userId, host.gameManager.api.userId);
			}
		}

		[Fact]
		public void ServerErrorShowsItsMessageAndRebootSignsInAgain()
		{
			using (var host = new GameHost()) {
				// No user exists on this fresh server, so signing in with stored id 42 fails with
				// the server's own message, offering reboot but not retry.
				PlayerPrefs.SetInt("userId", 42);
				host.Boot();

				Assert.True(host.RunUntilErrorShown());
				var error = host.Find<ErrorModal>();
				Assert.Equal("user not found", Shown(error, "errorText"));
				Assert.False(Visible(error, "retryButton"));
				Assert.True(Visible(error, "rebootButton"));
				Assert.Equal("Title", host.scene);

				error.OnClickRebootButton();
				host.TapTitle();

				// An auth count of 2 shows that the reboot signed in again, while the game stays
				// on Title.
				Assert.True(UnityEngine.StandIn.Engine.RunUntil(() => host.server.Actions.Count(a => a == "api/user/auth") == 2));
				Assert.Equal("Title", host.scene);
			}
		}

		[Fact]
		public void UnreachableServerOffersRetryThatSendsAgain()
		{
			using (var host = new GameHost(startServer: false)) {
				host.Boot();

				Assert.True(host.RunUntilErrorShown());
				var error = host.Find<ErrorModal>();
				Assert.Equal(host.gameManager.text.GetText("TIMEOUT"), Shown(error, "errorText"));
				Assert.True(Visible(error, "retryButton"));

				// Starting the server on the port the game already uses lets the retry reach it,
				// create the user and close the error.
				host.server.Start(host.port);
				error.OnClickRetryButton();

				Assert.True(host.RunUntilScene("AreaMap"));
				Assert.Single(host.server.Users);
				Assert.False(error.gameObject.activeInHierarchy);
			}
		}
	

		[Fact]
		public void ForcedUpdateAlertsAndOpensTheStore()
		{
			using (var host = new GameHost()) {
				host.server.ForceUpdate = true;
				host.server.PublishVersion = "9.0.0";
				host.Boot();

				Assert.True(UnityEngine.StandIn.Engine.RunUntil(() => host.Find<AlertModal>() != null && host.Find<AlertModal>().isOpening));
				var alert = host.Find<AlertModal>();
				Assert.Equal(host.gameManager.text.GetText("FORCE_UPDATE"), Shown(alert, "bodyText"));

				// OK opens the store URL. After the tap the version is checked a second time, and
				// no user is ever created.
				alert.OnClickOKButton();
				host.TapTitle();

				Assert.True(UnityEngine.StandIn.Engine.RunUntil(() => host.server.Actions.Count(a => a == "api/version/get") == 2));
				Assert.Contains(host.server.StoreUrl, Application.openedURLs);
				Assert.Empty(host.server.Users);
			}
		}
	}
}
