using UnityEngine;

/// <summary>
/// this holds the user of this device.
/// </summary>
public class UserManager : MonoBehaviour
{
    // this is the instance of the script.
    public static UserManager instance;

    // this is the user, loaded from the player prefs.
    public UserData user;

    /// <summary>
    /// this sets the instance and loads the saved user.
    /// </summary>
    private void Awake()
    {
        // this sets the instance to this.
        instance = this;

        // this loads the user from the player prefs.
        user = new UserData();
        user.Load();
    }
}
