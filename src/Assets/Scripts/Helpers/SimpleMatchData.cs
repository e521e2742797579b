/*
 * Plain holder for a match option's id, map name, game type and vote count, with get and set
 * properties over private fields and no checks on the values.
 */
namespace Assets.Scripts.Helpers
{
    public class SimpleMatchData
    {
        int _id;
        string _mapName;
        string _gameType;
        int _votes;

        public int Votes
        {
            get { return _votes; }
            set { _votes = value; }
        }

        public string GameType
        {
            get { return _gameType; }
            set { _gameType = value; }
        }

        public string MapName
        {
            get { return _mapName; }
            set { _mapName = value; }
        }

        public int Id 
        {
            get { return _id; }
            set { _id = value; }
        }

        
    }
}
