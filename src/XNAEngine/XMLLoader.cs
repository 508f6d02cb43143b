using System.Xml.Linq;
using Microsoft.Xna.Framework;

namespace Lordator.XNAEngine
{
    public static class XMLLoader
    {
        public static XDocument LoadDocument(string path)
        {
#if ANDROID
            using (var stream = Game.Activity.Assets.Open(path))
                return XDocument.Load(stream);
#else
            return XDocument.Load(path);
#endif
        }
    }
}
