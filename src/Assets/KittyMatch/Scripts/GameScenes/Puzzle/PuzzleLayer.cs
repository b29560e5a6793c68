/*
 * At Start, scales the grid canvas to the screen, gives the main camera to every canvas and draw
 * layer, and stacks their sorting orders.
 */
using UnityEngine;

public class PuzzleLayer : MonoBehaviour
{
    /// <summary>
    /// Sorting-order bases, 1000 apart, rising from Skill2Order to ManaOrder.
    /// </summary>
    public const int Skill2Order = 2000;
    public const int SkillOrder = 3000;
    public const int PieceEffectOrder = 4000;
    public const int WallOrder = 5000;
    public const int GlassOrder = 6000;
    public const int IvyOrder = 7000;
    public const int PieceOrder = 8000;
    public const int ManaOrder = 9000;

    [SerializeField] private Canvas backgroundCanvas = null;
    [SerializeField] private Canvas kittyCanvas = null;
    [SerializeField] private Canvas gridCanvas = null;
    [SerializeField] private Canvas footerCanvas = null;
    [SerializeField] private Canvas headerCanvas = null;

    [SerializeField] private SpriteRenderer kittyShadow = null;
    [SerializeField] private Script_SpriteStudio_ManagerDraw kittyLayer = null;
    [SerializeField] private Script_SpriteStudio_ManagerDraw gridLayer = null;
    [SerializeField] private Script_SpriteStudio_ManagerDraw screenLayer = null;

    protected void Start() 
    {
        float SCALE_X = 0.86f;
		// Scale is capped at 0.86. A 720x1280 screen gives a rate of 0.889 and keeps 0.86, while
		// 1080x2340 gives about 0.729, which is used.
		float rate = (1280 / 810.0f ) * ((float)Screen.width / Screen.height); 
		float scale = Mathf.Min( SCALE_X, rate );

        gridCanvas.transform.localScale = new Vector3( scale, scale ,1 );

        Camera cam = Camera.main;

        backgroundCanvas.worldCamera = cam;
        kittyCanvas.worldCamera = cam;
        gridCanvas.worldCamera = cam;
        footerCanvas.worldCamera = cam;
        headerCanvas.worldCamera = cam;

		kittyLayer.CameraTarget = cam;
		gridLayer.CameraTarget = cam;
        screenLayer.CameraTarget = cam;

        // Pre-increment gives 1 to the background up through 9 to the screen layer, each above the
        // one before; reordering these lines changes what overlaps what.
        int depth = 0;
        backgroundCanvas.sortingOrder  = ++depth;
        kittyCanvas.sortingOrder	   = ++depth;
        kittyShadow.sortingOrder	   = ++depth;
        // The SpriteStudio layers are sorted through their MeshRenderer.
        kittyLayer.GetComponent<MeshRenderer>().sortingOrder	= ++depth;
        gridCanvas.sortingOrder	       = ++depth;
        gridLayer.GetComponent<MeshRenderer>().sortingOrder	= ++depth;
        footerCanvas.sortingOrder	   = ++depth;
        headerCanvas.sortingOrder	   = ++depth;
        screenLayer.GetComponent<MeshRenderer>().sortingOrder	= ++depth;
	}
}
