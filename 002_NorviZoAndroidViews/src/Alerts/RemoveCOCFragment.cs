/*
 * Shows the remove_coc layout with cancel and remove buttons, each of which runs its callback and
 * then dismisses. The callbacks are plain properties set after NewInstance and are not saved.
 * OnSaveInstanceState is overridden to write nothing, so in a re-created dialog the buttons only
 * dismiss.
 */
using System;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace NorviZo.Android.Views.Alerts
{
    public class RemoveCOCFragment : DialogFragment
    {
        private Button cancelBtn;
        private Button removeBtn;

        public static RemoveCOCFragment NewInstance()
        {
            var frag = new RemoveCOCFragment();
            return frag;
        }

        public Action CancelAction { get; set; }
        public Action RemoveAction { get; set; }

        public override void OnSaveInstanceState(Bundle outState)
        {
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
            var view = inflater.Inflate(Resource.Layout.remove_coc, container, false);

            cancelBtn = view.FindViewById<Button>(Resource.Id.CancelButton);
            removeBtn = view.FindViewById<Button>(Resource.Id.remove);

            // Each subscription is paired with a removal in OnDestroyView, giving one subscription
            // per created view.
            cancelBtn.Click += CancelClicked;
            removeBtn.Click += RemoveClicked;

            return view;
        }

        public override void OnDestroyView()
        {
            cancelBtn.Click -= CancelClicked;
            removeBtn.Click -= RemoveClicked;
            base.OnDestroyView();
        }

        public override void OnResume()
        {
            base.OnResume();

            int width = (int)(TypedValue.ApplyDimension(ComplexUnitType.Dip, 330, Resources.DisplayMetrics) + 0.5);
            // The window is 330 by 220 dp. At density 2.625 the height is 577.5 + 0.5, truncated
            // to 578 pixels.
            int height = (int)(TypedValue.ApplyDimension(ComplexUnitType.Dip, 220, Resources.DisplayMetrics) + 0.5);

            if (Dialog != null)
            {
                Dialog.Window.SetLayout(width, height);
                Dialog.Window.SetGravity(GravityFlags.Center);
            }
        }

        private void CancelClicked(object sender, EventArgs args)
        {
            // Cancel reports back to the caller before closing, unlike a plain dismiss.
            CancelAction?.Invoke();
            Dismiss();
        }

        private void RemoveClicked(object sender, EventArgs args)
        {
            // The callback runs while the dialog is still attached, and then the dialog closes.
            RemoveAction?.Invoke();
            Dismiss();
        }
    }
}
