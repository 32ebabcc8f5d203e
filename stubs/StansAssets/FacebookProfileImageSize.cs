// Stand-in for Stan's Assets' FacebookProfileImageSize: the profile picture sizes.
public enum FacebookProfileImageSize
{
    square
}
