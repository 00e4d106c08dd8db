using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.ServiceAccessLayer.User;
using MvvmCross.ViewModels;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;

namespace NorviZo.BusinessLogicLayer.ViewModels.Base
{
    /// <summary>
    /// Common state for every screen: connectivity, busy flags and messages, bound by the UI.
    /// </summary>
    public abstract class ViewModelBase : MvxViewModel, IViewModelBase
    {
        /// <summary>
        /// Observable Property that the UI reacts to
        /// </summary>
        public ObservableProperty<bool> HasActiveConnection { get; private set; } = 
                new ObservableProperty<bool>(false);
        
        /// <summary>
        /// Observable Property that the UI reacts to
        /// </summary>
        public ObservableProperty<bool> IsBusy { get; private set; } = 
                new ObservableProperty<bool>(false);
        
        /// <summary>
        /// Observable Property that the UI reacts to
        /// </summary>
        public ObservableProperty<bool> IsEmpty { get; private set; } = 
                new ObservableProperty<bool>(false);
        
        /// <summary>
        /// Observable Property that the UI reacts to
        /// </summary>
        public ObservableProperty<BusyState> BusyState { get; private set; } = 
                new ObservableProperty<BusyState>(Models.BusyState.Idle);
        
        /// <summary>
        /// Observable Property that the UI reacts to
        /// </summary>
        public ObservableProperty<string> ErrorMessage { get; private set; } = 
                new ObservableProperty<string>();
        
        /// <summary>
        /// Observable Property that the UI reacts to
        /// </summary>
        public ObservableProperty<string> SuccessMessage { get; private set; } =
                new ObservableProperty<string>();
        
        public const string ViewHost = "ViewHost";
        public string ContainerId { get; set; }
        protected readonly ILogger Logger;

        public IUser CurrentUser => IdentityManager.Shared.User;
        
        protected ViewModelBase(ILogger logger)
        {
            Logger = logger;
            
            // Set initial value of HasActiveConnection
            HasActiveConnection.Value = CrossConnectivity.Current.IsConnected;
            CrossConnectivity.Current.ConnectivityChanged += Current_ConnectivityChanged;
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // CrossConnectivity.Current is shared, so the handler must come off here or this view
            // model stays referenced.
            CrossConnectivity.Current.ConnectivityChanged -= Current_ConnectivityChanged;
            
            base.ViewDestroy(viewFinishing);
        }

        private void Current_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            HasActiveConnection.Value = CrossConnectivity.Current.IsConnected;
        }
    }
}
