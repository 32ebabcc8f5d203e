/*
 * The constructor picks the prefab from the session's "shipCode". The TOS model is the default,
 * and the TNG and Voyager models are chosen by their codes. Update must be called each frame to
 * move the ship and carry the trigger along. After Destroy, Update does nothing.
 */
using UnityEngine;
using System.Collections;

// The player's ship in the mini game: the model of the player's ship series on the left of the screen, gently
// bobbing, with the trigger that collects the rewards (Const.g_ptrSpaceShipTrigger) kept on it.
public class SpaceShipManager
{
	private const float BOB_HEIGHT = 10.0f;
	private const float BOB_SPEED = 2.0f;

	private GameObject m_ptrSpaceShip;
	private Vector3 m_v3BasePosition;
	private float m_fTime;

	public SpaceShipManager()
	{
		string shipCode = SessionManager.SharedInstance().RetrieveHUDDetailsValue()["shipCode"].ToString();
		string shipPrefab = "MiniGame/Prefabs/SpaceShip/SpaceShip_TOS";
		if (shipCode.CompareTo(Const.SHIP_TNG_CODE) == 0)
		{
			shipPrefab = "MiniGame/Prefabs/SpaceShip/SpaceShip_TNG";
		}
		else if (shipCode.CompareTo(Const.SHIP_USS_CODE) == 0)
		{
			shipPrefab = "MiniGame/Prefabs/SpaceShip/SpaceShip_Voyager";
		}
		m_ptrSpaceShip = Utility.instantiateGameObjectFormBundle(null, shipPrefab);
		m_ptrSpaceShip.name = "MiniGameSpaceShip";
		m_ptrSpaceShip.transform.localScale = new Vector3(6f, 5.5f, 10f);
		// Viewport point 0.2 across and 0.5 up, 25 units in front of the main camera. This becomes
		// the fixed centre of the bob.
		m_v3BasePosition = Camera.main.ViewportToWorldPoint(new Vector3(0.2f, 0.5f, 25f));
		m_ptrSpaceShip.transform.position = m_v3BasePosition;
		m_fTime = 0.0f;
	}

	public void Update()
	{
		if (m_ptrSpaceShip == null)
		{
			return;
		}
		m_fTime += Time.deltaTime;
		Vector3 pos = m_v3BasePosition;
		// The ship moves up to 10 units above and below the base. With speed 2 one full cycle
		// takes 2π/2 ≈ 3.14 seconds.
		pos.y += Mathf.Sin(m_fTime * BOB_SPEED) * BOB_HEIGHT;
		m_ptrSpaceShip.transform.position = pos;
		if (Const.g_ptrSpaceShipTrigger != null)
		{
			Vector3 triggerPos = Const.g_ptrSpaceShipTrigger.transform.position;
			// Only x and y follow the ship. The trigger keeps its own depth.
			Const.g_ptrSpaceShipTrigger.transform.position = new Vector3(pos.x, pos.y, triggerPos.z);
		}
	}

	public void Destroy()
	{
		if (m_ptrSpaceShip != null)
		{
			Object.Destroy(m_ptrSpaceShip);
		}
		m_ptrSpaceShip = null;
	}
}
