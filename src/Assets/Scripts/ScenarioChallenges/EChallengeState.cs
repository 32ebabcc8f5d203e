// The states an STChallenge goes through, from its start to its end.
public enum EChallengeState
{
    NONE,
    UNINITIALISED,
    CHALLENGE_START,
    IN_CHALLENGE,
    PAUSED,
    SUCCESS,
    FAILURE
}
