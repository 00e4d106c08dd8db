/*
 * Row holder with no child lookups; it keeps only the inherited Parent reference.
 */
using Android.Views;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class CreateCOCViewHolder : BaseViewHolder
    {
        public CreateCOCViewHolder(View view) : base(view)
        {
        }
    }
}
