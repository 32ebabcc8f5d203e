// Stand-in for Stan's Assets' native Android message box: the message is printed and shown as a root object,
// "MNAndroidMessage", with its title and message and its button, which the player taps (MNAndroidMessage/Ok):
// the box closes and OnComplete is called.
using System;
using UnityEngine;

public class MNAndroidMessage
{
    public Action OnComplete = delegate { };
    public static MNAndroidMessage Create(string title, string message) { return Create(title, message, "Ok"); }
    public static MNAndroidMessage Create(string title, string message, string ok)
    {
        Debug.Log("[native message] " + title + ": " + message + " [" + ok + "]");
        var box = new MNAndroidMessage();
        var shown = new GameObject("MNAndroidMessage");
        Part(shown, "Title").AddComponent<UILabel>().text = title;
        Part(shown, "Message").AddComponent<UILabel>().text = message;
        GameObject button = Part(shown, "Ok");
        button.AddComponent<UILabel>().text = ok;
        button.AddComponent<UIButton>().onClick.Add(new EventDelegate(() => { UnityEngine.Object.Destroy(shown); box.OnComplete(); }));
        return box;
    }

    static GameObject Part(GameObject box, string name)
    {
        var part = new GameObject(name);
        part.transform.parent = box.transform;
        return part;
    }
}
