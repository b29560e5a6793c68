using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.GameHost;

namespace Game.Tests
{
	// The garden: editing it, the inventory, the shop, visits, the stroll, the friends collection and the walking characters.
	public class GardenTests
	{
		// a signed-up user (the start's tutorial map) whose garden starts empty; then the scene entered as its button does, run until its Show has begun
		static GameServer.User NewUser(GameHost host)
		{
			host.server.GardenData.start_decorations.Clear();
			host.Boot();
			Assert.True(host.RunUntilScene("AreaMap"));
			return host.server.Users.Values.Single();
		}

		static T Enter<T>(GameHost host, GameSceneName name, IGameSceneParameter parameter = null) where T : IGameScene
		{
			var before = host.Find<T>();
			host.gameManager.scene.ChangeScene(name, parameter);
			Assert.True(Engine.RunUntil(() => host.Find<T>() != null && host.Find<T>() != before
				&& !host.tipsShown), string.Join("\n", Engine.Errors));
			return host.Find<T>();
		}

		static IGardenDecoration[] Decorations(int id)
		{
			return Engine.Objects.Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<IGardenDecoration>()).Where(d => d.id == id).ToArray();
		}

		// a finger drags the selected decoration from its cell to another: begin, move, end, as the event system sends them
		static void Drag(IGardenDecoration decoration, int column, int row)
		{
			var camera = Camera.main;
			var data = new PointerEventData {
				pressPosition = camera.WorldToScreenPoint(decoration.cell.localPosition),
				position = camera.WorldToScreenPoint(decoration.cell.grid.GetCell(column, row).localPosition),
				pressEventCamera = camera,
				dragging = true
			};
			decoration.OnInitializePotentialDrag(data);
			decoration.OnBeginDrag(data);
			decoration.OnDrag(data);
			decoration.OnEndDrag(data);
			decoration.OnPointerUp(data);
		}

		static bool AddShown(GameHost host)
		{
			return host.Find<GardenControlPanel>().transform.Find("addButton").gameObject.activeSelf;
		}

