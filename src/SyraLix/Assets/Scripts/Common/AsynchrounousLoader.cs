/*
 * Starts an asynchronous scene load by build index in a coroutine, holding the AsyncOperation in
 * async and keeping showLoader true until the coroutine resumes after the load finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AsynchrounousLoader : MonoBehaviour {
	
	private AsyncOperation async;
	private bool showLoader;

	// Use this for initialization
	void Start () {
	}
	
	public void LoadLevel (int sceneNumber) {
		StartCoroutine(LoadLevelAsynchronously(sceneNumber));
	}
	
	IEnumerator LoadLevelAsynchronously (int sceneNumber){

		showLoader = true;
		async = Application.LoadLevelAsync(sceneNumber);
		yield return async;
		showLoader = false;
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnGUI()
	{
		if (showLoader)
		{
			if (async != null)
			{

			}
		}
	}
}
