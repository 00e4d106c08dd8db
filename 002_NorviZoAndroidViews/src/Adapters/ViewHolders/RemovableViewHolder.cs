/*
 * Shows an email with a cross icon; clicking the cross runs the removal command with the index
 * given to Configure.
 */
using System.Windows.Input;
using Android.Views;
using Android.Widget;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class RemovableViewHolder : BaseViewHolder
    {
        public TextView EmailValue { get; set; }
        public ImageView Cross { get; set; }
        ICommand RemoveCommand { get; set; }
        int _index { get; set; }

        public RemovableViewHolder(View itemView) : base(itemView)
        {
            EmailValue = itemView.FindViewById<TextView>(Resource.Id.activity_email);
            Cross = itemView.FindViewById<ImageView>(Resource.Id.activity_closeIcon);
        }

        public void Configure(string value, int index, ICommand action)
        {
            EmailValue.Text = value;
            // The index is captured when Configure runs, so after items shift it is current again
            // only once the row is rebound.
            _index = index;

            RemoveCommand = action;

            // Detach then attach keeps one click handler per recycled holder.
            Cross.Click -= CrossClicked;
            Cross.Click += CrossClicked;
        }

        void CrossClicked(object sender, System.EventArgs args)
        {
            RemoveCommand.Execute(_index);
        }



    }
}
