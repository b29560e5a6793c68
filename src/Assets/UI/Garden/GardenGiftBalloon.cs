/*
 * Gift balloon floating 120 units above a garden character. It disappears when its end time passes
 * or when it is tapped. A tap also forwards the click to the character.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using UnityEngine.UI;

public class GardenGiftBalloon : MonoBehaviour, IGardenImage, IPointerClickHandler
{
    IGardenCharacter character;
    DateTime endTime;

    public void Init(IGardenCharacter character, DateTime endTime)
    {
        this.character = character;
        this.endTime = endTime;
        transform.localPosition = new Vector3(
            character.transform.localPosition.x,
            character.transform.localPosition.y + 120
        );
    }

    public void Loop()
    {
        // Loop must be called regularly; the balloon hides itself once the local clock passes
        // endTime.
        if (gameObject.activeSelf && DateTime.Now > endTime)
        {
            gameObject.SetActive(false);
        }
    }

    public void Move(float x, float y) 
    {
        // Keeps the same 120-unit lift as Init when the character moves.
        transform.localPosition = new Vector3(x, y + 120);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        gameObject.SetActive(false);
        // The balloon hides first, then the character handles the same click.
        character.OnPointerClick(eventData);
    }

    /// <summary>
    /// Implements the interface's transform member by returning the component's own transform.
    /// </summary>
    Transform IGardenImage.transform
    {
        get
        {
            return transform;
        }
    }
}
