/*
 * Holds the views of one list row and fills them from plain values passed to Configure. The matrix
 * list drives both a text label, built by a converter, and an icon control. The name, number,
 * last-updated text and count are copied straight into labels. View lookups happen once in the
 * constructor, so Configure can run again on every rebind.
 */
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using NorviZo.Android.Views.Controls;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.ValueConverters;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class ActiveCOCViewHolder : BaseViewHolder
    {
        public TextView SampleType { get; private set; }
        public MatricesIconView MatricesIconView { get; private set; }
        public TextView SampleName { get; private set; }
        public TextView CocNum { get; private set; }
        public TextView DateTitle { get; private set; }
        public TextView DateText { get; private set; }
        public TextView CountLabel { get; private set; }

        public ActiveCOCViewHolder(View view) : base(view)
        {
            SampleType = view.FindViewById<TextView>(Resource.Id.sampleType);
            MatricesIconView = view.FindViewById<MatricesIconView>(Resource.Id.matricesContainer);
            SampleName = view.FindViewById<TextView>(Resource.Id.sampleName);
            CocNum = view.FindViewById<TextView>(Resource.Id.cocNumber);
            DateTitle = view.FindViewById<TextView>(Resource.Id.lastUpdatedTitle);
            DateText = view.FindViewById<TextView>(Resource.Id.lastUpdatedText);
            CountLabel = view.FindViewById<TextView>(Resource.Id.samplePointCount);
        }

        /// <summary>
        /// Every argument overwrites what the previous item showed, so a recycled holder keeps
        /// nothing stale; DateTitle is looked up in the constructor but left untouched here.
        /// </summary>
        public void Configure(List<Matrix> matrices, string name, string num, string lastUpdated, string count) {
            SampleType.Text = new MatricesToStringConverter().Convert(matrices);
            MatricesIconView.Matrices = matrices;
            SampleName.Text = name;
            CocNum.Text = num;
            DateText.Text = lastUpdated;
            CountLabel.Text = count;
        }
    }
}
