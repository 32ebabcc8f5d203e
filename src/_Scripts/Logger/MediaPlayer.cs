/*
 * Lazily created singleton that starts cutscene videos through the MediaPlayerBehavior on
 * MainDriver's shared object and tracks whether one is playing. playVideo attaches a new
 * CallBackMedia to that behaviour, and the callback calls resetValues when the video finishes or
 * is closed.
 */
using System;
using UnityEngine;

public class MediaPlayer
{
	//main static reference to singleton class
	public static MediaPlayer m_MediaPlayerInstance;
	
	private CallBackMedia m_callback;
	
	public bool showSkipButtonOnVideo;
	public bool isVideoPlaying;
	
	MediaPlayerBehavior _player;
	
	public MediaPlayer ()
	{
	}
	
	public void resetValues()
	{
		showSkipButtonOnVideo = false;
		isVideoPlaying = false;
		_player = null;
	}
	
	public void playVideo(String mediaFileName, String videoPlayedIndex, MediaPlayerBehavior player_temp, bool showSkip=false) 
	{
		m_callback = new CallBackMedia();
		// If the main driver has no such component, nothing starts and both flags keep their old
		// values.
		_player = MainDriver.GetSharedInstance().GetComponent<MediaPlayerBehavior>();
		if (_player != null)
		{
			// The file is looked up under the data path's cutscene folder, e.g. "intro.mp4"
			// becomes data path + "/cutscene/intro.mp4".
			_player.Init(videoPlayedIndex,
				Utility.getDataPath() + "/cutscene/" + mediaFileName, showSkip);
			_player.setCallback(m_callback);
			showSkipButtonOnVideo = showSkip;
			isVideoPlaying = true;
		}
	}
	
	public void closeVideo()
	{
		if (_player != null)
		{
			_player.CloseMediaPlayer();
		}
	}
	
	//return singleton instance
	public static MediaPlayer getInstance ()
	{
		if (m_MediaPlayerInstance == null)
		{
			m_MediaPlayerInstance = new MediaPlayer();
		}
		
		return m_MediaPlayerInstance;
	}
}
