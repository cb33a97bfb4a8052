// Stand-in for Telerik Document Processing (not served): font family/style/weight values, and the PDFsharp fonts used to measure and draw text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using PdfSharp.WPFonts;

namespace Telerik.Documents.Core.Fonts
{
    public sealed class FontFamily
    {
        public FontFamily(string familyName)
        {
            Name = familyName ?? "";
        }

        internal string Name { get; }
    }

    // Only the normal (upright) style is used, so the value carries nothing.
    public readonly struct FontStyle
    {
    }

    public readonly struct FontWeight
    {
        internal FontWeight(int weight)
        {
            Weight = weight;
        }

        internal int Weight { get; }
    }

    public static class FontStyles
    {
        public static FontStyle Normal => default(FontStyle);
    }

    public static class FontWeights
    {
        public static FontWeight Normal => new FontWeight(400);

        public static FontWeight Bold => new FontWeight(700);

        public static FontWeight Heavy => new FontWeight(900);
    }

    // The font of a piece of text: family name, size in DIP, bold or not ("Calibri Bold" counts as bold).
    internal readonly struct FontSpec
    {
        internal FontSpec(FontFamily family, double size, FontWeight weight)
        {
            Family = family?.Name ?? "";
            Size = size;
            Bold = weight.Weight >= 600 || Family.IndexOf("Bold", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        internal string Family { get; }

        internal double Size { get; }

        internal bool Bold { get; }

        internal bool SameAs(FontSpec other) => Family == other.Family && Size == other.Size && Bold == other.Bold;
    }

    // Measures text and hands out XFonts. Installs the machine font resolver unless the process already has one.
    internal static class PdfFonts
    {
        private static readonly object Gate = new object();
        private static readonly Dictionary<string, XFont> Cache = new Dictionary<string, XFont>();
        private static XGraphics measureContext;

        internal static XFont Get(FontSpec font)
        {
            lock (Gate)
            {
                if (GlobalFontSettings.FontResolver == null)
                {
                    GlobalFontSettings.FontResolver = new MachineFontResolver();
                }
                string key = font.Family + "|" + font.Size + "|" + font.Bold;
                if (!Cache.TryGetValue(key, out XFont xfont))
                {
                    string family = font.Family.Length > 0 ? font.Family : "Calibri";
                    xfont = new XFont(family, font.Size, font.Bold ? XFontStyleEx.Bold : XFontStyleEx.Regular, new XPdfFontOptions(PdfFontEncoding.Unicode));
                    Cache.Add(key, xfont);
                }
                return xfont;
            }
        }

        // Width in DIP; falls back to an estimate from the font size if PDFsharp cannot measure.
        internal static double Width(string text, FontSpec font)
        {
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }
            try
            {
                XFont xfont = Get(font);
                lock (Gate)
                {
                    if (measureContext == null)
                    {
                        measureContext = XGraphics.CreateMeasureContext(new XSize(1000, 1000), XGraphicsUnit.Point, XPageDirection.Downwards);
                    }
                    return measureContext.MeasureString(text, xfont).Width;
                }
            }
            catch (Exception)
            {
                return text.Length * font.Size * (font.Bold ? 0.6 : 0.55);
            }
        }
    }

    // Every family maps to one TTF of the machine (DejaVu Sans if present, else any .ttf under /usr/share/fonts),
    // or to the Segoe WP faces bundled with PDFsharp when the machine has no font at all.
    internal sealed class MachineFontResolver : IFontResolver
    {
        private const string RegularFace = "standin-regular";
        private const string BoldFace = "standin-bold";
        private const string FontRoot = "/usr/share/fonts";
        private readonly string regularFile;
        private readonly string boldFile;

        internal MachineFontResolver()
        {
            string dejaVu = Path.Combine(FontRoot, "truetype", "dejavu", "DejaVuSans.ttf");
            regularFile = File.Exists(dejaVu) ? dejaVu : FindAnyTtf();
            if (regularFile != null)
            {
                string bold = Path.Combine(Path.GetDirectoryName(regularFile), Path.GetFileNameWithoutExtension(regularFile) + "-Bold" + Path.GetExtension(regularFile));
                boldFile = File.Exists(bold) ? bold : null;
            }
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            if (isBold && regularFile != null && boldFile == null)
            {
                return new FontResolverInfo(RegularFace, true, isItalic);
            }
            return new FontResolverInfo(isBold ? BoldFace : RegularFace, false, isItalic);
        }

        public byte[] GetFont(string faceName)
        {
            bool bold = faceName == BoldFace;
            if (regularFile == null)
            {
                return bold ? FontDataHelper.SegoeWPBold : FontDataHelper.SegoeWP;
            }
            return File.ReadAllBytes(bold ? boldFile : regularFile);
        }

        private static string FindAnyTtf()
        {
            try
            {
                if (!Directory.Exists(FontRoot))
                {
                    return null;
                }
                List<string> files = Directory.EnumerateFiles(FontRoot, "*", SearchOption.AllDirectories)
                    .Where(f => string.Equals(Path.GetExtension(f), ".ttf", StringComparison.OrdinalIgnoreCase))
                    .OrderBy(f => f, StringComparer.Ordinal)
                    .ToList();
                string[] styled = { "Bold", "Italic", "Oblique", "Light", "Thin", "Black" };
                return files.FirstOrDefault(f => !styled.Any(s => Path.GetFileName(f).IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0))
                    ?? files.FirstOrDefault();
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
