/*
 * Caches HUD widgets found under a given root object and turns match events into kill-box lines,
 * on-screen announcements, spoken lines and scoreboard or vote-screen updates. The constructor
 * runs Reset, which looks up the scoreboard, its message label, the three match-select slots and a
 * scene-wide kill box; every other method reads these cached references. Event methods resolve
 * photon view ids to player names through GameManager.Instance.Players and compare the actor with
 * the local Player to choose between a name and a localized "YOU". Flag and victory methods also
 * check the local player's team and IsMainPlayer before announcing or playing sounds.
 */
using Assets.Scripts.General;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

namespace Assets.Scripts.General
{
    /// <summary>
    /// A plain class rather than a component, so Unity gives it no lifecycle; calling Reset again
    /// points it at another HUD root.
    /// </summary>
    public class ScreenManager
    {
        /// <summary>
        /// The local player; its view id is compared with event actors, and while it is null most
        /// announcements are skipped.
        /// </summary>
        private PlayerData _player;
        private GameObject _botSelectScreenGameObject;
        private UIHUDKillbox _killBox;
        private UIHUDAnnouncement _announcement;
        private UIHUDAnnouncement _announcementAlt;
        /// <summary>
        /// Visibility of the scoreboard is read from this group's alpha, where exactly 1 counts as
        /// shown.
        /// </summary>
        private CanvasGroup _scoreBoard;
        private UIHUDScoreboard _scoreBoardHelper;
        private GameObject _loadingScreen;
        /// <summary>
        /// Text under Scoreboard/Message; its current text also decides which sound
        /// PlayVictorySound plays.
        /// </summary>
        private Text _victoryMessageLabel;
        /// <summary>
        /// Reset never assigns this; it must be set through AnnouncementMessage before
        /// BalanceMessage or RespawnMessage are called.
        /// </summary>
        private UIHUDDeathMessage _announcementMessage;
        private Transform _matchSelect;
        /// <summary>
        /// Slots Match1 to Match3 in that order, so SetMatch index 0 is Match1; a missing child
        /// leaves a null entry.
        /// </summary>
        private Transform[] _possibleMatches;

        /// <summary>
        /// All lookups happen in Reset, so the hud passed here must already contain the children
        /// Reset expects.
        /// </summary>
        public ScreenManager(GameObject hud)
        {
            Reset(hud);
        }

        public PlayerData Player { get { return _player; } set { _player = value; } }
        public UIHUDScoreboard Scoreboard { get { return _scoreBoardHelper; } }
        public GameObject LoadingScreen { get { return _loadingScreen; } set { _loadingScreen = value; } }
        public GameObject BotSelectScreenGameObject { get { return _botSelectScreenGameObject; } }
        public UIHUDAnnouncement Announcement { get { return _announcement; } set { _announcement = value; } }
        public UIHUDAnnouncement AnnouncementAlt { get { return _announcementAlt; } set { _announcementAlt = value; } }
        public UIHUDDeathMessage AnnouncementMessage { get { return _announcementMessage; } set { _announcementMessage = value; } }
        public UIHUDKillbox KillBox { get { return _killBox; } set { _killBox = value; } }


        /// <summary>
        /// Requires a child named Scoreboard under hud, because the result is used without a null
        /// check.
        /// </summary>
        public void Reset(GameObject hud)
        {
            var scoreBoardTransform = hud.transform.Find("Scoreboard");

            _scoreBoard = scoreBoardTransform.GetComponent<CanvasGroup>();
            _scoreBoardHelper = scoreBoardTransform.GetComponent<UIHUDScoreboard>();

            // Without a CanvasGroup the label and match slots are not looked up and keep any
            // values from an earlier Reset, or null on first use.
            if (_scoreBoard != null)
            {
                var messageLabelTransform = _scoreBoard.transform.FindChild("Message");
                var victoryMessageObject = messageLabelTransform.gameObject;

                _victoryMessageLabel = messageLabelTransform.GetComponent<Text>();

                // FindChild searches only direct children of the scoreboard, by name.
                _matchSelect = _scoreBoard.transform.FindChild("MatchSelect");

                if (_matchSelect != null)
                {
                    var match1 = _matchSelect.FindChild("Match1");
                    var match2 = _matchSelect.FindChild("Match2");
                    var match3 = _matchSelect.FindChild("Match3");
                    
                    _possibleMatches = new Transform[] { match1, match2, match3 };
                }
            }

            // Unlike the other lookups this searches the whole scene by name and finds only active
            // objects, so the kill box need not be under hud.
            _killBox = GameObject.Find("Killbox").GetComponent<UIHUDKillbox>();            
        }
        
