// Stand-in for Unity's TouchScreenKeyboard (UnityEngine): there is no on-screen keyboard; opening one only hands back its text.
namespace UnityEngine
{
    public enum TouchScreenKeyboardType
    {
        Default = 0,
        ASCIICapable = 1,
        NumbersAndPunctuation = 2,
        URL = 3,
        NumberPad = 4,
        PhonePad = 5,
        NamePhonePad = 6,
        EmailAddress = 7
    }

    public class TouchScreenKeyboard
    {
        public string text;

        private TouchScreenKeyboard(string _text)
        {
            text = _text;
        }

        // No device keyboard shows: the host types into the input field itself.
        public static TouchScreenKeyboard Open(string _text, TouchScreenKeyboardType _keyboardType = TouchScreenKeyboardType.Default)
        {
            return new TouchScreenKeyboard(_text);
        }
    }
}
