using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.GameHost;

namespace Game.Tests
{
	// The gacha: the list from gacha/list, the pickup, catalog and odds, the draw and its results, a result's share.
	public class GachaTests
	{
		// a new user with stones, in the Gacha scene (as the My Page footer's tap asks for it)
		static GameServer.User UserInGacha(GameHost host, int stones)
		{
			host.Boot();
			Assert.True(host.RunUntilScene("AreaMap"));
			var user = host.server.Users.Values.Single();
			user.stone = stones;
			// the map asks for the user again: the game knows the stones
			host.gameManager.scene.ChangeScene(GameSceneName.AreaMap);
			Assert.True(Engine.RunUntil(() => host.gameManager.data.stone == stones));
			host.gameManager.scene.ChangeScene(GameSceneName.Gacha);
			Assert.True(Engine.RunUntil(() => host.scene == "Gacha" && host.Find<GachaButton>() != null));
			return user;
		}

		static GachaButton Button(GameHost host, string count, string price)
		{
			return Engine.Objects.Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<GachaButton>())
				.Single(b => Shown(b, "countText") == count && Shown(b, "priceText") == price);
		}

		// taps through the results one by one, then gives the list's items
		static GachaResultItem[] TapThroughResults(GameHost host, int count)
		{
			var phase = host.Find<GachaScene>().GetComponentInChildren<GachaResultPhase>(true);
			Assert.True(Engine.RunUntil(() => phase.gameObject.activeInHierarchy), string.Join("\n", Engine.Errors));
			for (int i = 0; i < count; i++) {
				Assert.True(phase.gameObject.activeInHierarchy);
				phase.OnClickNext();
				Engine.RunFrames(2);
			}
			var list = host.Find<GachaScene>().GetComponentInChildren<GachaResultListPhase>(true);
			Assert.True(Engine.RunUntil(() => list.gameObject.activeInHierarchy && !phase.gameObject.activeInHierarchy));
			return list.GetComponentsInChildren<GachaResultItem>().Where(item => item.name.StartsWith("resultItemPrefab")).ToArray();
		}

		// the result list's button: the gacha list again
		static void BackToGachas(GameHost host)
		{
			host.Find<GachaResultListPhase>().OnClickBackButton();
			Assert.True(Engine.RunUntil(() => host.Find<GachaTopPhase>() != null && host.Find<GachaButton>() != null));
		}

		// the gacha list's back button to My Page: whether its footer shows the free-gacha icon
		static bool FreeGachaIconOnMypage(GameHost host)
		{
			int before = host.server.Actions.Count;
			host.Find<GachaTopPhase>().OnClickBackButton();
			Assert.True(Engine.RunUntil(() => host.scene == "Mypage" && host.server.Actions.Skip(before).Contains("api/garden/get")));
			return host.Find<CommonFooter>().transform.Find("freeGachaIcon").gameObject.activeSelf;
		}

