/*
 * Static clipboard access that creates one Android-backed board on first use and forwards text to
 * a Java clipboard class through static calls.
 */
using UnityEngine;

public class UniClipboard
{
    static IBoard _board;
    static IBoard board
    {
        get
        {
            if (_board == null)
            {
                _board = new AndroidBoard();
            }

            return _board;
        }
    }

    public static void SetText(string str)
    {
        Debug.Log("SetText");
        board.SetText(str);
    }

    public static string GetText()
    {
        return board.GetText();
    }
}

class AndroidBoard : IBoard
{
    /// <summary>
    /// The Java class is loaded when the board is constructed, so creating it needs the Android
    /// runtime.
    /// </summary>
    AndroidJavaClass cb = new AndroidJavaClass("jp.ne.donuts.uniclipboard.Clipboard");

    public void SetText(string str)
    {
        Debug.Log("Set Text At AndroidBoard: " + str);
        cb.CallStatic("setText", str);
    }

    public string GetText()
    {
        return cb.CallStatic<string>("getText");
    }
}
