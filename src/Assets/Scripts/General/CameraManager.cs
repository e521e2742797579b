/*
 * Keeps one shared registry of split-screen camera rigs and HUD objects and lays them out on
 * screen. ReloadCameras collects tagged rigs by name. InstantiatePlayerAreaForPlayer spawns a HUD
 * and, above player 0, a camera rig. SetPlayerViewPortActive toggles one player's pair and re-runs
 * SetViewPorts, which splits the screen among active cameras and shrinks HUDs to match.
 * ReloadCameras must run before the layout methods, because the camera dictionary is only built
 * there.
 */
using Assets.Scripts.Enumerations;
using Assets.Scripts.Helpers;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Assets.Scripts.General
{
    public class CameraManager
    {
        /// <summary>
        /// Read from the first HUD scaler the split-screen path reaches and then shared by every
        /// HUD. Scaling always starts from it, so repeated layouts don't compound.
        /// </summary>
        private Vector2? _originalReferenceResolution;

        private static CameraManager instance;
        /// <summary>
        /// Created lazily, and only while the Level, Campaign or Survival scene is loaded;
        /// elsewhere it stays null unless an earlier instance was never cleared by Destroy.
        /// </summary>
        public static CameraManager Instance
        {
            get
            {
                if (instance == null)
                {
                    if (Application.loadedLevelName == "Level" || Application.loadedLevelName == "Campaign" || Application.loadedLevelName == "Survival")
                    {
                        instance = new CameraManager();
                    }
                }

                return instance;
            }
        }

        private Dictionary<string, GameObject> _cameras;
        private Dictionary<string, GameObject> _huds;

        /// <summary>
        /// Created on first read. Cameras has no such default and stays null until ReloadCameras or
        /// its setter fills it.
        /// </summary>
        public Dictionary<string, GameObject> Huds
        {
            get
            {
                if (_huds == null) _huds = new Dictionary<string, GameObject>();
                return _huds;
            }
            set { _huds = value; }
        }

        public Dictionary<string, GameObject> Cameras
        {
            get { return _cameras; }
            set { _cameras = value; }
        }

        public void ReloadCameras()
        {
            // Rebuilt on each call, so destroyed rigs drop out. Keys are object names, and
            // Dictionary.Add throws if two tagged objects share one.
            _cameras = new Dictionary<string, GameObject>();
            GameObject[] allCameras = GameObject.FindGameObjectsWithTag("Camera");

            foreach (GameObject c in allCameras)
            { 
                _cameras.Add(c.name, c);
            }
        }

        public void InstantiatePlayerAreaForPlayer(int playerNumber)
        {
            GameObject hudObject = (GameObject)Object.Instantiate(Resources.Load("UI/HUD"), Vector3.zero, Quaternion.identity);
            hudObject.name = "HUD" + playerNumber;
            UIHUDManager hudManager = hudObject.GetComponent<UIHUDManager>();
            hudManager.PlayerNumber = playerNumber;

            // A duplicate name is still instantiated but not recorded; the first HUD keeps the
            // slot.
            if (!Instance.Huds.ContainsKey(hudObject.name))
            {
                Instance.Huds.Add(hudObject.name, hudObject);
            }

            // The new rig is not put into Cameras here; SetViewPorts sees it only after
            // ReloadCameras.
            if (playerNumber > 0)
            {
                GameObject cameraObject = (GameObject)Object.Instantiate(Resources.Load("Camera"), Vector3.zero, Quaternion.identity);
                cameraObject.name = "Camera" + playerNumber;
            }
        }

        public void SetViewPorts()
        {
            // Get only enabled cameras
            var cameras = _cameras.Where(c => c.Value.activeSelf).ToList();
            // The layout depends only on the count of active cameras; i is the position in this
            // filtered list, in dictionary enumeration order.
            var totalPlayers = cameras.Count();

            for (var i = 0; i < cameras.Count; i++)
            {
                var c = cameras[i];

                if (c.Value == null) continue;

                var number = i;
                // The same rect is later applied to the rig's Main, HUD and Center cameras so the
                // three layers line up.
                Camera camera = c.Value.transform.Find("Main Camera").GetComponent<Camera>();

                if (camera == null)
                {
                    continue;
                }

                // Starts full screen and each branch narrows it, with later switches overwriting
                // earlier x and y. Traced: with 2 cameras, 0 is top half and 1 is bottom half;
                // with 3, 0 is the full-width top and 1 and 2 are bottom-left and bottom-right;
                // with 4, indices 0 to 3 are top-left, top-right, bottom-left and bottom-right.
                Rect rect = camera.rect;
                rect.width = 1f;
                rect.height = 1f;
                rect.x = 0f;
                rect.y = 0f;

                if (totalPlayers > 1)
                {
                    switch (number)
                    {
                        case 0:  //Top
                            rect.x = 0f;
                            rect.y = 0.5f;
                            break;
                        case 1:  //Bottom
                            rect.x = 0f;
                            rect.y = 0f;
                            break;
                    }

                    rect.height = 0.5f;

                    if (totalPlayers > 2)
                    {
                        switch (number)
                        {
                            case 1:  //Bottom left
                                rect.x = 0f;
                                rect.y = 0f;
                                break;
                            case 2:  //Bottom right
                                rect.x = 0.5f;
                                rect.y = 0f;
                                break;
                        }

                        if (totalPlayers > 3)
                        {
                            switch (number)
                            {
                                case 1: //Top right
                                    rect.x = 0.5f;
                                    rect.y = 0.5f;
                                    break;
                                case 2: //Bottom left
                                    rect.x = 0f;
                                    rect.y = 0f;
                                    break;
                                case 3:  //Bottom right
                                    rect.x = 0.5f;
                                    rect.y = 0f;
                                    break;
                            }                           

                            rect.width = 0.5f;
                        }
                        else
                        {
                            // 3 players
                            if (number > 0)
                            {
                                rect.width = 0.5f;
                            }
                        }

                    }
                }

                // Set regular camera
                camera.rect = rect;

                // Set HUD camera
                c.Value.transform.Find("HUD Camera").GetComponent<Camera>().rect = rect;

                // Set Center camera
                c.Value.transform.Find("Center Camera").GetComponent<Camera>().rect = rect;
                
            }

            // Update Hud size
            var huds = _huds.Where(h => h.Value.activeSelf).ToList();
            var totalHuds = huds.Count();

            for (var i = 0; i < huds.Count(); i++)
            {
                var h = huds[i];
                var number = i;

                // Camera count sets the scale. With 2 players every HUD gets 1.5. With 3, HUD
                // index 0 gets 1.5 and the rest get 2. With 4 or more, all get 2. Under Scale With
                // Screen Size a larger reference resolution draws the UI smaller, so 1920x1080
                // becomes 2880x1620 at 1.5.
                if (totalPlayers > 1)
                {
                    // Make Hud size smaller
                    var scale = 1.5f;

                    if (totalPlayers > 2)
                    {
                        if (totalPlayers > 3 || number > 0)
                        {
                            scale = 2f;
                        }
                    }

                    if (h.Value == null)
                        continue;

                    CanvasScaler scaler = h.Value.GetComponent<CanvasScaler>();
                    if (scaler != null)
                    {
                        // Store the original only once
                        if (!_originalReferenceResolution.HasValue)
                        {
                            _originalReferenceResolution = scaler.referenceResolution;
                        }

                        Vector2 original = _originalReferenceResolution.Value; // safe because guaranteed assignment above
                        scaler.referenceResolution = original * scale;
                    }
                }
                else
                {
                    // Jus 1 player. Hud levels need to be restored
                    if (h.Value == null) continue;
                    CanvasScaler scaler = h.Value.GetComponent<CanvasScaler>();
                    if (scaler != null)
                    {
                        if (_originalReferenceResolution.HasValue)
                        {
                            scaler.referenceResolution = _originalReferenceResolution.Value;
                        }
                    }
                }
            }
        }

        public void SetPlayerViewPortActive(int playerNumber, bool active)
        {            
            // With no match, FirstOrDefault yields a default pair whose Value is null, hence the
            // checks. Matching uses the object name, not the key.
            var camera = _cameras.FirstOrDefault(c => c.Value.name == "Camera" + playerNumber);
            if (camera.Value != null)
            {
                camera.Value.SetActive(active);
            }

            var hud = _huds.FirstOrDefault(h => h.Value.name == "HUD" + playerNumber);
            if (hud.Value != null)
            {
                hud.Value.SetActive(active);
            }

            SetViewPorts();
        }

        public void Destroy()
        {
            // Only clears the static reference; the next Instance read builds a manager with empty
            // dictionaries and no stored resolution.
            instance = null;
        }
    }
}
