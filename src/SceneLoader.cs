/*
 * Loads scenes by index or name and fills SceneLoadEventArgs with the current scene and the
 * target. With a Pro license and the flag set, the load starts asynchronously before the loading
 * screen and listeners are told, so they receive the AsyncOperation. Otherwise they are told
 * first, and the blocking load follows with asyncOp left null.
 */
using UnityEngine;
using System;

public static class SceneLoader {

  public static event EventHandler<SceneLoadEventArgs> onSceneLoad;

  public static void LoadScene (int index, bool asyncIfProLicense = true) {
    // A scene that can't be loaded is skipped silently, with no event raised.
    if (Application.CanStreamedLevelBeLoaded (index)) {
      string oldScnName = Application.loadedLevelName;
      int oldScn = Application.loadedLevel;
      SceneLoadEventArgs args = new SceneLoadEventArgs ();
      args.oldScene = oldScn;
      args.oldSceneName = oldScnName;
      args.newScene = index;
      if (Application.HasProLicense () && asyncIfProLicense) {
        args.asyncOp = Application.LoadLevelAsync (index);
        OnSceneLoad (args);
      } else {
        OnSceneLoad (args);
        Application.LoadLevel (index);
      }
    }
  }

  public static void LoadScene (string name, bool asyncIfProLicense = true) {
    if (Application.CanStreamedLevelBeLoaded (name)) {
      string oldScnName = Application.loadedLevelName;
      int oldScn = Application.loadedLevel;
      SceneLoadEventArgs args = new SceneLoadEventArgs ();
      args.oldScene = oldScn;
      args.oldSceneName = oldScnName;
      args.newSceneName = name;
      if (Application.HasProLicense () && asyncIfProLicense) {
        args.asyncOp = Application.LoadLevelAsync (name);
        OnSceneLoad (args);
      } else {
        OnSceneLoad (args);
        Application.LoadLevel (name);
      }
    }
  }

  private static void OnSceneLoad (SceneLoadEventArgs args) {
    Singleton<LoadingScreen>.Instance.Show (args.asyncOp);
    if (onSceneLoad != null) {
      // The event has no sender, so handlers get null as their first argument.
      onSceneLoad (null, args);
    }
  }

}
