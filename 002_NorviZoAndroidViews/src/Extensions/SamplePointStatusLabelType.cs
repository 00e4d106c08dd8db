/*
 * Names the six status labels a sample point can show, from analysis not set to fully collected.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Widget;
using NorviZo.Android.Application;
using MvvmCross.Commands;
namespace NorviZo.Android.Views.Extensions
{
    public enum SamplePointStatusLabelType
    {
        AnalysisNotSet,
        ToBeAnalysed,
        NotCollected,
        OnHold,
        PartiallyCollected,
        FullyCollected,
    }
}
