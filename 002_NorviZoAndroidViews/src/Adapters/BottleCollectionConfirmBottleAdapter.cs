/*
 * Shows a one-section form for confirming a bottle in a RecyclerView, with each row being a
 * dropdown, a toggle, a multiline entry or a button. GetItemViewType and OnBindViewHolder both ask
 * the view model for the form item type at a position: the first picks a layout and the second
 * fills that layout with labels, values and commands. Tapping the Volume or Name row opens a
 * selection dialog, and the chosen bottle type goes to the matching view-model command. The
 * constructor subscribes to change events on Volume, Name and Filtered, and any of them redraws
 * the whole list. Cleanup removes those subscriptions and must be called when the adapter is no
 * longer used.
 */
using System.ComponentModel;
using Android.Text;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Views.Adapters.ViewHolders;
using NorviZo.Android.Views.Extensions;
using NorviZo.Android.Views.Fragments;
using NorviZo.BusinessLogicLayer.DTO.Form;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.ViewModels;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;

namespace NorviZo.Android.Views.Adapters
{
    public class BottleCollectionConfirmBottleAdapter : RecyclerView.Adapter
    {

        /// <summary>
        /// Single source for row count, row types, current values and commands. Every lookup in
        /// this adapter uses section 0.
        /// </summary>
        private BottleCollectionConfirmBottleViewModel _viewModel;
        /// <summary>
        /// Used to turn a tapped row view back into its adapter position, and as the Context for
        /// opening the selection dialogs.
        /// </summary>
        private RecyclerView _recyclerView;

        public BottleCollectionConfirmBottleAdapter(RecyclerView parent, BottleCollectionConfirmBottleViewModel viewModel)
        {
            _recyclerView = parent;
            _viewModel = viewModel;
            // A change to any of these three makes every row rebind, so dropdown text and toggle
            // state show the new value. Reason is not subscribed, so edits to it never trigger
            // this refresh.
            _viewModel.Volume.PropertyChanged += ViewModelPropertyChanged;
            _viewModel.Name.PropertyChanged += ViewModelPropertyChanged;
            _viewModel.Filtered.PropertyChanged += ViewModelPropertyChanged;

        }

        /// <summary>
        /// Removes the handlers added by the constructor so the view model's events stop calling
        /// this adapter. Calling it twice does no harm, because removing a handler that is not
        /// attached does nothing in C# events.
        /// </summary>
        public void Cleanup()
        {
            _viewModel.Volume.PropertyChanged -= ViewModelPropertyChanged;
            _viewModel.Name.PropertyChanged -= ViewModelPropertyChanged;
            _viewModel.Filtered.PropertyChanged -= ViewModelPropertyChanged;
        }

        /// <summary>
        /// Counts only section 0, matching the section used in every FormItemTypeAt call.
        /// </summary>
        public override int ItemCount => _viewModel.GetItemsCount(0);

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (holder is ViewHolders.BaseViewHolder item)
            {
                // Removing the handler before adding it keeps exactly one handler on a recycled
                // row that is bound many times. Without the removal, each rebind would add another
                // handler and one tap would open several dialogs.
                item.Parent.Click -= ItemClicked;
                item.Parent.Click += ItemClicked;
            }
            // This is the same lookup GetItemViewType makes, so each cast below matches the holder
            // that was created for this position. A null type leaves the holder unconfigured.
            var type = _viewModel.FormItemTypeAt(0, position);

            if (type.HasValue)
            {
                switch (type.Value)
                {
                    // Volume and Name share the dropdown layout and differ only in label and
                    // current value.
                    case BottleCollectionConfirmBottleFormItemType.Volume:
                        (holder as DropdownViewHolder).Configure("Bottle Volume", _viewModel.Volume.Value, "Please select");
                        break;
                    case BottleCollectionConfirmBottleFormItemType.Name:
                        (holder as DropdownViewHolder).Configure("Bottle Name", _viewModel.Name.Value, "Please select");
                        break;
                    // The toggle receives the Filtered object itself, not its Value as the
                    // dropdowns do.
                    case BottleCollectionConfirmBottleFormItemType.Filtered:
                        (holder as ToggleViewHolder).Configure("Has this sample been filtered?", _viewModel.Filtered, ToggleViewHolder.ToggleColor.Green);
                        break;
                    case BottleCollectionConfirmBottleFormItemType.Reason:
                        (holder as MultilineViewHolder).Configure("Please give a reason", "Add details", _viewModel.Reason, InputTypes.ClassText);
                        break;
                    // The button runs the view model's done command.
                    case BottleCollectionConfirmBottleFormItemType.Done:
                        (holder as ButtonViewHolder).Configure("Done", _viewModel.DoDoneCommand);
                        break;
                }
            }

        }

