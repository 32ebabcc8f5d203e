// Stand-in for Stan's Assets' SPShareUtility, the native share sheet: what is shared is printed.
using UnityEngine;

public static class SPShareUtility
{
    public static void FacebookShare(string message, Texture2D image = null)
    {
        Debug.Log("[Facebook share] " + message);
    }
}
