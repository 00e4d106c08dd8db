/*
 * Lists the team's users and pending users in one RecyclerView and confirms status changes through
 * a dialog. OnCreateView subscribes to both collections and to the view model's PropertyChanged,
 * and OnDestroyView removes the same handlers. The error, success and busy banners come from
 * MvvmCross bindings. When the view model reports UserNeedsToUpdateStatus, a Suspend or Activate
 * dialog is shown on the UI thread, and confirming it calls UpdateUserStatus.
 */
using MvvmCross.Platforms.Android.Binding.BindingContext;
using System;
using System.ComponentModel;
using System.Collections.Specialized;
using Android.App;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Views.Adapters;
using NorviZo.Android.Views.Alerts;
using NorviZo.BusinessLogicLayer.ViewModels;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;
using MvvmCross.Binding.BindingContext;

namespace NorviZo.Android.Views.Fragments
{
	public class ManageTeamFragment : BaseFragment<ManageTeamViewModel>
	{
		RecyclerView dataList;
		ManageTeamAdapter _adapter;
		ManageTeamViewModel _viewModel;

		#region View Setup
		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			var view = this.BindingInflate(Resource.Layout.fragment_manage_team, null);

			_viewModel = ViewModel as ManageTeamViewModel;

			dataList = view.FindViewById<RecyclerView>(Resource.Id.base_datalist);
			dataList.SetLayoutManager(new LinearLayoutManager(Activity));
			// The adapter takes the view model itself, so a change in either collection just
			// rebinds it rather than passing items.
			_adapter = new ManageTeamAdapter(dataList, _viewModel);
			dataList.SetAdapter(_adapter);

			_viewModel.PropertyChanged += ViewModelPropertyChanged;
			_viewModel.Users.CollectionChanged += ViewModelCollectionChanged;
			// Users and PendingUsers share one handler because a change in either redraws the
			// whole list.
			_viewModel.PendingUsers.CollectionChanged += ViewModelCollectionChanged;

			ConfigureBindings();
			return view;
		}

		public override void OnDestroyView()
		{
			_viewModel.PropertyChanged -= ViewModelPropertyChanged;
			_viewModel.Users.CollectionChanged -= ViewModelCollectionChanged;
			_viewModel.PendingUsers.CollectionChanged -= ViewModelCollectionChanged;
			base.OnDestroyView();
		}

		void ConfigureBindings()
		{
			// Binds the fragment's own ErrorMessage, SuccessMessage and BusyState to the Value of
			// the matching view-model wrappers. Nothing takes effect until Apply runs.
			var set = this.CreateBindingSet<ManageTeamFragment, ManageTeamViewModel>();

			//Message Banner
			set.Bind(this)
				.For(v => v.ErrorMessage)
				.To(vm => vm.ErrorMessage.Value);
			set.Bind(this)
				.For(v => v.SuccessMessage)
				.To(vm => vm.SuccessMessage.Value);

			set.Bind(this)
				.For(v => v.BusyState)
				.To(vm => vm.BusyState.Value);

			set.Apply();
		}
		#endregion

		void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			if ("UserNeedsToUpdateStatus" == args.PropertyName)
				Activity.RunOnUiThread(() => ShowUpdateUserDialog(_viewModel.UserNeedsToUpdateStatus));
		}

		void ViewModelCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
		{
			_adapter.NotifyDataSetChanged();
		}

		void ShowUpdateUserDialog(User user)
		{
			// A null user or a locked user gets no dialog at all.
			if (user != null && User.StatusEnum.Locked != user.Status)
			{
				// Active users are offered Suspend. Every other non-locked status is offered
				// Activate.
				var updateAction = user.Status == User.StatusEnum.Active ? "Suspend" : "Activate";
				// The title joins the action and the name, for example "Suspend" plus a space plus
				// FullName.
				var alert = SuspendUserAlert.NewInstance(updateAction + " " + user.FullName, async () =>
				{
					// Only a successful update redraws the list. A failed one leaves the rows as
					// they were.
					var successful = await _viewModel.UpdateUserStatus(user);
					if (successful)
						_adapter.NotifyDataSetChanged();
				});
				alert.Show((Activity as AndroidX.AppCompat.App.AppCompatActivity).SupportFragmentManager, "suspend");
			}
		}
	}
}
