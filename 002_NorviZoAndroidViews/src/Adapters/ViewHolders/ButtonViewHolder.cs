/*
 * Binds a button row: Configure sets the title and command, and a click executes the stored
 * command with a null parameter, doing nothing when no command was given.
 */
using System.Windows.Input;
using Android.Views;
using Android.Widget;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class ButtonViewHolder : BaseViewHolder
    {
        public Button ActionButton { get; set; }

        ICommand _actionCommand;

        public ButtonViewHolder(View itemView) : base(itemView)
        {
            ActionButton = itemView.FindViewById<Button>(Resource.Id.button_submit);
        }

        public void Configure(string title, ICommand action)
        {
            _actionCommand = action;

            ActionButton.Text = title;
            // Detach then attach, so reconfiguring a recycled holder leaves a single click
            // handler.
            ActionButton.Click -= ActionClicked;
            ActionButton.Click += ActionClicked;
        }

        void ActionClicked(object sender, System.EventArgs args)
        {
            _actionCommand?.Execute(null);
        }
    }
}
