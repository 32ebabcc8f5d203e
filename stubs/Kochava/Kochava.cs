// Stand-in for the Kochava analytics SDK: events are printed, not sent.
using UnityEngine;

public class Kochava : MonoBehaviour
{
    public static void FireEvent(string eventName, string eventData)
    {
        Debug.Log("Kochava event " + eventName + ": " + eventData);
    }
}
