/*
 * StoreMenuTab.cs - This is the data model for individual tabs in the store menu UI
 */

using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[System.Serializable]
public class StoreMenuItemSprite
{
	public string key;
	public Sprite itemSprite;
}

/// <summary>
/// Inspector data for one store tab. The key names the tab, and itemSprites maps item keys to their
/// images.
/// </summary>
[System.Serializable]
public class StoreMenuTab
{
	public string key;
	public Toggle toggleButton = null;
	public GameObject itemPrefab = null;
	public GameObject tabRoot = null;
	public Transform itemRoot = null;
	public List<StoreMenuItemSprite> itemSprites = null;
	/// <summary>
	/// When true, buying with in-game currency closes the store.
	/// </summary>
	public bool closeAfterPurchase = false;
}
