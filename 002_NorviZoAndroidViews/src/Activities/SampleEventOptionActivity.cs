/*
 * Presents a transparent overlay menu of sample event options. The adapter is not created here:
 * its key arrives in the launching intent's bundle and is used to fetch a prepared adapter from
 * SampleOptionsActionHelper, which is then given the menu and cancel containers to fill. Tapping
 * an option or the background finishes the activity with a custom exit animation.
 */
using Android.App;
using Android.OS;
using AndroidX.AppCompat.App;
using Android.Views;
using Android.Widget;
using Android.Content;
using NorviZo.Android.Helpers;
using NorviZo.Android.Views.Adapters;

namespace NorviZo.Android.Views.Activities
{
    [Activity(Label = "SampleEventOptionActivity", Theme = "@style/AppThemeTransparent")]
    public class SampleEventOptionActivity : AppCompatActivity
    {
        private View _parentView;
        private LinearLayout _menuParent;
        private FrameLayout _cancelParent;
        private SampleEventOptionsAdapter _adapter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_sample_event_opt);

            _parentView = FindViewById(Resource.Id.parent);
            _menuParent = FindViewById<LinearLayout>(Resource.Id.menuParent);
            _cancelParent = FindViewById<FrameLayout>(Resource.Id.cancelParent);

            var bundle = Intent.GetBundleExtra("Adapter");
            // The launching intent must carry a bundle under "Adapter" that holds "AdapterKey";
            // without it, bundle is null at this line.
            var key = bundle.GetString("AdapterKey");

            _adapter = SampleOptionsActionHelper.Instance.GetAdapter(key);
            _adapter.SetContainerViews(_menuParent, _cancelParent);
            _adapter.ItemClickedEvent += ItemClicked;

            _parentView.Click += ParentViewClicked;

            OverridePendingTransition(Resource.Animation.slide_in_up, 2130772006);
        }

        protected override void OnDestroy()
        {
            _adapter.Cleanup();
            _adapter.ItemClickedEvent -= ItemClicked;
            _parentView.Click -= ParentViewClicked;

            base.OnDestroy();
        }

        void ItemClicked(object sender, System.EventArgs e) {
            // OverridePendingTransition is called right after Finish so these animations replace
            // the default exit transition.
            Finish();
            OverridePendingTransition(2130772006, 2130772002);
        }

        void ParentViewClicked(object sender, System.EventArgs args)
        {
            Finish();
            OverridePendingTransition(2130772006, 2130772002);
        }
    }
}
