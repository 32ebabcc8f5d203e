// The kinds of scenario challenge (ChallengeData.challengeType, read by ChallengeData.GetChallengeTypeFromString).
public enum EChallengeType
{
    NONE,
    SPACE_COMBAT,
    CHARACTER_COMBAT,
    DIPLOMACY,
    MEDICAL,
    SCIENCE,
    ENGINEERING,
    TRANS
}
