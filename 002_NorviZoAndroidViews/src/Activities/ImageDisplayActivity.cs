/*
 * Displays a single photo from a file path held by the view model, with Remove and Done buttons.
 * Done closes the screen through the view model's Cancel. Remove first shows a two-button
 * confirmation alert, and only the alert's Remove button calls the view model's Delete. The image
 * is decoded from disk in OnStart, so it is loaded again each time the screen becomes visible.
 */
using Android.App;
using Android.OS;
using AndroidX.AppCompat.Widget;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using Android.Views;
using Android.Widget;
using Android.Content;
using NorviZo.BusinessLogicLayer.ViewModels;
using System.Collections.Generic;
using AndroidX.Fragment.App;
using NorviZo.Android.Views.Alerts;

namespace NorviZo.Android.Views.Activities
{
    [Activity(Label = "ImageDisplayActivity")]
    [Presenters.Attributes.ModalPresentation(Resource.Animation.slide_in_up)]
    public class ImageDisplayActivity : BaseActivity<ImageDisplayViewModel>
    {
        private Toolbar toolbar;
        private Button remove;
        private Button done;
        private ImageView image;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_image_display);

            toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(true);

            remove = FindViewById<Button>(Resource.Id.remove);
            done = FindViewById<Button>(Resource.Id.done);
            image = FindViewById<ImageView>(Resource.Id.image);

            remove.Click += RemoveClicked;
            done.Click += DoneClicked;
        }

        protected override void OnDestroy()
        {
            remove.Click -= RemoveClicked;
            done.Click -= DoneClicked;

            base.OnDestroy();
        }

        protected override void OnStart()
        {
            base.OnStart();
            // DecodeFile returns null when the file cannot be decoded, which leaves the ImageView
            // without an image.
            image.SetImageBitmap(global::Android.Graphics.BitmapFactory.DecodeFile(ViewModel.ImagePath));
        }

        void DoneClicked(object sender, System.EventArgs args)
        {
            ViewModel.Cancel();
        }

        void RemoveClicked(object sender, System.EventArgs args)
        {
            var buttons = new List<AlertFragment.ActionButton>();
            // This button carries no Action, so choosing it triggers nothing in the view model.
            var btn1 = new AlertFragment.ActionButton
            {
                Title = "Cancel",
                Color = Resource.Color.btn_tertiary_text
            };
            var btn2 = new AlertFragment.ActionButton
            {
                Title = "Remove",
                Color = Resource.Color.btn_tertiary_cancel_text,
                Action = () => ViewModel.Delete()
            };
            buttons.Add(btn1);
            buttons.Add(btn2);
            AlertFragment alert = AlertFragment.NewInstance(string.Empty, "Are you sure you want to remove this photo?", buttons, 0);
            // The tag "Remove" names this alert within the support fragment manager.
            alert.Show(SupportFragmentManager, "Remove");
        }
    }
}
