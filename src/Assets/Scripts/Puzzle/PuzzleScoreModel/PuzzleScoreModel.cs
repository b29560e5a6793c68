/*
 * Declares a concrete UnityEvent subclass whose listeners each receive a PuzzleScore argument.
 */
using UnityEngine.Events;

public class PuzzleScoreModelEvent : UnityEvent<PuzzleScore> { }
