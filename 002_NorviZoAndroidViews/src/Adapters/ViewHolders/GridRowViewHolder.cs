/*
 * Caches the four labels of a grid row (index, name, soil depth and collected state) for the
 * adapter to fill. CollectedState's setter is private, while the others are internal.
 */
using System;
using Android.Views;
using Android.Widget;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class GridRowViewHolder : BaseViewHolder
    {
		public TextView Index { get; internal set; }
		public TextView Title { get; internal set; }
		public TextView SoilDepth { get; internal set; }
        public TextView CollectedState { get; private set; }

        public GridRowViewHolder(View view) : base(view)
		{
			Index = view.FindViewById<TextView>(Resource.Id.colIndex);
			Title = view.FindViewById<TextView>(Resource.Id.samplePtName);
			SoilDepth = view.FindViewById<TextView>(Resource.Id.soilDepth);
            CollectedState = view.FindViewById<TextView>(Resource.Id.samplePtState);
        }
    }
}
