/*
 * Shows a transparent-themed sheet where the user adjusts a count with plus and minus controls,
 * then confirms with Done or dismisses with the close icon. Each control runs a view-model
 * command. The count label is not bound, so after each add or remove the activity re-reads Count
 * and sets the minus control's enabled state from CanRemove. OnCreate shows the starting count,
 * and OnDestroy detaches all four click handlers.
 */
using System;
using Android.App;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using NorviZo.Android.Presenters.Attributes;
using NorviZo.BusinessLogicLayer.ViewModels;

namespace NorviZo.Android.Views.Activities
{
    [Activity(Label = "NonCaldevikBottleCountConfirmationActivity", Theme = "@style/AppThemeTransparent")]
    public class NonCaldevikBottleCountConfirmationActivity : BaseActivity<NonCaldevikBottleCountConfirmationViewModel>
    {
        ImageView crossBtn, increaseCount, decreaseCount;
        TextView count;
        Button doneBtn;


        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_non_caldevik_bottle_count_sheet);
            crossBtn = FindViewById<ImageView>(Resource.Id.close);
            increaseCount = FindViewById<ImageView>(Resource.Id.count_plus);
            decreaseCount = FindViewById<ImageView>(Resource.Id.count_minus);
            count = FindViewById<TextView>(Resource.Id.count);
            doneBtn = FindViewById<Button>(Resource.Id.doneBtn);
            crossBtn.Click += CrossClicked;
            increaseCount.Click += IncreaseClicked;
            decreaseCount.Click += DecreaseClicked;
            doneBtn.Click += DoneClicked;
            UpdateCountLabel();
        }

        /// <summary>
        /// Overridden with an empty body so the base class's orientation handling does not run for
        /// this sheet.
        /// </summary>
        protected override void UpdateRequestedOrientation()
        {
        }


        protected override void OnDestroy()
        {
            crossBtn.Click -= CrossClicked;
            increaseCount.Click -= IncreaseClicked;
            decreaseCount.Click -= DecreaseClicked;
            doneBtn.Click -= DoneClicked;
            base.OnDestroy();
        }

        private void CrossClicked(object sender, EventArgs args)
        {
            ViewModel.DoCancelCommand.Execute(null);
        }
        private void IncreaseClicked(object sender, EventArgs args)
        {
            // The command runs first so the label and the minus control read updated values. Going
            // from 1 to 2, for example, shows "2" and enables minus if CanRemove is now true.
            ViewModel.DoAddCommand.Execute(null);
            UpdateCountLabel();
            decreaseCount.Enabled = ViewModel.CanRemove.Value;
        }
        private void DecreaseClicked(object sender, EventArgs args)
        {
            ViewModel.DoRemoveCommand.Execute(null);
            UpdateCountLabel();
            // After a remove, CanRemove may become false, which disables the minus control so the
            // count can't go below what the view model allows.
            decreaseCount.Enabled = ViewModel.CanRemove.Value;
        }
        private void DoneClicked(object sender, EventArgs args)
        {
            ViewModel.DoDoneCommand.Execute(null);
        }
        private void UpdateCountLabel()
        {
            // Count is formatted with ToString, so 5 shows as "5".
            count.Text = ViewModel.Count.Value.ToString();
        }
    }
}
