/*
 * Holds scene references to panels, score texts, weapon ring sprites, counters and wave texts, so
 * other scripts reach them through the static current instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GuiManager : MonoBehaviour 
{
	public static GuiManager current;

	public GameObject gameOverPanel;
	public GameObject victoryPanel;
	public GameObject pauseMenu;
	public GameObject mainGUI;

	public List<Text> scoreGUITexts;
	public Text multicrushText;
	public GameObject multicrushPanel;

	public Text weaponLevelText;
	public Image weaponRingImage;
	public Sprite weaponRingImagePrefabMinigun;
	public Sprite weaponRingImagePrefabLaser;
	public Sprite weaponRingImagePrefabCannon;

	public Text livesCounterText;

	public Text shardsCounterText;

	public Button ringSuperPowerButton;
	public Text ringSuperPowerText;

	public Text victoryHeader;
	public Text nextWaveText;
	public Text waitBetweenWavesTimer;

	void Awake ()
	{
		// The first instance to wake becomes current; any later one destroys its whole GameObject,
		// leaving one reachable instance.
		if(current == null)
		{
			current = this;
		
		} else 
		{
		
			Destroy(gameObject);
		}
	}
}
