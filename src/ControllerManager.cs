/*
 * Assigns Rewired controllers to players. Awake assigns all controllers once and subscribes to
 * controller connections. When the PlayerPrefs key "Player1KeyboardOnly" is non-zero, player 0
 * gets only the keyboard and mouse, and player n gets joystick n-1. Otherwise player n gets
 * joystick n, and player 0 also gets the keyboard and mouse. Update lets any player toggle their
 * local party slot with the Menu button. AddLocalPlayer spawns a splitscreen player for an id that
 * is not yet in play.
 */
using System;
using System.Linq;
using Assets.Scripts.General;
using UnityEngine;
using Rewired;
using Assets.Scripts.Helpers;

public class ControllerManager : Singleton<ControllerManager>
{

    [SerializeField] private UIPartyManager _partyManager;

    private void Awake()
    {
        AssignControllers();

        ReInput.ControllerConnectedEvent += OnControllerConnected;
    }

    public void AssignControllers(){
        var joysticks = ReInput.controllers.GetControllers(ControllerType.Joystick);
        var keyboards = ReInput.controllers.GetControllers(ControllerType.Keyboard);

        Controller keyboard = null;
        // Only the first keyboard and the first mouse are used. Each stays null when none is
        // found.
        if (keyboards != null && keyboards.Count() > 0){
            keyboard = keyboards.First();
        }

        var mouses = ReInput.controllers.GetControllers(ControllerType.Mouse);
        Controller mouse = null;
        if (mouses != null && mouses.Count() > 0){
            mouse = mouses.First();
        }

        // PlayerPrefs.GetInt returns 0 for a missing key, so the default is the shared mode where
        // player 0 also holds joystick 0.
        var keyboardOnly = PlayerPrefs.GetInt("Player1KeyboardOnly") != 0;

        foreach (var player in ReInput.players.Players)
        {
            if (keyboardOnly){
                // Clearing first makes each call replace earlier assignments instead of adding to
                // them.
                player.controllers.ClearAllControllers();

                bool isPlayer1 = false;
                if (player.id == 0){
                    isPlayer1 = true;
                }
                else if (joysticks != null && joysticks.Count() > player.id - 1){
                    var joystick = joysticks.ElementAt(player.id - 1);
                    if (joystick != null){
                        player.controllers.AddController(joystick, true);
                    }
                }

                if (isPlayer1){
                    player.controllers.AddController(keyboard, true);
                    player.controllers.AddController(mouse, true);
                    player.controllers.hasMouse = true;
                }
                else {
                    if (player.controllers.ContainsController(keyboard)){
                        player.controllers.RemoveController(keyboard);
                    }
                    if (player.controllers.ContainsController(mouse)){
                        player.controllers.RemoveController(mouse);
                    }
                    player.controllers.hasMouse = false;
                }
            }
            else {
                player.controllers.ClearAllControllers();

                bool isPlayer1 = false;
                if (player.id == 0){
                    isPlayer1 = true;
                }

                // Without the shift, with two joysticks, player 0 gets joystick 0 plus keyboard
                // and mouse, and player 1 gets joystick 1.
                if (joysticks != null && joysticks.Count() > player.id){
                    var joystick = joysticks.ElementAt(player.id);
                    if (joystick != null){
                        player.controllers.AddController(joystick, true);
                    }
                }

                if (isPlayer1){
                    player.controllers.AddController(keyboard, true);
                    player.controllers.AddController(mouse, true);
                    player.controllers.hasMouse = true;
                }
                else {
                    if (player.controllers.ContainsController(keyboard)){
                        player.controllers.RemoveController(keyboard);
                    }
                    if (player.controllers.ContainsController(mouse)){
                        player.controllers.RemoveController(mouse);
                    }
                    player.controllers.hasMouse = false;
                }
            }
        }
    }

    private void Update()
    {
        foreach (var player in ReInput.players.Players)
        {
            if (player.GetButtonDown("Menu")){
                // The second argument is always true here.
                Singleton<PartyManager>.Instance.ToggleLocalPlayer(player.id, true);
            }
        }
    }

    /// <summary>
    /// Acts only in the "Level" or "Survival" scenes, while fewer local players exist than the
    /// splitscreen maximum, and only when no local player's input already uses this Rewired player
    /// id.
    /// </summary>
    public void AddLocalPlayer(int playerId)
    {
        if(Application.loadedLevelName == "Level" || Application.loadedLevelName == "Survival"){
            if (GameManager.Instance.LocalActualPlayers.Count < Assets.Scripts.Settings.MaxNumberOfSplitscreenPlayers)
            {
                var player = from p in GameManager.Instance.LocalActualPlayers
                             where p.Value.BotBehaviour.PlayerInput.Player.id == playerId
                             select p;

                if (player.Count() == 0){
                    GameManager.Instance.SpawnPlayer(false, playerId, false, true, playerId);
                }
            }
        }
    }

    /// <summary>
    /// Only newly connected joysticks in keyboard-only mode are handled here. In the other mode a
    /// new joystick stays unassigned until AssignControllers runs again.
    /// </summary>
    private void OnControllerConnected(ControllerStatusChangedEventArgs args)
    {
        if (args.controllerType == ControllerType.Joystick){
            var keyboardOnly = PlayerPrefs.GetInt("Player1KeyboardOnly") != 0;

            if (keyboardOnly){
                var joysticks = from c in ReInput.controllers.Controllers
                                where c.id == args.controllerId && c.type == args.controllerType
                                select c;

                if (joysticks != null){
                    var joystick = joysticks.FirstOrDefault();
                    if (joystick != null){
                        // The target player is the joystick's controller id plus one, which
                        // follows the controller id rather than its position in the list used by
                        // AssignControllers.
                        var targetPlayerId = joystick.id + 1;

                        var p = (from player in ReInput.players.Players
                                 where player.id == targetPlayerId
                                 select player).FirstOrDefault();
                        // If no player has that id, the joystick is left unassigned.
                        p?.controllers.AddController(joystick, true);
                    }
                }
            }

        }
    }
}
