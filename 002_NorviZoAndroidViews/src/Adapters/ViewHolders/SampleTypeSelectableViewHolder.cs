/*
 * Fills a selectable sample type row. The matrix picks an icon through the converter, the name
 * goes to a label, and the tick image's Selected state marks the choice.
 */
using Android.Views;
using Android.Widget;
using NorviZo.Android.ValueConverters;
using NorviZo.BusinessLogicLayer.Models;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class SampleTypeSelectableViewHolder : BaseViewHolder
    {
        public ImageView Icon { get; set; }
        public TextView Name { get; set; }
        public ImageView TickBtn { get; set; }

        public SampleTypeSelectableViewHolder(View itemView) : base(itemView)
        {
            Icon = itemView.FindViewById<ImageView>(Resource.Id.typeImage);
            Name = itemView.FindViewById<TextView>(Resource.Id.typeName);
            TickBtn = itemView.FindViewById<ImageView>(Resource.Id.switchBtn);
        }

        public void Configure(Matrix matrix, string name, bool isSelected)
        {
            var c = new MatrixToIconImageConverter();
            var img = c.Convert(matrix);

            // Ids that aren't positive are skipped, which leaves the previous icon in place on a
            // recycled row.
            if (img > 0)
            {
                Icon.SetImageResource(img);
            }

            Name.Text = name;
            TickBtn.Selected = isSelected;
        }
    }
}
