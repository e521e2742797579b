// Host side of the PS4 NP toolkit stand-in: signs the user in, plays other PSN users (invites, joining the
// session, setting their attributes), gives a user PlayStation Plus, bans words for the word filter, and
// reads back what the game showed (commerce dialogs, invites sent).
using System.Linq;
using Sony.NP;

namespace StandIn
{
    public static class Psn
    {
        static Psn()
        {
            Engine.Resetting += () => InvitesSent = 0;
        }

        /// <summary>Session slots offered by Matching.InviteToSession so far.</summary>
        public static int InvitesSent { get; internal set; }

        public static int CommerceDialogsOpened { get { return Dialogs.Opened; } }

        public static void SignIn(int userId, string onlineId)
        {
            User.SetCurrentUserId(userId);
            User.OnlineId = onlineId;
        }

        /// <summary>Another user hosting a session invites this one; the user accepts (Messaging events).</summary>
        public static void Invite(string hostOnlineId, int slots, string password)
        {
            Matching.Invited = new Matching.Room { Slots = slots, Password = password };
            Matching.Enter(Matching.Invited, hostOnlineId);
            Sony.NP.Messaging.Invite();
        }

        public static void MemberJoins(string onlineId)
        {
            Matching.Enter(Matching.Current, onlineId);
            Matching.Updated();
        }

        public static void SetMemberAttribute(string onlineId, string name, string value)
        {
            Matching.Current.Members.First(m => m.OnlineId == onlineId).Attributes[name] = value;
            Matching.Updated();
        }

        /// <summary>Gives the user PlayStation Plus or takes it away; no user has it unless given here.</summary>
        public static void SetPlus(int userId, bool member)
        {
            if (member) Requests.PlusUsers.Add(userId);
            else Requests.PlusUsers.Remove(userId);
        }

        public static void BanWord(string word)
        {
            WordFilter.BannedWords.Add(word);
        }
    }
}
