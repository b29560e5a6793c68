using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.GameHost;
using Message = GameServer.Message;

namespace Game.Tests
{
	// The mail box, friends and hearts, the stone shop, the reward movie, rankings and the event, reached from the area map.
	public class MailTests
	{
		// a new user named Me on the area map (entered again after the start's name entry), with its buttons
		static GameServer.User Map(GameHost host)
		{
			host.Boot();
			Assert.True(host.RunUntilScene("AreaMap"));
			Enter(host);
			var user = host.server.Users.Values.Single();
			user.name = "Me";
			return user;
		}

		// the area map entered again, as from My Page: the game reads the user's state anew
		static void Enter(GameHost host)
		{
			var before = Buttons(host);
			host.gameManager.scene.ChangeScene(GameSceneName.AreaMap);
			Assert.True(Engine.RunUntil(() => Buttons(host) != null && Buttons(host) != before
				&& !host.tipsShown), string.Join("\n", Engine.Errors));
		}

		// another user in the server's table; friends follow each other
		static GameServer.User Other(GameHost host, string name, bool follows = true, bool followed = true)
		{
			var me = host.server.Users.Values.First();
			var other = new GameServer.User { id = host.server.Users.Keys.Max() + 1, name = name, deviceId = "device-" + name };
			host.server.Users[other.id] = other;
			if (follows) {
				other.follows.Add(me.id);
			}
			if (followed) {
				me.follows.Add(other.id);
			}
			return other;
		}

		static Message Gift(GameServer.User from, int typeId, int goodsId, int count)
		{
			return new Message { fromUserId = from != null ? from.id : 0, goods_type_id = typeId, goods_id = goodsId, give_count = count };
		}

		// a photo of the user's garden, as its upload leaves it on the server; a list node shows it once loaded from its address
		static void Photo(GameHost host, GameServer.User user)
		{
			host.server.Uploads["production/Screenshots/" + user.id + ".png"] = new Texture2D(6, 3).EncodeToPNG();
		}

		static bool PhotoShown(INode node)
		{
			return node != null && node.thumbnail.sprite != null && node.thumbnail.sprite.texture.width == 6;
		}

		static AreaMapButtonView Buttons(GameHost host)
		{
			return host.Find<AreaMapButtonView>();
		}

		static bool Visible(Component component, string child)
		{
			return component.transform.Find(child).gameObject.activeSelf;
		}

		// the active node of a list that shows the text
		static T Node<T>(string text) where T : Component
		{
			return Engine.Objects.Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<T>())
				.FirstOrDefault(node => node.GetComponentsInChildren<Text>().Any(t => t.text.Contains(text)));
		}

		// the Visit scene entered for the user's garden
		static void AssertVisiting(GameHost host, GameServer.User user)
		{
			Assert.True(host.RunUntilScene("Visit"));
			Assert.Equal(user.id, ((VisitScene.Parameter)Field(host.Find<VisitScene>(), "parameter")).userId);
		}

		static string AlertText(GameHost host)
		{
			var alert = host.RunUntilOpen<AlertModal>();
			var text = Shown(alert, "bodyText");
			alert.OnClickOKButton();
			Assert.True(Engine.RunUntil(() => host.Find<AlertModal>() == null));
			return text;
		}

		static string Confirm(GameHost host, bool ok = true)
		{
			host.RunUntilOpen<ConfirmModal>();
			var confirm = host.Newest<ConfirmModalContainer>();
			var text = Shown(confirm, "bodyText");
			if (ok) {
				confirm.OnClickOKButton();
			} else {
				confirm.OnClickCancelButton();
			}
			return text;
		}

		static MailBoxModalContainer OpenMailBox(GameHost host)
		{
			Buttons(host).OnClickMailboxButton();
			return host.RunUntilOpen<MailBoxModal>().container;
		}

		// a tap on a tab: the toggle group turns it on and the others off
		static MailBoxModalContainer.Tabs ShowTab(MailBoxModalContainer container, string name)
		{
			foreach (var each in new[] { "giftTab", "messageTab", "likeTab" }) {
				((MailBoxModalContainer.Tabs)Field(container, each)).toggle.isOn = each == name;
			}
			return (MailBoxModalContainer.Tabs)Field(container, name);
		}

