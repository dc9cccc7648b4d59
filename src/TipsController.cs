using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The sugarpedia: every kind of pickup the player has found stays found in PlayerPrefs.
/// </summary>
public class TipsController : MonoBehaviour
{
	public static TipsController current;

	public enum SugarpediaEntry { None, Minigun, Laser, Cannon, Shard, Meat, Fruits, Vegetables }

	[System.Serializable]
	public class Tip
	{
		public SugarpediaEntry entry;
		public GameObject tip;
	}

	public List<Tip> tips;

	void Awake()
	{
		current = this;
	}

	/// <summary>
	/// Records a newly found entry and, when showTip is set, shows its tip. None and an entry already
	/// found do nothing.
	/// </summary>
	public void AddTip(SugarpediaEntry entry, bool showTip)
	{
		string key = "Sugarpedia " + entry;
		if(entry == SugarpediaEntry.None || PlayerPrefs.GetInt(key, 0) == 1)
			return;

		PlayerPrefs.SetInt(key, 1);

		Tip t = tips.Find(x => x.entry == entry);
		if(showTip && t != null)
		{
			t.tip.SetActive(true);
		}
	}
}
