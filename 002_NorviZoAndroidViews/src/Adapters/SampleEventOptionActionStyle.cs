/*
 * Lists the three styles an option action in a sample event can take: default, cancel or
 * destructive.
 */
using Java.Lang;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using MvvmCross.DroidX.RecyclerView;
using Android.Widget;
using Android.Content.Res;
using NorviZo.BusinessLogicLayer.DTO.Form;
using Android.Graphics;
namespace NorviZo.Android.Views.Adapters
{
    public enum SampleEventOptionActionStyle
    {
        Default,
        Cancel,
        Destructive,
    }
}
