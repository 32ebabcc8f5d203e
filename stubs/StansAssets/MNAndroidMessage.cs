// Stand-in for Stan's Assets' native Android message box: the message is printed.
using System;
using UnityEngine;

public class MNAndroidMessage
{
    public Action OnComplete = delegate { };
    public static MNAndroidMessage Create(string title, string message) { return Create(title, message, "Ok"); }
    public static MNAndroidMessage Create(string title, string message, string ok)
    {
        Debug.Log("[native message] " + title + ": " + message + " [" + ok + "]");
        return new MNAndroidMessage();
    }
}
