// Stand-in for the Unity engine's Input: the mouse, as the host sets it.
namespace UnityEngine
{
    public static class Input
    {
        internal static readonly bool[] _buttonDown = new bool[3];

        /// <summary>In pixels from the bottom left of the screen.</summary>
        public static Vector3 mousePosition { get; internal set; }

        /// <summary>True during the frame in which the button was pressed.</summary>
        public static bool GetMouseButtonDown(int button) { return button >= 0 && button < _buttonDown.Length && _buttonDown[button]; }
    }
}
