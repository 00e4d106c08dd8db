/*
 * Displays a sample event template card with its name, title, sample point count and matrix icons,
 * and marks selection through the card background. Configure fills only the content. Selection is
 * set only through the Selected setter, so a recycled row keeps its previous background until
 * Selected is assigned.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using NorviZo.Android.Views.Controls;
using NorviZo.BusinessLogicLayer.Models;
using System.Collections.Generic;
using Xamarin.Essentials;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class SampleEventTemplateViewHolder : BaseViewHolder
    {
        /// <summary>
        /// Backing value for Selected. It changes only through the setter, which also repaints the
        /// card.
        /// </summary>
        bool _selected;
        public View CardParent { get; private set; }

        public TextView TemplateName { get; private set; }

        public TextView Title { get; private set; }

        public TextView TextPoints { get; private set; }

        public MatricesIconView MatricesIconView { get; private set; }

        /// <summary>
        /// True applies the pale blue card drawable. False replaces the background drawable with
        /// plain white resolved from the card's context.
        /// </summary>
        public bool Selected
        {
            get => _selected;
            set
            {
                _selected = value;

                if (value == true)
                {
                    CardParent.SetBackgroundResource(Resource.Drawable.card_pale_blue);
                }
                else
                {
                    CardParent.SetBackgroundColor(new Color(ContextCompat.GetColor(CardParent.Context, Resource.Color.white)));
                }
            }
        }

        public SampleEventTemplateViewHolder(View itemView) : base(itemView)
        {
            CardParent = itemView.FindViewById(Resource.Id.CardParent);
            // Title reads from the view with id DateLabel in this layout.
            Title = itemView.FindViewById<TextView>(Resource.Id.DateLabel);
            TemplateName = itemView.FindViewById<TextView>(Resource.Id.TemplateName);
            TextPoints = itemView.FindViewById<TextView>(Resource.Id.TextPoints);
            MatricesIconView = itemView.FindViewById<MatricesIconView>(Resource.Id.MatricesIconView);
        }

        public void Configure(string templateName, string name, int samplePointCount, IEnumerable<BusinessLogicLayer.Models.Matrix> matrices)
        {
            TemplateName.Text = templateName;
            Title.Text = name;
            // The count is formatted as given, for example 3 gives "3 Sample Points".
            TextPoints.Text = $"{samplePointCount} Sample Points";
            MatricesIconView.Matrices = matrices;
        }
    }
}
