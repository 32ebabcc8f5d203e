/*
 * Receives end-of-video calls from the player behaviour, clears MediaPlayer's shared state, and
 * broadcasts a finished or closed event with the cutscene index stored under "index".
 */
using System;
using System.Collections;

internal class CallBackMedia : IMediaPlayerCallback
{
    public CallBackMedia()
	{
	}
	
	public void onVideoFinish(string mediaCallbackIndex)
	{
		MediaPlayer.getInstance().resetValues();
		Hashtable data = new Hashtable();
		data.Add("index", mediaCallbackIndex);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_CUTSCENE_VIDEO_FINISHED, data);
	}
	
	public void onVideoClose(string mediaCallbackIndex)
	{
		MediaPlayer.getInstance().resetValues();
		Hashtable data = new Hashtable();
		data.Add("index", mediaCallbackIndex);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_CUTSCENE_VIDEO_CLOSED, data);
        // Closing the cutscene with index "0" also logs a SkipVideo analytics event carrying the
        // user id.
        if (mediaCallbackIndex.Equals("0")) {
            Hashtable paramMap = new Hashtable();
            paramMap.Add("username", DownloadContentManager.getInstance().getSKUserID());
            Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "SkipVideo", paramMap);
        }
	}
}
