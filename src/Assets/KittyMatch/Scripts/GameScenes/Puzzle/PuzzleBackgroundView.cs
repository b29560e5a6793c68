/*
 * Nudges this background down by 20 units at Start when the canvas is narrower than 719 units.
 */
using UnityEngine;

public class PuzzleBackgroundView : MonoBehaviour
{
    [SerializeField] private Canvas canvas = null;

    private void Start()
    {
        var size = canvas.GetComponent<RectTransform>().sizeDelta;

        if( size.x < 719 )
        {
            GetComponent<RectTransform>().anchoredPosition = new Vector2( 0, -20 );
        }
    }
}
