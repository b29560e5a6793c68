using System;
using System.Linq;
using BindingFlags = System.Reflection.BindingFlags;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	// My Page and the account screens: header, footer, login bonuses, notices, options, profile, help, take-over, garden photo, tutorials.
	public class MypageTests
	{
		static readonly string Today = DateTime.Today.ToShortDateString();

		// a known device: a user made by the first start, then the app started again, run until My Page has shown all it shows on entering;
		// quiet: the tutorials seen, the login bonuses received and the pop-ups put off for today
		static GameServer.User KnownUser(GameHost host, bool quiet = true, Action<GameServer.User> prepare = null)
		{
			host.Boot();
			Assert.True(host.RunUntilScene("AreaMap"));
			var user = host.server.Users.Values.Single();
			prepare?.Invoke(user);
			if (quiet) {
				PlayerPrefs.SetInt("TutorialMypageFirst", 1);
				PlayerPrefs.SetInt("TutorialMypageSecond", 1);
				foreach (var key in new[] { "PickupDontShowToday", "CampaignDontShowToday", "NewsDontShowToday" }) {
					PlayerPrefs.SetString(key, Today);
				}
				foreach (var bonus in host.server.LoginBonusData) {
					user.loginBonuses[bonus.id] = new GameServer.LoginBonusState { count = 1, day = DateTime.Today };
				}
			}
			int before = host.server.Actions.Count;
			host.Restart();
			Assert.True(host.RunUntilScene("Mypage"));
			if (quiet) {
				EnteredMypage(host, before);
			}
			return user;
		}

		// My Page's Show has asked for the pickup and the news since the action count given (its banner first)
		static void EnteredMypage(GameHost host, int before)
		{
			Assert.True(Engine.RunUntil(() => host.server.Actions.Skip(before).Count(a => a == "api/notice/list") >= 3 && host.server.Actions.Last() == "api/notice/list"), Log(host));
			Engine.RunFrames(40);
		}

		static string Log(GameHost host)
		{
			return string.Join("\n", Engine.Errors) + "\n" + string.Join(" ", host.server.Actions);
		}

		static string Shown(Component component, string child)
		{
			return component.transform.Find(child).GetComponent<Text>().text;
		}

		static bool Visible(Component component, string child)
		{
			return component.transform.Find(child).gameObject.activeInHierarchy;
		}

		static T Field<T>(object target, string field)
		{
			return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
		}

		static T RunUntilGone<T>(GameHost host, T modal) where T : Component
		{
			Assert.True(Engine.RunUntil(() => !modal || !modal.gameObject.activeInHierarchy), Log(host));
			return modal;
		}

		static OptionModal OpenOptions(GameHost host)
		{
			host.Find<CommonHeader>().OnClickOptionButton();
			return host.RunUntilOpen<OptionModal>();
		}

		[Fact]
		public void MypageShowsTheHeaderAndBannerAndTheFooterLeadsOn()
		{
			using (var host = new GameHost()) {
				KnownUser(host, prepare: user => {
					user.stone = 7;
					user.drop = 1234;
					user.life = 3;
					user.lifeClock = DateTimeOffset.Now;
				});

				var header = host.Find<CommonHeader>();
				Assert.Equal("3", Shown(header, "heartCounter"));
				Assert.Equal("7", Shown(header, "stoneCounter"));
				Assert.Equal("1,234", Shown(header, "dropCounter"));

				// the banner notice's picture, and its tap opens its page
				var banner = host.Find<NoticeBannerElement>();
				var bannerImage = banner.transform.Find("bannerImage").GetComponent<Image>();
				Assert.True(bannerImage.enabled);
				Assert.Equal(4, bannerImage.sprite.texture.width);
				banner.OnClick();
				Assert.Contains("https://www.puzzle-game.example/campaign", Application.openedURLs);

				// the footer's taps
				foreach (var tap in new (Action<CommonFooter>, string)[] {
					(f => f.OnClickAreaMapButton(), "AreaMap"), (f => f.OnClickEditButton(), "Edit"),
					(f => f.OnClickGachaButton(), "Gacha"), (f => f.OnClickShopButton(), "Shop") }) {
					tap.Item1(host.Find<CommonFooter>());
					Assert.True(host.RunUntilScene(tap.Item2), tap.Item2);
					int before = host.server.Actions.Count;
					host.gameManager.scene.ChangeScene(GameSceneName.Mypage);
					Assert.True(host.RunUntilScene("Mypage"));
					EnteredMypage(host, before);
				}
			}
		}

		[Fact]
		public void LoginBonusesShowOneModalEachAndAreReceivedOnce()
		{
			using (var host = new GameHost()) {
				host.Boot();
				Assert.True(host.RunUntilScene("AreaMap"));
				var user = host.server.Users.Values.Single();
				PlayerPrefs.SetInt("TutorialMypageFirst", 1);
				PlayerPrefs.SetInt("TutorialMypageSecond", 1);
				host.Restart();

				var first = host.RunUntilOpen<LoginBonusModal>();
				Assert.Equal("x100", Shown(first, "countText"));
				Assert.Equal(host.gameManager.text.GetText("GOODS_NAME_2_1") + "を100個手に入れました", Shown(first, "getText"));
				first.OnClickOKButton();
				RunUntilGone(host, first);
				var second = host.RunUntilOpen<LoginBonusModal>();
				Assert.NotSame(first, second);
				Assert.Equal("x1", Shown(second, "countText"));
				second.OnClickOKButton();

				// the gifts wait in the present box, and the next visit shows none
				Assert.True(Engine.RunUntil(() => host.Find<MypagePickupModal>() != null));
				Assert.Equal(new[] { (2, 100), (3, 1) }, user.presents.Select(p => (p.goods_type_id, p.give_count)));
				Assert.Equal(new[] { 1, 2 }, user.loginBonuses.Keys.OrderBy(k => k));
				host.Restart();
				Assert.True(host.RunUntilScene("Mypage"));
				host.RunUntilOpen<MypagePickupModal>();
				Assert.Null(host.Find<LoginBonusModal>());
				Assert.Equal(2, user.presents.Count);
			}
		}
	}
}
