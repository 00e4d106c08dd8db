/*
 * Provides base classes for MvvmCross dialog fragments. The generic layer applies a frameless
 * rounded-corner style, wires an OK button to the subclass's OkClicked, fixes the window at 330 by
 * 400dp and centers it, and raises Dismissed when the view is destroyed. Subclass layouts must
 * contain the okBtnAlert button and the txtRegissterYourCompany text view, and Configure works
 * only after OnViewCreated has found them.
 */
using System;
using AndroidX.Fragment.App;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace NorviZo.Android.Views.Fragments
{
    public abstract class BaseDialogFragment : MvxDialogFragment
    {
        public string ParentId { get; set; }
    }

    public abstract class BaseDialogFragment<T> : BaseDialogFragment
    {
        public event EventHandler Dismissed;
        Button okBtn;
        TextView register;

        protected abstract void OkClicked(object sender, EventArgs args);

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetStyle(StyleNoFrame, Resource.Style.RoundCornerDialog);
           
        }
      



        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            register = view.FindViewById<TextView>(Resource.Id.txtRegissterYourCompany);
            okBtn = view.FindViewById<Button>(Resource.Id.okBtnAlert);
            okBtn.Click += OkClicked;
            
         }

        public override void OnDestroyView()
        {
            okBtn.Click -= OkClicked;
            // Raised after okBtn is detached and before the base teardown, whatever caused the
            // view to be destroyed.
            Dismissed?.Invoke(this, EventArgs.Empty);
            base.OnDestroyView();
        }

        public override void OnResume()
        {
            base.OnResume();

            var width = (int)(TypedValue.ApplyDimension(ComplexUnitType.Dip, 330, Resources.DisplayMetrics) + 0.5f);
            // Unlike the width-only sizing in LogoutUserAlert, the height is also fixed here:
            // 400dp, rounded the same way as the width.
            var height = (int)(TypedValue.ApplyDimension(ComplexUnitType.Dip, 400, Resources.DisplayMetrics) + 0.5f);

            Dialog.Window.SetLayout(width, height);
            Dialog.Window.SetGravity(GravityFlags.Center);
        }

        protected void Configure(string message)
        {
            register.Text = message;     
        }
    }
}
