/*
 * Base MvvmCross fragment that turns bindable properties into UI feedback. Setting ErrorMessage or
 * SuccessMessage immediately calls ShowErrorMessage, and changing BusyState shows or hides a
 * loader dialog labelled with the current operation. The error dialog and the loader dialog are
 * kept in fields so the OK handler and HideLoader can dismiss them and clear them.
 */
using System;
using Android.App;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.Utilities;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Views.Fragments;


namespace NorviZo.Android.Views.Fragments
{
    public abstract partial class BaseFragment : MvxFragment
    {
        AlertDialog errorDialog;
        public string ParentId { get; set; }

        #region Properties
        string _errorMessage = null;
        /// <summary>
        /// Every assignment calls ShowErrorMessage, including null or a repeat of the same text.
        /// </summary>
        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                _errorMessage = value;
                ShowErrorMessage(_errorMessage);
            }
        }

        string _successMessage = null;
        /// <summary>
        /// The value goes through ShowSuccessMessage, which forwards it to ShowErrorMessage, so
        /// both messages take the same display path.
        /// </summary>
        public string SuccessMessage
        {
            get { return _successMessage; }
            set
            {
                _successMessage = value;
                ShowSuccessMessage(_successMessage);
            }
        }

        Dialog loaderDialog = null;

        BusyState _busyState;
        public BusyState BusyState
        {
            get { return _busyState; }
            set
            {
                // Assigning the current state again is ignored, so the loader is not reopened; for
                // example, setting Load twice in a row produces one ShowLoader call.
                if (_busyState != value)
                {
                    _busyState = value;
                    switch (_busyState)
                    {
                        case BusyState.Idle:
                            HideLoader();
                            break;
                        case BusyState.Create:
                            ShowLoader("Creating");
                            break;
                        case BusyState.Update:
                            ShowLoader("Updating");
                            break;
                        case BusyState.Delete:
                            ShowLoader("Deleting");
                            break;
                        case BusyState.Load:
                            ShowLoader("Loading");
                            break;
                        case BusyState.Upload:
                            ShowLoader("Uploading");
                            break;
                        case BusyState.Request:
                            ShowLoader("Requesting");
                            break;
                        // Any other value is stored but leaves an open loader as it is.
                        default:
                            break;
                    }
                }
            }
        }
        #endregion
        public void ShowSuccessMessage(string successMessage)
        {
            ShowErrorMessage(successMessage);
        }
        void HandleErrorDialogOkClicked(object sender, EventArgs e)
        {
            // Expects errorDialog to be non-null. The handler is detached before dismissal so the
            // button stops calling into this fragment, and the field is cleared for the next
            // error.
            errorDialog.FindViewById<Button>(Resource.Id.buttonOk).Click -= HandleErrorDialogOkClicked;
            errorDialog.Dismiss();
            errorDialog = null;
        }

        void HideLoader()
        {
            // Does nothing when no loader is open.
            if (loaderDialog != null)
            {
                loaderDialog.Dismiss();
                loaderDialog = null;
            }
        }
    }

    public abstract class BaseFragment<T> : BaseFragment
    {

    }
}