		// the inventory's elements as shown, left to right
		static InventoryElement[] Elements()
		{
			return Engine.Objects.Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<InventoryElement>())
				.OrderBy(e => ((RectTransform)e.transform).anchoredPosition.x).ToArray();
		}

		static InventoryElement Element(GameHost host, int id)
		{
			return Elements().SingleOrDefault(e => Shown(e, "nameText") == host.gameManager.text.GetText("DECORATION_" + id));
		}

		static int[] Listed(GameHost host)
		{
			return Elements().Select(e => Enumerable.Range(1, 4).Single(id => Shown(e, "nameText") == host.gameManager.text.GetText("DECORATION_" + id))).ToArray();
		}

		[Fact]
		public void GardenIsEditedFromTheInventoryAndSaved()
		{
			using (var host = new GameHost()) {
				var user = NewUser(host);
				user.SetGoods(4, 1, 2);
				user.SetGoods(4, 2, 1);
				var edit = Enter<EditScene>(host, GameSceneName.Edit);
				var controller = host.Find<GardenDecorationController>();
				Assert.True(Engine.RunUntil(() => Element(host, 2) != null));
				Assert.Equal("2", Shown(Element(host, 1), "quantityText"));

				// a finger pans the garden (TouchScript's gesture): the flower arch (3 x 1) picked from the inventory comes at the middle of the view
				var content = host.Find<GardenContentController>();
				var gesture = content.transform.Find("gesture").GetComponent<TouchScript.Gestures.TransformGesture>();
				gesture.OnBeginDrag(null);
				for (int i = 0; i < 4; i++) {
					Pointer.position += new Vector3(32, 0, 0);
					Engine.RunFrame();
				}
				gesture.OnEndDrag(null);
				Engine.RunFrames(60);
				Assert.True(content.rectTransform.anchoredPosition.x >= 128);
				Element(host, 2).OnClick();
				Assert.True(Engine.RunUntil(() => controller.isSelected));
				var arch = Decorations(2).Single();
				Assert.Equal(arch.cell.grid.GetCell(-content.rectTransform.anchoredPosition.x, -content.rectTransform.anchoredPosition.y), arch.cell);
				Assert.NotEqual(24, arch.cell.column);

				// moved, flipped (1 x 3) and placed
				Drag(arch, 25, 26);
				controller.OnTapReverseButton();
				Assert.True(AddShown(host));
				controller.OnTapAddButton();
				Assert.False(controller.isSelected);

				// a little bench (2 x 1) on the arch's cells is refused; beside them it is placed, and the next bench comes up to place
				Element(host, 1).OnClick();
				Assert.True(Engine.RunUntil(() => controller.isSelected));
				var bench = Decorations(1).Single();
				Drag(bench, 24, 27);
				Assert.False(AddShown(host));
				Drag(bench, 22, 22);
				Assert.True(AddShown(host));
				controller.OnTapAddButton();
				Assert.True(controller.isSelected);
				Assert.Equal("1", Shown(Element(host, 1), "quantityText"));

				// the next bench is put back
				controller.OnTapRemoveButton();
				Engine.RunFrame();
				Assert.Single(Decorations(1));

				// leaving saves the garden
				edit.OnClickMypageButton();
				host.RunUntilShown<ConfirmModalContainer>().OnClickOKButton();
				Assert.True(Engine.RunUntil(() => host.server.Actions.Contains("api/garden/save")));
				Assert.True(Engine.RunUntil(() => host.scene != "Edit"));
				Assert.Equal(1, user.GoodsCount(4, 1));
				Assert.Equal(0, user.GoodsCount(4, 2));

				// the next garden/get returns it as placed
				Enter<EditScene>(host, GameSceneName.Edit);
				Assert.True(Engine.RunUntil(() => Decorations(2).Length == 1 && Decorations(1).Length == 1));
				Assert.Equal(new[] { 25, 26 }, new[] { Decorations(2)[0].cell.column, Decorations(2)[0].cell.row });
				Assert.True(Decorations(2)[0].isReversed);
				Assert.Equal(new[] { 22, 22 }, new[] { Decorations(1)[0].cell.column, Decorations(1)[0].cell.row });
			}
		}

		[Fact]
		public void LeavingTheEditorAsksOnlyWhenSomethingChanged()
		{
			using (var host = new GameHost()) {
				var user = NewUser(host);
				user.SetGoods(4, 1, 1);

				// nothing changed: no question, nothing saved
				Enter<EditScene>(host, GameSceneName.Edit).OnClickShopButton();
				Assert.True(host.RunUntilScene("Shop"));
				Assert.DoesNotContain("api/garden/save", host.server.Actions);

				// a bench picked and not placed: asked, and the garden saved without it
				var edit = Enter<EditScene>(host, GameSceneName.Edit);
				Assert.True(Engine.RunUntil(() => Element(host, 1) != null));
				Element(host, 1).OnClick();
				Assert.True(Engine.RunUntil(() => host.Find<GardenDecorationController>().isSelected));
				edit.OnClickMypageButton();
				var confirm = host.RunUntilShown<ConfirmModalContainer>();
				Assert.StartsWith("配置が決まっていないデコがあります。", Shown(confirm, "bodyText"));
				confirm.OnClickOKButton();
				Assert.True(Engine.RunUntil(() => host.server.Actions.Contains("api/garden/save")));
				Assert.Empty(user.garden.SelectMany(section => section.deco));
				Assert.Equal(1, user.GoodsCount(4, 1));
			}
		}

		[Fact]
		public void InventoryIsNarrowedByCategoryAndFilterAndOrdered()
		{
			using (var host = new GameHost()) {
				var user = NewUser(host);
				// got in March, January, February, April; categories 1, 2, 1 and 4, none (data/shop_goods.json); seasons 1, 2, 0, 3; rarities 1, 2, 3, 2 (data/garden.json)
				for (int id = 1; id <= 4; id++) {
					user.SetGoods(4, id, 1);
					user.decorationGetDates[id] = new System.DateTimeOffset(2024, new[] { 3, 1, 2, 4 }[id - 1], 1, 0, 0, 0, System.TimeSpan.Zero);
				}
				Enter<EditScene>(host, GameSceneName.Edit);
				var inventory = host.Find<InventoryView>();
				Assert.True(Engine.RunUntil(() => Elements().Length == 4));
				Assert.Equal(new[] { 4, 1, 3, 2 }, Listed(host));

				// the category toggles
				inventory.OnToggleCategoryDradavanButton(true);
				Assert.Equal(new[] { 1, 3 }, Listed(host));
				inventory.OnToggleCategoryTileButton(true);
				Assert.Equal(new[] { 3 }, Listed(host));
				inventory.OnToggleCategoryAllButton(true);

				// the filter's toggles: oldest release first, no season-less, no one star
				inventory.OnClickFilterButton();
				var filter = host.RunUntilOpen<InventoryFilterModal>();
				Field<Toggle>(filter, "ascendingByReleaseDateToggle").isOn = true;
				Field<Toggle>(filter, "seasonNoneToggle").isOn = false;
				Field<Toggle>(filter, "rarity1Toggle").isOn = false;
				filter.OnClickOKButton();
				Assert.True(Engine.RunUntil(() => Elements().Length == 2));
				Assert.Equal(new[] { 2, 4 }, Listed(host));

				// opened again, it keeps them; all seasons and rarities selected, all four by release
				inventory.OnClickFilterButton();
				Assert.True(Engine.RunUntil(() => host.Newest<InventoryFilterModal>() != filter));
				filter = host.RunUntilOpen<InventoryFilterModal>();
				filter.OnClickOKButton();
				Assert.True(Engine.RunUntil(() => host.Find<InventoryFilterModal>() == null));
				Assert.Equal(new[] { 2, 4 }, Listed(host));
				inventory.OnClickFilterButton();
				filter = host.RunUntilOpen<InventoryFilterModal>();
				filter.FilterAll(true);
				filter.OnClickOKButton();
				Assert.True(Engine.RunUntil(() => Elements().Length == 4));
				Assert.Equal(new[] { 3, 1, 2, 4 }, Listed(host));
			}
		}

		static ShopElement OnShelf(GameHost host, int id)
		{
			return host.Find<ShelfView>().GetComponentsInChildren<ShopElement>().SingleOrDefault(e => Shown(e, "nameText") == host.gameManager.text.GetText("DECORATION_" + id));
		}

		[Fact]
		public void DecorationIsTriedInTheGardenAndBoughtWithDrops()
		{
			using (var host = new GameHost()) {
				var user = NewUser(host);
				user.drop = 150;
				Enter<ShopScene>(host, GameSceneName.Shop);
				var controller = host.Find<GardenDecorationController>();
				var footer = host.Find<ShopFooter>();
				Assert.True(Engine.RunUntil(() => OnShelf(host, 1) != null));

				// an empty cart buys nothing
				footer.OnClickCartButton();
				footer.OnClickPurchaseButton();
				var empty = host.RunUntilOpen<AlertModal>();
				Assert.Equal("カートに何も入っていません！", Shown(empty, "bodyText"));
				empty.OnClickOKButton();
				host.Find<ShopHeader>().OnClickBackButton();

				// the bench tried in the garden goes into the cart
				OnShelf(host, 1).OnClick();
				Assert.True(Engine.RunUntil(() => controller.isSelected));
				controller.OnTapAddButton();
				Assert.Equal("100", Shown(footer, "totalPriceCounter"));
				footer.OnClickCartButton();
				Assert.Single(host.Find<CartView>().GetComponentsInChildren<ShopElement>());

				// bought with drops: the drops fall, and the bench is owned where it was tried
				footer.OnClickPurchaseButton();
				host.RunUntilShown<ConfirmModalContainer>().OnClickOKButton();
				var done = host.RunUntilOpen<AlertModal>();
				Assert.Equal("デコを購入しました！", Shown(done, "bodyText"));
				Assert.Equal(50, user.drop);
				Assert.Equal(1, user.garden.SelectMany(section => section.deco).Single().id);
				Assert.Equal(0, user.GoodsCount(4, 1));
				done.OnClickOKButton();

				// the shop again: another bench costs more drops than are left
				Assert.True(Engine.RunUntil(() => host.Find<ShopFooter>() != footer && OnShelf(host, 1) != null));
				footer = host.Find<ShopFooter>();
				OnShelf(host, 1).OnClick();
				Assert.True(Engine.RunUntil(() => host.Find<GardenDecorationController>().isSelected));
				host.Find<GardenDecorationController>().OnTapAddButton();
				footer.OnClickCartButton();
				footer.OnClickPurchaseButton();
				Assert.StartsWith("まほうの雫が足りません。", Shown(host.RunUntilOpen<AlertModal>(), "bodyText"));
				Assert.Equal(50, user.drop);
				Assert.Single(user.garden.SelectMany(section => section.deco));
			}
		}

		// a second user, Hanako, with a little bench at cell (3, 4) of her garden's section (1, 1) and a like already
		static GameServer.User Hanako(GameHost host)
		{
			var hanako = new GameServer.User { id = 99, deviceId = "hanako", name = "Hanako" };
			hanako.garden = new System.Collections.Generic.List<GameServer.GardenSection> {
				new GameServer.GardenSection { x = 1, y = 1, deco = { new GameServer.PlacedDecoration { id = 1, x = 3, y = 4 } } }
			};
			hanako.likes.Add(new GameServer.Message { fromUserId = 98 });
			host.server.Users[hanako.id] = hanako;
			return hanako;
		}

		[Fact]
		public void AnotherUsersGardenIsVisitedFollowedAndLiked()
		{
			using (var host = new GameHost()) {
				var user = NewUser(host);
				var hanako = Hanako(host);

				// as from a friend's, a ranking member's or a message's visit button
				var visit = Enter<VisitScene>(host, GameSceneName.Visit, new VisitScene.Parameter(hanako.id));
				Assert.Equal("Hanako", Shown(visit, "nameText"));
				Assert.Equal("1", Shown(visit, "likeCounter"));
				Assert.True(Engine.RunUntil(() => Decorations(1).Length == 1));
				Assert.Equal(new[] { 15, 16 }, new[] { Decorations(1)[0].cell.column, Decorations(1)[0].cell.row });

				visit.OnClickFollowButton();
				Assert.True(Engine.RunUntil(() => visit.transform.Find("unfollowButtonObject").gameObject.activeSelf));
				Assert.Contains(hanako.id, user.follows);
				visit.OnClickUnfollowButton();
				Assert.True(Engine.RunUntil(() => visit.transform.Find("followButtonObject").gameObject.activeSelf));
				Assert.Empty(user.follows);

				// a like: Hanako's like box holds it, and the button is spent for the day
				visit.OnClickLikeButton();
				Assert.True(Engine.RunUntil(() => Shown(visit, "likeCounter") == "2"));
				Assert.Equal(user.id, hanako.likes.Last().fromUserId);
				Assert.False(visit.transform.Find("likeButton").GetComponent<Button>().interactable);

				visit.OnClickBackButton();
				Assert.True(host.RunUntilScene("Mypage"));
			}
		}

		[Fact]
		public void StrollListsTheGardensPhotosAndVisitsOne()
		{
			using (var host = new GameHost()) {
				var user = NewUser(host);
				user.name = "Taro";
				Hanako(host).thumbnailSavedAt = System.DateTimeOffset.Now.AddMinutes(1);
				user.thumbnailSavedAt = System.DateTimeOffset.Now;
				Enter<StrollScene>(host, GameSceneName.Stroll);

				// the most liked first; the own garden marked
				var elements = host.Find<StrollScene>().transform.Find("strollList").GetComponentsInChildren<StrollListElement>();
				Assert.Equal(new[] { "Hanako", "Taro" }, elements.Select(e => Shown(e, "nameLabel")));
				Assert.Equal("1", Shown(elements[0], "likeCounter"));
				Assert.True(elements[1].transform.Find("myGardenPanelObject").gameObject.activeSelf);

				elements[0].OnClickVisitButton();
				Assert.True(host.RunUntilScene("Visit"));
				Assert.True(Engine.RunUntil(() => Decorations(1).Length == 1));
				Assert.Equal("Hanako", Shown(host.Find<VisitScene>(), "nameText"));
			}
		}

		[Fact]
		public void FriendsCollectionShowsSeriesSkinsAndDetail()
		{
			using (var host = new GameHost()) {
				NewUser(host);
				var scene = Enter<DradavanFriendsScene>(host, GameSceneName.DradavanFriends);
				var text = host.gameManager.text;

				// the series: the rabbits and bears held from the start, the cats not
				var series = host.Find<DradavanCharacterList>().GetComponentsInChildren<DradavanCharacterListElement>();
				Assert.True(Engine.RunUntil(() => series[2].transform.Find("thumbnail").GetComponent<Button>() != null));
				Assert.Equal(new[] { true, true, false }, series.Select(e => e.transform.Find("thumbnail").GetComponent<Button>().interactable));

				// the rabbits' skins: the white one held
				series[0].OnClick();
				var skins = host.Find<DradavanCharacterSkinList>();
				Assert.True(Engine.RunUntil(() => skins.isShowing));
				Assert.Equal(text.GetText("CHARACTER_SERIES_1"), Shown(skins, "titleText"));
				Assert.Equal(text.GetText("CHARACTER_SERIES_2"), Shown(skins, "nextButtonText"));
				var skinElements = skins.GetComponentsInChildren<DradavanCharacterSkinListElement>();
				Assert.Equal(new[] { true, false }, skinElements.Select(e => e.transform.Find("thumbnail").GetComponent<Button>().interactable));

				// the white rabbit's detail: one star, its present
				skinElements[0].OnClick();
				var detail = host.Find<DradavanCharacterDetail>();
				Assert.True(Engine.RunUntil(() => detail.isShowing));
				Assert.Equal(text.GetText("CHARACTER_101"), Shown(detail, "descriptionText"));
				Assert.Equal(new[] { true, false }, new[] { 0, 1 }.Select(i => detail.transform.Find("starObject" + i).gameObject.activeSelf));
				Assert.Equal("x50", Shown(detail.GetComponentInChildren<DradavanCharacterPresentElement>(), "quantityText"));

				// back: the skins, the series, My Page
				scene.OnClickBackButton();
				Assert.True(skins.isShowing);
				scene.OnClickBackButton();
				Assert.True(host.Find<DradavanCharacterList>().isShowing);
				scene.OnClickBackButton();
				Assert.True(host.RunUntilScene("Mypage"));
			}
		}

		[Fact]
		public void WalkingCharactersMoveOnMypageAndOneBringsAPresent()
		{
			using (var host = new GameHost()) {
				var user = NewUser(host);
				// a returning player: My Page's tutorials done, today's notices put off; a present time begun a second ago
				var save = host.gameManager.saveData;
				save.TutorialMypageFirst = save.TutorialMypageSecond = 1;
				save.PickupDontShowToday = save.CampaignDontShowToday = save.NewsDontShowToday = System.DateTime.Today.ToString();
				host.server.FriendsData.give_times[0] = System.DateTime.Now.AddSeconds(-1).ToString("HH:mm:ss");
				Enter<MypageScene>(host, GameSceneName.Mypage);

				// the rabbit and the bear walk; the rabbit carries the present
				var characters = Engine.Objects.Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<SpriteGardenCharacter>()).ToArray();
				Assert.Equal(new[] { 101, 201 }, characters.Select(c => c.id));
				var start = characters.Select(c => c.transform.localPosition).ToArray();
				Assert.True(Engine.RunUntil(() => {
					// the day's login bonuses, if any, taken as they open: then My Page runs its loop
					var bonus = host.Newest<LoginBonusModal>();
					if (bonus != null && bonus.isOpening) {
						bonus.OnClickOKButton();
					}
					return characters.Any(c => c.transform.localPosition != start[System.Array.IndexOf(characters, c)]);
				}));
				var rabbit = characters.Single(c => c.hasGift);
				Assert.Equal(101, rabbit.id);

				// tapped, it gives its present to the mail box
				rabbit.OnPointerClick(new PointerEventData());
				Assert.Contains("ドロップx50個", Shown(host.RunUntilOpen<AlertModal>(), "bodyText"));
				Assert.Equal(new[] { 2, 50 }, new[] { user.presents.Last().goods_type_id, user.presents.Last().give_count });
				Assert.False(rabbit.hasGift);
			}
		}
	}
}
