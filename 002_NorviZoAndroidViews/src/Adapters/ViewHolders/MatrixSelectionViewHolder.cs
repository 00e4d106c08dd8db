/*
 * Shows a label and the description of the chosen sub-matrix, falling back to a prompt when there
 * is none. The description updates whenever the observable property changes.
 */
using System.ComponentModel;
using Android.Views;
using Android.Widget;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.Utilities;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class MatrixSelectionViewHolder : BaseViewHolder
    {
        private ObservableProperty<SubMatrixInfo> _dataContext;

        public TextView Label { get; internal set; }
        public TextView Description { get; internal set; }

        public MatrixSelectionViewHolder(View itemView) : base(itemView)
        {
            Label = itemView.FindViewById<TextView>(Resource.Id.label);
            Description = itemView.FindViewById<TextView>(2131296675);
        }

        public void Configure (string title, ObservableProperty<SubMatrixInfo> dataContext)
        {
            _dataContext = dataContext;
            // Removing before adding keeps a single subscription when the same property is bound
            // again.
            _dataContext.PropertyChanged -= DataContextPropertyChanged;
            _dataContext.PropertyChanged += DataContextPropertyChanged;

            Label.Text = title;
            UpdateDescription();
        }

        void DataContextPropertyChanged (object sender, PropertyChangedEventArgs args)
        {
            UpdateDescription();
        }

        void UpdateDescription ()
        {
            // A null Value, a null description or an empty description all lead to "Please
            // select".
            var desc = _dataContext.Value?.Description;
            if (!string.IsNullOrEmpty(desc))
            {
                Description.Text = desc;
            }
            else
            {
                Description.Text = "Please select";
            }
        }
    }
}
