using NorviZo.BusinessLogicLayer.DTO.Form;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;
using MvvmCross.ViewModels;

namespace NorviZo.Interfaces
{
    /// <summary>
    /// defines the interface for views that use the <see cref="ISampleEventInfoViewModel"/>
    /// </summary>
    public interface ISampleEventInfoViewModel
    {
        /// <summary>
        /// The main thing that the view binds on when displaying the form and items of the sample event information page
        /// </summary>
        MvxObservableCollection<FormSection<SampleEventInfoFormSectionType>> Sections { get; }

        /// <summary>
        /// The primary sampler assigned to the sample event for this info view
        /// </summary>
        ObservableProperty<User> PrimarySampler { get; }

        /// <summary>
        /// Obtain the quote name for the currently loaded sample event
        /// </summary>
        ObservableProperty<string> QuoteName { get; }

        /// <summary>
        /// Obtain the quote identifier for the currently loaded sample event
        /// </summary>
        ObservableProperty<string> QuoteIdentifier { get; }

        /// <summary>
        /// Modify and assign some information for the sample event
        /// </summary>
        ObservableProperty<SampleEventInfoItem> SampleEventInfo { get; }

        /// <summary>
        /// The number of sample points on hold for the currently loaded sample event
        /// </summary>
        ObservableProperty<int> OnHoldCount { get; }

        /// <summary>
        /// The number of sample points with analysis set for the currently loaded sample event
        /// </summary>
        ObservableProperty<int> AnalysisSetCount { get; }

        /// <summary>
        /// The number of sample points partially collected for the currently loaded sample event
        /// </summary>
        ObservableProperty<int> PartiallyCollectedCount { get; }

        /// <summary>
        /// The number of sample points fully collected for the currently loaded sample event
        /// </summary>
        ObservableProperty<int> FullyCollectedCount { get; }

        /// <summary>
        /// The number of sample points not collected at all for the currently loaded sample event
        /// </summary>
        ObservableProperty<int> NotCollectedCount { get; }

        /// <summary>
        /// Get the item for a specific section
        /// </summary>
        /// <param name="section">
        /// The index of the section
        /// </param>
        /// <returns>
        /// The item at the specified index. Returns null when invalid
        /// </returns>
        FormSection<SampleEventInfoFormSectionType> GetSectionItem(int section);

        /// <summary>
        /// The number of sections
        /// </summary>
        /// <returns>
        /// The number of sections
        /// </returns>
        int NumberOfSections();

        /// <summary>
        /// Get the number of items in a given section
        /// </summary>
        /// <param name="section">
        /// The index of the section to obtain the number of items from
        /// </param>
        /// <returns>
        /// The number of items in the specified section. Will return 0 if the section is invalid
        /// </returns>
        int GetItemsCount(int section);

        /// <summary>
        /// Get the item at a specified section and item based on the section and item index
        /// </summary>
        /// <param name="section">
        /// The index of the section to look in
        /// </param>
        /// <param name="item">
        /// The index of the item indicated in the section
        /// </param>
        /// <returns>
        /// The item at the specified section and item index. Returns null when invalid
        /// </returns>
        SampleEventInfoFormItemType? FormItemTypeAt(int section, int item);
    }
}
