/*
 * Binds a group of up to three radio buttons both ways to an integer index held in an observable
 * property. Configure sets titles and enabled flags from SegmentConfig values and hides the third
 * button when only two segments are given. It then moves the subscription from any earlier
 * property to the new one and checks the matching button. After that, a tap maps the button id to
 * 0, 1 or 2 and writes it back, and a property change rechecks the button.
 */
using System;
using System.ComponentModel;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModels.Base;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class SegmentSelectionViewHolder : BaseViewHolder
    {
        public AppCompatRadioButton First { get; private set; }
        public AppCompatRadioButton Second { get; private set; }
        public AppCompatRadioButton Third { get; private set; }
        public RadioGroup Group { get; private set; }
        private ObservableProperty<int> _indexProperty;

        public SegmentSelectionViewHolder(global::Android.Views.View itemView) : base(itemView)
        {
            First = itemView.FindViewById<AppCompatRadioButton>(Resource.Id.firstButton);
            Second = itemView.FindViewById<AppCompatRadioButton>(Resource.Id.secondButton);
            Third = itemView.FindViewById<AppCompatRadioButton>(Resource.Id.thirdButton);
            Group = itemView.FindViewById<RadioGroup>(Resource.Id.segmentGroup);
        }

        public void Configure(string title1, string title2, ObservableProperty<int> indexProperty)
        {
            // Shorthand for two enabled segments; the third button ends up Gone.
            Configure(indexProperty, new SegmentConfig(title1), new SegmentConfig(title2));
        }

        public void Configure(ObservableProperty<int> indexProperty, params SegmentConfig[] segments)
        {
            // For example, one segment or four segments throw before any view is touched.
            if (segments.Length < 2 || segments.Length > 3)
            {
                throw new NotImplementedException("Only 2 or 3 segments are supported");
            }

            First.Text = segments[0].Title;
            First.Enabled = !segments[0].Disabled;
            Second.Text = segments[1].Title;
            Second.Enabled = !segments[1].Disabled;

            if (segments.Length == 3)
            {
                Third.Text = segments[2].Title;
                Third.Enabled = !segments[2].Disabled;
                Third.Visibility = global::Android.Views.ViewStates.Visible;
            }
            else
            {
                Third.Visibility = global::Android.Views.ViewStates.Gone;
            }

            // Detaching from the previous property stops a recycled row from reacting to another
            // item's index.
            if (_indexProperty != null)
            {
                _indexProperty.PropertyChanged -= _indexProperty_PropertyChanged;
            }

            _indexProperty = indexProperty;
            _indexProperty.PropertyChanged += _indexProperty_PropertyChanged;
            // Values outside 0 to 2 throw NotSupportedException here, so the property must already
            // hold a valid index.
            UpdateIndexCheckedState();

            // Keeps the group handler attached only once, however often Configure runs.
            Group.CheckedChange -= Group_CheckedChange;
            Group.CheckedChange += Group_CheckedChange;
        }

        private void Group_CheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            UpdateIndex(e.CheckedId);
        }

        private void _indexProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateIndexCheckedState();
        }

        /// <summary>
        /// Checking one button inside the RadioGroup unchecks the others; for example, value 1
        /// checks Second and clears First and Third.
        /// </summary>
        private void UpdateIndexCheckedState()
        {
            if (_indexProperty.Value == 0)
            {
                First.Checked = true;
            }
            else if (_indexProperty.Value == 1)
            {
                Second.Checked = true;
            }
            else if (_indexProperty.Value == 2)
            {
                Third.Checked = true;
            }
            else
            {
                throw new NotSupportedException($"indexProperty value of {_indexProperty.Value} not yet supported");
            }
        }

        /// <summary>
        /// Maps the checked button id back to an index; for example, thirdButton writes 2, and any
        /// other id throws.
        /// </summary>
        private void UpdateIndex(int id)
        {
            switch (id)
            {
                case Resource.Id.firstButton:
                    _indexProperty.Value = 0;
                    break;
                case Resource.Id.secondButton:
                    _indexProperty.Value = 1;
                    break;
                case Resource.Id.thirdButton:
                    _indexProperty.Value = 2;
                    break;
                default:
                    throw new NotSupportedException($"indexProperty value of {_indexProperty.Value} not yet supported");
            }
        }

        /// <summary>
        /// Title and Disabled flag for one segment. Disabled defaults to false, so a segment is
        /// enabled unless a caller says otherwise.
        /// </summary>
        public struct SegmentConfig
        {
            public string Title;
            public bool Disabled;

            public SegmentConfig(string title, bool disabled = false)
            {
                Title = title;
                Disabled = disabled;
            }
        }
    }
}