		[Fact]
		public void PresentBoxReceivesOneOrAllAndKeepsHeartsWhenFull()
		{
			using (var host = new GameHost()) {
				var user = Map(host);
				var ken = Other(host, "Ken");
				user.life = 4;
				user.lifeClock = System.DateTimeOffset.Now;
				user.presents.Add(Gift(ken, 1, 1, 1));
				user.presents.Add(Gift(null, 1, 1, 1));
				user.presents.Add(Gift(null, 6, 1, 2));
				Enter(host);

				var container = OpenMailBox(host);
				var heart = host.gameManager.text.GetText("GOODS_NAME_1_1");
				var node = Node<PresentBoxNode>("Ken");
				Assert.Equal(heart + "が届いたよ♪", Shown(node, "description"));
				Assert.Equal("x1", Shown(node, "countText"));

				// one received: the heart the server gives
				node.OnClickBtn();
				Assert.Contains(heart + "x1個", AlertText(host));
				Assert.Equal(5, user.life);
				Assert.Equal(5, host.gameManager.data.heart);
				Assert.Equal(2, user.presents.Count);

				// hearts full: the next heart stays
				Assert.True(Engine.RunUntil(() => Node<PresentBoxNode>("名無しさん") != null));
				Node<PresentBoxNode>("名無しさん").OnClickBtn();
				Assert.Equal(heart + "がいっぱいで受け取れないよ。\nパズルを楽しんでね♪", AlertText(host));
				Assert.Equal(2, user.presents.Count);

				// all received: the wand is given, the heart stays while the hearts are full
				container.GetComponentInChildren<PresentBoxController>().OnGetMultipleButton();
				var list = host.RunUntilOpen<ReceivedItemListModal>();
				Assert.Contains(host.gameManager.text.GetText("GOODS_NAME_6_1") + "x2個", Shown(list, "listText"));
				Assert.DoesNotContain(heart, Shown(list, "listText"));
				Assert.Equal(2, user.GoodsCount(6, 1));
				Assert.Equal(1, Assert.Single(user.presents).goods_type_id);
			}
		}

		[Fact]
		public void MessageBoxReceivesAGiftAnswersARequestAndVisitsAFollower()
		{
			using (var host = new GameHost()) {
				var user = Map(host);
				var ken = Other(host, "Ken");
				var aya = Other(host, "Aya");
				user.life = 3;
				user.lifeClock = System.DateTimeOffset.Now;
				user.messages.Add(Gift(ken, 1, 1, 1));
				user.messages.Add(new Message { type = 1, fromUserId = aya.id });
				user.messages.Add(new Message { type = 3, fromUserId = ken.id });
				Enter(host);

				var container = OpenMailBox(host);
				ShowTab(container, "messageTab");
				Assert.True(Engine.RunUntil(() => Node<MessageBoxNode>("Ken") != null));

				// the gift from Ken received
				Node<MessageBoxNode>("が届いたよ♪").OnClickBtn();
				Assert.Contains("x1個", AlertText(host));
				Assert.Equal(4, user.life);

				// Aya's request answered within the interval of a heart sent to her: the server's refusal, the request stays
				Assert.True(Engine.RunUntil(() => Node<MessageBoxNode>("おねだりが届いたよ♪") != null));
				user.heartSentAt[aya.id] = host.server.Now();
				Node<MessageBoxNode>("おねだりが届いたよ♪").OnClickBtn();
				Assert.Equal("ハートを送りますか？", Confirm(host));
				Assert.Equal("同じ人にハートを送れるのは" + host.server.SendHeartInterval + "時間に1回です", AlertText(host));
				Assert.Empty(aya.messages);
				Assert.NotNull(Node<MessageBoxNode>("おねだりが届いたよ♪"));
				user.heartSentAt.Remove(aya.id);

				// answered: she gets a heart in her message box, the giver the incentive
				Node<MessageBoxNode>("おねだりが届いたよ♪").OnClickBtn();
				Assert.Equal("ハートを送りますか？", Confirm(host));
				host.RunUntilOpen<ConfirmSendHeartModal>().OnOK();
				var sent = Assert.Single(aya.messages);
				Assert.Equal(user.id, sent.fromUserId);
				Assert.Equal(GameServer.Server.GoodsHeart, sent.goods_type_id);
				Assert.Equal(5, user.life);

				// Ken's follow: the notice is deleted and his garden visited
				Assert.True(Engine.RunUntil(() => Node<MessageBoxNode>("フォローされたよ♪") != null));
				Assert.False(Field<Button>(Node<MessageBoxNode>("フォローされたよ♪"), "btn").gameObject.activeInHierarchy);
				Node<MessageBoxNode>("フォローされたよ♪").OnClickBtn();
				Assert.Equal("Kenさんの\n庭を訪問しますか？", Confirm(host));
				AssertVisiting(host, ken);
				Assert.Empty(user.messages);
			}
		}

