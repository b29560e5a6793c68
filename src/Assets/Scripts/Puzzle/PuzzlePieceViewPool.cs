using System.Collections.Generic;

/// <summary>
/// Class implementing the piece view pool
/// </summary>
public class PuzzlePieceViewPool<T> where T : IPuzzlePieceView, new()
{
	// --------------------------------------------------
	// Variables

	private UnityEngine.Transform layerTransform;
	private UnityEngine.GameObject viewPrefab;
	private Stack<T> objectPool;

	// --------------------------------------------------
	// Constructors
	
	public PuzzlePieceViewPool(UnityEngine.Transform layerTransform, UnityEngine.GameObject viewPrefab)
	{
		this.layerTransform = layerTransform;
		this.viewPrefab = viewPrefab;

		objectPool = new Stack<T>();
	}

	// --------------------------------------------------
	// Functions

	/// <summary>
	/// Returns a new inactive view
	/// </summary>
	private T Create()
	{
		T view = new T();

		Script_SpriteStudio_Root root = UnityEngine.Object.Instantiate(viewPrefab).GetComponent<Script_SpriteStudio_Root>();

		root.transform.SetParent(layerTransform, false);

		view.Init(root);

		return view;
	}

	/// <summary>
	/// Allocate a view pool memory
	/// </summary>
	public void Preload(int size)
	{
		for(int i = 0; i < size; i++)
		{ objectPool.Push(Create()); }
	}

	/// <summary>
	/// Returns an active view
	/// </summary>
	public T Acquire()
	{
		if(objectPool.Count > 0)
		{ return objectPool.Pop(); }

		return Create();
	}

	/// <summary>
	/// View deactivation
	/// </summary>
	public void Release(T view)
	{ objectPool.Push(view); }
}
