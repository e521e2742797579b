/*
 * Holds one round's two match records, the player's and the non-player's, and a flag that marks
 * the round finished, with no logic of its own.
 */
namespace Assets.Scripts.Helpers
{
    public class RoundData
    {
        private LocalMatchData _playerMatch;
        private LocalMatchData _nonPlayerMatch;
        private bool _finished;

        public LocalMatchData PlayerMatch { get { return _playerMatch; } set { _playerMatch = value; } }
        public LocalMatchData NonPlayerMatch { get { return _nonPlayerMatch; } set { _nonPlayerMatch = value; } }
        public bool Finished { get { return _finished; } set { _finished = value; } }
    }
}
