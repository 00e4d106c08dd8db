/*
 * Shows a bottle title with a remove icon that runs a command supplied by the caller. Configure
 * stores the command and the text, and the click handler executes the command stored last.
 */
using System;
using System.Windows.Input;
using Android.Views;
using Android.Widget;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class NonCaldevikBottleViewHolder : BaseViewHolder
    {
        ICommand _removeCommand;

        public ImageView RemoveIcon { get; private set; }

        public TextView BottleLabel { get; private set; }

        public NonCaldevikBottleViewHolder(View itemView) : base(itemView)
        {
            RemoveIcon = itemView.FindViewById<ImageView>(Resource.Id.CloseIcon);
            BottleLabel = itemView.FindViewById<TextView>(Resource.Id.BottleLabel);   
        }

        public void Configure(string title, ICommand removeCommand)
        {
            _removeCommand = removeCommand;

            BottleLabel.Text = title;

            // Removing then adding leaves one click handler on the icon across any number of
            // rebinds.
            RemoveIcon.Click -= RemoveClicked;
            RemoveIcon.Click += RemoveClicked;
        }

        void RemoveClicked(object sender, EventArgs args)
        {
            _removeCommand.Execute(null);
        }
    }
}
