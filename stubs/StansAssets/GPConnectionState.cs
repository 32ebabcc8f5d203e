// Stand-in for Stan's Assets' GPConnectionState: the Google Play Games sign-in state.
public enum GPConnectionState
{
    STATE_DISCONNECTED,
    STATE_CONNECTED
}
