/*
 * Holds a public counter that each Loop call increments by one.
 */
using UnityEngine;

public class PuzzleCompleteModal : MonoBehaviour 
{
    public int count;

    public void Loop()
    {
        count++;
    }
}