		[Fact]
		public void LikeBoxListsTheLikesAndVisits()
		{
			using (var host = new GameHost()) {
				var user = Map(host);
				var ken = Other(host, "Ken", false, false);
				user.likes.Add(new Message { fromUserId = ken.id });

				// the unread like shows the like tab's icon
				var container = OpenMailBox(host);
				Assert.True(((MailBoxModalContainer.Tabs)Field(container, "likeTab")).infoIcon.activeSelf);
				Assert.False(((MailBoxModalContainer.Tabs)Field(container, "messageTab")).infoIcon.activeSelf);

				ShowTab(container, "likeTab");
				Assert.True(Engine.RunUntil(() => Node<LikeBoxNode>("Ken") != null));
				Assert.Equal("いいねされたよ♪", Shown(Node<LikeBoxNode>("Ken"), "descriptionText"));
				Assert.True(user.likes.Single().read);

				Node<LikeBoxNode>("Ken").OnClickBtn();
				Confirm(host);
				AssertVisiting(host, ken);
			}
		}

		static FriendListModal OpenFriendList(GameHost host)
		{
			Buttons(host).OnClickFriendsButton();
			return host.RunUntilOpen<FriendListModal>();
		}

		[Fact]
		public void FriendListSendsAHeartOncePerInterval()
		{
			using (var host = new GameHost()) {
				var user = Map(host);
				var ken = Other(host, "Ken");
				Clear(ken, 2, 3);
				Photo(host, ken);
				Other(host, "Aya", true, false);

				// the friend tab: Ken, who follows back, his garden's photo and how far he plays
				var modal = OpenFriendList(host);
				Assert.True(Engine.RunUntil(() => PhotoShown(Node<FriendNode>("Ken"))));
				Assert.Null(Node<FriendNode>("Aya"));
				Assert.Contains("ステージ1", Shown(Node<FriendNode>("Ken"), "descriptionText"));

				// a heart sent: it waits in Ken's present box; the button turns to sent
				Node<FriendNode>("Ken").OnSendBtn();
				var confirm = host.RunUntilOpen<ConfirmSendHeartModal>();
				Assert.Contains(host.server.SendHeartInterval + "時間に1回", Shown(confirm, "note"));
				confirm.OnOK();
				Assert.Equal(user.id, Assert.Single(ken.presents).fromUserId);
				Assert.False(Visible(Node<FriendNode>("Ken"), "sendObj"));

				// Aya, who follows only, is on the follower tab
				((FriendListModal.Tabs)Field(modal, "friendListTab")).toggle.isOn = false;
				((FriendListModal.Tabs)Field(modal, "followerListTab")).toggle.isOn = true;
				Assert.True(Engine.RunUntil(() => Node<FriendNode>("Aya") != null));
				modal.OnCloseBtn();
				Assert.True(Engine.RunUntil(() => !modal.gameObject.activeSelf));

				// opened again within the interval: the server's wait keeps the button off and a tap sends nothing
				OpenFriendList(host);
				Assert.True(Engine.RunUntil(() => Node<FriendNode>("Ken") != null));
				Assert.True(Visible(Node<FriendNode>("Ken"), "sendedObj"));
				Node<FriendNode>("Ken").OnSendBtn();
				Engine.RunFrames(30);
				Assert.Single(host.server.Actions, "api/message/send");
				Assert.Single(ken.presents);
			}
		}

