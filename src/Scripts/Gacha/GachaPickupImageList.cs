/*
 * Asset listing the pickup banners; each item names its banner image and the two detail images
 * that GachaPickupModal passes on.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObject/GachaPickupImageList")]
public class GachaPickupImageList: ScriptableObject
{
	
	public Item[] items;

	[Serializable]
	public class Item
	{
		public string imageName;
		public string detailBackgroundName;
		public string detailContentName;
	}
}
