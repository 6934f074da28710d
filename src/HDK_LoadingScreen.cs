/*
 * Loading screen for the standalone menu. LoadScene shows the loading prefab across the scene
 * change, loads the level, then initializes and starts the level's root "scene" object itself, so
 * the level knows it was not launched directly and keeps the settings chosen in the menu.
 */
using System;
using System.Collections;
using Game.GUI;
using Game.Gameplay;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HDK_LoadingScreen : LoadingScreen {

	/// <summary>
	/// Loads sceneName behind the loading prefab (a bare object when it is null); startSceneName is
	/// the scene the level returns to when the game ends.
	/// </summary>
	public static void LoadScene(string sceneName, GameObject loadingPrefab, string startSceneName)
	{
		GameObject screenObject = loadingPrefab != null ? Instantiate(loadingPrefab) : new GameObject("LoadingScreen");
		screenObject.SetActive(true);
		DontDestroyOnLoad(screenObject);

		HDK_LoadingScreen screen = screenObject.GetComponent<HDK_LoadingScreen>();
		if(screen == null)
			screen = screenObject.AddComponent<HDK_LoadingScreen>();

		screen.StartSceneName = startSceneName;
		screen.StartCoroutine(screen.Load_Coroutine(sceneName));
	}

	private IEnumerator Load_Coroutine(string sceneName)
	{
		AsyncOperation loading = SceneManager.LoadSceneAsync(sceneName);
		IScene scene = null;

		// Initialized as soon as the level is in place (its Awake has created the message bus),
		// before any of its objects updates.
		loading.completed += operation => {
			scene = FindScene(sceneName);
			if(scene != null)
				scene.Initialize();
		};

		while(!loading.isDone)
			yield return null;

		if(scene != null)
		{
			while(!scene.IsReady)
				yield return null;

			scene.Start();
		}

		Destroy(gameObject);
	}

	/// <summary>
	/// The IScene on the root object named "scene" (any letter case) of the loaded scene.
	/// </summary>
	private static IScene FindScene(string sceneName)
	{
		for(int i = 0; i < SceneManager.sceneCount; i++)
		{
			Scene scene = SceneManager.GetSceneAt(i);

			if(scene.name != sceneName)
				continue;

			GameObject sceneObject = Array.Find(scene.GetRootGameObjects(), obj => obj.name.ToLower() == "scene");

			if(sceneObject != null)
				return sceneObject.GetComponent<IScene>();
		}

		return null;
	}
}
