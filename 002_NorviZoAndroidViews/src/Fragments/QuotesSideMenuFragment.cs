/*
 * Displays quotes in a RecyclerView with a busy overlay and a fixed empty message, fed by a quotes
 * view model. OnCreateView casts the view model and subscribes to its DataChanged and
 * PropertyChanged events. It then configures the views and binds ErrorMessage, and OnDestroyView
 * unsubscribes both handlers. DataChanged swaps the adapter data and recomputes list or empty
 * visibility on the UI thread. IsBusy changes switch to the progress overlay, and back to that
 * same visibility logic when busy ends.
 */
using System;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using NorviZo.BusinessLogicLayer.ViewModels;
using NorviZo.Android.Views.Contracts;
using Android.Widget;
using System.ComponentModel;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Android.Content.Res;
using Android.Graphics;
using AndroidX.Core.Content;
using Android.Runtime;
using Android.Content;
using NorviZo.Android.Views.Activities;
using Android.OS;
using AndroidX.AppCompat.App;
using NorviZo.Android.Application;
using NorviZo.Android.Views.Adapters;

namespace NorviZo.Android.Views.Fragments
{
    public class QuotesSideMenuFragment : BaseFragment<QuotesSideMenuViewModel>, ISearchListener
	{
		RecyclerView QuoteList;
		View QuoteEmptyView;
		RelativeLayout progress;
		ProgressBar progressBar;
		QuoteListAdapter _quoteListAdapter;

        /// <summary>
        /// Kept as a field so OnDestroyView unsubscribes from the same instance that OnCreateView
        /// subscribed to.
        /// </summary>
        QuotesViewModel _quoteViewModel;

        public override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override global::Android.Views.View OnCreateView(global::Android.Views.LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.view_quote_list, null);

            // Every later call goes through this cast reference rather than ViewModel.
            _quoteViewModel = ViewModel as QuotesViewModel;

            _quoteViewModel.DataChanged += ViewModel_DataChanged;
            _quoteViewModel.PropertyChanged += ViewModelPropertyChanged;

            ConfigureControls(view);
            ConfigureBindings();

            return view;
        }

        public override void OnDestroyView()
        {
            _quoteViewModel.DataChanged -= ViewModel_DataChanged;
            _quoteViewModel.PropertyChanged -= ViewModelPropertyChanged;
            base.OnDestroyView();
        }

        void ConfigureControls(global::Android.Views.View parent)
        {
            QuoteList = parent.FindViewById<RecyclerView>(Resource.Id.quotesRecyclerView);
            QuoteEmptyView = parent.FindViewById(Resource.Id.quotes_empty_view);
            // The empty text is set once here. Unlike the projects screen, it does not change with
            // search or connectivity.
            QuoteEmptyView.FindViewById<TextView>(Resource.Id.tvEmpty).Text = "There are no quotes available.";
            progress = parent.FindViewById<RelativeLayout>(Resource.Id.progress);

            progressBar = parent.FindViewById<ProgressBar>(Resource.Id.progressBarBusy);
            // Tints the indeterminate spinner with the MenuSelectionBar color. Multiply mode
            // scales each pixel of the drawable's own colors by that color.
            progressBar.IndeterminateDrawable.SetColorFilter(new global::Android.Graphics.Color(AndroidX.Core.Content.ContextCompat.GetColor(this.Context, Resource.Color.MenuSelectionBar)), global::Android.Graphics.PorterDuff.Mode.Multiply);

            // The useTabletLayout resource bool selects a three-column grid on tablets and a
            // vertical list otherwise.
            if (Resources.GetBoolean(Resource.Boolean.useTabletLayout))
            {
                QuoteList.SetLayoutManager(new GridLayoutManager(Activity, 3));
            }
            else
            {
                QuoteList.SetLayoutManager(new LinearLayoutManager(Activity, LinearLayoutManager.Vertical, false));
            }

            var a = Activity.Application as FieldAndroidApplication;
            var fonts = a.AllFonts;
            _quoteListAdapter = new QuoteListAdapter(_quoteViewModel.QuoteItemWrappers, fonts);
            QuoteList.SetAdapter(_quoteListAdapter);

            // Sets the first state before any view model event arrives, so a model that is already
            // busy shows the overlay at once.
            UpdateBusyState();
        }

        void ConfigureBindings()
        {
            //
            // set up bindings for the ui controls
            //
            var set = this.CreateBindingSet<QuotesSideMenuFragment, QuotesViewModel> ();
            // Binds the fragment's ErrorMessage property to the view model's ErrorMessage.Value.
            set.Bind(this).For(a => a.ErrorMessage)
                .To(vm => vm.ErrorMessage.Value);
            set.Apply();
        }

        public void SearchChanged(string searchText)
        {
            _quoteViewModel.SearchText.Value = searchText;
        }

        /// <summary>
        /// The whole QuoteItemWrappers collection is reassigned, then list or empty visibility is
        /// recomputed, both on the UI thread.
        /// </summary>
        void ViewModel_DataChanged(object sender, EventArgs e)
        {
			Activity.RunOnUiThread(() => {
                _quoteListAdapter.Data = _quoteViewModel.QuoteItemWrappers;
                UpdateVisibility();
			});
        }

        void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Only IsBusy changes are acted on. All other property names are ignored.
            if (args.PropertyName == nameof(QuotesViewModel.IsBusy))
            {
                Activity.RunOnUiThread(() =>
                {
                    UpdateBusyState();
                });
            }
        }

        void UpdateBusyState()
        {
            // While busy, the list and the empty view are both hidden behind the progress layout.
            // Once busy ends, UpdateVisibility picks between them.
            if (_quoteViewModel.IsBusy.Value)
            {
                progress.Visibility = ViewStates.Visible;
                QuoteList.Visibility = ViewStates.Gone;
                QuoteEmptyView.Visibility = ViewStates.Gone;
            }
            else
            {
                progress.Visibility = ViewStates.Gone;
                UpdateVisibility();
            }
        }

		void UpdateVisibility()
        {
            // A null collection and a zero-count collection are treated alike and show the empty
            // message.
            if (_quoteViewModel.QuoteItemWrappers == null || _quoteViewModel.QuoteItemWrappers.Count == 0)
            {
                QuoteList.Visibility = ViewStates.Gone;
                QuoteEmptyView.Visibility = ViewStates.Visible;
            }
            else
            {
                QuoteList.Visibility = ViewStates.Visible;
                QuoteEmptyView.Visibility = ViewStates.Gone;
            }
        }
    }
}