        /// <summary>
        /// Has the same effect as setting the Player property.
        /// </summary>
        public void SetPlayerData(PlayerData player)
        {
            _player = player;
        }

        /// <summary>
        /// Returns the state read back after the change, so it reports the alpha the scoreboard
        /// helper actually left, not the requested state.
        /// </summary>
        public bool ToggleScoreBoard()
        {
            if (_scoreBoard.alpha == 1)
            {
                SetScoreBoardVisible(false);
            }
            else
            {
                SetScoreBoardVisible(true);
            }

            return isScoreBoardVisible();
        }

        /// <summary>
        /// The comparison is exact: an alpha partway through a fade, such as 0.5, counts as hidden.
        /// </summary>
        public bool isScoreBoardVisible()
        {
            if (_scoreBoard != null && _scoreBoard.alpha == 1)
            {
                return true;
            }

            return false;
        }

        public void SetScoreBoardVisible(bool show)
        {
            if (show)
            {
                // The player list is rebuilt before showing so it matches the current players.
                _scoreBoardHelper.GeneratePlayerList();
                Scoreboard.ShowScoreboard();
            }
            else
            {
                Scoreboard.HideScoreBoard();
            }
        }

        /// <summary>
        /// Returns false when no loading screen is set; otherwise returns activeSelf after the
        /// flip, which ignores whether a parent is inactive.
        /// </summary>
        public bool ToggleLoadingScreen()
        {
            if (_loadingScreen == null)
            {
                return false;
            }

            if (_loadingScreen.activeSelf)
            {
                SetLoadingScreenVisible(false);
            }
            else
            {
                SetLoadingScreenVisible(true);
            }

            return _loadingScreen.activeSelf;
        }

        /// <summary>
        /// A null loading screen makes this a no-op rather than an error.
        /// </summary>
        public void SetLoadingScreenVisible(bool show)
        {
            if (_loadingScreen == null)
            {
                return;
            }

            if (show)
            {
                _loadingScreen.SetActive(true);
            }
            else
            {
                _loadingScreen.SetActive(false);
            }
        }


        public void HackAnnouncement(string hack, bool isPlayerGennyHacked)
        {
            _killBox.AddHackAnnouncement(hack, isPlayerGennyHacked);
        }

        public void WaveAnnouncement(int wave)
        {
            _killBox.WaveAnnouncement(wave);
        }

        /// <summary>
        /// Names go to the kill box as given, without the upper-casing, mini-bot filtering or
        /// self-kill handling of the id overload.
        /// </summary>
        public void AddKillMessage(string killer, string victim, string effect)
        {
            _killBox.AddKill(killer, victim);
        }

        /// <summary>
        /// Resolves both ids to upper-cased names; an unknown id leaves that name empty. Example:
        /// local player view 7 kills view 12, giving a large message for the victim plus the kill
        /// line; view 12 killing itself gives a kill line with a null killer.
        /// </summary>
        public void AddKillMessage(int killerPhotonViewId, int victimPhotomViewId, string effect)
        {
            bool isMiniBot = false;
            string killComment = string.Empty;
            string victim = string.Empty;

            if (GameManager.Instance.Players.ContainsKey(victimPhotomViewId))
            {
                var victimBot = GameManager.Instance.Players[victimPhotomViewId].BotBehaviour.Bot.Properties;
                victim = victimBot.Stats.PlayerName.ToUpper();
                isMiniBot = victimBot.IsMiniBot;
            }

            // Mini-bot deaths produce neither a kill-box line nor a large message.
            if (isMiniBot)
            {
                return;
            }

            if (GameManager.Instance.Players.ContainsKey(killerPhotonViewId))
            {
                killComment = GameManager.Instance.Players[killerPhotonViewId].BotBehaviour.Bot.Properties.Stats.PlayerName.ToUpper();
            }

            // The large message appears only when the local player killed someone other than
            // themselves.
            if ((Player != null) && (Player.BotBehaviour != null) && (Player.BotBehaviour.photonView != null) && (killerPhotonViewId == Player.BotBehaviour.photonView.viewID) && (victimPhotomViewId != Player.BotBehaviour.photonView.viewID))
            {
                _killBox.AddLargeKillMessage(victim);
            }

            // A self-kill clears the killer name so the kill box receives null for it.
            if (killerPhotonViewId == victimPhotomViewId)
            {
                killComment = null;
            }

            _killBox.AddKill(killComment, victim);
        }

