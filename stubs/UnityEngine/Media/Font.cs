// Stand-in for Unity's Font (UnityEngine): a font asset, nothing drawn.
namespace UnityEngine
{
    public class Font : Object
    {
        public Font()
        {
        }
    }
}
