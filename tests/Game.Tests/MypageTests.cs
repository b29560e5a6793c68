/*
 * Drives the game through the test host, checking My Page and the screens reached from its header,
 * footer, options and title against the host's server, which keeps the user table and a log of the
 * API actions it received. KnownUser makes a returning user and, unless told otherwise, silences
 * the entry pop-ups through PlayerPrefs and received login bonus states before restarting the app.
 * EnteredMypage then waits on that action log until My Page's notice requests are done. Each test
 * taps handlers directly, waits with Engine.RunUntil and checks both the screen and the server's
 * user. Restarts show which settings and states carry over.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.GameHost;

namespace Game.Tests
{
	// My Page and the account screens: header, footer, login bonuses, notices, options, profile, help, take-over, garden photo, tutorials.
	public class MypageTests
	{
		/// <summary>
		/// The short date string is the form held by the put-off PlayerPrefs keys and by saveData's
		/// put-off fields, which PickupAndCampaignsPutOffForTodayStayClosed compares with it.
		/// </summary>
		static readonly string Today = DateTime.Today.ToShortDateString();

		// a known device: a user made by the first start, then the app started again, run until My Page has shown all it shows on entering;
		// quiet: the tutorials seen, the login bonuses received and the pop-ups put off for today
		static GameServer.User KnownUser(GameHost host, bool quiet = true, Action<GameServer.User> prepare = null)
		{
			// The first start makes the user and ends on the area map; the restart below turns it
			// into a known device.
			host.Boot();
			Assert.True(host.RunUntilScene("AreaMap"));
			// Single also asserts that the first start made exactly one user.
			var user = host.server.Users.Values.Single();
			// prepare runs before the restart so that the second start reads what it changed.
			prepare?.Invoke(user);
			if (quiet) {
				PlayerPrefs.SetInt("TutorialMypageFirst", 1);
				PlayerPrefs.SetInt("TutorialMypageSecond", 1);
				foreach (var key in new[] { "PickupDontShowToday", "CampaignDontShowToday", "NewsDontShowToday" }) {
					PlayerPrefs.SetString(key, Today);
				}
				// Each login bonus is marked as received today, so the restart has none to give.
				foreach (var bonus in host.server.LoginBonusData) {
					user.loginBonuses[bonus.id] = new GameServer.LoginBonusState { count = 1, day = DateTime.Today };
				}
			}
			// Counted before the restart so EnteredMypage looks only at this entry's requests.
			int before = host.server.Actions.Count;
			host.Restart();
			Assert.True(host.RunUntilScene("Mypage"));
			// A non-quiet entry leaves the caller to walk through the pop-ups itself.
			if (quiet) {
				EnteredMypage(host, before);
			}
			return user;
		}

		// My Page's Show has asked for the pickup and the news since the action count given (its banner first)
		static void EnteredMypage(GameHost host, int before)
		{
			// Needs at least three notice list requests since before, and the log must end with
			// one, so no later request is still to come; the 40 frames let the last responses
			// show.
			Assert.True(Engine.RunUntil(() => host.server.Actions.Skip(before).Count(a => a == "api/notice/list") >= 3 && host.server.Actions.Last() == "api/notice/list"), Log(host));
			Engine.RunFrames(40);
		}

		static string Log(GameHost host)
		{
			// Engine errors first, then every server action, joined for assertion messages.
			return string.Join("\n", Engine.Errors) + "\n" + string.Join(" ", host.server.Actions);
		}

		static bool Visible(Component component, string child)
		{
			// activeInHierarchy, so a child under a hidden parent counts as hidden; a missing
			// child makes transform.Find return null and this throws.
			return component.transform.Find(child).gameObject.activeInHierarchy;
		}

		static bool Opened<T>() where T : IModal
		{
			// Counts only modals that are opening; a closed modal left in the scene does not
			// count.
			return Engine.Objects.SelectMany(go => go.GetComponents<T>()).Any(m => m.isOpening);
		}

		static T RunUntilGone<T>(GameHost host, T modal) where T : Component
		{
			// Either destroyed, which Unity's bool conversion reports as false, or deactivated.
			Assert.True(Engine.RunUntil(() => !modal || !modal.gameObject.activeInHierarchy), Log(host));
			return modal;
		}

		// the confirm asked last: OK
		static void ConfirmOK(GameHost host)
		{
			// Waits for a newest confirm not yet answered, so an earlier confirm that is already
			// OK is not tapped again.
			Assert.True(Engine.RunUntil(() => host.Newest<ConfirmModalContainer>() != null && !host.Newest<ConfirmModalContainer>().isOK), Log(host));
			host.Newest<ConfirmModalContainer>().OnClickOKButton();
		}

		static OptionModal OpenOptions(GameHost host)
		{
			var header = host.Find<CommonHeader>();
			header.OnClickOptionButton();
			return host.RunUntilOpen<OptionModal>();
		}

		[Fact]
		public void MypageShowsTheHeaderAndBannerAndTheFooterLeadsOn()
		{
			using (var host = new GameHost()) {
				// Set before the restart so the header shows these values as read on entering.
				KnownUser(host, prepare: user => {
					user.stone = 7;
					user.drop = 1234;
					user.life = 3;
					user.lifeClock = DateTimeOffset.Now;
				});

				var header = host.Find<CommonHeader>();
				Assert.Equal("3", Shown(header, "heartCounter"));
				Assert.Equal("7", Shown(header, "stoneCounter"));
				// 1234 is shown with a thousands separator.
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
				// Not KnownUser: only the tutorials are marked seen, so the bonuses are still to
				// be received.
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
				// The second bonus modal is awaited only once the first is gone; NotSame shows
				// each bonus has its own modal.
				RunUntilGone(host, first);
				var second = host.RunUntilOpen<LoginBonusModal>();
				Assert.NotSame(first, second);
				Assert.Equal("x1", Shown(second, "countText"));
				second.OnClickOKButton();

				// the gifts wait in the present box, and the next visit shows none
				Assert.True(Engine.RunUntil(() => host.Find<MypagePickupModal>() != null));
				// The bonuses land in the present box in bonus order, 100 of goods type 2 and then
				// 1 of type 3, rather than being given outright.
				Assert.Equal(new[] { (2, 100), (3, 1) }, user.presents.Select(p => (p.goods_type_id, p.give_count)));
				Assert.Equal(new[] { 1, 2 }, user.loginBonuses.Keys.OrderBy(k => k));
				// The next start opens the pickup but no bonus modal, and the presents stay at
				// two.
				host.Restart();
				Assert.True(host.RunUntilScene("Mypage"));
				host.RunUntilOpen<MypagePickupModal>();
				Assert.False(Opened<LoginBonusModal>());
				Assert.Equal(2, user.presents.Count);
			}
		}

		[Fact]
		public void NewsListsPagesAndAnApologyGivesItsGiftOnce()
		{
			using (var host = new GameHost()) {
				var user = KnownUser(host);
				OpenOptions(host).OnClickNewsButton();
				var news = host.RunUntilOpen<NewsModal>();
				var list = news.GetComponentInChildren<ModalScrollView>();
				// The first page holds 10 rows; the apology is the first node.
				Assert.Equal(10, list.dataList.Count);
				Assert.Equal("メンテナンスのお詫び", Shown(list.nodeList[0], "titleText"));

				// scrolled past the middle: the next page
				var scrollRect = Field<ScrollRect>(list, "scrollRect");
				// A normalized position of 1 is the top and 0 the end, so 0.4 is past the middle
				// and asks for the next page, bringing the rows to 12.
				scrollRect.verticalNormalizedPosition = 0.4f;
				list.OnValueChanged(Vector2.zero);
				Assert.True(Engine.RunUntil(() => list.dataList.Count == 12), Log(host));

				// the apology's detail: its gift received once
				var apology = (NoticeNode)list.nodeList[0];
				apology.OnNewsDetailModal();
				var detail = host.RunUntilOpen<NewsDetailModal>();
				Assert.Equal("ご迷惑をおかけしました。お詫びにまほう石を5個お贈りします。", Shown(detail, "description"));
				Assert.True(Visible(detail, "getBtn"));
				// The gift's 5 stones reach both the server's user and the game's local data.
				detail.OnGetBtn();
				var alert = host.RunUntilOpen<AlertModal>();
				Assert.Equal("アイテムを取得しました。", Shown(alert, "bodyText"));
				Assert.Equal(5, user.stone);
				Assert.Equal(5, host.gameManager.data.stone);
				// Once received, the get button and its text are hidden; on reopening, the empty
				// button shows instead.
				Assert.False(Visible(detail, "getBtn"));
				Assert.False(Field<Text>(detail, "getBtnText").gameObject.activeInHierarchy);
				alert.OnClickOKButton();
				detail.OnClose();
				RunUntilGone(host, detail);

				apology.OnNewsDetailModal();
				detail = host.RunUntilOpen<NewsDetailModal>();
				Assert.False(Visible(detail, "getBtn"));
				Assert.True(Visible(detail, "getBtnEmpty"));
			}
		}

		[Fact]
		public void NewsOpenedByMypageScrollsOnWithoutRepeatingRows()
		{
			using (var host = new GameHost()) {
				KnownUser(host);
				// A put-off date of yesterday lets My Page open the news by itself on this entry.
				PlayerPrefs.SetString("NewsDontShowToday", DateTime.Today.AddDays(-1).ToShortDateString());
				host.gameManager.scene.ChangeScene(GameSceneName.Mypage);
				var list = host.RunUntilOpen<NewsModal>().GetComponentInChildren<ModalScrollView>();
				Assert.Equal(12, list.dataList.Count);

				// scrolled past the middle: the next page starts after the rows received
				int before = host.server.Actions.Count(a => a == "api/notice/list");
				Field<ScrollRect>(list, "scrollRect").verticalNormalizedPosition = 0.4f;
				list.OnValueChanged(Vector2.zero);
				Assert.True(Engine.RunUntil(() => host.server.Actions.Count(a => a == "api/notice/list") == before + 1));
				Engine.RunFrames(30);
				Assert.Equal(12, list.dataList.Cast<NoticeListResponseJSON.Result>().Select(r => r.title).Distinct().Count());
				Assert.Equal(12, list.dataList.Count);
			}
		}

		[Fact]
		public void PickupAndCampaignsPutOffForTodayStayClosed()
		{
			using (var host = new GameHost()) {
				// quiet is false but the tutorials are marked seen, so the bonuses, pickup,
				// campaigns and news all show in turn.
				KnownUser(host, prepare: user => {
					PlayerPrefs.SetInt("TutorialMypageFirst", 1);
					PlayerPrefs.SetInt("TutorialMypageSecond", 1);
				}, quiet: false);
				foreach (var bonus in Enumerable.Range(0, 2)) {
					host.RunUntilOpen<LoginBonusModal>().OnClickOKButton();
					Engine.RunFrames(5);
				}

				// the gacha pickup: put off for today
				var pickup = host.RunUntilOpen<MypagePickupModal>();
				var toggle = Field<Toggle>(pickup, "dontShowTodayToggle");
				Assert.False(toggle.isOn);
				// The toggle on while closing stores today's date as the pickup's put-off day.
				toggle.isOn = true;
				pickup.OnClickCloseButton();

				// the campaigns: a page opens its address, one its detail; put off for today
				var campaigns = host.RunUntilOpen<CampaignListModal>();
				Assert.True(Field<Toggle>(campaigns, "dontShowTodayToggle").gameObject.activeInHierarchy);
				var elements = campaigns.GetComponentInChildren<ModalScrollView>().nodeList.Cast<CampaignListElement>().ToList();
				Assert.Equal(4, campaigns.GetComponentInChildren<ModalScrollView>().dataList.Count);
				// The campaign with the site.png thumbnail opens an address; the one with sale.png
				// opens the detail panel instead.
				elements.Single(e => e.GetThumbnailUrl() != null && e.GetThumbnailUrl().EndsWith("site.png")).OnClick();
				Assert.Contains("https://www.puzzle-game.example/", Application.openedURLs);
				elements.Single(e => e.GetThumbnailUrl() != null && e.GetThumbnailUrl().EndsWith("sale.png")).OnClick();
				Assert.True(Engine.RunUntil(() => Visible(campaigns, "detail")));
				campaigns.OnClickDetailCloseButton();
				Field<Toggle>(campaigns, "dontShowTodayToggle").isOn = true;
				campaigns.OnClickCloseButton();

				var news = host.RunUntilOpen<NewsModal>();
				news.OnClose();
				// The put-off dates are in saveData once the campaigns and news are closed.
				Assert.Equal(Today, host.gameManager.saveData.PickupDontShowToday);
				Assert.Equal(Today, host.gameManager.saveData.CampaignDontShowToday);

				// the next visit today: neither
				int before = host.server.Actions.Count;
				host.Restart();
				Assert.True(host.RunUntilScene("Mypage"));
				// The news has no put-off date for today, so it still opens while the pickup and
				// campaigns stay shut.
				host.RunUntilOpen<NewsModal>();
				Assert.False(Opened<MypagePickupModal>());
				Assert.False(Opened<CampaignListModal>());

				// from Options: the same list, with no not-today toggle
				OpenOptions(host).OnClickCampaignButton();
				campaigns = host.RunUntilOpen<CampaignListModal>();
				Assert.Equal(4, campaigns.GetComponentInChildren<ModalScrollView>().dataList.Count);
				// Opened from Options, the list hides the not-today toggle, and no engine error
				// was logged.
				Assert.False(Field<Toggle>(campaigns, "dontShowTodayToggle").gameObject.activeInHierarchy);
				Assert.Empty(Engine.Errors);
			}
		}

		[Fact]
		public void OptionsSaveAndApplyTheSoundAndNotificationsAndGoBackToTitle()
		{
			using (var host = new GameHost()) {
				var user = KnownUser(host);
				var options = OpenOptions(host);
				Assert.True(Field<Toggle>(options, "bgmToggle").isOn);
				// tapped off: each toggle calls its handler, as the Inspector wires it
				Field<Toggle>(options, "bgmToggle").isOn = false;
				Field<Toggle>(options, "seToggle").isOn = false;
				Field<Toggle>(options, "notificationToggle").isOn = false;
				Assert.False(host.gameManager.audio.BGM);
				Assert.False(host.gameManager.audio.SE);
				// A non-empty token makes its clearing on close observable.
				user.pushToken = "before";

				// closed: the push token goes off on the server
				options.OnClickCloseButton();
				// Closing sends the notification setting; the server empties the token.
				Assert.True(Engine.RunUntil(() => user.pushToken == ""), Log(host) + user.pushToken);

				host.Restart();
				Assert.True(host.RunUntilScene("Mypage"));
				// After the restart the settings come back from saveData and are applied to the
				// audio.
				Assert.False(host.gameManager.saveData.BGM);
				Assert.False(host.gameManager.saveData.SE);
				Assert.False(host.gameManager.saveData.Notification);
				Assert.False(host.gameManager.audio.BGM);
				// 0 counts notice requests from the log's start; the wait still needs the log to
				// end with one.
				EnteredMypage(host, 0);

				options = OpenOptions(host);
				Assert.False(Field<Toggle>(options, "bgmToggle").isOn);
				// back to title: tapped, Title checks the version and signs in again
				int before = host.server.Actions.Count;
				options.OnClickBackToTitleButton();
				ConfirmOK(host);
				host.TapTitle();
				// The first two actions after the tap must be the version check and then the
				// sign-in.
				Assert.True(Engine.RunUntil(() => host.server.Actions.Skip(before).Take(2).SequenceEqual(new[] { "api/version/get", "api/user/auth" })), Log(host));
			}
		}

		[Fact]
		public void ProfileEditsTheNameAndTextAndRefusesAnEmptyName()
		{
			using (var host = new GameHost()) {
				var user = KnownUser(host);
				OpenOptions(host).OnClickProfileButton();
				var profile = host.RunUntilOpen<UserProfileModal>();
				Assert.Equal(user.name, Shown(profile, "nameText"));

				profile.OnClickNameEditButton();
				var form = host.RunUntilShown<FormModalContainer>();
				var input = Field<InputField>(form, "inputField");
				// An empty name shows the warning and the form stays open.
				input.text = "";
				form.OnOkButton();
				Assert.True(Visible(form, "warning"));

				input.text = "Hanako";
				form.OnOkButton();
				// After the confirm, the new name reaches the profile screen, the server's user
				// and the game's local data.
				ConfirmOK(host);
				Assert.True(Engine.RunUntil(() => Shown(profile, "nameText") == "Hanako"), Log(host) + Shown(profile, "nameText") + user.name);
				Assert.Equal("Hanako", user.name);
				Assert.Equal("Hanako", host.gameManager.data.userName);

				profile.OnClickMessageEditButton();
				// The text edit opens a new form; waiting for one other than the name form keeps
				// the old form from being used.
				Assert.True(Engine.RunUntil(() => host.Newest<FormModalContainer>() != form));
				form = host.Newest<FormModalContainer>();
				Field<InputField>(form, "inputField").text = "よろしくね";
				form.OnOkButton();
				ConfirmOK(host);
				Assert.True(Engine.RunUntil(() => Shown(profile, "messageText") == "よろしくね"), Log(host));
				Assert.Equal("よろしくね", user.profile);
			}
		}

		[Fact]
		public void HelpShowsTheFaqAndTermsAndTheContactFormOpensTheMail()
		{
			using (var host = new GameHost()) {
				KnownUser(host);
				var options = OpenOptions(host);
				options.OnClickHelpButton();
				var help = host.RunUntilOpen<HelpModal>();

				// the FAQ: its questions by block, an answer
				help.OnFAQ();
				var faq = host.RunUntilOpen<FAQModal>();
				var questions = faq.GetComponentsInChildren<FAQNode>();
				// The FAQ shows three questions; the second is question 2 of block 1, whose answer
				// key matches it.
				Assert.Equal(3, questions.Length);
				Assert.Equal(host.gameManager.text.GetText("FAQ_ELEMENT_1_2"), Shown(questions[1], "question"));
				questions[1].OnClick();
				var answer = host.RunUntilOpen<FAQDetailModal>();
				Assert.Equal(host.gameManager.text.GetText("FAQ_DESCRIPTION_1_2"), Shown(answer, "answer"));
				answer.OnClose();
				faq.OnClose();

				// the terms, the credit and the two legal notices: each its title and lines
				foreach (var key in new[] { "TERMS_2", "CREDIT_1", "ASCT_2", "PSA_2" }) {
					help.OnClickTextView(key);
					var terms = host.RunUntilOpen<HelpTextModal>();
					var name = key.Split('_')[0];
					// The title differing from its key shows the lookup found a text instead of
					// echoing the key.
					Assert.NotEqual(name + "_TITLE", Shown(terms, "contentTitleText"));
					Assert.Equal(host.gameManager.text.GetText(name + "_TITLE"), Shown(terms, "contentTitleText"));
					var lines = terms.GetComponentsInChildren<Text>().Where(t => t.name.StartsWith("helpTextPrefab")).Select(t => t.text).ToArray();
					Assert.Equal(Enumerable.Range(0, int.Parse(key.Split('_')[1])).Select(i => host.gameManager.text.GetText(name + "_CONTENT_" + i)), lines);
					// No shown line is a raw content key.
					Assert.DoesNotContain(lines, line => line.StartsWith(name + "_CONTENT_"));
					terms.OnClose();
					RunUntilGone(host, terms);
				}

				// the contact: the policy agreed, the form filled, the mail opened with the contact code
				help.OnConfirmPolicy();
				host.RunUntilOpen<ConfirmPolicyModal>().OnEditContactInfo();
				var contact = host.RunUntilOpen<EditContactModal>();
				// Confirming the empty form shows the detail caution instead of the confirm modal.
				contact.OnConfirmContact();
				Assert.True(Visible(contact, "detailCaution"));
				// typed: the fields tell the form
				Field<InputField>(contact, "mailInput").onValueChanged.Invoke("taro@example.com");
				contact.OnInquiryTypeChanged(1);
				Field<InputField>(contact, "detailInput").onValueChanged.Invoke("ハートが増えません");
				contact.OnConfirmContact();
				var confirm = host.RunUntilOpen<ConfirmContactModal>();
				Assert.Equal("その他", Shown(confirm, "inquiryType"));
				confirm.OnSend();
				// The last opened address is the mailto: link, with its subject and body escaped
				// as data strings and the body carrying the user's contact code.
				string mail = Application.openedURLs.Last();
				Assert.StartsWith("mailto:" + host.server.ContactMailAddress + "?subject=" + Uri.EscapeDataString("お問い合わせ(その他)"), mail);
				Assert.Contains(Uri.EscapeDataString("ハートが増えません"), mail);
				Assert.Contains(Uri.EscapeDataString("お問い合わせコード : " + host.server.Users.Values.Single().contactId), mail);
			}
		}

		// the app started again, the title's take-over button tapped before the title
		static TakeOverModal TakeOver(GameHost host)
		{
			// Not tapping the title leaves the title scene in place, so its take-over button can
			// be pressed.
			host.Restart(tapTitle: false);
			Assert.True(host.RunUntilScene("Title"));
			host.Find<TitleScene>().OnClickTakeOverButton();
			return host.RunUntilOpen<TakeOverModal>();
		}

		[Fact]
		public void TakeOverCodeMovesTheUserToAnotherDevice()
		{
			using (var host = new GameHost()) {
				var user = KnownUser(host);

				// the first device publishes a code for its mail address
				var takeOver = TakeOver(host);
				takeOver.OnClickPublishButton();
				var publish = host.RunUntilOpen<TakeOverPublishModal>();
				Assert.Equal("@puzzle-game.example", Shown(publish, "domainText"));
				Field<InputField>(publish, "takeOverAdress").text = "taro@example.com";
				publish.OnClickPublishButton();
				host.RunUntilOpen<AlertModal>().OnClickOKButton();
				// Read after the alert closes; it must match the server's stored password and not
				// be empty.
				string code = Shown(publish, "takeOverCode");
				Assert.Equal(user.takeoverPassword, code);
				Assert.NotEqual("", code);
				publish.OnClickOkButton();
				takeOver.OnClickBackButton();
				host.TapTitle();
				Assert.True(host.RunUntilScene("Mypage"));

				// another device: a wrong code shows the server's message
				Settings.PersistentDataPath = Settings.PersistentDataPath + "-other";
				PlayerPrefs.DeleteAll();
				takeOver = TakeOver(host);
				// it has no user yet, so no code: the server's message, then the modal with none
				takeOver.OnClickPublishButton();
				Assert.True(host.RunUntilErrorShown());
				host.Find<ErrorModal>().OnClickCloseButton();
				publish = host.RunUntilOpen<TakeOverPublishModal>();
				Assert.Equal("", Shown(publish, "takeOverCode"));
				Assert.Null(host.Find<LoadingModal>());
				publish.OnClickOkButton();
				takeOver.OnClickInputButton();
				var input = host.RunUntilOpen<TakeOverInputModal>();
				Field<InputField>(input, "takeOverAdress").text = "taro@example.com";
				Field<InputField>(input, "takeOverCode").text = "wrong";
				input.OnClickOkButton();
				Assert.True(host.RunUntilErrorShown());
				Assert.Equal("引継ぎコードまたはメールアドレスが違います", Shown(host.Find<ErrorModal>(), "errorText"));
				host.Find<ErrorModal>().OnClickCloseButton();

				// the right code: the first user's id, and the alert
				Field<InputField>(input, "takeOverCode").text = code;
				input.OnClickOkButton();
				var alert = host.RunUntilOpen<TakeOverAlertModal>();
				Assert.Equal(user.id, host.gameManager.saveData.userId);
				Assert.Equal(host.gameManager.saveData.deviceId, user.deviceId);
				Assert.Equal("", user.takeoverPassword);
				alert.OnClickOKButton();
				takeOver.OnClickBackButton();
				host.TapTitle();
				Assert.True(host.RunUntilScene("Mypage"));
				// Still a single user: the take-over start made no new user.
				Assert.Single(host.server.Users);
				// Removes the second device's data directory.
				System.IO.Directory.Delete(Settings.PersistentDataPath, true);
			}
		}

		[Fact]
		public void GardenPhotoIsUploadedOnceAnHourAndLeadsToTheStroll()
		{
			using (var host = new GameHost()) {
				var user = KnownUser(host);
				host.Find<MypageButtonView>().OnClickShareButton();
				host.RunUntilShown<ScreenshotView>().OnClickPhotoButton();
				host.RunUntilOpen<ScreenshotConfirmModal>().OnClickOKButton();
				var alert = host.RunUntilOpen<AlertModal>();
				Assert.Equal("写真を\nアップロードしました！", Shown(alert, "bodyText"));
				// The photo is stored under the user's id, and the user's save time is set.
				Assert.NotEmpty(host.server.Uploads["production/Screenshots/" + user.id + ".png"]);
				Assert.NotNull(user.thumbnailSavedAt);
				alert.OnClickOKButton();
				// Closing the upload alert moves on to the Stroll scene.
				Assert.True(host.RunUntilScene("Stroll"), Log(host));

				// a second photo within the hour is refused
				int before = host.server.Actions.Count;
				host.gameManager.scene.ChangeScene(GameSceneName.Mypage);
				Assert.True(host.RunUntilScene("Mypage"));
				EnteredMypage(host, before);
				host.Find<MypageButtonView>().OnClickShareButton();
				host.RunUntilShown<ScreenshotView>().OnClickPhotoButton();
				host.RunUntilOpen<ScreenshotConfirmModal>().OnClickOKButton();
				// Within the hour the second photo shows the error modal, and the save action
				// stays at one.
				host.RunUntilOpen<ScreenshotErrorModal>();
				Assert.Equal(1, host.server.Actions.Count(a => a == "api/thumbnail/save"));
			}
		}

		[Fact]
		public void FirstVisitTutorialsShowOnceEach()
		{
			using (var host = new GameHost()) {
				// The pop-ups are put off, but the tutorials are unseen and the bonuses still to
				// be received.
				KnownUser(host, quiet: false, prepare: user => {
					foreach (var key in new[] { "PickupDontShowToday", "CampaignDontShowToday", "NewsDontShowToday" }) {
						PlayerPrefs.SetString(key, Today);
					}
				});
				// Step 0 shows on the first entry and step 1 on the next; each must be closed
				// before the restart.
				foreach (var step in new[] { 0, 1 }) {
					var tutorial = host.RunUntilShown<TutorialManager>();
					Assert.Equal(host.gameManager.text.GetText("TUTORIAL_STEP_" + step), Shown(tutorial, "naviText"));
					Engine.RunFrames(30);
					// While a tutorial shows, no login bonus modal opens.
					Assert.False(Opened<LoginBonusModal>());
					tutorial.OnClickNext();
					Assert.True(Engine.RunUntil(() => !tutorial));
					Assert.Equal(1, step == 0 ? host.gameManager.saveData.TutorialMypageFirst : host.gameManager.saveData.TutorialMypageSecond);
					host.Restart();
					Assert.True(host.RunUntilScene("Mypage"));
				}
				// After both tutorials are seen, the bonus modal opens and no tutorial is left.
				Assert.True(Engine.RunUntil(() => Opened<LoginBonusModal>()));
				Assert.Null(host.Find<TutorialManager>());
			}
		}
	}
}
