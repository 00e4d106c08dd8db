// Stand-in for Android: Android.Graphics (+ .Drawables) and Android.Text (+ .Style). Bitmaps and
// fonts are read from their files; nothing is drawn.
using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using Android.Content.Res;
using Java.Lang;

namespace Android.Graphics
{
    /// <summary>
    /// Imitates Android graphics and text types: bitmaps keep only their file path and fonts only
    /// their bytes, drawing and span calls do nothing, and Html.FromHtml reduces markup to plain
    /// text.
    /// </summary>
    public struct Color
    {
        public Color(int argb)
        {
            Argb = argb;
        }

        public Color(int r, int g, int b) : this(unchecked((int)0xFF000000) | (r & 0xFF) << 16 | (g & 0xFF) << 8 | (b & 0xFF))
        {
        }

        public int Argb { get; }

        public static Color White => new Color(unchecked((int)0xFFFFFFFF));

        public static Color Red => new Color(unchecked((int)0xFFFF0000));

        public static Color DarkGray => new Color(unchecked((int)0xFFA9A9A9));

        public static Color Transparent => new Color(0);

        public override string ToString() => "#" + Argb.ToString("X8");
    }

    public class Point : Java.Lang.Object
    {
        public int X;
        public int Y;
    }

    public class Bitmap : Java.Lang.Object
    {
        internal Bitmap(string path)
        {
            Path = path;
        }

        internal string Path { get; }

        /// <summary>
        /// This stub does nothing here, unlike Android, where a recycled bitmap can no longer be
        /// drawn.
        /// </summary>
        public void Recycle()
        {
        }
    }

    public class BitmapFactory : Java.Lang.Object
    {
        public static Bitmap DecodeFile(string pathName) => DecodeFile(pathName, null);

        /// <summary>Null for a missing file; with InJustDecodeBounds only the size of a PNG is
        /// read (other formats report 0).</summary>
        public static Bitmap DecodeFile(string pathName, Options opts)
        {
            if (!File.Exists(pathName))
            {
                return null;
            }

            if (opts != null)
            {
                var head = new byte[24];
                using (var file = File.OpenRead(pathName))
                {
                    file.ReadAtLeast(head, head.Length, false);
                }

                var png = head[1] == 'P' && head[2] == 'N' && head[3] == 'G';
                opts.OutWidth = png ? head[16] << 24 | head[17] << 16 | head[18] << 8 | head[19] : 0;
                opts.OutHeight = png ? head[20] << 24 | head[21] << 16 | head[22] << 8 | head[23] : 0;
                if (opts.InJustDecodeBounds)
                {
                    return null;
                }
            }

            return new Bitmap(pathName);
        }

        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }

            public int InSampleSize { get; set; }

            public int OutWidth { get; internal set; }

            public int OutHeight { get; internal set; }
        }
    }

    public class PorterDuff : Java.Lang.Object
    {
        public sealed class Mode : Java.Lang.Object
        {
            private Mode()
            {
            }

            public static Mode SrcAtop { get; } = new Mode();

            public static Mode Multiply { get; } = new Mode();
        }
    }

    public class Typeface : Java.Lang.Object
    {
        private Typeface(byte[] data)
        {
            Data = data;
        }

        internal byte[] Data { get; }

        /// <summary>Reads the font file from the assets; a missing one throws, as on Android.</summary>
        public static Typeface CreateFromAsset(AssetManager mgr, string path) => new Typeface(mgr.Read(path));
    }

    public class Canvas : Java.Lang.Object
    {
    }

    public class Paint : Java.Lang.Object
    {
    }

    public enum Format
    {
        Opaque = -1,
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        /// <summary>
        /// This stub ignores the filter, unlike Android, which applies it when the drawable is
        /// drawn.
        /// </summary>
        public void SetColorFilter(Color color, PorterDuff.Mode mode)
        {
        }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; }
    }

    /// <summary>A drawable resource of the app.</summary>
    internal sealed class ResourceDrawable : Drawable
    {
        internal ResourceDrawable(int id)
        {
            Id = id;
        }

        internal int Id { get; }
    }
}

namespace Android.Text
{
    public interface ISpanned : ICharSequence
    {
    }

    public interface IEditable : ICharSequence
    {
    }

    public class SpannedString : Java.Lang.Object, ISpanned
    {
        public SpannedString(string source) : base(source)
        {
        }
    }

    public class SpannableString : Java.Lang.Object, ISpanned
    {
        public SpannableString(string source) : base(source)
        {
        }

        /// <summary>
        /// This stub records no span and does not check the range, unlike Android, which attaches
        /// the span and throws for a range outside the text.
        /// </summary>
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
        }
    }

    internal sealed class Editable : Java.Lang.Object, IEditable
    {
        internal Editable(string text) : base(text ?? "")
        {
        }
    }

    public enum SpanTypes
    {
        InclusiveInclusive = 18,
    }

    public enum FromHtmlOptions
    {
        ModeLegacy = 0,
    }

    [Flags]
    public enum InputTypes
    {
        ClassText = 1,
        ClassNumber = 2,
        TextVariationEmailAddress = 0x20,
        NumberFlagDecimal = 0x2000,
    }

    public class Html : Java.Lang.Object
    {
        /// <summary>The text of the HTML: line breaks and paragraphs kept, other tags dropped.</summary>
        public static ISpanned FromHtml(string source) => FromHtml(source, FromHtmlOptions.ModeLegacy);

        public static ISpanned FromHtml(string source, FromHtmlOptions flags)
        {
            var text = Regex.Replace(source ?? "", @"<br\s*/?>|</p>", "\n", RegexOptions.IgnoreCase);
            return new SpannedString(WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", "")).TrimEnd('\n'));
        }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable)
        {
            Editable = editable;
        }

        public IEditable Editable { get; }
    }
}

namespace Android.Text.Style
{
    public class UnderlineSpan : Java.Lang.Object
    {
    }
}
