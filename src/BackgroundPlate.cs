/*
 * Caches the plate's direct children once in Start and turns each by a random z angle then and on
 * every later redraw.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackgroundPlate : MonoBehaviour
{
    List<Transform> elements = new List<Transform>();

    void Start()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            elements.Add(transform.GetChild(i));
        }
        RedrawBackgroundPlate();
    }
    public void RedrawBackgroundPlate()
    {
        foreach (Transform element in elements)
        {
            float randomRot = Random.Range(0f, 359f);
            Vector3 randomRotVector = new Vector3(0, 0, randomRot);

            // Rotate adds to the current rotation rather than setting it, so each redraw turns
            // elements on from wherever they already are.
            element.Rotate(randomRotVector);
        }
    }
}