		// a finger scrolls the list to its end
		static void Scroll(ScrollRect scrollRect)
		{
			scrollRect.verticalNormalizedPosition = 0;
			scrollRect.onValueChanged.Invoke(Vector2.zero);
		}

		static System.Collections.Generic.List<IModalScrollViewData> Rows(Component controller)
		{
			return Field<ModalScrollView>(controller, "scrollView").dataList;
		}

		[Fact]
		public void ListsLoadTheirNextPageAsTheyScroll()
		{
			using (var host = new GameHost()) {
				var user = Map(host);
				var ken = Other(host, "Ken");
				for (int i = 0; i < 12; i++) {
					user.presents.Add(Gift(ken, 6, 1, 1));
				}
				for (int i = 0; i < 11; i++) {
					Other(host, "Friend" + i);
				}
				Photo(host, host.server.Users.Values.Single(u => u.name == "Friend10"));

				// the present box scrolled: its second page joins the first
				var container = OpenMailBox(host);
				var gifts = (MailBoxModalContainer.Tabs)Field(container, "giftTab");
				Assert.True(Engine.RunUntil(() => gifts.offset == 10));
				Scroll(gifts.scrollRect);
				Assert.True(Engine.RunUntil(() => gifts.offset == 12));
				Assert.Equal(12, Rows(gifts.controller).Count);
				container.OnClose();

				// the friend list scrolled: its next pages, each friend once
				var modal = OpenFriendList(host);
				var friends = (FriendListModal.Tabs)Field(modal, "friendListTab");
				Assert.True(Engine.RunUntil(() => friends.offset == 5));
				Scroll(friends.scrollRect);
				Assert.True(Engine.RunUntil(() => !friends.isNextLoad));
				var ids = Rows(friends.controller).Select(row => ((PlayFriendsListResponseJSON.Response)row).user_id).ToList();
				Assert.Equal(12, ids.Count);
				Assert.Equal(12, ids.Distinct().Count());

				// a fast scroll to the last friend shows his photo; back near the top, the third row shows its own picture
				var last = ids.IndexOf(host.server.Users.Values.Single(u => u.name == "Friend10").id.ToString());
				var height = Node<FriendNode>("Ken").height;
				friends.scrollRect.content.anchoredPosition = new Vector2(0, last * height);
				friends.scrollRect.onValueChanged.Invoke(Vector2.zero);
				Assert.True(Engine.RunUntil(() => PhotoShown(Node<FriendNode>("Friend10"))));
				friends.scrollRect.content.anchoredPosition = new Vector2(0, height);
				friends.scrollRect.onValueChanged.Invoke(Vector2.zero);
				Engine.RunFrames(30);
				Assert.False(PhotoShown(Engine.Objects.SelectMany(go => go.GetComponents<FriendNode>()).Single(node => Shown(node, "nameText") == "Friend1")));
			}
		}

