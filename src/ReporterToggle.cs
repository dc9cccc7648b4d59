using UnityEngine;
using UnityEngine.UI;

public class ReporterToggle : MonoBehaviour
{
    void Start()
    {
        // Applies the toggle's starting state so the reporter matches it from load; in Start, as
        // ReporterPointer.current is set in an Awake that may run after this object's.
        ToggleReporter();
    }
    public void ToggleReporter()
    {
        ReporterPointer.current.gameObject.SetActive(GetComponent<Toggle>().isOn);
    }
}