		[Fact]
		public void GachaListShowsEachGachaWithItsPricesAndItsPickupCatalogAndOdds()
		{
			using (var host = new GameHost()) {
				UserInGacha(host, 0);

				var contents = Engine.Objects.Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<GachaContent>()).ToArray();
				Assert.Equal(2, contents.Length);
				Assert.False(Button(host, "10回", "x45").transform.Find("freeBalloonObject").gameObject.activeSelf);
				Assert.True(Button(host, "1回", "x10").transform.Find("freeBalloonObject").gameObject.activeSelf);

				// the pickup gacha's list of pickups, one with its catalog
				var pickupContent = Button(host, "1回", "x10").GetComponentInParent<GachaContent>();
				Assert.True(pickupContent.transform.Find("catalogButtonObject").gameObject.activeSelf);
				pickupContent.OnClickCatalogButton();
				var pickup = host.RunUntilOpen<GachaPickupModal>();
				var elements = pickup.GetComponentsInChildren<GachaPickupModalElement>();
				Assert.Equal(2, elements.Length);
				elements[0].OnClick();
				host.RunUntilOpen<GachaCatalogModal>().OnClickCloseButton();
				pickup.OnClickCloseButton();
				// its odds, as its prizes are drawn: SSR (three stars) and SR (two) half each
				pickupContent.OnClickOddsButton();
				var odds = host.RunUntilOpen<GachaOddsModal>();
				Assert.Equal(host.gameManager.text.GetText("GACHA_ODDS_0"), Shown(odds, "bodyText"));
				Assert.Equal(new[] { "3:50", "2:50" }, host.server.GachaData.gachas.Single(g => g.id == 3).prizes.Select(p => p.rare_id + ":" + p.percent));
				odds.OnClickOKButton();
				Assert.True(Engine.RunUntil(() => !odds));

				// the deco gacha's catalog from its notice, and its odds
				var decoContent = Button(host, "1回", "x5").GetComponentInParent<GachaContent>();
				Assert.True(decoContent.transform.Find("catalogButtonObject").gameObject.activeSelf);
				decoContent.OnClickCatalogButton();
				Assert.True(host.RunUntilOpen<GachaCatalogModal>().transform.Find("image").GetComponent<Image>().sprite != null);
				decoContent.OnClickOddsButton();
				Assert.Equal(host.gameManager.text.GetText("GACHA_ODDS_1"), Shown(host.RunUntilOpen<GachaOddsModal>(), "bodyText"));
			}
		}

		[Fact]
		public void DrawOnceAndTenShowTheServersPrizesAndTakeTheStones()
		{
			using (var host = new GameHost()) {
				var user = UserInGacha(host, 50);

				Button(host, "1回", "x5").OnClickGacha();
				var check = host.RunUntilOpen<GachaPriceCheckModal>();
				Assert.Equal("50", Shown(check, "beforeCountText"));
				Assert.Equal("45", Shown(check, "afterCountText"));
				Assert.StartsWith(host.gameManager.text.GetText("GOODS_NAME_3_1") + "を", Shown(check, "descriptionText"));
				check.OnClickOkButton();

				var once = TapThroughResults(host, 1);
				Assert.Single(once);
				Assert.Equal(45, user.stone);
				Assert.Equal(45, host.gameManager.data.stone);
				Assert.Equal(1, Enumerable.Range(1, 3).Sum(id => user.GoodsCount(4, id)));

				// the list's button: back to the gachas, the header with the stones left
				BackToGachas(host);
				Assert.Equal("45", Shown(host.Find<CommonHeader>(), "stoneCounter"));

				// ten at once: ten results, then the list of ten; owned as drawn
				Button(host, "10回", "x45").OnClickGacha();
				host.RunUntilOpen<GachaPriceCheckModal>().OnClickOkButton();
				Assert.Equal(10, TapThroughResults(host, 10).Length);
				Assert.Equal(0, user.stone);
				Assert.Equal(11, Enumerable.Range(1, 3).Sum(id => user.GoodsCount(4, id)));

				// no stones left: the code offers the stone shop
				host.gameManager.scene.ChangeScene(GameSceneName.Gacha);
				Assert.True(Engine.RunUntil(() => host.Find<GachaTopPhase>() != null && host.Find<GachaButton>() != null));
				Button(host, "1回", "x5").OnClickGacha();
				host.RunUntilOpen<ConfirmModal>();
				host.Newest<ConfirmModalContainer>().OnClickOKButton();
				Assert.True(Engine.RunUntil(() => host.server.Actions.Contains("api/store/product")));
				Assert.Equal(2, host.server.Actions.Count(a => a == "api/gacha/lottery"));
			}
		}

		[Fact]
		public void FreeDrawShowsOnMypagesFooterUntilTakenToday()
		{
			using (var host = new GameHost()) {
				UserInGacha(host, 0);
				Assert.True(FreeGachaIconOnMypage(host));

				host.Find<CommonFooter>().OnClickGachaButton();
				Assert.True(Engine.RunUntil(() => host.scene == "Gacha" && host.Find<GachaButton>() != null));
				Button(host, "1回", "x10").OnClickGacha();
				host.RunUntilOpen<GachaPriceCheckModal>().OnClickOkButton();
				TapThroughResults(host, 1);
				BackToGachas(host);
				Assert.False(FreeGachaIconOnMypage(host));
			}
		}

		[Fact]
		public void ResultDetailSharesOnceForTheIncentive()
		{
			using (var host = new GameHost()) {
				var user = UserInGacha(host, 5);
				Button(host, "1回", "x5").OnClickGacha();
				host.RunUntilOpen<GachaPriceCheckModal>().OnClickOkButton();
				var item = TapThroughResults(host, 1).Single();

				item.OnClickShowDetail();
				var detail = host.Find<GachaDetail>();
				var drawn = Enumerable.Range(1, 3).Single(id => user.GoodsCount(4, id) == 1);
				Assert.Equal(host.gameManager.text.GetText("DECORATION_" + drawn), Shown(detail, "itemName"));

				// the share: the post modal, then the incentive
				detail.OnClickShare();
				host.RunUntilOpen<SnsPostModal>().OnClickShare();
				var alert = host.RunUntilOpen<AlertModal>();
				Assert.Equal(2, user.stone);
				Assert.Single(host.gameManager.sns.sharedTexts);
				alert.OnClickOKButton();
				Assert.True(Engine.RunUntil(() => Shown(Field<CommonHeader>(detail, "header"), "stoneCounter") == "2"));

				// the incentive is had once
				Assert.True(Engine.RunUntil(() => host.Find<AlertModal>() == null));
				detail.OnClickShare();
				host.RunUntilOpen<SnsPostModal>().OnClickShare();
				Assert.Equal("残り回数がありません。", Shown(host.RunUntilOpen<AlertModal>(), "bodyText"));
				Assert.Equal(1, host.server.Actions.Count(a => a == "api/snsincentive/execute"));
				Assert.Equal(2, user.stone);
			}
		}
	}
}