		[Fact]
		public void HeartRecoveryTradesStonesForHeartsAndHasNoVideo()
		{
			using (var host = new GameHost()) {
				var user = Map(host);
				user.life = 1;
				user.lifeClock = System.DateTimeOffset.Now;
				user.stone = 0;
				Enter(host);

				host.Find<CommonHeader>().OnClickHeartRecoverButton();
				var modal = host.RunUntilOpen<HeartRecoverModal>();
				// the time to the next heart runs down (mm:ss)
				Assert.True(Engine.RunUntil(() => Shown(modal, "limitBgText") != ""));
				var time = Shown(modal, "limitBgText");
				Engine.RunFrames(60);
				Assert.True(string.CompareOrdinal(Shown(modal, "limitBgText"), time) < 0, time);
				Assert.Equal("残り視聴回数" + "5回".ChangeColor("#f9ff56"), Shown(modal, "restPlayCountText"));

				// too few stones: the shop is offered
				modal.OnPurchaseBtn();
				Assert.Equal("魔法石が足りないよ。\nショップに行く？", Confirm(host, false));

				// with stones: five hearts for them, shown in the header
				user.stone = 3;
				host.gameManager.data.stone = 3;
				modal.OnPurchaseBtn();
				Assert.Equal("ハートを交換しますか？", Confirm(host));
				Assert.Equal("ハートを交換しました。", Confirm(host));
				Assert.Equal(6, user.life);
				Assert.Equal(3 - host.server.LifeRecoveryPrice, user.stone);
				var hearts = (Text)Field(host.Find<CommonHeader>(), "heartCounter");
				Assert.True(Engine.RunUntil(() => hearts.text.Contains("6")));

				// the video: no ad is ready, the code's message, no reward
				modal.OnClickOKBtn();
				Assert.Equal("動画の準備に時間がかかってます\nしばらくたってからもう一度お試しください", AlertText(host));
				Assert.DoesNotContain("api/ad/reward", host.server.Actions);
			}
		}

		[Fact]
		public void HeartRequestAsksAFriendOncePerInterval()
		{
			using (var host = new GameHost()) {
				var user = Map(host);
				var ken = Other(host, "Ken");
				Other(host, "Aya", false, true);

				host.Find<CommonHeader>().OnClickHeartRecoverButton();
				var recover = host.RunUntilOpen<HeartRecoverModal>();
				recover.OnHeartRequestBtn();
				host.RunUntilOpen<HeartRequestModal>();

				// friends only: Ken, not Aya whom the user only follows
				Assert.True(Engine.RunUntil(() => Node<HeartRequestNode>("Ken") != null));
				Assert.Null(Node<HeartRequestNode>("Aya"));
				Node<HeartRequestNode>("Ken").OnRequsetBtn();
				Assert.Equal("おねだりを送ったよ♪", AlertText(host));
				var request = Assert.Single(ken.messages);
				Assert.Equal(GameServer.Server.MessageRequest, request.type);
				Assert.Equal(user.id, request.fromUserId);

				// again within the interval: the server's refusal, as the code shows it
				Node<HeartRequestNode>("Ken").OnRequsetBtn();
				Assert.Equal("同じ人におねだりできるのは" + host.server.SendHeartInterval + "時間に1回です", AlertText(host));
				Assert.Single(ken.messages);
			}
		}

		[Fact]
		public void StoneShopFailsUnpaidAndVerifiesAPaidPurchase()
		{
			using (var host = new GameHost()) {
				var user = Map(host);
				host.Find<CommonHeader>().OnClickStoneButton();
				var shop = host.RunUntilOpen<StoneShopModal>();

				// the catalog's products that the server sells, with their stones
				var elements = shop.GetComponentsInChildren<StoneShopElement>();
				Assert.Equal(new[] { "5", "30" }, elements.Select(e => Shown(e, "amountLabel")));
				Assert.Equal("+" + "5".ChangeColor("#ff0156") + " BONUS", Shown(elements[1], "bonusAmountLabel"));
				Assert.Equal("￥600", Shown(elements[1], "priceLabel"));

				// a tap on the buy button: the store is not paid
				var button = elements[1].GetComponentInChildren<UnityEngine.Purchasing.IAPButton>();
				elements[1].OnClick();
				button.PurchaseProduct();
				Assert.Equal("購入できませんでした。", AlertText(host));
				Assert.Equal(0, user.stone);

				// paid by the test: verified by the server, which gives the stones once
				Store.PayNext("stone_600");
				elements[1].OnClick();
				button.PurchaseProduct();
				Assert.Equal("購入しました！", AlertText(host));
				Assert.Contains("api/verify/appstore", host.server.Actions);
				Assert.Equal(30, user.stone);
				Assert.Empty(host.gameManager.saveData.unprocessedReceiptList.transactions);
			}
		}