        /// <summary>
        /// Receives a view type from GetItemViewType and inflates the matching layout with
        /// attachToRoot false, because RecyclerView attaches rows itself. An unlisted view type
        /// returns null.
        /// </summary>
        public override RecyclerView.ViewHolder? OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var inflater = LayoutInflater.FromContext(parent.Context);
            switch (viewType)
            {
                case ViewTypes.Toggle:
                    return new ToggleViewHolder(inflater.Inflate(Resource.Layout.ToggleRow, parent, false)!);
                case ViewTypes.Button:
                    return new ButtonViewHolder(inflater.Inflate(Resource.Layout.ButtonViewHolder, parent, false)!);
                case ViewTypes.Dropdown:
                    return new DropdownViewHolder(inflater.Inflate(Resource.Layout.DropdownRow, parent, false)!);
                case ViewTypes.Multiline:
                    return new MultilineViewHolder(inflater.Inflate(Resource.Layout.MultilineEntryRow, parent, false)!);
            }

            return null;
        }

        /// <summary>
        /// Maps the five form item types onto four layouts. For a null or unlisted type, the base
        /// implementation returns 0, which is the same value as Dropdown.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            var type = _viewModel.FormItemTypeAt(0, position);
            if (type.HasValue)
            {
                switch (type.Value)
                {
                    case BottleCollectionConfirmBottleFormItemType.Volume:
                        return ViewTypes.Dropdown;

                    case BottleCollectionConfirmBottleFormItemType.Name:
                        return ViewTypes.Dropdown;

                    case BottleCollectionConfirmBottleFormItemType.Filtered:
                        return ViewTypes.Toggle;

                    case BottleCollectionConfirmBottleFormItemType.Reason:
                        return ViewTypes.Multiline;

                    case BottleCollectionConfirmBottleFormItemType.Done:
                        return ViewTypes.Button;
                }
            }
            return base.GetItemViewType(position);
        }

        /// <summary>
        /// Works out the row at tap time from the tapped view instead of keeping the position from
        /// binding, so it stays correct after rows move. NoPosition means the view is no longer
        /// bound to an item, and the tap is ignored.
        /// </summary>
        private void ItemClicked(object sender, System.EventArgs args)
        {
            var view = sender as View;
            var position = _recyclerView.GetChildAdapterPosition(view);
            if (position == RecyclerView.NoPosition)
            {
                return;
            }
            var type = _viewModel.FormItemTypeAt(0, position);

            if (type.HasValue)
            {
                switch (type.Value)
                {
                    case BottleCollectionConfirmBottleFormItemType.Volume:
                        // Lists the bottle types that have unique volumes, labels each one by its
                        // volume, and passes the chosen one to DoVolumeSelectedCommand.
                        var volumesDialog = SelectItemFragment<BottleType>.NewInstance(_viewModel.GetBottleTypesWithUniqueVolumes(), _recyclerView.Context!, GetVolumeForBottleType, _viewModel.DoVolumeSelectedCommand);
                        // The RecyclerView's Context is cast to AppCompatActivity to reach its
                        // SupportFragmentManager, and the dialog is shown under the tag
                        // "selectVolume".
                        volumesDialog.Show((_recyclerView.Context as AppCompatActivity)!.SupportFragmentManager, "selectVolume");
                        break;
                    case BottleCollectionConfirmBottleFormItemType.Name:
                        // Lists the bottle types returned by GetBottleTypesFilteredByVolume,
                        // labels each one by its name, and sends the pick to
                        // DoNameSelectedCommand.
                        var namesDialog = SelectItemFragment<BottleType>.NewInstance(_viewModel.GetBottleTypesFilteredByVolume(), _recyclerView.Context!, GetNameForBottleType, _viewModel.DoNameSelectedCommand);
                        namesDialog.Show((_recyclerView.Context as AppCompatActivity)!.SupportFragmentManager, "selectName");
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Label callback for the volume dialog, turning the bottle type's volume into spanned text
        /// for a dialog row.
        /// </summary>
        private ISpanned GetVolumeForBottleType(BottleType bottleType)
        {
            return (bottleType.Volume as string).ToSpannedString();
        }

        /// <summary>
        /// Label callback for the name dialog, built the same way from the bottle type's name.
        /// </summary>
        private ISpanned GetNameForBottleType(BottleType bottleType)
        {
            return (bottleType.Name as string).ToSpannedString();
        }

        /// <summary>
        /// Ignores which property changed and rebinds every row, which is acceptable because the
        /// form has only a few rows.
        /// </summary>
        private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyDataSetChanged();
        }

        /// <summary>
        /// View-type ids returned by GetItemViewType and matched again in OnCreateViewHolder, so
        /// each must be distinct.
        /// </summary>
        class ViewTypes
        {
            /// <summary>
            /// Volume and Name both use Dropdown. The form item type, not the view type,
            /// tells them apart when binding.
            /// </summary>
            public const int Dropdown = 0x00000000;
            public const int Toggle = 0x00000001;
            public const int Multiline = 0x00000002;
            public const int Button = 0x00000003;
        }
    }
}
