/*
 * Styles a TextView as a one-letter status badge. An analysis state or collected state is first
 * mapped to a SamplePointStatusLabelType, and that label type then chooses the letter, the
 * background drawable and the text colour. Outline badges use the unfilled purple text colours,
 * and solid badges use the fill colours. The letter "A" marks analysis labels and "C" marks
 * collection labels, so the background is what tells badges with the same letter apart.
 */
using Android.Widget;
using AndroidX.Core.Content;
using NorviZo.Android.Views.Extensions.Helpers;
using NorviZo.BusinessLogicLayer.Models;

namespace NorviZo.Android.Views.Extensions
{
    public static class TextViewExtensions
    {
        #region Public Methods

        /// <summary>
        /// The analysis converter throws InvalidDataException for any state it does not map, so
        /// unsupported states never reach the styling switch.
        /// </summary>
        public static void ApplyStatusStyle(this TextView textView, SamplePointAnalysisState analysisState)
        {
            var linkStatus = SamplePointAnalysisStatusConverter.Convert(analysisState);
            textView.ApplyStatusStyle(linkStatus);
        }

        public static void ApplyStatusStyle(this TextView textView, SamplePointCollectedState collectedState)
        {
            var status = SamplePointCollectedStatusConverter.Convert(collectedState);
            textView.ApplyStatusStyle(status);
        }

        public static void ApplyStatusStyle(this TextView textView, SamplePointStatusLabelType labelType)
        {
            switch(labelType)
            {
                case SamplePointStatusLabelType.AnalysisNotSet:
                    {
                        // Unset analysis and to-be-analysed both show "A"; only the outline or
                        // solid purple background tells them apart.
                        textView.ApplyNoFillStyle("A");
                        break;
                    }

                case SamplePointStatusLabelType.ToBeAnalysed:
                    {
                        textView.ApplyAnalysesSetStyle();
                        break;
                    }

                case SamplePointStatusLabelType.NotCollected:
                    {
                        textView.ApplyNotCollectedStyle();
                        break;
                    }
                case SamplePointStatusLabelType.OnHold:
                    {
                        textView.ApplyOnHoldStyle();
                        break;
                    }
                case SamplePointStatusLabelType.PartiallyCollected:
                    {
                        textView.ApplyPartialStyle();
                        break;
                    }
                case SamplePointStatusLabelType.FullyCollected:
                    {
                        textView.ApplyFullyCollectedStyle();
                        break;
                    }
                // Unhandled label types clear the text and keep an empty outline, so a recycled
                // badge does not show an old letter.
                default:
                    {
                        textView.ApplyNoFillStyle(string.Empty);
                        break;
                    }
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Outline badge with the dark gray rounded border.
        /// </summary>
        private static void ApplyNoFillStyle(this TextView textView, string text)
        {
            textView.Text = text;
            textView.SetBackgroundResource(Resource.Drawable.Bg_OutlineRound_3dp_DarkGray);
            textView.SetTextColor(ContextCompat.GetColorStateList(textView.Context, Resource.Color.textcolor_button_unfill_purple));
        }

        /// <summary>
        /// Solid badge: the caller supplies the background, and the text uses the fill colour state
        /// list.
        /// </summary>
        private static void ApplyFillStyle(this TextView textView, string text, int background)
        {
            textView.Text = text;
            textView.SetBackgroundResource(background);
            textView.SetTextColor(ContextCompat.GetColorStateList(textView.Context, Resource.Color.textcolor_button_fill));
        }

        private static void ApplyOnHoldStyle(this TextView textView)
        {
            textView.ApplyFillStyle("H", Resource.Drawable.DarkestRedSolidRound);
        }

        private static void ApplyAnalysesSetStyle(this TextView textView)
        {
            textView.ApplyFillStyle("A", Resource.Drawable.PurpleSolidRound);
        }

        private static void ApplyPartialStyle(this TextView textView)
        {
            // Partial and full collection both show "C"; partial uses the faded orange background
            // instead of solid purple.
            textView.ApplyFillStyle("C", Resource.Drawable.Bg_OutlineRound_3dp_FadedOrange);
        }

        private static void ApplyFullyCollectedStyle(this TextView textView)
        {
            textView.ApplyFillStyle("C", Resource.Drawable.PurpleSolidRound);
        }

        private static void ApplyNotCollectedStyle(this TextView textView)
        {
            textView.ApplyNoFillStyle("C");
        }

        #endregion Private Methods
    }
}