		[Fact]
		public void RewardMovieHasNoVideoOrNoViewsLeft()
		{
			using (var host = new GameHost()) {
				var user = Map(host);
				Buttons(host).OnClickMovieButton();
				var movie = host.RunUntilOpen<MovieModal>();
				Assert.Equal("3回", Shown(movie, "restPlayCountText"));
				movie.OnClickOKBtn();
				Assert.Equal("動画の準備に時間がかかってます\nしばらくたってからもう一度お試しください", AlertText(host));

				// the day's views used up
				movie.OnClickCancelBtn();
				user.adViewsToday[2] = 3;
				user.countDay = host.server.Now().LocalDateTime.Date;
				Buttons(host).OnClickMovieButton();
				movie = host.RunUntilOpen<MovieModal>();
				Assert.Equal("0回", Shown(movie, "restPlayCountText"));
				movie.OnClickOKBtn();
				Assert.Equal("視聴回数が残っていません\n明日までお待ちください", AlertText(host));
			}
		}

		static void Clear(GameServer.User user, int stageId, int stars, int score = 1000)
		{
			user.clears[stageId] = new GameServer.QuestClear { clear_flag = 1, star_count = stars, hi_score = score };
		}

		static RankingModal OpenRanking(GameHost host)
		{
			Buttons(host).OnClickRankingButton();
			return host.RunUntilOpen<RankingModal>();
		}

		[Fact]
		public void RankingShowsMyRankSendsAHeartAndVisits()
		{
			using (var host = new GameHost()) {
				var user = Map(host);
				var ken = Other(host, "Ken", false, false);
				Clear(user, 2, 3);
				Clear(user, 3, 3);
				Clear(ken, 2, 3);
				Clear(ken, 3, 3);
				Clear(ken, 4, 3);
				Photo(host, ken);

				var ranking = OpenRanking(host);
				var mine = (MyRankingController)Field(ranking, "myRankingController");
				Assert.Equal("2", Shown(mine, "rankText"));
				Assert.Equal("6", Shown(mine, "totalText"));
				Assert.True(Engine.RunUntil(() => PhotoShown(Node<RankingMemberNode>("Ken"))));
				Assert.Equal("9", Shown(Node<RankingMemberNode>("Ken"), "totalText"));
				Assert.False(Visible(Node<RankingMemberNode>("Me"), "sendObj"));

				// a heart sent to Ken meanwhile from elsewhere: the server's refusal, the button stays
				user.heartSentAt[ken.id] = host.server.Now();
				Node<RankingMemberNode>("Ken").OnSend();
				Assert.Equal("同じ人にハートを送れるのは" + host.server.SendHeartInterval + "時間に1回です", AlertText(host));
				Assert.False(Visible(Node<RankingMemberNode>("Ken"), "sendedObj"));
				user.heartSentAt.Remove(ken.id);

				// a heart to Ken: in his present box
				Node<RankingMemberNode>("Ken").OnSend();
				host.RunUntilOpen<ConfirmSendHeartModal>().OnOK();
				Assert.Equal(user.id, Assert.Single(ken.presents).fromUserId);
				Assert.True(Visible(Node<RankingMemberNode>("Ken"), "sendedObj"));

				// Ken's garden visited
				Node<RankingMemberNode>("Ken").OnHome();
				AssertVisiting(host, ken);
			}
		}

