/*
 * Asks the user to confirm a split, showing Message and running the action passed to NewInstance
 * only when the confirm button is tapped. Message is copied into the text view once in
 * OnCreateView, so it must be set before the dialog is shown; later changes are not displayed.
 * Both buttons dismiss the dialog, and confirm invokes SplitAction first.
 */
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using System;

namespace NorviZo.Android.Views.Alerts
{
    public class ConfirmSplitFragment : DialogFragment
    {
        /// <summary>
        /// The exposed buttons stay null until OnCreateView has run.
        /// </summary>
        public Button ConfirmButton { get; private set; }
        public Button CancelButton { get; private set; }
        TextView MessageTextView { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// Set through NewInstance or from the same assembly. It is not saved, so it is null in an
        /// instance that the system re-creates.
        /// </summary>
        internal Action SplitAction;

        public static ConfirmSplitFragment NewInstance(Action splitAction)
        {
            var frag = new ConfirmSplitFragment
            {
                SplitAction = splitAction
            };
            return frag;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetStyle(StyleNoTitle, 0);
        }


        public override void Show(FragmentManager manager, string tag)
        {
            var ft = manager.BeginTransaction();
            ft.Add(this, tag);
            ft.CommitAllowingStateLoss();
        }


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var viewId = Resource.Layout.cell_alert_split;

            var view = inflater.Inflate(viewId, container, false);

            ConfirmButton = view.FindViewById<Button>(Resource.Id.OkayButton);
            CancelButton = view.FindViewById<Button>(Resource.Id.CancelButton);
            MessageTextView = view.FindViewById<TextView>(Resource.Id.MessageView);

            MessageTextView.Text = Message;

            ConfirmButton.Click += ConfirmClicked;
            CancelButton.Click += CancelClicked;


            return view;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
        }

        public override void OnResume()
        {
            base.OnResume();

            // The window is a fixed 330 by 210 dp, with each side converted to pixels and rounded
            // to the nearest value by the added 0.5.
            int width = (int)(TypedValue.ApplyDimension(ComplexUnitType.Dip, 330, Resources.DisplayMetrics) + 0.5);
            int height = (int)(TypedValue.ApplyDimension(ComplexUnitType.Dip, 210, Resources.DisplayMetrics) + 0.5);

            if (Dialog != null)
            {
                Dialog.Window.SetLayout(width, height);
                Dialog.Window.SetGravity(GravityFlags.Center);
            }
        }

        public override void OnDismiss(IDialogInterface dialog)
        {
            base.OnDismiss(dialog);
        }

        private void ConfirmClicked(object sender, EventArgs args)
        {
            // A null SplitAction still dismisses, so confirm then behaves like cancel.
            SplitAction?.Invoke();
            Dismiss();
        }

        private void CancelClicked(object sender, EventArgs args)
        {
            // Cancel only closes; it passes no callback back to the caller.
            Dismiss();
        }
    }
}
