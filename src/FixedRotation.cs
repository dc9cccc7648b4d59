using UnityEngine;

/// <summary>
/// Keeps the rotation from Awake; LateUpdate runs after animation and movement so it wins every
/// frame.
/// </summary>
public class FixedRotation : MonoBehaviour
{

    private Quaternion rotation;

    void Awake()
    {
        rotation = transform.rotation;
    }

    void LateUpdate()
    {
        transform.rotation = rotation;
    }
}
