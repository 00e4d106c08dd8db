/*
 * Shows a logout confirmation dialog with a title, a message, a logout button and a cancel button.
 * The logout button awaits the caller's LogoutAction and then dismisses the dialog, while cancel
 * only dismisses it. Title and message are also stored in the fragment's Arguments bundle, so
 * OnCreate can restore them when Android recreates the fragment through the parameterless
 * constructor. OnResume then sizes the window to 330dp wide and centers it.
 */
using System;
using System.Threading.Tasks;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace NorviZo.Android.Views.Alerts
{
    public class LogoutUserAlert : DialogFragment
    {
        #region Properties

        private TextView _titleTextView;
        private TextView _messageTextView;
        private Button logout;
        private Button cancelBtn;
        private string _title;
        private string _message;
        /// <summary>
        /// Not written to Arguments, so it is set only by the three-argument constructor or by a
        /// caller assigning it directly.
        /// </summary>
        public Func<Task> LogoutAction { get; set; }
        #endregion

        #region Constructors
        public LogoutUserAlert()
        {
        }

        public LogoutUserAlert(string title, string message, Func<Task> action)
        {
            LogoutAction = action;
            _title = title;
            _message = message;

            var args = new Bundle();
            args.PutString("title", title);
            args.PutString("message", message);
            Arguments = args;
        }
        #endregion

        #region Android Overriden Methods
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Arguments is null when the parameterless constructor was used and no bundle was set;
            // the fields then stay null and the text views get no text.
            if (Arguments != null)
            {
                _title = Arguments.GetString("title");
                _message = Arguments.GetString("message");
            }

            SetStyle(StyleNoTitle, 0);
        }

        public override void Show(FragmentManager manager, string tag)
        {
            FragmentTransaction transaction = manager.BeginTransaction();
            transaction.Add(this, tag);
            // Allowing state loss means Show does not throw when called after the host has saved
            // its state, but the add can then be lost if the activity is restored.
            transaction.CommitAllowingStateLoss();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.alert_logout_user, container, false);

            _titleTextView = view.FindViewById<TextView>(Resource.Id.titleTxt);
            _messageTextView = view.FindViewById<TextView>(Resource.Id.message);
            logout = view.FindViewById<Button>(Resource.Id.logoutbtn);
            cancelBtn = view.FindViewById<Button>(Resource.Id.cancelbtn);
            
               _titleTextView.Text = _title;
               _messageTextView.Text = _message;
              

            // The dialog stays open until LogoutAction completes and is dismissed only afterwards.
            // If the task throws, Dismiss is never reached. If LogoutAction is null (for example
            // after the dialog is recreated), the dialog is only dismissed.
            logout.Click += async (sender, e) =>
            {
                if (LogoutAction != null)
                    await LogoutAction();
                Dismiss();
            };

            cancelBtn.Click += CancelClicked;



            return view;
        }


        public override void OnDestroyView()
        {
            cancelBtn.Click -= CancelClicked;

            base.OnDestroyView();
        }

        public override void OnResume()
        {
            base.OnResume();

            // The 330dp width is converted to pixels and rounded by adding 0.5 before truncating;
            // at density 2.75, 907.5 + 0.5 = 908.0 gives 908.
            var width = (int)(TypedValue.ApplyDimension(ComplexUnitType.Dip, 330, Resources.DisplayMetrics) + 0.5f);
            var height = (int)ViewGroup.LayoutParams.WrapContent;

            // Dialog may be null, and then the window keeps its default layout.
            if(Dialog != null)
            {
                Dialog.Window.SetLayout(width, height);
                Dialog.Window.SetGravity(GravityFlags.Center);
            }
            
        }
        #endregion

        #region Private Methods

        private void CancelClicked(object sender, EventArgs args)
        {
            Dismiss();
        }
        #endregion
    }
}
