using System.Xml.Linq;
using Microsoft.Xna.Framework;

namespace Lordator.XNAEngine
{
    public static class XMLLoader
    {
        public static XDocument LoadDocument(string path)
        {
#if ANDROID
            return XDocument.Load(Game.Activity.Assets.Open(path));
#else
            return XDocument.Load(path);
#endif
        }
    }
}
