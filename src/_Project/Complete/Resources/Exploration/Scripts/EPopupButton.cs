// The buttons an OK popup shows (CreateOKpopups' second argument).
public enum EPopupButton
{
	OK = 0,
}
