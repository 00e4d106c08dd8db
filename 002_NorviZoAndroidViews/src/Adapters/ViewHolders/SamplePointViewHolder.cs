/*
 * Binds a sample point row to a wrapper made of separate observable properties for name, soil
 * depth, collected state and analysis state. Configure copies their current values into labels and
 * styles the two state labels through ApplyStatusStyle. It sets the index and selection visuals
 * from its arguments, then subscribes one handler per property, so a later change updates only the
 * affected label. The holder remembers the last wrapper it was bound to, so rebinding detaches the
 * old handlers first.
 */
using System.ComponentModel;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;
using Java.Lang;
using NorviZo.Android.Views.Extensions;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class SamplePointViewHolder : BaseViewHolder
    {
        /// <summary>
        /// The wrapper currently bound; null until the first Configure call.
        /// </summary>
        private SamplePointItemWrapper _samplePointItem;

        public View SelectedState { get; private set; }
        public TextView SampleIndex { get; private set; }
        public TextView SampleName { get; private set; }
        public TextView SoilDepth { get; private set; }
        public TextView CollectedState { get; private set; }
        public TextView AnalysisState { get; private set; }

        public SamplePointViewHolder(View view) : base(view)
        {
            SelectedState = view.FindViewById(Resource.Id.selectedState);
            SampleIndex = view.FindViewById<TextView>(Resource.Id.samplePtIndex);
            SampleName = view.FindViewById<TextView>(Resource.Id.samplePtName);
            SoilDepth = view.FindViewById<TextView>(Resource.Id.soilDepth);
            CollectedState = view.FindViewById<TextView>(Resource.Id.samplePtState);
            AnalysisState = view.FindViewById<TextView>(Resource.Id.analysisStatus);
        }

        public void Configure(SamplePointItemWrapper samplePointItem, string index, bool isSelected)
        {
            //Remove current listeners
            if (_samplePointItem != null)
            {
                _samplePointItem.Name.PropertyChanged -= Name_PropertyChanged;
                _samplePointItem.CollectedState.PropertyChanged -= CollectedState_PropertyChanged;
                _samplePointItem.AnalysisState.PropertyChanged -= AnalysisState_PropertyChanged;
                _samplePointItem.SoilDepth.PropertyChanged -= SoilDepth_PropertyChanged;
            }
            _samplePointItem = samplePointItem;

            SampleName.Text = samplePointItem.Name.Value;

            var sd = samplePointItem.SoilDepth.Value;
            // A null or empty depth collapses the label with Gone, freeing its space instead of
            // leaving a blank gap.
            SoilDepth.Visibility = string.IsNullOrEmpty(sd) ? ViewStates.Gone : ViewStates.Visible;
            SoilDepth.Text = sd;

            CollectedState.ApplyStatusStyle(samplePointItem.CollectedState.Value);
            AnalysisState.ApplyStatusStyle(samplePointItem.AnalysisState.Value);

            SampleIndex.Text = index;
            // Selected rows show the marker and the darker background. Other rows hide the marker
            // with Invisible, which keeps its space so the row layout doesn't shift.
            SelectedState.Visibility = isSelected ? ViewStates.Visible : ViewStates.Invisible;

            ItemView.SetBackgroundResource(isSelected ? Resource.Color.flRowBackgroundDark : Resource.Color.flRowBackgroundLigher);

            // Subscribing happens after the labels are filled, and each of the four handlers casts
            // sender back to its matching ObservableProperty type.
            samplePointItem.Name.PropertyChanged += Name_PropertyChanged;
            samplePointItem.CollectedState.PropertyChanged += CollectedState_PropertyChanged;
            samplePointItem.AnalysisState.PropertyChanged += AnalysisState_PropertyChanged;
            samplePointItem.SoilDepth.PropertyChanged += SoilDepth_PropertyChanged;
        }

        private void SoilDepth_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The sender is cast with as, so it must be the ObservableProperty<string> soil depth
            // subscribed in Configure; the same null-or-empty rule as in Configure decides
            // visibility.
            var val = (sender as ObservableProperty<string>).Value;
            SoilDepth.Visibility = string.IsNullOrEmpty(val) ? ViewStates.Gone : ViewStates.Visible;
            SoilDepth.Text = val;        
        }

        private void Name_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var val = (sender as ObservableProperty<string>).Value;
            SampleName.Text = val;
        }

        private void CollectedState_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var val = (sender as ObservableProperty<SamplePointCollectedState>).Value;
            CollectedState.ApplyStatusStyle(val);
        }

        private void AnalysisState_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var val = (sender as ObservableProperty<SamplePointAnalysisState>).Value;
            AnalysisState.ApplyStatusStyle(val);
        }
    }
}
