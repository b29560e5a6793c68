/*
 * Serializable pair of a guide text and a sprite, editable in the Unity inspector.
 */
using UnityEngine;

[System.Serializable]
public class TutorialShot {
  public string naviText;
  public Sprite playingImage;
}