		[Fact]
		public void RunningEventShowsItsDetailRankingRewardsAndNotesAndStartsItsStage()
		{
			using (var host = new GameHost()) {
				var user = Map(host);
				var ken = Other(host, "Ken", false, false);
				Clear(user, 2, 3);
				Clear(ken, 2, 3);
				Clear(ken, 4, 3, 5000);
				host.server.EventData.Add(new GameServer.EventData {
					id = 1, quest_id = 4, publish_start_at = "2020-01-01 00:00:00", publish_end_at = "2100-01-07 23:59:59",
					start_at = "2020-01-01 00:00:00", end_at = "2099-12-31 23:59:59",
					reward_list = { new GameServer.EventRewardData { from = 1, to = 1, goods_list = { new GameServer.GoodsData { goods_type_id = 3, goods_id = 1, give_count = 10 } } } }
				});
				// and one that ends in a few seconds, while the map is open
				var ending = System.DateTime.Now.AddSeconds(3);
				host.server.EventData.Add(new GameServer.EventData {
					id = 2, quest_id = 5, publish_start_at = "2020-01-01 00:00:00", publish_end_at = ending.ToString("yyyy-MM-dd HH:mm:ss"),
					start_at = "2020-01-01 00:00:00", end_at = ending.ToString("yyyy-MM-dd HH:mm:ss")
				});

				// the map opens the running event; its stage is one past the user's: no start yet
				Enter(host);
				var detail = host.RunUntilOpen<EventDetailModal>();
				// the media server has no picture of it (404): none shown
				Assert.Null(Field<Image>(detail, "image").sprite);
				Assert.False(Visible(detail, "startButtonObject"));
				Assert.True(Field<Toggle>(detail, "dontShowTodayToggle").gameObject.activeInHierarchy);
				detail.OnClickCloseButton();
				// the map's event button: the detail with no not-today toggle
				Assert.True(Engine.RunUntil(() => !detail));
				host.Find<EventButtonView>().OnClick();
				detail = host.RunUntilOpen<EventDetailModal>();
				Assert.False(Field<Toggle>(detail, "dontShowTodayToggle").gameObject.activeInHierarchy);
				detail.OnClickCloseButton();

				// the event's ranking from the ranking, once the other event is over: Ken's score, the user out of it, the rewards, the notes
				System.Threading.Thread.Sleep(System.Math.Max(0, (int)(ending - System.DateTime.Now).TotalMilliseconds) + 1000);
				var ranking = OpenRanking(host);
				Assert.True(Visible(ranking, "eventRankingBtn"));
				ranking.OnEventRankingBtn();
				var modal = host.RunUntilOpen<EventRankingModal>();
				Assert.Equal("圏外", Shown(modal, "controller/myRank"));
				Assert.True(Engine.RunUntil(() => Node<EventRankingNode>("Ken") != null));
				Assert.Equal("5000", Shown(Node<EventRankingNode>("Ken"), "totalText"));

				modal.GetComponentInChildren<EventRankingContentController>().OnRewardListBtn();
				var list = host.RunUntilOpen<EventRewardListModal>();
				Assert.Equal("1" + host.gameManager.text.GetText("RANK"), Shown(Node<EventRewardListContent>(host.gameManager.text.GetText("RANK")), "rankText"));
				var reward = Node<EventRewardListNode>("x");
				Assert.Equal(host.gameManager.text.GetText("GOODS_NAME_3_1"), Shown(reward, "itemName"));
				Assert.Equal("x10", Shown(reward, "quantityText"));
				list.OnNotesBtn();
				host.RunUntilOpen<NotesModal>();
				Assert.NotNull(Node<NotesNode>(host.gameManager.text.GetText("NOTES_ELEMENT_1")));
				Assert.NotNull(Node<NotesNode>(host.gameManager.text.GetText("NOTES_ELEMENT_2")));
				Node<NotesNode>(host.gameManager.text.GetText("NOTES_ELEMENT_1")).OnClick();
				var answer = Shown(host.RunUntilOpen<NotesDetailModal>(), "answer");
				Assert.False(answer == "" || answer.StartsWith("NOTES_"), answer);

				// with stage 2 cleared the event's stage is reached: start opens its detail
				Clear(user, 3, 3);
				Enter(host);
				detail = host.RunUntilOpen<EventDetailModal>();
				Assert.True(Visible(detail, "startButtonObject"));
				detail.OnClickStartButton();
				Assert.Equal("3", Shown(host.RunUntilOpen<StageDetailModal>(), "stageNumberText"));

				// and from My Page's event button: the area map opens the event's stage, not the stage of the event's id
				host.gameManager.scene.ChangeScene(GameSceneName.Mypage);
				Assert.True(host.RunUntilScene("Mypage"));
				host.Find<EventButtonView>().OnClick();
				host.RunUntilOpen<EventDetailModal>().OnClickStartButton();
				Assert.True(host.RunUntilScene("AreaMap"));
				Assert.Equal("3", Shown(host.RunUntilOpen<StageDetailModal>(), "stageNumberText"));
			}
		}
	}
}
