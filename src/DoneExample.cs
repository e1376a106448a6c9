/*
 * Writes a fixed message to the Unity console whenever CallWhenDone is called.
 */
using UnityEngine;

public class DoneExample : MonoBehaviour
{
    public void CallWhenDone()
    {
        Debug.Log("Animation is done!");
    }
}
