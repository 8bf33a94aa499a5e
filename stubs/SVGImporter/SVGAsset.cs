// Stand-in for the vector-graphics importer's SVGAsset (SVGImporter): an art asset with a name, no vector data.
namespace SVGImporter
{
    public class SVGAsset : UnityEngine.Object
    {
        public SVGAsset()
        {
        }
    }
}
