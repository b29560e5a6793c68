/*
 * A bottom bar with four boost buttons, a stock counter for each and a panel that describes the
 * selected boost. Init links it to the boost object's change event and to the event manager. Task
 * begin and end turn the buttons off and on. Boost cancel and use hide the panel, and use also
 * posts a consumption request outside test play. A button with stock, or any button in test play,
 * shows the panel and raises onSelect. With no stock it asks the scene for the buy modal instead.
 * All handlers use fields set in Init.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// interactable relies on this CanvasGroup.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class PuzzleFooter : MonoBehaviour
{
	public const int Height = 200;

	[SerializeField] private Button wandButton;
	[SerializeField] private Button powderButton;
	[SerializeField] private Button circleButton;
	[SerializeField] private Button broomButton;
	[SerializeField] private ImageCounter wandQuantityCounter;
	[SerializeField] private ImageCounter powderQuantityCounter;
	[SerializeField] private ImageCounter circleQuantityCounter;
	[SerializeField] private ImageCounter broomQuantityCounter;

	[Header("BoostPanel")]
	[SerializeField] private GameObject boostPanel;
	[SerializeField] private Image iconImage;
	[SerializeField] private Text descriptionText;
	[SerializeField] private Sprite wandSprite;
	[SerializeField] private Sprite powderSprite;
	[SerializeField] private Sprite circleSprite;
	[SerializeField] private Sprite broomSprite;

	private GameManager            gameManager;
	private PuzzleEventManager     eventManager;
	private PuzzleScene            scene;
	private PuzzleBoost            boost;
	private bool                   testPlay;
	private CanvasGroup            canvasGroup;

	/// <summary>
	/// Turns the whole footer on or off through the CanvasGroup. Before Init sets canvasGroup,
	/// using this throws a NullReferenceException.
	/// </summary>
	public bool interactable {
		set { canvasGroup.interactable = value; }
		get { return canvasGroup.interactable; }
	}

	public void Init(GameManager gameManager, PuzzleEventManager eventManager, PuzzleScene scene, PuzzleBoost boost, bool testPlay)
	{
		this.gameManager  = gameManager;
		this.eventManager = eventManager;
		this.scene        = scene;
		this.boost        = boost;
		this.testPlay     = testPlay;

		canvasGroup = GetComponent<CanvasGroup>();

		// The counters are set at once so they show the current stock before any change event
		// fires.
		SetCounter(boost);
		boostPanel.SetActive(false);

		// SetCounter receives whichever boost instance the event passes and reads all four
		// quantities from it.
		boost.onChanged.AddListener(SetCounter);

		// Only the four buttons are switched here. The footer-wide CanvasGroup state is left
		// alone.
		eventManager.task.onBegin.AddListener(OnBeginSequence);
		eventManager.task.onEnd  .AddListener(OnEndSequence);
		eventManager.boost.onCancel.AddListener(OnCancel);
		eventManager.boost.onUse   .AddListener(OnUse);
	}

	private void SetCounter(PuzzleBoost boost)
	{
		wandQuantityCounter  .value = boost.wandQuantity;
		powderQuantityCounter.value = boost.powderQuantity;
		circleQuantityCounter.value = boost.circleQuantity;
		broomQuantityCounter .value = boost.broomQuantity;
	}

	private void OnBeginSequence()
	{
		wandButton  .interactable = false;
		powderButton.interactable = false;
		circleButton.interactable = false;
		broomButton .interactable = false;
	}

	private void OnEndSequence()
	{
		wandButton  .interactable = true;
		powderButton.interactable = true;
		circleButton.interactable = true;
		broomButton .interactable = true;
	}

	public void OnClickCancelButton() {
		// Passes Wand as the type. This class's OnCancel hides the panel without reading it.
		eventManager.boost.onCancel.Invoke(PuzzleBoostType.Wand);
	}

	private void OnCancel(PuzzleBoostType type) {
		boostPanel.SetActive(false);
	}

	private void OnUse(PuzzleBoostType type) {
		boostPanel.SetActive(false);

		// In test play no use request is sent. The request coroutine runs on this component, and
		// its result is not read here.
		if (!testPlay) {
			// The boost type enum is cast to int for the request.
			var request = gameManager.api.Post(new UserGoodsUseRequestJSON((int) type));
			StartCoroutine(request.Send());
		}
	}

	public void OnClickWandButton()
	{
		// testPlay allows selection at zero stock. Nothing in this class changes the quantities.
		if (boost.wandQuantity > 0 || testPlay) {
			iconImage.sprite = wandSprite;
			gameManager.text.SetText(descriptionText, "PUZZLE_ITEM_1", 24, true);
			boostPanel.SetActive(true);
			eventManager.boost.onSelect.Invoke(PuzzleBoostType.Wand);
		} else {
			// The number passed matches the PUZZLE_ITEM_n text key used above for the same button:
			// 1 wand, 2 powder, 3 circle, 4 broom.
			scene.ShowBuyBoostModal(1);
		}
	}

	public void OnClickPowderButton()
	{
		if (boost.powderQuantity > 0 || testPlay) {
			iconImage.sprite = powderSprite;
			gameManager.text.SetText(descriptionText, "PUZZLE_ITEM_2", 24, true);
			boostPanel.SetActive(true);
			eventManager.boost.onSelect.Invoke(PuzzleBoostType.Powder);
		} else {
			scene.ShowBuyBoostModal(2);
		}
	}

	public void OnClickCircleButton()
	{
		if (boost.circleQuantity > 0 || testPlay) {
			iconImage.sprite = circleSprite;
			gameManager.text.SetText(descriptionText, "PUZZLE_ITEM_3", 24, true);
			boostPanel.SetActive(true);
			eventManager.boost.onSelect.Invoke(PuzzleBoostType.Circle);
		} else {
			scene.ShowBuyBoostModal(3);
		}
	}

	public void OnClickBroomButton()
	{
		if (boost.broomQuantity > 0 || testPlay) {
			iconImage.sprite = broomSprite;
			gameManager.text.SetText(descriptionText, "PUZZLE_ITEM_4", 24, true);
			boostPanel.SetActive(true);
			eventManager.boost.onSelect.Invoke(PuzzleBoostType.Broom);
		} else {
			scene.ShowBuyBoostModal(4);
		}
	}
}
