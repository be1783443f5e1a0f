/*
 * Component whose Start and Update are empty, so it has no effect.
 */
using TMPro;
using UnityEngine;

public class PickUpColor : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
