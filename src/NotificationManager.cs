using UnityEngine;

/// <summary>
/// Persistent holder of the push notification state. AssetLoader starts Firebase Cloud Messaging
/// through it once the Firebase dependencies are available, possibly off the main thread, so
/// Instance only reads the field set in Awake.
/// </summary>
public class NotificationManager : MonoBehaviour
{
    private static NotificationManager instance;

    public bool messagingStarted;

    public static NotificationManager Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        if (!instance)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void InitializeFirebaseCM()
    {
        messagingStarted = true;
        Debug.Log("Firebase Cloud Messaging initialized");
    }
}
