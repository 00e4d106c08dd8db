/*
 * Lets the user confirm which bottle type a scanned barcode belongs to, from the candidate types
 * passed in with the barcode, and returns the choice as SamplePointBottleCollectionInfo. ItemTypes
 * lists the form rows to show and is rebuilt by UpdateItemTypes after each volume or name pick and
 * each change of Filtered. With several candidates, the user picks a volume and then a name when
 * more than one type shares it. With a single candidate, that type is selected at once. Done
 * closes with a result only after a type is selected.
 */
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.DTO.Form;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.Validations;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    public class BottleCollectionConfirmBottleViewModel : ViewModelBase<Tuple<List<BottleType>, string>, SamplePointBottleCollectionInfo>
    {
        private IMvxNavigationService _navigationService;

        private List<BottleType> _bottles;
        private string _scannedBarcode;

        private BottleType _selectedBottleType;

        public MvxObservableCollection<BottleCollectionConfirmBottleFormItemType> ItemTypes { get; private set; } = new MvxObservableCollection<BottleCollectionConfirmBottleFormItemType>();

        public ObservableProperty<string> Volume { get; private set; } = new ObservableProperty<string>();
        public ObservableProperty<string> Name { get; private set; } = new ObservableProperty<string>();

        public ObservableProperty<bool> Filtered { get; private set; } = new ObservableProperty<bool>();
        public ValidatingProperty<string> Reason { get; private set; } = new ValidatingProperty<string>();

        public ICommand DoCancelCommand => new MvxCommand(() => _navigationService.Close(this));

        public ICommand DoDoneCommand => new MvxCommand(DoneHandler);
        public ICommand DoVolumeSelectedCommand => new MvxCommand<BottleType>(VolumeSelectedHandler);
        public ICommand DoNameSelectedCommand => new MvxCommand<BottleType>(NameSelectedHandler);

        public BottleCollectionConfirmBottleViewModel(IMvxNavigationService navigationService, ILogger logger) : base(logger)
        {
            _navigationService = navigationService;

            // Toggling Filtered adds or removes the Reason row, so the row list is rebuilt on each
            // change.
            Filtered.PropertyChanged += (sender, e) =>
            {
                UpdateItemTypes();
            };
        }

        public override void Prepare(Tuple<List<BottleType>, string> parameter)
        {
            _bottles = parameter.Item1;
            _scannedBarcode = parameter.Item2;
        }

        public override Task Initialize()
        {
            // When every candidate shares one volume, that volume is prefilled, so the Name row
            // appears straight away. For example, two 500 mL types form one group: Volume is set,
            // but no type is selected until a name is picked.
            List<BottleType> bottlesHasUniqueVolume = GetBottleTypesWithUniqueVolumes();

            if (bottlesHasUniqueVolume.Count == 1)
            {
                BottleType bottleType = bottlesHasUniqueVolume.First();

                Volume.Value = bottleType.Volume;
            }

            UpdateItemTypes();

            return base.Initialize();
        }

        /// <summary>
        /// Rebuilds the row list from the current state. With several candidates, Volume is always
        /// shown, Name once a volume is set, and Filtered only once the selected type has
        /// ConfirmFiltered; Reason is shown only while Filtered is false. Done is always last.
        /// </summary>
        private void UpdateItemTypes()
        {
            List<BottleCollectionConfirmBottleFormItemType> itemTypes = new List<BottleCollectionConfirmBottleFormItemType>();

            if (_bottles.Count > 1)
            {
                itemTypes.Add(BottleCollectionConfirmBottleFormItemType.Volume);

                if (!string.IsNullOrEmpty(Volume.Value))
                {
                    itemTypes.Add(BottleCollectionConfirmBottleFormItemType.Name);
                }

                if (_selectedBottleType != null)
                {
                    if (_selectedBottleType.ConfirmFiltered.Value)
                    {
                        itemTypes.Add(BottleCollectionConfirmBottleFormItemType.Filtered);

                        if (!Filtered.Value)
                        {
                            itemTypes.Add(BottleCollectionConfirmBottleFormItemType.Reason);
                        }
                    }
                }
            }
            else if (_bottles.Count == 1)
            {
                // A single candidate is selected here without any user pick, and its Filtered row
                // is added whatever its ConfirmFiltered value.
                _selectedBottleType = _bottles.First();

                itemTypes.Add(BottleCollectionConfirmBottleFormItemType.Filtered);

                if (!Filtered.Value)
                {
                    itemTypes.Add(BottleCollectionConfirmBottleFormItemType.Reason);
                }
            }
            else
            {
                // With no candidates, the screen closes, but the rest of the method still runs and
                // fills ItemTypes.
                _navigationService.Close(this);
            }

            itemTypes.Add(BottleCollectionConfirmBottleFormItemType.Done);

            ItemTypes.Clear();
            ItemTypes.AddRange(itemTypes);
        }

        public List<BottleType> GetBottleTypesWithUniqueVolumes()
        {
            // Keeps the first type of each distinct volume, in input order. For example, volumes
            // 250, 500 and 250 give two entries, 250 and 500.
            return _bottles.GroupBy(x => x.Volume).Select(x => x.First()).ToList();
        }

        public List<BottleType> GetBottleTypesFilteredByVolume()
        {
            // Matches volumes by exact string equality against the chosen Volume.
            return _bottles.FindAll(x => x.Volume == Volume.Value);
        }

        private bool IsValid()
        {
            return _selectedBottleType != null;
        }

        private void DoneHandler()
        {
            // Done does nothing until a bottle type is selected.
            if (!IsValid()) return;

            bool? filtered = null;
            string reason = null;

            // filtered and reason stay null for types that don't need filter confirmation, so the
            // result tells apart "not asked" and "answered no".
            if (_selectedBottleType.ConfirmFiltered.Value)
            {
                filtered = Filtered.Value;
                reason = Reason.Value;
            }

            // The result carries the local time of confirmation.
            var result = new SamplePointBottleCollectionInfo(
                _selectedBottleType.Id,
                _scannedBarcode,
                filtered,
                reason,
                DateTime.Now
            );

            _navigationService.Close(this, result);
        }

        /// <summary>
        /// Picking a volume selects the type only when exactly one candidate has that volume.
        /// Otherwise, the selection and name are cleared and the user must pick from the Name row.
        /// For example, with volumes 500, 500 and 1000, picking 1000 selects that type, while
        /// picking 500 leaves nothing selected.
        /// </summary>
        private void VolumeSelectedHandler(BottleType bottleType)
        {
            Volume.Value = bottleType.Volume;

            List<BottleType> filteredBottles = GetBottleTypesFilteredByVolume();
            if (filteredBottles.Count == 1)
            {
                _selectedBottleType = filteredBottles.First();
                Name.Value = _selectedBottleType.Name;
            }
            else
            {
                _selectedBottleType = null;
                Name.Value = null;
            }

            UpdateItemTypes();
        }

        private void NameSelectedHandler(BottleType bottleType)
        {
            _selectedBottleType = bottleType;
            Name.Value = bottleType.Name;

            UpdateItemTypes();
        }

        public int NumberOfSections()
        {
            return 1;
        }

        public int GetItemsCount(int section)
        {
            return ItemTypes.Count;
        }

        /// <summary>
        /// There is a single section, so only the item index is used, as a direct index into
        /// ItemTypes.
        /// </summary>
        public BottleCollectionConfirmBottleFormItemType? FormItemTypeAt(int section, int item)
        {
            return ItemTypes[item];
        }
    }
}
