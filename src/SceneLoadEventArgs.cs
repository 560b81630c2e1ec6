/*
 * Carries the old and new scene identity, plus the async operation when there is one, to
 * scene-load listeners. newScene stays -1 when the load was by name.
 */
using System;

public class SceneLoadEventArgs : EventArgs {

  private int newScene_m = -1;
  private string newSceneName_m;
  public UnityEngine.AsyncOperation asyncOp;

  public string oldSceneName { get; set; }

  public int oldScene { get; set; }

  public int newScene {
    get { return newScene_m; }
    set { newScene_m = value; }
  }

  public string newSceneName {
    get { return newSceneName_m; }
    set { newSceneName_m = value; }
  }
}
