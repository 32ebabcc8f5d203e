using System;
using System.IO;
using UnityEngine;

// The video player on the MainDriver object. Nothing is shown: a video ends on the next frame
// (or is closed at once when the player closes it) and the callback is told.
public class MediaPlayerBehavior : MonoBehaviour
{
	private IMediaPlayerCallback m_callback;
	private string m_strIndex;
	private bool m_bShowSkip;
	private bool m_bPlaying;

	public void Init(string videoIndex, string path, bool showSkip)
	{
		m_strIndex = videoIndex;
		m_bShowSkip = showSkip;
		m_bPlaying = true;
		Debug.Log("MediaPlayer: playing " + Path.GetFileName(path) + (File.Exists(path) ? "" : " (no file)") + (showSkip ? ", skippable" : ""));
	}

	public void setCallback(IMediaPlayerCallback callback)
	{
		m_callback = callback;
	}

	void Update()
	{
		if (!m_bPlaying)
			return;
		m_bPlaying = false;
		if (m_callback != null)
			m_callback.onVideoFinish(m_strIndex);
	}

	public void CloseMediaPlayer()
	{
		if (!m_bPlaying)
			return;
		m_bPlaying = false;
		if (m_callback != null)
			m_callback.onVideoClose(m_strIndex);
	}
}
