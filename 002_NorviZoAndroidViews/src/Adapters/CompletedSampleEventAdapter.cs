/*
 * Adapts a completed sample event view model to a sectioned RecyclerView list, using the shared
 * sample event adapter for binding and view creation. It overrides only the counts, so each
 * section takes one header row plus its item rows.
 */
using System.Linq;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using NorviZo.Android.Views.Adapters.ViewHolders;
using NorviZo.BusinessLogicLayer.ViewModels;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;

namespace NorviZo.Android.Views.Adapters
{
    public class CompletedSampleEventAdapter : SampleEventInfoAdapter
    {
        private RecyclerView _recyclerView;

        private new CompletedSampleEventViewModel _completedSampleEventViewModel => _viewModel as CompletedSampleEventViewModel;

        public CompletedSampleEventAdapter(RecyclerView parent, CompletedSampleEventViewModel viewModel) : base(parent, viewModel)
        {
            _recyclerView = parent;
        }

        public override int NumberOfSections => _viewModel.NumberOfSections();
        /// <summary>
        /// Adds one header row per section to the item counts. For example, sections holding 3 and
        /// 1 items give 2 + 4 = 6 rows.
        /// </summary>
        public override int ItemCount => _viewModel.NumberOfSections() + _viewModel.Sections.Select((s, i) => new { s, index = i }).Select(x => GetItemCountInSection(x.index)).Sum();
    }
}
