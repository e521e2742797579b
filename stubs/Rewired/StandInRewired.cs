// Host side of the Rewired stand-in: presses buttons and moves axes of a player's actions (through one of
// its controllers, by default its first), connects joysticks and reads back the maps the game added and the
// vibration it last gave a joystick.
using System.Collections.Generic;
using Rewired;

namespace StandIn
{
    public static class Rewired
    {
        /// <summary>Holds or releases the action's button for the player; `from` (default: the player's first
        /// controller) becomes its last active controller.</summary>
        public static void SetButton(int playerId, string action, bool pressed, Controller from = null)
        {
            ReInput.players.GetPlayer(playerId).SetButton(action, pressed, from);
        }

        public static void SetAxis(int playerId, string action, float value, Controller from = null)
        {
            ReInput.players.GetPlayer(playerId).SetAxis(action, value, from);
        }

        /// <summary>Plugs in a new joystick: it goes to the first player without one, then
        /// ReInput.ControllerConnectedEvent is raised.</summary>
        public static Joystick ConnectJoystick()
        {
            return ReInput.Connect();
        }

        /// <summary>The joystick's left and right motor levels, as the game last set them.</summary>
        public static (float, float) Vibration(Joystick joystick)
        {
            return (joystick.LeftMotor, joystick.RightMotor);
        }

        /// <summary>The map XML the game added for the player.</summary>
        public static IList<string> Maps(int playerId)
        {
            return ReInput.players.GetPlayer(playerId).controllers.maps.Xml.AsReadOnly();
        }
    }
}
