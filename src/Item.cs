using UnityEngine;
using UnityEngine.UI;
using PlayFab.ClientModels;

/// <summary>
/// The view of one store item, filled by StorePanel.
/// </summary>
public class Item : MonoBehaviour
{
	public StoreItem StoreItem;
	public Text ItemDisplay;
	public Text ItemDesc;
	public Button BuyButton;
}
