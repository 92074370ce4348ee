// LanvoDex stand-in (stubs/LanvoDex): replaces an outside PDF library that no registry serves; see README, "LanvoDex".
// PDFsharp 6 finds no font on Linux by itself: this resolver serves Debian's DejaVu fonts (fonts-dejavu-core).
using System.IO;
using PdfSharp.Fonts;

namespace LanvoDex
{
    internal sealed class DejaVuFontResolver : IFontResolver
    {
        private static readonly string[] FontFolders = { "/usr/share/fonts/truetype/dejavu", "/usr/share/fonts" };
        private static readonly object Gate = new object();

        /// <summary>Installs the resolver once, before PDFsharp lays out any text.</summary>
        internal static void Install()
        {
            lock (Gate)
            {
                if (GlobalFontSettings.FontResolver == null)
                    GlobalFontSettings.FontResolver = new DejaVuFontResolver();
            }
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
        {
            string name = (familyName ?? "").ToLowerInvariant();
            string face = name.Contains("mono") || name.Contains("courier") ? "DejaVuSansMono"
                : name.Contains("serif") && !name.Contains("sans") || name.Contains("times") ? "DejaVuSerif"
                : "DejaVuSans";
            // fonts-dejavu-core holds regular and bold faces only: italic is simulated.
            return new FontResolverInfo(bold ? face + "-Bold" : face, false, italic);
        }

        public byte[] GetFont(string faceName)
        {
            foreach (string folder in FontFolders)
            {
                if (!Directory.Exists(folder)) continue;
                foreach (string path in Directory.GetFiles(folder, faceName + ".ttf", SearchOption.AllDirectories))
                    return File.ReadAllBytes(path);
            }
            throw new FileNotFoundException("Font " + faceName + ".ttf not found (install fonts-dejavu-core).");
        }
    }
}
