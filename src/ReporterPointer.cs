using UnityEngine;

public class ReporterPointer : MonoBehaviour
{
    public static ReporterPointer current;
    void Awake()
    {
        // Last instance to run Awake becomes current; ReporterToggle reads this in its Start.
        current = this;
    }

}
