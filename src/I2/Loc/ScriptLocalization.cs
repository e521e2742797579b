/*
 * Exposes named, read-only string properties for the game's text, each mapped to one fixed term
 * key. Every property passes its key to Get, which forwards it with a right-to-left flag to
 * LocalizationManager.GetTermTranslation and returns that call's result unchanged. Nothing is
 * stored between reads, and the class has no state of its own, so each read of a property makes a
 * new lookup. Callers write ScriptLocalization.KILLS instead of repeating the literal "KILLS", so
 * a mistyped property name fails at compile time, while a mistyped key inside a literal still
 * compiles.
 */
using I2.Loc;

namespace I2.Loc {
	/// <summary>
	/// A static class has no instances, so all access goes through the type name. Each property
	/// body is one expression, so adding a term means adding one line with a new identifier and its
	/// exact key.
	/// </summary>
	public static class ScriptLocalization {
		/// <summary>
		/// The single path to LocalizationManager for every property below. Callers can also use it
		/// directly for keys that have no property, or to pass FixForRTL as true. No property here
		/// sets that argument, so each of them uses the default of false.
		/// </summary>
		public static string Get ( string Term, bool FixForRTL = false )
		{
			// Term and FixForRTL are passed through exactly as given, with no trimming, case
			// change or null check in this method. Whatever GetTermTranslation returns for an
			// unknown, empty or null term is returned unchanged to the caller.
			return LocalizationManager.GetTermTranslation (Term, FixForRTL);
		}