        /// <summary>
        /// A "Splash" effect announces a drowning; any other effect reports the killer. If the
        /// killer id is unknown or equals the local bot's OwnerPhotonViewId, the "killed yourself"
        /// text is used instead. The announcement lasts Settings.SpawnDelay.
        /// </summary>
        public void DisplayLargeKillMessage(int killer, int targetViewId, string effect)
        {
            if ((effect != null) && (effect == "Splash"))
            {
                Announcement.Announce((LocalizationManager.GetTermTranslation("YOU DROWNED").ToUpper()), Settings.SpawnDelay);
            }
            else
            {
                string message = string.Empty;

                if ((Player != null) && (GameManager.Instance.Players.ContainsKey(killer)) && (killer != Player.BotBehaviour.Bot.OwnerPhotonViewId))
                {
                    // The translated term is a format string whose placeholder receives the
                    // killer's name inside a rich-text color tag.
                    message = string.Format(LocalizationManager.GetTermTranslation("message-killedby"), "<color=#00B8D6>" + GameManager.Instance.Players[killer].BotBehaviour.Bot.Properties.Stats.PlayerName + "</color>");
                }
                else
                {
                    message = LocalizationManager.GetTermTranslation("message-killedyourself");
                }

                Announcement.Announce(message.ToUpper(), Settings.SpawnDelay);
            }
        }

        /// <summary>
        /// Uses AnnounceAdditive rather than Announce; the team is passed through TeamToColor
        /// before it fills the format placeholder.
        /// </summary>
        public void AddJoinedTeamMessage(Enumerations.Teams team)
        {
            if ((Player != null) && (Player.BotBehaviour != null) && (Player.BotBehaviour.Bot != null))
            {
                string message = string.Format(LocalizationManager.GetTermTranslation("message-joinedteam"), TeamManager.Instance.TeamToColor(team));
                Announcement.AnnounceAdditive(message.ToUpper(), Settings.SpawnDelay);
            }
        }

