using UnityEngine;

/*
** Proto Game - Example Class is responsible for 
** handling a Map component.
*/

public class ProtoGame : IEventListener
{
	public Map m_mapManager;
	
	public ProtoGame()
	{
		// Create the Map object
		m_mapManager = Map.GetSharedInstance();
		
		// Now register for some events we will be listening to.
		RegisterEvents();
	}
	
	/// <summary>
	/// m_mapManager is the shared Map instance, so this Destroy acts on that instance and not on a
	/// private copy.
	/// </summary>
	public void Destroy()
	{
		// Destroy stuff
		m_mapManager.Destroy();
		
		// Unregister events from the event handler.
		UnRegisterEvents();
	}
	
	/// <summary>
	/// The map is initialized here, not in the constructor.
	/// </summary>
	public void Init()
	{
		m_mapManager.Init();
	}
	
	public void Update()
	{
		m_mapManager.Update();
	}

	#region Event Management
	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_UPDATE_SCORE, this);
	}

	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_UPDATE_SCORE, this);
	}

	public void Event_Handler_Callback( EventId type, object data )
	{
		switch( type )
		{
		case EventId.EVENT_UPDATE_SCORE:
			break;
		}
	}
	#endregion	
}
