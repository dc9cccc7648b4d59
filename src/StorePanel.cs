/*
 * Rebuilds the store list each time the panel is enabled. It destroys the existing Item views
 * under the container, then creates one prefab per store entry that has a matching catalog item,
 * filled with its name, description and gold price.
 */
using UnityEngine;
using UnityEngine.UI;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Internal;

public class StorePanel : MonoBehaviour
{

    public GameObject StoreItemPrefab;
    public GameObject StoreItemContainer;

    void OnEnable()
    {
		Item[] items = StoreItemContainer.GetComponentsInChildren<Item>();
		foreach (Item i in items) {
			Destroy (i.gameObject);
		}

		foreach (StoreItem item in PlayFabDataStore.Store) {
			CatalogItem catalogItem = PlayFabDataStore.Catalog.Find (ci => ci.ItemId == item.ItemId);
			// Store entries with no matching catalog ItemId are skipped, so the store list decides
			// order and the catalog decides which entries appear.
			if (catalogItem == null) {
				continue;
			}

			GameObject storeItem = Instantiate (StoreItemPrefab, Vector3.zero, Quaternion.identity);
			if (storeItem == null) {
				continue;
			}

			Item itemView = storeItem.GetComponent<Item> ();
			itemView.StoreItem = item;
			itemView.ItemDisplay.text = catalogItem.DisplayName;
			itemView.ItemDesc.text = catalogItem.Description;
			// The price is read with the "GO" key; a store item without that key throws and ends
			// the loop.
			itemView.BuyButton.GetComponentInChildren<Text> ().text = string.Format ("Buy for {0} Gold", item.VirtualCurrencyPrices ["GO"]);
			storeItem.transform.SetParent (this.StoreItemContainer.transform);
			// SetParent keeps the world scale by default, so localScale is reset to make the view
			// match the container's scale.
			storeItem.transform.localScale = Vector3.one;
		}
    }
}
