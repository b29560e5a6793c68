/*
 * Shows the button for switching to the other kind of map. A challenge map shows the story-map
 * button, and every other type shows the challenge-map button.
 */
using UnityEngine;

public class AreaMapFooter : MonoBehaviour
{
    [SerializeField]
    private GameObject challangeMapButton;

    [SerializeField]
    private GameObject storyMapButton;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="mapType"></param>
    public void Init(AreaMapType mapType)
    {
        switch (mapType)
        {
            default:
                this.challangeMapButton.SetActive(true);
                this.storyMapButton.SetActive(false);
                break;
            case AreaMapType.Challenge:
                this.challangeMapButton.SetActive(false);
                this.storyMapButton.SetActive(true);
                break;
        }
    }
}
