/*
 * Extension methods on ResourceManager that read a named resource as a Bitmap, or convert it to an
 * OLE StdPicture for COM callers.
 */
using System.Drawing;
using System.Resources;
using Microsoft.VisualStudio.Data.Tools.Package;
using stdole;

namespace SqlSharp.Util
{

    public static class ResourceHelper
    {
        public static Bitmap LoadBitmap(this ResourceManager rm, string name)
        {
            return (Bitmap)rm.GetObject(name);
        }

        public static StdPicture LoadPicture(this ResourceManager rm, string name)
        {
            var img = (Bitmap)rm.GetObject(name);
            return (StdPicture)ImageConverter.ImageToIPicture(img);
        }
    }
}
