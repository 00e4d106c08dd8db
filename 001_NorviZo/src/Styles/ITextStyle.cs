/*
 * Text style contract: font name and size, spacing, line height, a System.Drawing color, underline
 * and alignment from the lowercase TextAlignment enum.
 */
using System.Drawing;

namespace NorviZo.Styles
{
    public enum TextAlignment {left,right,center};

    public interface ITextStyle
    {
        string FontName {
            get; }

        float FontSize {
            get; }

        float Spacing {
            get; }

        float LineHeight {
            get; }

        System.Drawing.Color TextColor {
            get; }

        bool Underlined {
            get; }

        TextAlignment Alignment {
            get; }
    }
}
