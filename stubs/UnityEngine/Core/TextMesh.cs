// Stand-in for Unity's TextMesh (UnityEngine): 3D text, its string kept as set.
namespace UnityEngine
{
    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
    }
}
