/*
 * Collects scanned bottle barcodes for a sample point. Prepare supplies the known bottle types and
 * the barcodes scanned earlier. Each scanned barcode first passes IsValidBarcode as the command's
 * can-execute check, then is matched to bottle types by prefix. Several matches, or one match
 * flagged ConfirmFiltered, go through a confirmation view; otherwise a collection record is
 * created directly. A second command asks a count view for the number of NonCaldevik bottles, and
 * Done closes with the collected records and that count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.BusinessLogicLayer.Models;
using MvvmCross.Navigation;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.Business_Logic_Layer.Utilities;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    public class BottleBarcodeScanViewModel : ViewModelBase<Tuple<List<BottleType>, List<string>>, Tuple<List<SamplePointBottleCollectionInfo>, int?>>
    {
        IMvxNavigationService _navigationService;
        List<BottleType> _bottles;
        List<string> _previouslyScannedBarcodes;
        /// <summary>
        /// Grows by one record for each accepted scan and is also used for duplicate checks.
        /// </summary>
        List<SamplePointBottleCollectionInfo> _bottleCollectionInfos = new List<SamplePointBottleCollectionInfo>();
        /// <summary>
        /// Stays null until the count view returns a value.
        /// </summary>
        int? _nonCaldevikBottles = null;

        public MvxAsyncCommand<string> DoBarcodeScannedCommand
        {
            get
            {
                // Each read builds a new command, and its can-execute step runs IsValidBarcode,
                // which may set ErrorMessage as a side effect.
                return new MvxAsyncCommand<string>((barcode) => HandleScannedBarcodeAsync(barcode), (barcode) => IsValidBarcode(barcode));
            }
        }

        public System.Windows.Input.ICommand DoAddNonCaldevikBottleCommand
        {
            get
            {
                return new MvxAsyncCommand(() => HandleAddNonCaldevikBottleCommandAsync());
            }
        }

        public override void Prepare(Tuple<List<BottleType>, List<string>> parameter)
        {
            _bottles = parameter.Item1;
            _previouslyScannedBarcodes = parameter.Item2;
        }

        public BottleBarcodeScanViewModel(IMvxNavigationService navigationService, ILogger logger)
            : base(logger)
        {
            _navigationService = navigationService;
        }

        private async Task HandleScannedBarcodeAsync(string barcode)
        {
            IsBusy.Value = true;
            // The prefix match ignores case, so "ab1234" matches a type with prefix "AB", and
            // types with prefixes "AB" and "AB1" would both match.
            List<BottleType> bottleTypes = _bottles.FindAll(x => barcode.StartsWith(x.Prefix, StringComparison.OrdinalIgnoreCase));
            if (bottleTypes.Count <= 0)
            {
                IsBusy.Value = false;
                ErrorMessage.Value = "No bottles were found.";
                return;
            }
            SamplePointBottleCollectionInfo collectionInfo = null;
            if (ShouldShowConfirmation(bottleTypes))
            {
                // A null result from the confirmation view leaves collectionInfo null, so nothing
                // is added.
                SamplePointBottleCollectionInfo colInfo = (await _navigationService.Navigate<BottleCollectionConfirmBottleViewModel, Tuple<List<BottleType>, string>, SamplePointBottleCollectionInfo>(new Tuple<List<BottleType>, string>(bottleTypes, barcode), null));
                collectionInfo = colInfo;
            }
            else
            {
                // The list is non-empty here, so First does not throw.
                var bottleType = bottleTypes.First();
                if (bottleType != null)
                {
                    collectionInfo = new SamplePointBottleCollectionInfo(bottleType.Id, barcode, collectedDateTime: DateTime.Now);
                }
            }
            if (collectionInfo != null)
            {
                _bottleCollectionInfos.Add(collectionInfo);
                // The id from the confirmation view must belong to _bottles, because First throws
                // otherwise.
                var bottleType = _bottles.First(x => x.Id == collectionInfo.BottleTypeId);
                this.SuccessMessage.Value = $"{bottleType.Name} {bottleType.Volume} added to the collection.";
            }

            IsBusy.Value = false;
        }

        private async Task HandleAddNonCaldevikBottleCommandAsync()
        {
            IsBusy.Value = true;
            // The current count is passed in so the view can start from it, and a null answer
            // keeps the previous count.
            var totalNonCaldevikBottles = (await _navigationService.Navigate<NonCaldevikBottleCountConfirmationViewModel, int?, int?>(_nonCaldevikBottles, null));
            if (totalNonCaldevikBottles.HasValue) {
                _nonCaldevikBottles = totalNonCaldevikBottles;
            }
            IsBusy.Value = false;
        }

        /// <summary>
        /// Returns true when more than one type matches, or when the single match has
        /// ConfirmFiltered set.
        /// </summary>
        private bool ShouldShowConfirmation(List<BottleType> bottleTypes)
        {
            if (bottleTypes.Count > 1) return true;

            //Filtered by Attributes
            if (!bottleTypes.FirstOrDefault().ConfirmFiltered.Value) return false;

            return true;
        }

        private bool IsValidBarcode(string barcode)
        {
            // A barcode shorter than four characters, such as "123", is rejected.
            if (barcode.Length < 4)
            {
                ErrorMessage.Value = $"Barcode '{barcode}' is not valid.";
                return false;
            }

            if (!IsValidXmlString(barcode))
            {
                ErrorMessage.Value = $"Barcode has invalid characters. If the barcode is not scannable, please enter manually.";
                return false;
            }

            // Duplicates are checked against earlier scans and this session's scans, using exact,
            // case-sensitive string equality.
            if (_previouslyScannedBarcodes.Contains(barcode) || _bottleCollectionInfos.Select(x => x.Barcode).Contains(barcode))
            {
                ErrorMessage.Value = $"Barcode '{barcode}' has already been scanned.";
                return false;
            }

            // This is the same prefix rule the scan handler uses, so a barcode that passes here
            // has at least one matching type there.
            if (!(_bottles.Count(x => barcode.StartsWith(x.Prefix, StringComparison.OrdinalIgnoreCase)) > 0))
            {
                ErrorMessage.Value = $"Barcode '{barcode}' can't be matched with a bottle or it's an invalid barcode.";
                return false;
            }

            return true;
        }

        private bool IsValidXmlString(string xml)
        {
            try
            {
                // VerifyXmlChars throws on characters not allowed in XML, and any exception
                // becomes false.
                System.Xml.XmlConvert.VerifyXmlChars(xml);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public async Task Done()
        {
            // The live list is returned, not a copy, together with the NonCaldevik count, which
            // may be null.
            Tuple<List<SamplePointBottleCollectionInfo>, int?> result = new Tuple<List<SamplePointBottleCollectionInfo>, int?>(_bottleCollectionInfos, _nonCaldevikBottles);
            await _navigationService.Close<Tuple<List<SamplePointBottleCollectionInfo>, int?>>(this, result);
        }
    }
}
