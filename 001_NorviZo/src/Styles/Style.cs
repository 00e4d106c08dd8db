/*
 * Defines fixed text styles for table cells, each a TextStyle subclass that sets a font name, size
 * and color. Most of them override the getters with constants, while RegularCellTextStyle keeps
 * the base properties settable and fills them in its constructors.
 */
namespace NorviZo.Styles
{
    /// <summary>
    /// Only FontName is overridden, so FontSize and TextColor come from the base and can differ per
    /// instance: 16 and DarkText by default, or the values passed in.
    /// </summary>
    public class RegularCellTextStyle : TextStyle
    {
        public override string FontName
        {
            get { return Font.SFProRegular; }
        }

        public RegularCellTextStyle()
        {
            TextColor = Color.DarkText;
            FontSize = 16;
        }

        /// <summary>
        /// Keeps the 16-point size of the default constructor and lets only the color change.
        /// </summary>
        public RegularCellTextStyle(System.Drawing.Color textColor) : base(16f,textColor)
        {
        }

        public RegularCellTextStyle(float fontSize, System.Drawing.Color textColor) : base(fontSize, textColor)
        {
        }
    }

    /// <summary>
    /// FontSize and TextColor are overridden getters that return constants, so assigning those
    /// properties on this class or on the classes below does not change what they return.
    /// </summary>
    public class BoldCellTextStyle : TextStyle
    {
        public override float FontSize
        {
            get { return 16; }
        }
        public override string FontName
        {
            get { return Font.SFProBold; }
        }
        public override System.Drawing.Color TextColor {
            get { return Color.DarkText; }
        }
    }

    public class SubtitleCellTextStyle : TextStyle
    {
        public override float FontSize
        {
            get { return 13; }
        }
        public override string FontName
        {
            get { return Font.SFProRegular; }
        }
        public override System.Drawing.Color TextColor {
            get { return Color.DarkText; }
        }
    }

    /// <summary>
    /// Differs from SubtitleCellTextStyle only in color, using DetailText instead of DarkText.
    /// </summary>
    public class DetailCellTextStyle : TextStyle
    {
        public override float FontSize
        {
            get { return 13; }
        }
        public override string FontName
        {
            get { return Font.SFProRegular; }
        }
        public override System.Drawing.Color TextColor {
            get { return Color.DetailText; }
        }
    }

    /// <summary>
    /// Same size and color as BoldBlueCellMobileTextStyle, but with the regular font instead of the
    /// bold one.
    /// </summary>
    public class BlueCellTextStyle : TextStyle
    {
        public override float FontSize
        {
            get { return 16; }
        }

        public override string FontName
        {
            get { return Font.SFProRegular; }
        }

        public override System.Drawing.Color TextColor
        {
            get { return Color.Blue; }
        }
    }
    public class BoldBlueSmallCellTextStyle : TextStyle
    {
        public override float FontSize
        {
            get { return 12; }
        }
        public override string FontName
        {
            get { return Font.SFProBold; }
        }
        public override System.Drawing.Color TextColor {
            get { return Color.Blue; }
        }
    }

    /// <summary>
    /// Returns 13, one point larger than the 12 of BoldBlueSmallCellTextStyle.
    /// </summary>
    public class BoldBlueExtraSmallSmallCellTextStyle : TextStyle
    {
        public override float FontSize
        {
            get { return 13; }
        }
        public override string FontName
        {
            get { return Font.SFProBold; }
        }
        public override System.Drawing.Color TextColor {
            get { return Color.Blue; }
        }
    }
    /// <summary>
    /// The largest size in this file, at 26 points.
    /// </summary>
    public class BoldBlueLargeCellTextStyle : TextStyle
    {
        public override float FontSize
        {
            get { return 26; }
        }
        public override string FontName
        {
            get { return Font.SFProBold; }
        }
        public override System.Drawing.Color TextColor {
            get { return Color.Blue; }
        }
    }

    public class BoldBlueCellTextStyle : TextStyle
    {
        public override float FontSize
        {
            get { return 21; }
        }
        public override string FontName
        {
            get { return Font.SFProBold; }
        }
        public override System.Drawing.Color TextColor {
            get { return Color.Blue; }
        }
    }

    /// <summary>
    /// Same font and color as BoldBlueCellTextStyle, but at 16 points instead of 21.
    /// </summary>
    public class BoldBlueCellMobileTextStyle : TextStyle
    {
        public override float FontSize
        {
            get { return 16; }
        }
        public override string FontName
        {
            get { return Font.SFProBold; }
        }
        public override System.Drawing.Color TextColor {
            get { return Color.Blue; }
        }
    }
}
