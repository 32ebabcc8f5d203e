// Stand-in for Stan's Assets' SA_StatusBar, the plugins' on-screen status line: the text is kept and printed.
using UnityEngine;

public static class SA_StatusBar
{
    static string s_text = "";

    public static string text
    {
        get { return s_text; }
        set
        {
            s_text = value ?? "";
            Debug.Log("[status] " + s_text);
        }
    }
}
