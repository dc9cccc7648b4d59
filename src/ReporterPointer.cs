using UnityEngine;

public class ReporterPointer : MonoBehaviour
{
    public static ReporterPointer current;
    void Awake()
    {
        // Last instance to run Awake becomes current; ReporterToggle reads this during its own
        // Awake.
        current = this;
    }

}
