/*
 * Fills a completed sample event row from a quote sample event wrapper. The constructor looks up
 * the text views and the matrices icon view once. Configure then copies quote, matrix, numbering,
 * date, sample point count and primary sampler values into them. No events are subscribed, so
 * rebinding only overwrites the shown values.
 */
using System;
using Android.Graphics;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using NorviZo.Android.Views.Controls;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;
using NorviZo.ValueConverters;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class CompletedSampleEventViewHolder : BaseViewHolder
    {
        public TextView SampleType { get; private set; }

        public MatricesIconView MatricesIconView { get; private set; }

        public TextView QuoteName { get; private set; }

        public TextView QuoteId { get; private set; }

        public TextView SampleNum { get; private set; }

        public TextView CocNum { get; private set; }

        public TextView DOCLabel { get; private set; }

        public TextView DateOfCollection { get; private set; }

        public TextView CountLabel { get; private set; }

        public TextView Name { get; private set; }

        public CompletedSampleEventViewHolder(View view) : base(view)
        {
            QuoteName = view.FindViewById<TextView>(Resource.Id.QuoteName);
            QuoteId = view.FindViewById<TextView>(Resource.Id.QuoteId);
            SampleType = view.FindViewById<TextView>(Resource.Id.SampleType);
            MatricesIconView = view.FindViewById<MatricesIconView>(Resource.Id.MatricesIconView);
            SampleNum = view.FindViewById<TextView>(Resource.Id.SampleNum);
            CocNum = view.FindViewById<TextView>(Resource.Id.CocNum);
            DOCLabel = view.FindViewById<TextView>(Resource.Id.DOCLabel);
            DateOfCollection = view.FindViewById<TextView>(Resource.Id.DateOfCollection);
            CountLabel = view.FindViewById<TextView>(Resource.Id.CountLabel);
            Name = view.FindViewById<TextView>(Resource.Id.Name);
        }

        public void Configure(QuoteSampleEventItemWrapper item)
        {
            QuoteName.Text = item.QuoteName;
            QuoteId.Text = $"Quote ID #{item.QuoteIdentifier}";
            // The same matrix collection drives both a text summary through the converter and the
            // icon view on the next line.
            SampleType.Text = new MatricesToStringConverter().Convert(item.SampleEvent.Matrices);
            MatricesIconView.Matrices = item.SampleEvent.Matrices;
            SampleNum.Text = item.SampleEvent.Name;
            CocNum.Text = $"COC No. {item.SampleEvent.CocNumber}";
            // The date shown here comes from the event's Modified value, formatted by DateHelper.
            DateOfCollection.Text = DateHelper.FormatDate(item.SampleEvent.Modified);
            // A null SamplePoints list shows x0 instead of throwing. A list of three points shows
            // x3.
            CountLabel.Text = item.SampleEvent.SamplePoints != null ? $"x{item.SampleEvent.SamplePoints.Count}" : "x0";
            // PrimarySampler is read without a null check, so the event must carry one.
            Name.Text = item.SampleEvent.PrimarySampler.FullName;
        }
    }
}
