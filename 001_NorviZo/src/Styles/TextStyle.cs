namespace NorviZo.Styles
{
    /// <summary>
    /// Base of the cell text styles: each names its font, and either overrides size and colour or
    /// sets them in its constructor.
    /// </summary>
    public abstract class TextStyle
    {
        public abstract string FontName { get; }

        public virtual float FontSize { get; protected set; }

        public virtual System.Drawing.Color TextColor { get; protected set; }

        protected TextStyle()
        {
        }

        protected TextStyle(float fontSize, System.Drawing.Color textColor)
        {
            FontSize = fontSize;
            TextColor = textColor;
        }
    }

    /// <summary>
    /// The app's text and accent colours.
    /// </summary>
    public static class Color
    {
        public static readonly System.Drawing.Color DarkText = System.Drawing.Color.FromArgb(0x33, 0x33, 0x33);
        public static readonly System.Drawing.Color DetailText = System.Drawing.Color.FromArgb(0x8A, 0x8A, 0x8F);
        public static readonly System.Drawing.Color Blue = System.Drawing.Color.FromArgb(0x00, 0x5B, 0x9A);
        public static readonly System.Drawing.Color Orange = System.Drawing.Color.FromArgb(0xF5, 0x8A, 0x1F);
        public static readonly System.Drawing.Color Green = System.Drawing.Color.FromArgb(0x3C, 0xB3, 0x71);
    }

    /// <summary>
    /// Font names, the same keys the Android app loads its typefaces under.
    /// </summary>
    public static class Font
    {
        public const string SFProRegular = "SFProTextRegular";
        public const string SFProBold = "SFProTextBold";
    }
}
