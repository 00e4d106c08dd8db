using System;
using Android.OS;
using Android.Widget;
using NorviZo.BusinessLogicLayer.ViewModels.Base;

namespace NorviZo.Android.Views.Activities
{
    /// <summary>
    /// A message and an OK button over the screen below, for the popups that only confirm. OK and
    /// back both run OkClicked, so the screen that opened the popup always gets its result.
    /// </summary>
    public abstract class PopupBaseActivity<TViewModel> : BaseActivity<TViewModel>
        where TViewModel : ViewModelBase
    {
        Button ok;

        protected virtual int LayoutId => Resource.Layout.popup_message;

        protected abstract string Message { get; }

        protected abstract void OkClicked();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(LayoutId);

            FindViewById<TextView>(Resource.Id.message).Text = Message;
            ok = FindViewById<Button>(Resource.Id.ok);
            ok.Click += OkButtonClicked;
        }

        protected override void OnDestroy()
        {
            ok.Click -= OkButtonClicked;
            base.OnDestroy();
        }

        public override void OnBackPressed()
        {
            OkClicked();
        }

        void OkButtonClicked(object sender, EventArgs args)
        {
            OkClicked();
        }
    }
}
