/// <summary>
/// Chooses between capturing a thumbnail and a full-size photo.
/// </summary>
public enum AN_CameraCaptureType
{
	Thumbnail,
	FullSizePhoto
}
