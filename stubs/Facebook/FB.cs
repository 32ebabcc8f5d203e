// Stand-in for the Facebook SDK's FB class: the game signs in through Stan's Assets' SPFacebook, whose signed-in player FB names.
public sealed class FB
{
    /// <summary>The app id of the Facebook settings: none is set offline.</summary>
    public static string AppId { get { return string.Empty; } }

    /// <summary>SPFacebook's signed-in player's id; empty when nobody is signed in.</summary>
    public static string UserId { get { return SA_Singleton<SPFacebook>.instance.UserId; } }
}
