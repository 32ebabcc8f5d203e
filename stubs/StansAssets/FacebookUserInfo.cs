// Stand-in for Stan's Assets' FacebookUserInfo: a Facebook user's profile as SPFacebook loads it.
using UnityEngine;

public class FacebookUserInfo
{
    public string id = "";
    public string name = "";
    public string first_name = "";
    public string last_name = "";
    public string username = "";
    public string email = "";
    public string gender = "";
    public string location = "";
    public string profile_url = "";
    public string rawJSON = "";

    /// <summary>The sizes asked for; no picture is downloaded (no network), so none arrives.</summary>
    public System.Collections.Generic.List<FacebookProfileImageSize> requestedImages = new System.Collections.Generic.List<FacebookProfileImageSize>();

    public void LoadProfileImage(FacebookProfileImageSize size)
    {
        requestedImages.Add(size);
        Debug.Log("[Facebook] profile picture of " + name + " (" + size + ") asked for; offline, none loaded");
    }
}
