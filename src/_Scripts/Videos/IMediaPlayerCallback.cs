/// <summary>
/// MediaPlayerBehavior reports to this when a video finishes or is closed, passing the video's
/// index.
/// </summary>
public interface IMediaPlayerCallback
{
	void onVideoFinish(string mediaCallbackIndex);
	void onVideoClose(string mediaCallbackIndex);
}
