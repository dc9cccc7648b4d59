/*
 * Singleton slider and label that track the hp of the boss given to TurnOn until TurnOff hides
 * them.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossHealthbar : MonoBehaviour 
{
	public static BossHealthbar current;
	public Slider healthbar;
	public Text healthbarText;

	Boss currentBoss;
	void Start () 
	{
		current = this;
		gameObject.SetActive(false);
	}
	
	void Update () 
	{
		healthbar.value = currentBoss.hp;
		// The float cast avoids integer division; for example, hp 37 of maxHp 40 gives 92.5, shown
		// rounded up as 93%.
		float percent = (float)currentBoss.hp / currentBoss.maxHp * 100;
		healthbarText.text = currentBoss.bossName + ": " + Mathf.Ceil(percent).ToString("F0") + "%";
	}

	public void TurnOn(Boss b)
	{
		currentBoss = b;
		healthbar.maxValue = b.hp;
		gameObject.SetActive(true);
	}
	public void TurnOff()
	{
		gameObject.SetActive(false);
	}
}
