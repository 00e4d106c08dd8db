/*
 * Adds nothing to InputViewHolder; the constructor only passes the view to the base.
 */
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class VerticalInputViewHolder : InputViewHolder
    {
        public VerticalInputViewHolder(View itemView) : base(itemView)
        {
        }
    }
}
