using UnityEngine;

/// <summary>
/// A comet of the mini-game: counts the taps it has taken (the laser reads them).
/// </summary>
public class Comet : MonoBehaviour
{
	private int m_iNoOfTap = 0;

	public void SetNoOfTap()
	{
		m_iNoOfTap++;
	}

	public int GetNoOfTap()
	{
		return m_iNoOfTap;
	}
}
