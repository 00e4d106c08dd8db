/*
 * Shows a card for an earlier set of sample points, with its name, point count and matrix icons,
 * plus a selection flag that restyles the card.
 */
using System.Collections.Generic;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using NorviZo.Android.Views.Controls;
using NorviZo.BusinessLogicLayer.Models;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
	public class PreviousSamplePointsViewHolder : BaseViewHolder
	{
		private bool _selected;

		public View CardParent { get; private set; }
		public TextView Title { get; private set; }
		public TextView TextPoints { get; private set; }
		public MatricesIconView MatricesIconView { get; private set; }
		/// <summary>
		/// Setting Selected repaints at once: true applies a drawable resource and false applies a
		/// solid colour. The setter repaints even when the value is unchanged.
		/// </summary>
		public bool Selected
		{
			get => _selected;
			set
			{
				_selected = value;
				if (value)
					CardParent.SetBackgroundResource(2131165490);
				else
					CardParent.SetBackgroundColor(new Color(ContextCompat.GetColor(CardParent.Context, Resource.Color.colorBasicLabel)));
			}
		}

		public PreviousSamplePointsViewHolder(View itemView) : base(itemView)
		{
			CardParent = itemView.FindViewById(Resource.Id.cardParent);
			Title = itemView.FindViewById<TextView>(2131296683);
			TextPoints = itemView.FindViewById<TextView>(Resource.Id.textPoints);
			MatricesIconView = itemView.FindViewById<MatricesIconView>(Resource.Id.matricesIconView);
		}

		public void Configure(string name, int samplePointCount, IEnumerable<Matrix> matrices)
		{
			Title.Text = name;
			// A count of 4 reads "4 Sample Points".
			TextPoints.Text = $"{samplePointCount} Sample Points";
			// How the matrices are drawn is left to the custom view.
			MatricesIconView.Matrices = matrices;
		}
	}
}
