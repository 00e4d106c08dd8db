/*
 * Shows the account screen as a RecyclerView list and sends two logout requests through one
 * confirmation dialog: the adapter's change-region callback and the IActionHandler action. Only
 * the dialog's confirm callback calls Logout on the view model.
 */
using MvvmCross.Platforms.Android.Binding.BindingContext;
using System;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Views.Adapters;
using NorviZo.Android.Views.Alerts;
using NorviZo.Android.Views.Contracts;
using NorviZo.BusinessLogicLayer.ViewModels;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Plugin.Color;
using MvvmCross.Plugin.Visibility;

namespace NorviZo.Android.Views.Fragments
{
	public class MyAccountFragment : BaseFragment<MyAccountViewModel>, IActionHandler
	{
		RecyclerView dataList;
		MyAccountAdapter _adapter;
		MyAccountViewModel _viewModel;

		#region View Setup
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			var view = this.BindingInflate(Resource.Layout.fragment_account, null);
			_viewModel = ViewModel as MyAccountViewModel;

			dataList = view.FindViewById<RecyclerView>(Resource.Id.base_datalist);
			dataList.SetLayoutManager(new LinearLayoutManager(Activity));
			// OnChangeRegionHandler is handed to the adapter as an event handler. Changing region
			// is done by logging out and back in.
			_adapter = new MyAccountAdapter(dataList, _viewModel, OnChangeRegionHandler);
			dataList.SetAdapter(_adapter);

			return view;
		}

		void HandleLogout(string title, string message)
		{
			// Logout runs only inside the callback given to the dialog, so showing the dialog by
			// itself changes nothing.
			var alert = new LogoutUserAlert(title, message, async () =>
			{
				_viewModel.Logout();
			});
			alert.Show((Activity as AndroidX.AppCompat.App.AppCompatActivity).SupportFragmentManager, "LogoutUser");
		}

		void OnChangeRegionHandler(object sender, EventArgs args)
		{
			HandleLogout("Change Region", "To change regions you will need to log out and log back in again.");
		}
        #endregion

        #region IActionHandler implementation
        /// <summary>
        /// Entry point for the IActionHandler contract. It shows the plain logout confirmation.
        /// </summary>
        public void HandleAction(Action cancelAction)
		{
			HandleLogout("Logout", "Are you sure you want to logout?");
		}
		#endregion
	}
}
