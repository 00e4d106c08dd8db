/*
 * Section kinds and row kinds for recording bottle collection at a sample point: collection date,
 * contamination, GPS, notes, field data, photos and two kinds of collected bottle.
 */
using MvvmCross.ViewModels;

namespace NorviZo.BusinessLogicLayer.DTO.Form
{
    public enum SamplePointBottleCollectionFormSectionType
    {
        /// <summary>
        /// Empty is member zero in both enums, so it is the default value of each.
        /// </summary>
        Empty,
        DetailsInfo,
        FieldData,
        CollectedBottles,
        NonCaldevikBottles
    }

    public enum SamplePointBottleCollectionFormItemType
    {
        Empty,
        CollectionDate,
        IsHighlyContaminated,
        ContaminationReason,
        GPSPosition,
        Notes,
        FieldData,
        Photos,
        CALDEVIKBottle,
        NoBottles,
        NonCaldevikBottle
    }
}