		/// <summary>
		/// Each property is a getter with no backing field, so nothing is cached. Code that copies
		/// the result into its own field or UI label keeps the text returned at that moment, and
		/// has to read the property again to get a newer result.
		/// </summary>
		public static string AIMING { get{ return Get ("AIMING"); } }
		/// <summary>
		/// The key and the identifier are separate. Spaces in the key become underscores and the
		/// case is kept, so "aiming system error" becomes aiming_system_error. Renaming the
		/// property leaves the lookup unchanged, but editing the literal changes which term is
		/// requested.
		/// </summary>
		public static string aiming_system_error { get{ return Get ("aiming system error"); } }
		public static string Aiming_system_inverted { get{ return Get ("Aiming system inverted"); } }
		public static string ANNOUNCER_VOLUME { get{ return Get ("ANNOUNCER VOLUME"); } }
		public static string ARMOR { get{ return Get ("ARMOR"); } }
		/// <summary>
		/// Short lowercase keys such as this one are ordinary terms to this class and follow the
		/// same path as the longer keys.
		/// </summary>
		public static string asia { get{ return Get ("asia"); } }
		public static string ASSAULT { get{ return Get ("ASSAULT"); } }
		public static string au { get{ return Get ("au"); } }
		public static string BACK { get{ return Get ("BACK"); } }
		public static string Back_To_Main_Menu { get{ return Get ("Back To Main Menu"); } }
		public static string best { get{ return Get ("best"); } }
		public static string BLUE { get{ return Get ("BLUE"); } }
		public static string BOT_SETUP { get{ return Get ("BOT SETUP"); } }
		public static string CAMPAIGN { get{ return Get ("CAMPAIGN"); } }
		public static string CANCEL { get{ return Get ("CANCEL"); } }
		public static string CAPTURE_THE_FLAG { get{ return Get ("CAPTURE THE FLAG"); } }
		public static string CHOOSE_A_SKILL { get{ return Get ("CHOOSE A SKILL"); } }
		public static string CHOOSE_YOUR_TEAM { get{ return Get ("CHOOSE YOUR TEAM"); } }
		/// <summary>
		/// A hyphen in a key also becomes an underscore in the identifier, so "connect-connected"
		/// maps to connect_connected.
		/// </summary>
		public static string connect_connected { get{ return Get ("connect-connected"); } }
		public static string connect_failed { get{ return Get ("connect-failed"); } }
		public static string connect_success { get{ return Get ("connect-success"); } }
		public static string Continue_Tournament { get{ return Get ("Continue Tournament"); } }
		public static string CONTROLS { get{ return Get ("CONTROLS"); } }
		public static string COOLDOWN { get{ return Get ("COOLDOWN"); } }
		public static string CRAZY_KING { get{ return Get ("CRAZY KING"); } }
		public static string CREATE_GAME { get{ return Get ("CREATE GAME"); } }
		public static string CROSS_PLATFORM_PLAY { get{ return Get ("CROSS-PLATFORM PLAY"); } }
		public static string CUSTOM_GAME { get{ return Get ("CUSTOM GAME"); } }
		public static string DAMAGE { get{ return Get ("DAMAGE"); } }
		public static string DEATHS { get{ return Get ("DEATHS"); } }
		/// <summary>
		/// An exclamation mark cannot appear in a C# identifier, so it becomes a trailing
		/// underscore. "DEFEAT!" maps to DEFEAT_, and the literal keeps the "!" because the stored
		/// term includes it.
		/// </summary>
		public static string DEFEAT_ { get{ return Get ("DEFEAT!"); } }
		/// <summary>
		/// Hyphenated keys that share a prefix, as with the description- keys here, are still
		/// separate literals. Nothing joins a prefix and a suffix at run time, so adding another
		/// key of this kind takes its own property.
		/// </summary>
		public static string description_capturetheflag { get{ return Get ("description-capturetheflag"); } }
		public static string description_crazyking { get{ return Get ("description-crazyking"); } }
		public static string description_kingofthehill { get{ return Get ("description-kingofthehill"); } }
		public static string description_quickmatch { get{ return Get ("description-quickmatch"); } }
		public static string description_selectgamemode { get{ return Get ("description-selectgamemode"); } }
		public static string description_teamdeathmatch { get{ return Get ("description-teamdeathmatch"); } }
		public static string description_tournament { get{ return Get ("description-tournament"); } }
		public static string DRAW_ { get{ return Get ("DRAW!"); } }
		public static string EMP { get{ return Get ("EMP"); } }
		public static string eu { get{ return Get ("eu"); } }
		public static string EXIT_GAME { get{ return Get ("EXIT GAME"); } }
		public static string EXIT_TO_MENU { get{ return Get ("EXIT TO MENU"); } }
		public static string FIRE { get{ return Get ("FIRE"); } }
		public static string FIRE_RATE { get{ return Get ("FIRE RATE"); } }
		public static string fire_rate_malfunction { get{ return Get ("fire rate malfunction"); } }
		public static string FLAMETHROWER { get{ return Get ("FLAMETHROWER"); } }
		public static string FULLSCREEN { get{ return Get ("FULLSCREEN"); } }
		public static string GAME_MODE { get{ return Get ("GAME MODE"); } }
		public static string GAME_OVER { get{ return Get ("GAME OVER"); } }
		/// <summary>
		/// These three generator- keys differ only after the hyphen. Each one is a full literal, so
		/// keys that share a prefix never share code or a cached value.
		/// </summary>
		public static string generator_hacked { get{ return Get ("generator-hacked"); } }
		public static string generator_hacking { get{ return Get ("generator-hacking"); } }
		public static string generator_safe { get{ return Get ("generator-safe"); } }
		public static string GRENADE_LAUNCHER { get{ return Get ("GRENADE LAUNCHER"); } }
		public static string gun_angle_incorrect { get{ return Get ("gun angle incorrect"); } }
		public static string GUN_CHARGE { get{ return Get ("GUN CHARGE"); } }
		public static string Gun_fire_erratic { get{ return Get ("Gun fire erratic"); } }
		/// <summary>
		/// Each hack- key is requested separately by its own property, with no grouping or
		/// enumeration offered by this class.
		/// </summary>
		public static string hack_bots { get{ return Get ("hack-bots"); } }
		public static string hack_damage { get{ return Get ("hack-damage"); } }
		public static string hack_emp { get{ return Get ("hack-emp"); } }
		public static string Heal { get{ return Get ("Heal"); } }
		public static string HEALTH { get{ return Get ("HEALTH"); } }
		public static string HINTS { get{ return Get ("HINTS"); } }
		/// <summary>
		/// The hints- group is the largest family here. Its identifiers follow the same
		/// hyphen-to-underscore rule, so "hints-attackgenerator" becomes hints_attackgenerator.
		/// </summary>
		public static string hints_attackgenerator { get{ return Get ("hints-attackgenerator"); } }
		public static string hints_captureflag { get{ return Get ("hints-captureflag"); } }
		public static string hints_capturehill { get{ return Get ("hints-capturehill"); } }
		public static string hints_defendgenerator { get{ return Get ("hints-defendgenerator"); } }
		public static string hints_enemycontrolshill { get{ return Get ("hints-enemycontrolshill"); } }
		public static string hints_findenemyflag { get{ return Get ("hints-findenemyflag"); } }
		public static string hints_getourflag { get{ return Get ("hints-getourflag"); } }
		public static string hints_keepenemyoffhill { get{ return Get ("hints-keepenemyoffhill"); } }
		public static string hints_killenemybots { get{ return Get ("hints-killenemybots"); } }
		public static string hints_objective { get{ return Get ("hints-objective"); } }
		public static string hints_passives { get{ return Get ("hints-passives"); } }
		public static string hints_protectflagcarrier { get{ return Get ("hints-protectflagcarrier"); } }
		public static string hints_radar { get{ return Get ("hints-radar"); } }
		public static string hints_returnflag { get{ return Get ("hints-returnflag"); } }
		public static string hints_returnourflag { get{ return Get ("hints-returnourflag"); } }
		public static string hints_scorehillfaster { get{ return Get ("hints-scorehillfaster"); } }
		public static string hints_secondaries { get{ return Get ("hints-secondaries"); } }
		public static string hints_wecontrolhill { get{ return Get ("hints-wecontrolhill"); } }
		public static string INFILTRATION { get{ return Get ("INFILTRATION"); } }
		public static string INVITE_FRIEND { get{ return Get ("INVITE FRIEND"); } }
		public static string JOIN_GAME { get{ return Get ("JOIN GAME"); } }
		public static string JOIN_THEM { get{ return Get ("JOIN THEM"); } }
		public static string jp { get{ return Get ("jp"); } }
		/// <summary>
		/// killbox- keys are plain terms here. Anything a caller adds to the returned text, such as
		/// player names, happens outside this class, because Get only returns the lookup result.
		/// </summary>
		public static string killbox_capturedflag { get{ return Get ("killbox-capturedflag"); } }
		public static string killbox_destroyed { get{ return Get ("killbox-destroyed"); } }
		public static string killbox_droppedflag { get{ return Get ("killbox-droppedflag"); } }
		public static string killbox_killed { get{ return Get ("killbox-killed"); } }
		public static string killbox_returned { get{ return Get ("killbox-returned"); } }
		public static string killbox_suicide { get{ return Get ("killbox-suicide"); } }
		public static string killbox_tookflag { get{ return Get ("killbox-tookflag"); } }
		public static string KILLS { get{ return Get ("KILLS"); } }
		public static string KING_OF_THE_HILL { get{ return Get ("KING OF THE HILL"); } }
		public static string LEAVE { get{ return Get ("LEAVE"); } }
		/// <summary>
		/// Digits are kept with an underscore for the space, so "LEVEL 1" becomes LEVEL_1. A key of
		/// "LEVEL-1" would produce the same identifier, and the compiler would reject two
		/// properties with one name. Keys that differ only by a space or hyphen therefore cannot
		/// both get a property.
		/// </summary>
		public static string LEVEL_1 { get{ return Get ("LEVEL 1"); } }
		public static string LEVEL_2 { get{ return Get ("LEVEL 2"); } }
		public static string LEVEL_3 { get{ return Get ("LEVEL 3"); } }
		public static string LEVEL_4 { get{ return Get ("LEVEL 4"); } }
		public static string LEVEL_5 { get{ return Get ("LEVEL 5"); } }
		public static string LEVEL_COMPLETE { get{ return Get ("LEVEL COMPLETE"); } }
		public static string LOADING { get{ return Get ("LOADING"); } }
		public static string loading_hillpoints { get{ return Get ("loading-hillpoints"); } }
		public static string loading_malfunctions { get{ return Get ("loading-malfunctions"); } }
		public static string LOSSES { get{ return Get ("LOSSES"); } }
		/// <summary>
		/// Spaces in multi-word keys become underscores in the same way, and the case of each word
		/// is kept as in the literal.
		/// </summary>
		public static string Magistral_Bold_Italic { get{ return Get ("Magistral Bold Italic"); } }
		public static string MALFUNCTION { get{ return Get ("MALFUNCTION"); } }
		/// <summary>
		/// Map keys use the map- prefix and lowercase names, and follow the same getter pattern as
		/// every other term.
		/// </summary>
		public static string map_axiom { get{ return Get ("map-axiom"); } }
		public static string map_crossfire { get{ return Get ("map-crossfire"); } }
		public static string map_firepit { get{ return Get ("map-firepit"); } }
		public static string map_forge { get{ return Get ("map-forge"); } }
		public static string map_ignite { get{ return Get ("map-ignite"); } }
		public static string map_justice { get{ return Get ("map-justice"); } }
		public static string MATCH_DURATION { get{ return Get ("MATCH DURATION"); } }
		public static string MENU { get{ return Get ("MENU"); } }
		/// <summary>
		/// The message- family is looked up as whole strings. No arguments are passed to Get, so
		/// any value shown with a message must be added by the caller after the property returns.
		/// </summary>
		public static string message_balancingteams { get{ return Get ("message-balancingteams"); } }
		public static string message_capturedenemyflag { get{ return Get ("message-capturedenemyflag"); } }
		public static string message_capturedourflag { get{ return Get ("message-capturedourflag"); } }
		public static string message_disconnected { get{ return Get ("message-disconnected"); } }
		public static string message_droppedenemyflag { get{ return Get ("message-droppedenemyflag"); } }
		public static string message_droppedourflag { get{ return Get ("message-droppedourflag"); } }
		public static string message_enterbotsetup { get{ return Get ("message-enterbotsetup"); } }
		public static string message_gamestarted { get{ return Get ("message-gamestarted"); } }
		public static string message_healingin { get{ return Get ("message-healingin"); } }
		public static string message_hillmovingin { get{ return Get ("message-hillmovingin"); } }
		public static string message_joinedgame { get{ return Get ("message-joinedgame"); } }
		public static string message_joinedteam { get{ return Get ("message-joinedteam"); } }
		public static string message_joinothergame { get{ return Get ("message-joinothergame"); } }
		public static string message_killedby { get{ return Get ("message-killedby"); } }
		public static string message_killedyourself { get{ return Get ("message-killedyourself"); } }
		public static string message_matchcommencingin { get{ return Get ("message-matchcommencingin"); } }
		public static string message_nomore { get{ return Get ("message-nomore"); } }
		public static string message_pickedupenemyflag { get{ return Get ("message-pickedupenemyflag"); } }
		public static string message_pickedupourflag { get{ return Get ("message-pickedupourflag"); } }
		public static string message_respawningin { get{ return Get ("message-respawningin"); } }
		public static string message_returnedenemyflag { get{ return Get ("message-returnedenemyflag"); } }
		public static string message_returnedourflag { get{ return Get ("message-returnedourflag"); } }
		public static string message_unlocked { get{ return Get ("message-unlocked"); } }
		/// <summary>
		/// This key keeps a capital letter in the middle ("waveIncoming"), and the identifier
		/// copies it. The literal has to match the stored term exactly as written, because this
		/// class does not change its case.
		/// </summary>
		public static string message_waveIncoming { get{ return Get ("message-waveIncoming"); } }
		public static string Mine { get{ return Get ("Mine"); } }
		public static string MOVE_DOWN { get{ return Get ("MOVE DOWN"); } }
		public static string MOVE_LEFT { get{ return Get ("MOVE LEFT"); } }
		public static string MOVE_RIGHT { get{ return Get ("MOVE RIGHT"); } }
		public static string MOVE_UP { get{ return Get ("MOVE UP"); } }
		public static string MOVEMENT { get{ return Get ("MOVEMENT"); } }
		public static string Movement_inverted { get{ return Get ("Movement inverted"); } }
		public static string MULTIPLAYER { get{ return Get ("MULTIPLAYER"); } }
		public static string MUSIC_VOLUME { get{ return Get ("MUSIC VOLUME"); } }
		public static string New_Tournament { get{ return Get ("New Tournament"); } }
		public static string OFFLINE { get{ return Get ("OFFLINE"); } }
		public static string OK { get{ return Get ("OK"); } }
		/// <summary>
		/// A key that is a C# contextual word still works as an identifier, because "on" is not a
		/// reserved keyword.
		/// </summary>
		public static string on { get{ return Get ("on"); } }
		public static string ONLINE { get{ return Get ("ONLINE"); } }
		public static string PASSIVES { get{ return Get ("PASSIVES"); } }
		public static string PLASMA_BEAM { get{ return Get ("PLASMA BEAM"); } }
		public static string PLAY_GAME { get{ return Get ("PLAY GAME"); } }
		public static string PLAY_OFFLINE { get{ return Get ("PLAY OFFLINE"); } }
		public static string PLAY_ONLINE { get{ return Get ("PLAY ONLINE"); } }
		public static string PLAYER { get{ return Get ("PLAYER"); } }
		public static string power_drive_failure { get{ return Get ("power drive failure"); } }
		public static string PRESS_KEY_TO_ASSIGN { get{ return Get ("PRESS KEY TO ASSIGN"); } }
		public static string PRIVATE { get{ return Get ("PRIVATE"); } }
		public static string PRIVATE_MATCH { get{ return Get ("PRIVATE MATCH"); } }
		/// <summary>
		/// Hyphens inside platform-prefixed keys become underscores, and the prefix's case is kept,
		/// so "PS4-button-leave" becomes PS4_button_leave.
		/// </summary>
		public static string PS4_button_leave { get{ return Get ("PS4-button-leave"); } }
		public static string PS4_error_agerating { get{ return Get ("PS4-error-agerating"); } }
		public static string PS4_error_alreadyinsession { get{ return Get ("PS4-error-alreadyinsession"); } }
		/// <summary>
		/// The mixed case in "PSNsignin" is copied into the identifier, so the key and the property
		/// name match apart from the hyphens.
		/// </summary>
		public static string PS4_error_PSNsignin { get{ return Get ("PS4-error-PSNsignin"); } }
		public static string PS4_error_PSPlus { get{ return Get ("PS4-error-PSPlus"); } }
		public static string PS4_error_sessionfull { get{ return Get ("PS4-error-sessionfull"); } }
		public static string PS4_error_toomanyplayers { get{ return Get ("PS4-error-toomanyplayers"); } }
		public static string PS4_message_presstojoin { get{ return Get ("PS4-message-presstojoin"); } }
		public static string PURPLE { get{ return Get ("PURPLE"); } }
		public static string QUICK_MATCH { get{ return Get ("QUICK MATCH"); } }
		public static string RANDOM { get{ return Get ("RANDOM"); } }
		public static string RANK { get{ return Get ("RANK"); } }
		public static string RANKING { get{ return Get ("RANKING"); } }
		public static string RED { get{ return Get ("RED"); } }
		public static string REGENERATE { get{ return Get ("REGENERATE"); } }
		public static string REGION { get{ return Get ("REGION"); } }
		public static string RESOLUTION { get{ return Get ("RESOLUTION"); } }
		public static string RESUME_GAME { get{ return Get ("RESUME GAME"); } }
		public static string ROCKET_LAUNCHER { get{ return Get ("ROCKET LAUNCHER"); } }
		public static string SCORE { get{ return Get ("SCORE"); } }
		public static string SCOREBOARD { get{ return Get ("SCOREBOARD"); } }
		public static string SELECT_A_GAME_MODE { get{ return Get ("SELECT A GAME MODE"); } }
		public static string setting_controller { get{ return Get ("setting-controller"); } }
		public static string SETTINGS { get{ return Get ("SETTINGS"); } }
		public static string SFX_VOLUME { get{ return Get ("SFX VOLUME"); } }
		public static string Shield { get{ return Get ("Shield"); } }
		public static string Shockwave { get{ return Get ("Shockwave"); } }
		public static string SKILL_1 { get{ return Get ("SKILL 1"); } }
		public static string SKILL_2 { get{ return Get ("SKILL 2"); } }
		/// <summary>
		/// The lowercase skill- keys here and the capitalized single words earlier, such as Heal or
		/// Shield, are different literals. Each one is requested exactly as written.
		/// </summary>
		public static string skill_emp { get{ return Get ("skill-emp"); } }
		public static string skill_heal { get{ return Get ("skill-heal"); } }
		public static string skill_healwave { get{ return Get ("skill-healwave"); } }
		public static string skill_mine { get{ return Get ("skill-mine"); } }
		/// <summary>
		/// SKILLS sits between the skill- properties, but member order in the class has no effect
		/// on lookups, which depend only on each key.
		/// </summary>
		public static string SKILLS { get{ return Get ("SKILLS"); } }
		public static string skill_shield { get{ return Get ("skill-shield"); } }
		public static string skill_shockwave { get{ return Get ("skill-shockwave"); } }
		public static string skill_speedboost { get{ return Get ("skill-speedboost"); } }
		public static string skill_teleport { get{ return Get ("skill-teleport"); } }
		public static string skill_turret { get{ return Get ("skill-turret"); } }
		public static string SPECTATOR_MODE { get{ return Get ("SPECTATOR MODE"); } }
		public static string SPEED { get{ return Get ("SPEED"); } }
		public static string speed_limiter_broken { get{ return Get ("speed limiter broken"); } }
		public static string spread_mode_active { get{ return Get ("spread mode active"); } }
		public static string Start_Match { get{ return Get ("Start Match"); } }
		public static string STATS { get{ return Get ("STATS"); } }
		public static string STEAM_button_leave { get{ return Get ("STEAM-button-leave"); } }
		public static string STEAM_message_presstojoin { get{ return Get ("STEAM-message-presstojoin"); } }
		public static string SURVIVAL { get{ return Get ("SURVIVAL"); } }
		public static string SWITCH_TEAM { get{ return Get ("SWITCH TEAM"); } }
		public static string TEAM { get{ return Get ("TEAM"); } }
		public static string TEAM_DEATHMATCH { get{ return Get ("TEAM DEATHMATCH"); } }
		public static string TIES { get{ return Get ("TIES"); } }
		public static string TOURNAMENT { get{ return Get ("TOURNAMENT"); } }
		public static string Tournament_Menu { get{ return Get ("Tournament Menu"); } }
		public static string Turret { get{ return Get ("Turret"); } }
		public static string TUTORIAL { get{ return Get ("TUTORIAL"); } }
		/// <summary>
		/// "unknown player" is an ordinary term with a space. The property returns its translation
		/// text and does not stand in for any missing value in the calling code.
		/// </summary>
		public static string unknown_player { get{ return Get ("unknown player"); } }
		public static string us { get{ return Get ("us"); } }
		public static string VICTORY_ { get{ return Get ("VICTORY!"); } }
		public static string WEAPON { get{ return Get ("WEAPON"); } }
		public static string weapon_system_malfunction { get{ return Get ("weapon system malfunction"); } }
		public static string WINS { get{ return Get ("WINS"); } }
		public static string YELLOW { get{ return Get ("YELLOW"); } }
		public static string YOU { get{ return Get ("YOU"); } }
		public static string ZOOM_IN { get{ return Get ("ZOOM IN"); } }
		/// <summary>
		/// The last of the properties. Adding a new term means one more line in this same form,
		/// with a distinct identifier built by the rules above and the exact key as its literal.
		/// </summary>
		public static string ZOOM_OUT { get{ return Get ("ZOOM OUT"); } }
	}
}
