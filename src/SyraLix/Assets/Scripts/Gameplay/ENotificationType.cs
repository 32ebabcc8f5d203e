/// <summary>
/// The three kinds of notification: none, speech box, image box.
/// </summary>
public enum ENotificationType
{
	None,
	SpeechBox,
	ImageBox
}
