// Stand-in for the vector-graphics importer's SVGImage (SVGImporter): a UI graphic that keeps the vector asset it shows.
using UnityEngine.UI;

namespace SVGImporter
{
    public class SVGImage : MaskableGraphic
    {
        public SVGAsset vectorGraphics;
    }
}
