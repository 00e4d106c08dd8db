/*
 * Hosts the sample point details screen. It sets its layout, then, as an IFragmentViewHost, places
 * any details fragment handed to it into the frameParentContainer frame. Every other host request
 * is accepted but does nothing.
 */
using System;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using NorviZo.Android.Presentation;
using NorviZo.Android.Views.Fragments;
using MvvmCross.Platforms.Android.Views.Fragments;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Android.App;
using NorviZo.BusinessLogicLayer.ViewModels;
using MvvmCross.ViewModels;

namespace NorviZo.Android.Views.Activities
{
    [Activity(Label = "SamplePointDetailsParentActivity")]
    public class SamplePointDetailsParentActivity
       : BaseActivity<SamplePointDetailsParentViewModel>, IFragmentViewHost
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.SamplePointDetailsParentActivity);
        }

        #region IFragmentViewHost Implementation

        /// <summary>
        /// Only a SamplePointDetailsFragment is added, under the tag "detailsSample". Any other
        /// fragment type is dropped without notice.
        /// </summary>
        public void AddFragment(MvxFragment fragment)
        {
            if (fragment is SamplePointDetailsFragment detailsFragment)
            {
                SupportFragmentManager.BeginTransaction()
                         .Add(Resource.Id.frameParentContainer, detailsFragment, "detailsSample")
                         .Commit();
            }
        }

        /// <summary>
        /// Accepts every view model type.
        /// </summary>
        public bool CreateFragment(Type viewModel) => true;

        /// <summary>
        /// Removal requests are ignored, so this host never takes out a details fragment it added.
        /// </summary>
        public void RemoveFragment(IMvxViewModel viewModel)
        {
        }

        public void ShowDialogFragment(MvxDialogFragment fragment)
        {
        }

        public void ShowFragment(Type viewModel)
        {
        }

        #endregion
    }
}
