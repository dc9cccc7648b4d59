using UnityEngine;


public class testEditortoWorld : MonoBehaviour
{

    /// <summary>
    /// Two x values set in the Inspector. Nothing in this script reads them.
    /// </summary>
    public float bord1X;
    public float bord2X;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
    }
}
