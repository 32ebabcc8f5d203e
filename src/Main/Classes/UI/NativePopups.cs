// The device's own alert dialogs; UIController keeps one (m_ptrINativePopUp). The game shows its
// alerts through PopUp, so nothing is called on it.
public class NativePopups
{
}
