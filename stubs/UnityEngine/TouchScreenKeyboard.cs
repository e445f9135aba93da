// Stand-in for UnityEngine.TouchScreenKeyboard: the host types into the last opened one and finishes or cancels it.
namespace UnityEngine
{
    /// <summary>
    /// Open shows nothing and ignores its options, only keeping the keyboard in Last.
    /// </summary>
    public enum TouchScreenKeyboardType
    {
        Default
    }

    public class TouchScreenKeyboard
    {
        public enum Status { Visible, Done, Canceled }

        public static TouchScreenKeyboard Last { get; private set; }

        public string text;
        public Status status;

        static TouchScreenKeyboard() { Host.Resetting += () => Last = null; }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default,
            bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false)
        {
            Last = new TouchScreenKeyboard { text = text, status = Status.Visible };
            return Last;
        }
    }
}
