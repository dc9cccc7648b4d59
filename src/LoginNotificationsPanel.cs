using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
[RequireComponent(typeof(Animation))]
public class LoginNotificationsPanel : MonoBehaviour 
{
	public enum LoginNotificationType
	{
		LOGIN_ERROR,
		LOGIN_FIRST_TIME,
	}

	CanvasGroup canvasGroup;

	private GameObject panelToShow;
	public GameObject login_errorNotification;

	private void Awake()
	{
		canvasGroup = GetComponent<CanvasGroup>();
	}

	/// <summary>
	/// Activates the animation replay the next time the object is enabled.
	/// </summary>
	private void OnEnable()
	{
		GetComponent<Animation>().Play();
	}

	/// <summary>
	/// Disable the panel to be shown once the notification animation goes to an end.
	/// </summary>
	private void Update()
	{
		// An alpha of exactly zero is taken as the end of the fade animation. It then hides both
		// the shown notification and this panel, so a later OnEnable replays the animation.
		if(canvasGroup.alpha == 0)
		{
			panelToShow.SetActive(false);
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Displays the given notification.
	/// </summary>
	/// <param name="notificationType">Notification type.</param>
	public void ShowNotification(LoginNotificationType notificationType)
	{
		// Activating first fires OnEnable, which restarts the animation before the notification is
		// shown.
		gameObject.SetActive(true);

		switch(notificationType)
		{
		case LoginNotificationType.LOGIN_ERROR:
			panelToShow = login_errorNotification;	
			break;
		}

		// Only LOGIN_ERROR assigns panelToShow here, so any other type shows whatever panel an
		// earlier call chose.
		panelToShow.SetActive(true);
	}
}
