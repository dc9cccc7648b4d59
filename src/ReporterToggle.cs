using UnityEngine;
using UnityEngine.UI;

public class ReporterToggle : MonoBehaviour
{
    void Awake()
    {
        // Applies the toggle's starting state so the reporter matches it from load.
        ToggleReporter();
    }
    public void ToggleReporter()
    {
        ReporterPointer.current.gameObject.SetActive(GetComponent<Toggle>().isOn);
    }
}
