/*
 * Binds one option row and turns taps into command execution. The image, the text and the row
 * container all route to one handler, which runs the bound action's command and then raises
 * ItemClickedEvent. SetOption must come before the first tap, because the handler reads the stored
 * action.
 */
using System;
using Android.Views;
using Android.Widget;


namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class SampleOptionsViewHolder
    {

        SampleEventOptionAction _action;

        public ImageView OptionsImage { get; set; }
        public TextView OptionsText { get; set; }
        public View Divider { get; set; }
        public View Parent { get; set; }
        public event EventHandler ItemClickedEvent;

        public SampleOptionsViewHolder (View view)
        {
            OptionsImage = view.FindViewById<ImageView>(2131296853);
            OptionsText = view.FindViewById<TextView>(Resource.Id.optionName);
			Divider = view.FindViewById<View>(Resource.Id.divider);
            Parent = view.FindViewById<View>(Resource.Id.optionsParent);

            // The image and text views may be missing from the layout and are checked for null.
            // The container is not checked, so it must exist.
            if (OptionsImage != null)
            {
                OptionsImage.Click += ItemClicked;
            }

            if (OptionsText != null)
            {
                OptionsText.Click += ItemClicked;
            }

            Parent.Click += ItemClicked;
        }


        public void SetOption (SampleEventOptionAction action, bool hideDivider = false)
        {
            _action = action;
            if (OptionsText != null)
                OptionsText.Text = action.Title;

            if (OptionsImage != null)
            {
                OptionsImage.SetBackgroundResource(action.ImageResource);
            }

            // Invisible, rather than Gone, keeps the divider's space in the layout.
            if (hideDivider && Divider != null)
            {
                Divider.Visibility = ViewStates.Invisible;
            }
        }

        /// <summary>
        /// Mirrors the constructor's subscriptions, using the same null checks.
        /// </summary>
        public void Cleanup()
        {
            if (OptionsImage != null)
                OptionsImage.Click -= ItemClicked;
            if (OptionsText != null)
                OptionsText.Click -= ItemClicked;
            Parent.Click -= ItemClicked;
        }


        void ItemClicked (object sender, EventArgs args)
        {
            _action.ActionHandler?.Execute (null);
            ItemClickedEvent?.Invoke(this, EventArgs.Empty);
        }
    }
}
