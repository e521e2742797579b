/*
 * Keeps one persistent party coordinator that picks a platform IPartyManager in Awake, finds the
 * menu's party UI after each scene load, and tracks sorted local split-screen player ids.
 * ToggleLocalPlayer either removes an id or runs capacity and scene checks before the platform
 * manager's callback, AddLocalPlayer, adds it. After each change the count goes to the
 * "SplitscreenPlayers" PlayerPrefs key and the platform manager refreshes its local players.
 */
using System.Collections.Generic;
using Assets.Scripts;
using System.Linq;
using UnityEngine;

public class PartyManager : Singleton<PartyManager>
{

    /// <summary>
    /// Gets or sets the platform party manager.
    /// </summary>
    /// <value>
    /// The platform party manager.
    /// </value>
    public IPartyManager Manager { get; set; }

    /// <summary>
    /// Gets or sets the party UI manager.
    /// </summary>
    /// <value>
    /// The party UI manager.
    /// </value>
    public UIPartyManager UIManager { get; set; }

    /// <summary>
    /// Gets or sets the split screen players.
    /// </summary>
    /// <value>
    /// The split screen players.
    /// </value>
    public List<int> LocalPlayers { get; set; }

    public void Initialize()
    {
    }

    void Awake()
    {
        // This object and the chosen platform manager's object both survive scene loads, so party
        // state carries across scenes.
        DontDestroyOnLoad(gameObject);

        var pcPlatforms = new List<RuntimePlatform>
        {

            RuntimePlatform.WindowsPlayer,
            RuntimePlatform.OSXPlayer,
            RuntimePlatform.WindowsEditor,
            RuntimePlatform.OSXEditor,
            RuntimePlatform.LinuxPlayer
        };

        // Desktop players and editors share the Steam manager; the other platforms each get their
        // own.
        if (pcPlatforms.Contains(Application.platform))
            Manager = PartyManagerSteam.Instance;
         
        if (Application.platform == RuntimePlatform.PS4)
            Manager = PartyManagerPS4.Instance;

        if (Application.platform == RuntimePlatform.XboxOne)
            Manager = PartyManagerXB1.Instance;

        if (Application.platform == RuntimePlatform.Android)
            Manager = PartyManagerAndroid.Instance;


        DontDestroyOnLoad(Manager.GameObject);

        SetUIManager();

        // Player 0 is present from the start, and ToggleLocalPlayer ignores id 0, so that entry is
        // never added or removed there.
        LocalPlayers = new List<int> { 0 }; // default

        PlayerPrefs.SetInt("SplitscreenPlayers", LocalPlayers.Count);
    }

    void OnLevelWasLoaded()
    {
        SetUIManager();
    }

    /// <summary>
    /// The party UI is looked up only in the Menu scene; in every other scene UIManager is null, so
    /// callers check it first.
    /// </summary>
    private void SetUIManager()
    {
        UIManager = null;
        if (Application.loadedLevelName == "Menu")
            UIManager = GameObject.Find("Party").GetComponent<UIPartyManager>();
    }


    public void ToggleLocalPlayer(int id, bool fromStartButton = true)
    {
        if (id != 0)
        {
            if (LocalPlayers.Contains(id))
            {
                // In the Level scene a start-button press does not remove a player; other scenes,
                // or fromStartButton false, do.
                if (Application.loadedLevelName != "Level" || fromStartButton == false)
                {
                    LocalPlayers.Remove(id);
                    
                    if (Application.platform == RuntimePlatform.PS4)
                    {
                        ((PartyManagerPS4) Singleton<PartyManager>.Instance.Manager).NotifyPlus(id, false);
                    }
        
                }

            }
            else
            {

                // Picks the localization key prefix, giving "PS4-error-sessionfull" on PS4 and
                // "STEAM-error-sessionfull" elsewhere.
                string platformId = "STEAM";
				if (Application.platform == RuntimePlatform.PS4)
				{
					platformId = "PS4";
				}

                // Checks run in order: split-screen cap, party size cap, full network room in
                // Level or Survival, then Campaign refuses joins outright.
                if (LocalPlayers.Count >= Settings.MaxNumberOfSplitscreenPlayers)
                {
                   Singleton<UIDialog>.Instance.ShowDialogMessage(I2.Loc.LocalizationManager.GetTermTranslation("message-maxlocalplayers"));
                }
                else if (Manager.Players.Count >= Settings.MaxNumberOfPartyPlayers)
                {
                    Singleton<UIDialog>.Instance.ShowDialogMessage(I2.Loc.LocalizationManager.GetTermTranslation(platformId + "-error-sessionfull"));
                }
                else
                {
                    if ((Application.loadedLevelName == "Level" || Application.loadedLevelName == "Survival")
                        && PhotonNetwork.room.playerCount >= PhotonNetwork.room.maxPlayers)
                    {
                        Singleton<UIDialog>.Instance.ShowDialogMessage(I2.Loc.LocalizationManager.GetTermTranslation("message-serverfull"));
                    }
                    else if (Application.loadedLevelName == "Campaign")
                    {
                        Singleton<UIDialog>.Instance.ShowDialogMessage(I2.Loc.LocalizationManager.GetTermTranslation("message-gamemodefull"));
                    }
                    else
                    {
                        // The platform manager decides whether the player may join and, if so,
                        // calls AddLocalPlayer with the id as a string.
                        Manager.CheckLocalPlayerRequirements(id, AddLocalPlayer);
                    }
                }
            }

            // Runs after removals and refusals alike; AddLocalPlayer repeats this itself, since
            // the add happens in the callback.
            PlayerPrefs.SetInt("SplitscreenPlayers", LocalPlayers.Count);

            Manager.UpdateLocalPlayers();

        }
    }

    /// <summary>
    /// Ignores ids that do not parse as integers and re-sorts after each add, so adding 2 to {0,3}
    /// gives {0,2,3}.
    /// </summary>
    private void AddLocalPlayer(string playerId)
    {
        int id;
        if (int.TryParse(playerId, out id))
        {
            LocalPlayers.Add(id);
            LocalPlayers = LocalPlayers.OrderBy(x => x).ToList();

            PlayerPrefs.SetInt("SplitscreenPlayers", LocalPlayers.Count);

            Manager.UpdateLocalPlayers();

            if (Application.loadedLevelName == "Level" || Application.loadedLevelName == "Survival")
            {
                Singleton<ControllerManager>.Instance.AddLocalPlayer(id);
            }
        }
    }
    
}
