/*
 * Public fields for a map's allowed game types and its player and team limits.
 */
using Assets.Scripts.Enumerations;

namespace Assets.Scripts.MonoBehaviours.General
{
    public class SimpleMapInfo
    {
        public GameTypes[] AllowedGameTypes;
        public int MaximumPlayers;
        public int MaximumTeams;
    }
}
