/*
 * A generic pool that wraps instantiated sprite prefabs in effect objects under a shared layer. It
 * hands them out from a stack and takes them back after hiding them through each effect's own
 * Release.
 */
using System.Collections.Generic;
using UnityEngine;

public class PuzzleEffectPool<T> where T : IPuzzleEffect, new()
{
	private Transform layerTransform;
	private GameObject effectPrefab;

	private Stack<T> objectPool;

	/// <summary>
	/// Creates initialSize instances in advance; a size of zero also works, since Acquire creates
	/// instances on demand.
	/// </summary>
	public PuzzleEffectPool(Transform layerTransform, GameObject effectPrefab, int initialSize)
	{
		this.layerTransform = layerTransform;
		this.effectPrefab = effectPrefab;

		objectPool = new Stack<T>();
		for (var i = 0; i < initialSize; i++)
		{
			objectPool.Push(Create());
		}
	}
	
	private T Create()
	{
		var effect = new T();
		// Passing false to SetParent keeps the prefab's local transform values under the layer.
		var root = Object.Instantiate(effectPrefab).GetComponent<Script_SpriteStudio_Root>();
		root.transform.SetParent(layerTransform, false);
		effect.Init(root);
		return effect;
	}

	public T Acquire()
	{
		if (objectPool.Count > 0)
		{
			return objectPool.Pop();
		}
		return Create();
	}

	public void Release(T effect)
	{
		effect.Release();
		objectPool.Push(effect);
	}
}
