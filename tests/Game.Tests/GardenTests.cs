using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	// The garden: editing it, the inventory, the shop, visits, the stroll, the friends collection and the walking characters.
	public class GardenTests
	{
		// a signed-up user (the start's tutorial map), then the scene entered as its button does, run until its Show has begun
		static GameServer.User NewUser(GameHost host)
		{
			host.Boot();
			Assert.True(host.RunUntilScene("AreaMap"));
			return host.server.Users.Values.Single();
		}

		static T Enter<T>(GameHost host, GameSceneName name, IGameSceneParameter parameter = null) where T : IGameScene
		{
			var before = host.Find<T>();
			host.gameManager.scene.ChangeScene(name, parameter);
			Assert.True(Engine.RunUntil(() => host.Find<T>() != null && host.Find<T>() != before
				&& !host.gameManager.transform.Find("sceneManager/tipsView").gameObject.activeInHierarchy), string.Join("\n", Engine.Errors));
			return host.Find<T>();
		}

		static string Shown(Component component, string child)
		{
			return component.transform.Find(child).GetComponent<Text>().text;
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

		static InventoryElement Element(GameHost host, int id)
		{
			return Engine.Objects.Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<InventoryElement>())
				.SingleOrDefault(e => Shown(e, "nameText") == host.gameManager.text.GetText("DECORATION_" + id));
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

				// the bench (3 x 1) picked from the inventory, moved, flipped (1 x 3) and placed
				Element(host, 2).OnClick();
				Assert.True(Engine.RunUntil(() => controller.isSelected));
				var bench = Decorations(2).Single();
				Drag(bench, 25, 26);
				controller.OnTapReverseButton();
				Assert.True(AddShown(host));
				controller.OnTapAddButton();
				Assert.False(controller.isSelected);

				// a tree (2 x 2) on the bench's cells is refused; beside them it is placed, and the next tree comes up to place
				Element(host, 1).OnClick();
				Assert.True(Engine.RunUntil(() => controller.isSelected));
				var tree = Decorations(1).Single();
				Drag(tree, 24, 27);
				Assert.False(AddShown(host));
				Drag(tree, 22, 22);
				Assert.True(AddShown(host));
				controller.OnTapAddButton();
				Assert.True(controller.isSelected);
				Assert.Equal("1", Shown(Element(host, 1), "quantityText"));

				// the next tree is put back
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
	}
}
