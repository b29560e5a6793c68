// Stand-in for UnityiOSScreenCapture, the outside iOS plug-in that captures the screen to an image: a component that src/ holds (GachaDetail) and calls no member of; its capture would be a blank image.
using UnityEngine;

public class UnityiOSScreenCapture : MonoBehaviour
{
}
