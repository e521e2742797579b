/*
 * Singleton that exposes, through a read-only property over a private field, whether the scene is
 * exiting or the application is quitting.
 */
using UnityEngine;

public class PlayerController : Singleton<PlayerController> {
    #region Public properties

    private bool _allowQuitting;
    private bool _sceneExitingOrApplicationQuitting;

    public bool SceneExitingOrApplicationQuitting
    {
        get { return _sceneExitingOrApplicationQuitting; }
    }

    #endregion Public properties

    #region Monobehaviour

    void Start()
    {
      
    }

    #endregion Monobehaviour
}