        /// <summary>
        /// The actor's name goes to the kill box and, if the local player has a team, to the
        /// alternate announcement, worded by whether the dropped flag is the player's own team's
        /// flag. Nothing happens without a Player or when the actor is neither known nor local.
        /// </summary>
        public void AddFlagDropMessage(int actorPhotonViewId, Enumerations.Teams flagTeam)
        {
            string message = string.Empty;

            if (Player != null)
            {
                Enumerations.Teams? playerTeam = Player.BotBehaviour.Bot.Properties.Stats.Team;

                if (GameManager.Instance.Players.ContainsKey(actorPhotonViewId))
                {
                    message = GameManager.Instance.Players[actorPhotonViewId].BotBehaviour.Bot.Properties.Stats.PlayerName;
                }

                if ((Player != null) && (Player.BotBehaviour != null) && (Player.BotBehaviour.photonView != null) && (Player.BotBehaviour.photonView.viewID == actorPhotonViewId))
                {
                    // When the local player is the actor, the localized "YOU" replaces the name;
                    // here it is upper-cased before reaching the kill box.
                    message = LocalizationManager.GetTermTranslation("YOU").ToUpper();
                }

                if (!string.IsNullOrEmpty(message))
                {
                    _killBox.AddFlagDrop(message, flagTeam);

                    // A player without a team gets only the kill-box line; the lifted comparison
                    // below is true only when both teams are equal.
                    if (playerTeam != null)
                    {
                        if (flagTeam == playerTeam)
                        {
                            string sensorMessage = string.Format(LocalizationManager.GetTermTranslation("message-droppedourflag"), "<color=#00B8D6>" + message + "</color>");
                            AnnouncementAlt.Announce(sensorMessage.ToUpper(), Settings.SpawnDelay);
                        }
                        else
                        {
                            string sensorMessage = string.Format(LocalizationManager.GetTermTranslation("message-droppedenemyflag"), "<color=#00B8D6>" + message + "</color>");
                            AnnouncementAlt.Announce(sensorMessage.ToUpper(), Settings.SpawnDelay);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same steps as AddFlagDropMessage, adds a spoken line for the main player,
        /// and passes "YOU" to the kill box without upper-casing.
        /// </summary>
        public void AddFlagPickupMessage(int actorPhotonViewId, Enumerations.Teams flagTeam)
        {
            string message = string.Empty;

            if (Player != null)
            {
                Enumerations.Teams? playerTeam = Player.BotBehaviour.Bot.Properties.Stats.Team;

                if (GameManager.Instance.Players.ContainsKey(actorPhotonViewId))
                {
                    message = GameManager.Instance.Players[actorPhotonViewId].BotBehaviour.Bot.Properties.Stats.PlayerName;
                }

                if ((Player != null) && (Player.BotBehaviour != null) && (Player.BotBehaviour.photonView != null) && (Player.BotBehaviour.photonView.viewID == actorPhotonViewId))
                {
                    message = LocalizationManager.GetTermTranslation("YOU");
                }

                if (!string.IsNullOrEmpty(message))
                {
                    _killBox.AddFlagPickup(message, flagTeam);

                    if (playerTeam != null)
                    {
                        if (flagTeam == playerTeam)
                        {
                            string sensorMessage = string.Format(LocalizationManager.GetTermTranslation("message-pickedupourflag"), "<color=#00B8D6>" + message + "</color>");
                            AnnouncementAlt.Announce(sensorMessage.ToUpper(), Settings.SpawnDelay);

                            // The spoken line plays only for the main player, while the text
                            // announcement is shown for any set Player.
                            if ((Player != null) && (Player.IsMainPlayer()))
                            {
                                Announcer.Instance.Announce("the enemy team has your flag");
                            }
                        }
                        else
                        {
                            string sensorMessage = string.Format(LocalizationManager.GetTermTranslation("message-pickedupenemyflag"), "<color=#00B8D6>" + message + "</color>");
                            AnnouncementAlt.Announce(sensorMessage.ToUpper(), Settings.SpawnDelay);

                            if ((Player != null) && (Player.IsMainPlayer()))
                            {
                                Announcer.Instance.Announce("your team has the enemy flag");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same steps as AddFlagPickupMessage, with capture wording.
        /// </summary>
        public void AddFlagCaptureMessage(int actorPhotonViewId, Enumerations.Teams flagTeam)
        {
            string message = string.Empty;

            if (Player != null)
            {
                Enumerations.Teams? playerTeam = Player.BotBehaviour.Bot.Properties.Stats.Team;

                if (GameManager.Instance.Players.ContainsKey(actorPhotonViewId))
                {
                    message = GameManager.Instance.Players[actorPhotonViewId].BotBehaviour.Bot.Properties.Stats.PlayerName;
                }

                if ((Player != null) && (Player.BotBehaviour != null) && (Player.BotBehaviour.photonView != null) && (Player.BotBehaviour.photonView.viewID == actorPhotonViewId))
                {
                    message = LocalizationManager.GetTermTranslation("YOU");
                }

                if (!string.IsNullOrEmpty(message))
                {
                    _killBox.AddFlagCapture(message, flagTeam);

                    if (playerTeam != null)
                    {
                        // The capture sound plays for either team's flag, before the branch picks
                        // the wording.
                        Announcer.Instance.PlayGameplaySound("CaptureFlag");

                        if (flagTeam == playerTeam)
                        {
                            string sensorMessage = string.Format(LocalizationManager.GetTermTranslation("message-capturedourflag"), "<color=#00B8D6>" + message + "</color>");
                            AnnouncementAlt.Announce(sensorMessage.ToUpper(), Settings.SpawnDelay);

                            if ((Player != null) && (Player.IsMainPlayer()))
                            {
                                Announcer.Instance.Announce("the enemy team captured your flag");
                            }
                        }
                        else
                        {
                            string sensorMessage = string.Format(LocalizationManager.GetTermTranslation("message-capturedenemyflag"), "<color=#00B8D6>" + message + "</color>");
                            AnnouncementAlt.Announce(sensorMessage.ToUpper(), Settings.SpawnDelay);

                            if ((Player != null) && (Player.IsMainPlayer()))
                            {
                                Announcer.Instance.Announce("your team captured the enemy flag");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the other flag methods, the name lookup and kill-box line run even without a
        /// Player; playerTeam then stays null, so no announcement follows.
        /// </summary>
        public void AddFlagReturnMessage(int actorPhotonViewId, Enumerations.Teams flagTeam)
        {
            string message = string.Empty;
            Enumerations.Teams? playerTeam = null;

            if (Player != null)
            {
                playerTeam = Player.BotBehaviour.Bot.Properties.Stats.Team;
            }

            if (GameManager.Instance.Players.ContainsKey(actorPhotonViewId))
            {
                message = GameManager.Instance.Players[actorPhotonViewId].BotBehaviour.Bot.Properties.Stats.PlayerName;
            }

            if ((Player != null) && (Player.BotBehaviour != null) && (Player.BotBehaviour.photonView != null) && (Player.BotBehaviour.photonView.viewID == actorPhotonViewId))
            {
                message = LocalizationManager.GetTermTranslation("YOU");
            }

            if (!string.IsNullOrEmpty(message))
            {
                _killBox.AddFlagReturn(message, flagTeam);

                if (playerTeam != null)
                {
                    if (flagTeam == playerTeam)
                    {
                        string sensorMessage = string.Format(LocalizationManager.GetTermTranslation("message-returnedourflag"), "<color=#00B8D6>" + message + "</color>");
                        AnnouncementAlt.Announce(sensorMessage.ToUpper(), Settings.SpawnDelay);

                        if ((Player != null) && (Player.IsMainPlayer()))
                        {
                            Announcer.Instance.Announce("your flag was returned to its base");
                        }
                    }
                    else
                    {
                        string sensorMessage = string.Format(LocalizationManager.GetTermTranslation("message-returnedenemyflag"), "<color=#00B8D6>" + message + "</color>");
                        AnnouncementAlt.Announce(sensorMessage.ToUpper(), Settings.SpawnDelay);

                        if ((Player != null) && (Player.IsMainPlayer()))
                        {
                            Announcer.Instance.Announce("the enemy flag was returned to its base");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reports false when no label was found, and otherwise reports activeSelf.
        /// </summary>
        public bool IsVictoryMessageLabelVisible()
        {
            if (_victoryMessageLabel == null)
            {
                return false;
            }

            return _victoryMessageLabel.gameObject.activeSelf;
        }

        public void SetVictoryMessageLabelVisibile(bool visible)
        {
            if (_victoryMessageLabel == null)
            {
                return;
            }

            _victoryMessageLabel.gameObject.SetActive(visible);
        }

        /// <summary>
        /// The label text is matched against the upper-cased translations of the three result terms
        /// in the current language, so SetVictoryMessage must have been given exactly that string;
        /// any other text plays nothing. A draw uses the Victory sound with a "draw" spoken line.
        /// </summary>
        public void PlayVictorySound()
        {
            if ((Player != null) && (Player.IsMainPlayer()))
            {
                if (_victoryMessageLabel.text == LocalizationManager.GetTermTranslation("VICTORY!").ToUpper())
                {
                    Announcer.Instance.PlayGameplaySound("Victory", true);
                    Announcer.Instance.Announce("victory");
                }

                if (_victoryMessageLabel.text == LocalizationManager.GetTermTranslation("DEFEAT!").ToUpper())
                {
                    Announcer.Instance.PlayGameplaySound("Defeat", true);
                    Announcer.Instance.Announce("defeat");
                }

                if (_victoryMessageLabel.text == LocalizationManager.GetTermTranslation("DRAW!").ToUpper())
                {
                    Announcer.Instance.PlayGameplaySound("Victory", true);
                    Announcer.Instance.Announce("draw");
                }
            }
        }

        /// <summary>
        /// A missing label makes this a no-op.
        /// </summary>
        public void SetVictoryMessage(string message)
        {
            if (_victoryMessageLabel == null)
            {
                return;
            }

            _victoryMessageLabel.text = message;
        }

        /// <summary>
        /// Forwards to the death-message widget, which must have been assigned through
        /// AnnouncementMessage.
        /// </summary>
        public void BalanceMessage(float duration)
        {
            _announcementMessage.BalanceMessage(duration);
        }

        public void RespawnMessage(float duration)
        {
            _announcementMessage.RespawnMessage(duration);
        }

        /// <summary>
        /// Showing activates the container and moves menu navigation to it unless it is already the
        /// current menu. Hiding also deactivates every slot, so a slot stays hidden until SetMatch
        /// activates it again.
        /// </summary>
        public void SetMatchSelectVisible(bool visible)
        {
            if ((_matchSelect != null) && (_matchSelect.gameObject != null))
            {
                _matchSelect.gameObject.SetActive(visible);

                if (visible && (Player != null) && (Player.BotBehaviour != null) && (Player.BotBehaviour.HudManager != null) && (Player.BotBehaviour.HudManager.UINavigationManager != null) && (Player.BotBehaviour.HudManager.UINavigationManager.menu != _matchSelect.gameObject))
                {
                    Player.BotBehaviour.HudManager.UINavigationManager.SetMenu(_matchSelect.gameObject);
                }
            }

            if ((!visible) && (_matchSelect != null) && (_matchSelect.gameObject != null))
            {
                // _possibleMatches is assigned together with _matchSelect in Reset, so both are
                // set when this runs.
                foreach (Transform currentMatchTransform in _possibleMatches)
                {
                    if (currentMatchTransform.gameObject != null)
                    {
                        currentMatchTransform.gameObject.SetActive(visible);
                    }
                }
            }
        }

        /// <summary>
        /// Fills slot i when i is below the slot count; larger indexes are ignored. The slot is
        /// activated only when it has a VotingHelper, which receives this manager and the match
        /// data. Example: GameType "KOTH" with MapName "Dock" gives the translated "KING OF THE
        /// HILL", a newline, then the translation of "map-dock" inside a color tag.
        /// </summary>
        public void SetMatch(int i, SimpleMatchData simpleMatchData, bool enableButtons)
        {
            if ((_possibleMatches != null) && (_possibleMatches.Length > i))
            {
                var currentMatchTransform = _possibleMatches[i];

                if ((currentMatchTransform != null) && (currentMatchTransform.gameObject != null))
                {
                    GameObject currentMatch = currentMatchTransform.gameObject;
                    VotingHelper helper = currentMatch.GetComponent<VotingHelper>();

                    if (helper != null)
                    {
                        helper.ScreenManager = this;
                        helper.SimpleMatchData = simpleMatchData;
                        currentMatch.SetActive(true);
                    }

                    UINavigationButton navButton = currentMatch.GetComponent<UINavigationButton>();

                    if (navButton != null)
                    {
                        // Buttons are only enabled here; DisableVoteButtons turns them off.
                        if (enableButtons)
                        {
                            navButton.SetActive(true);
                        }

                        // A game type outside the four handled below leaves this empty, so the
                        // label shows only the map line.
                        string matchTypeName = string.Empty;

                        if (simpleMatchData.GameType == "CTF")
                        {
                            matchTypeName = LocalizationManager.GetTermTranslation("CAPTURE THE FLAG").ToUpper();
                        }

                        if (simpleMatchData.GameType == "KOTH")
                        {
                            matchTypeName = LocalizationManager.GetTermTranslation("KING OF THE HILL").ToUpper();
                        }

                        if (simpleMatchData.GameType == "CrazyKing")
                        {
                            matchTypeName = LocalizationManager.GetTermTranslation("CRAZY KING").ToUpper();
                        }

                        if (simpleMatchData.GameType == "DeathMatch")
                        {
                            matchTypeName = LocalizationManager.GetTermTranslation("TEAM DEATHMATCH").ToUpper();
                        }

                        navButton.transform.Find("Text").GetComponent<Text>().text = matchTypeName + "\n<color=#ffffff66>" + LocalizationManager.GetTermTranslation("map-" + simpleMatchData.MapName.ToLower()).ToUpper() + "</color>";
                        navButton.transform.Find("Votes").GetComponent<Text>().text = simpleMatchData.Votes.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Turns off the navigation button of each slot while leaving the slot objects active, so
        /// the choices stay visible once voting is closed.
        /// </summary>
        public void DisableVoteButtons()
        {
            foreach (Transform currentMatchTransform in _possibleMatches)
            {
                if (currentMatchTransform.gameObject != null)
                {
                    GameObject currentMatch = currentMatchTransform.gameObject;
                    UINavigationButton navButton = currentMatch.GetComponent<UINavigationButton>();

                    if (navButton != null)
                    {
                        navButton.SetActive(false);
                    }
                }
            }

        }
    }
}
