/*
 * Steps MoveObject through MoveLocations in list order, where each MoveToNextLocation call applies
 * the next entry as its local position and the index is never reset.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoveAnimatedObject : MonoBehaviour
{
    public GameObject MoveObject = null;
    public List<Vector3> MoveLocations = new List<Vector3>();

    private int index = 0;

    public void MoveToNextLocation()
    {
        MoveObject.transform.localPosition = MoveLocations[index];
        index++;
    }
}
