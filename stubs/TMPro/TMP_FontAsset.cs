// Stand-in for Unity's TMP_FontAsset (TMPro): a font asset with a name and nothing else.
namespace TMPro
{
    public class TMP_FontAsset : UnityEngine.Object
    {
        public TMP_FontAsset() { }
    }
}
