/*
 * Each time this object is enabled, it sends a GetAllGroups event with no payload through the
 * SocketManager singleton.
 */
using UnityEngine;

public class GroupDisplayScreen : MonoBehaviour {
    
    public void OnEnable() {
        SocketManager.instance.SendEvent(Events.GetAllGroups, null);
    }
}
