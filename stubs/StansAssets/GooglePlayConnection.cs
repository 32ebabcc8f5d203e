// Stand-in for Stan's Assets' GooglePlayConnection: sign-in to Google Play Games; a local player signs in at once.
using System;
using UnityEngine;

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
    public static GPConnectionState state { get; private set; } = GPConnectionState.STATE_DISCONNECTED;
    public static event Action<GPConnectionState> ActionConnectionStateChanged;

    /// <summary>
    /// No sign-in screen appears here, and sign-in can never fail or be cancelled, unlike Google
    /// Play Games.
    /// </summary>
    public void connect()
    {
        if (state == GPConnectionState.STATE_CONNECTED)
        {
            return;
        }
        Debug.Log("[Google Play Games] local player signed in");
        SetState(GPConnectionState.STATE_CONNECTED);
    }

    public void disconnect()
    {
        if (state == GPConnectionState.STATE_DISCONNECTED)
        {
            return;
        }
        Debug.Log("[Google Play Games] signed out");
        SetState(GPConnectionState.STATE_DISCONNECTED);
    }

    static void SetState(GPConnectionState newState)
    {
        state = newState;
        ActionConnectionStateChanged?.Invoke(newState);
    }
}
