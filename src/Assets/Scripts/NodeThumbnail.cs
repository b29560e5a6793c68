/*
 * Holds one row's thumbnail sprite, loads it from a URL at most once, and pushes the sprite to the
 * row when it arrives.
 */
using System;
using System.Collections;
using UnityEngine;

public class NodeThumbnail
{
	public bool isLoadingThumbnail { get ; private set; }
	public Sprite thumbnail { get; private set; }

	public IEnumerator LoadThumbnail (String url, INode node)
	{
		// A call made while the sprite is loaded or still loading does nothing.
		if (thumbnail != null) yield break;
		if (isLoadingThumbnail) yield break;

		isLoadingThumbnail = true;

		// An empty URL leaves the sprite null and just clears the loading flag.
		if (!String.IsNullOrEmpty(url))
		{
			var thumbnailRequest = new WebRequestUtil.TextureRequest(url);
			yield return thumbnailRequest.Send();
			thumbnail = thumbnailRequest.sprite;
			node.SetThumnail(thumbnail);
		}

		isLoadingThumbnail = false;
	}

	public void SetThumbnail (Sprite thumbnail, INode node)
	{
		// Stores a sprite obtained elsewhere and shows it on the row at once.
		this.thumbnail = thumbnail;
		node.SetThumnail (thumbnail);
	}
}
