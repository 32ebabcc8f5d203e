using UnityEngine;


/*
 * 	This class is responsible for handling scene changing functions
 */
public class SceneController{
	
	/*
	 * 	Current Scene ID
	 */
	public SceneID m_currentSceneID;
	
	private AsynchrounousLoader m_ptrAsyncLoad;
	
	public SceneController(){
		m_currentSceneID = SceneID.SCENE_LOADER;
		// Requires a GameObject named MainDriver with an AsynchrounousLoader in the scene;
		// otherwise this throws.
		m_ptrAsyncLoad = GameObject.Find("MainDriver").GetComponent<AsynchrounousLoader>();
		destroyPermissionsObject();
	}
	
	public SceneID GetCurrentSceneID(){
		return m_currentSceneID;
	}
	private void destroyPermissionsObject()
	{
		if( GameObject.Find("PermissionGranter") != null)
		{
			// Destroying the object does not free the sprite asset, so the sprite is unloaded
			// explicitly first.
			Resources.UnloadAsset(GameObject.Find("PermissionGranter/splashScreen").GetComponent<SpriteRenderer>().sprite);
			GameObject.Destroy( GameObject.Find("PermissionGranter").gameObject );
		}
	}
	
	/*
	 * 	This is the public function called when a scene change is needed, which will be called from the main driver.
	 */
	
	public void SwitchScene(SceneID sceneId){

		// A request for the scene that is already current is ignored.
		if(m_currentSceneID == sceneId){
			return;
		}
		// The ID changes when loading starts; OnLoadComplete sets it again when loading finishes.
		m_currentSceneID = sceneId;
		m_ptrAsyncLoad.LoadLevel((int)sceneId);
	}
	
	/*
	 * 	This is called to reload the current scene
	 */
	
	public void ReloadCurrentScene(){
		Application.LoadLevel((int)m_currentSceneID);
		// Resets to SCENE_NONE so that a later SwitchScene to any scene, including this one, is
		// not skipped.
		m_currentSceneID = SceneID.SCENE_NONE;
	}

	/*
	 * 	This is called when the scene is loaded
	 */	
	
	public void OnLoadComplete(SceneID sceneId){
		m_currentSceneID = sceneId;
	}

	/*
	 * 	This is the destroy function based on singleton call
	 */	
	
	public void Destroy(){
	}
}
