/*
 * Binds project wrappers to project cards in a RecyclerView. The list shown is whichever
 * collection was last given to the constructor or to Data. OnBindViewHolder fills a card from the
 * wrapper at its position and stores that wrapper on the holder. The click handlers attached once
 * in OnCreateViewHolder read the stored wrapper when tapped.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.ViewModels;
using NorviZo.Android.Views.Adapters.ViewHolders;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;

namespace NorviZo.Android.Views.Adapters
{
    /// <summary>
    /// One card per project: name, quote, active COC count and the initials of up to four
    /// samplers (more show as "+N"). Project Info and View run the wrapper's commands.
    /// </summary>
    public class ProjectListAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Must match the four initial slots filled in OnBindViewHolder, because the "+N" count
        /// assumes exactly that many are shown.
        /// </summary>
        private const int MaxInitials = 4;

        private MvxObservableCollection<ProjectItemWrapper> _data;
        private readonly Dictionary<string, Typeface> _fonts;

        public ProjectListAdapter(MvxObservableCollection<ProjectItemWrapper> data, Dictionary<string, Typeface> fonts)
        {
            _data = data;
            _fonts = fonts;
        }

        /// <summary>
        /// Setting the data redraws the whole list.
        /// </summary>
        public MvxObservableCollection<ProjectItemWrapper> Data
        {
            set
            {
                _data = value;
                NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// A null collection gives an empty list instead of failing.
        /// </summary>
        public override int ItemCount => _data?.Count ?? 0;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var projectHolder = holder as ProjectViewHolder;
            var item = _data[position];
            projectHolder.ItemData = item;

            projectHolder.ProjectName.Text = item.Project.Name;
            projectHolder.ProjectQuote.Text = "Quote ID #" + item.QuoteIdentifier;
            projectHolder.CocCount.Text = item.ActiveSampleEventCount.ToString();
            // Singular only for exactly one; zero reads "Active COCs".
            projectHolder.CocLabel.Text = item.ActiveSampleEventCount == 1 ? "Active COC" : "Active COCs";
            projectHolder.SampleText.Text = "Samplers";

            var samplers = item.Project.Samplers;
            // A null sampler list counts as zero, which hides all initials and the extra count.
            var samplerCount = samplers?.Count ?? 0;
            var initials = new[] { projectHolder.Initial1, projectHolder.Initial2, projectHolder.Initial3, projectHolder.Initial4 };
            // Every slot is set on each bind, so a recycled card never keeps another project's
            // initials. With two samplers, slots one and two show and three and four are hidden.
            for (var i = 0; i < initials.Length; i++)
            {
                initials[i].Text = i < samplerCount ? samplers[i].Initials : null;
                initials[i].Visibility = i < samplerCount ? ViewStates.Visible : ViewStates.Gone;
            }
            // With six samplers four initials show and this reads "+2"; with four or fewer it is
            // hidden.
            projectHolder.Extra.Text = samplerCount > MaxInitials ? "+" + (samplerCount - MaxInitials) : null;
            projectHolder.Extra.Visibility = samplerCount > MaxInitials ? ViewStates.Visible : ViewStates.Gone;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_project, parent, false);
            var holder = new ProjectViewHolder(itemView);

            if (_fonts != null && _fonts.TryGetValue("SFProTextSemibold", out var titleFont))
            {
                holder.ProjectName.Typeface = titleFont;
            }

            // The buttons act on whatever project the recycled holder shows at the time.
            holder.ProjectInfo.Click += (sender, args) => holder.ItemData?.DoProjectInfoCommand.Execute(null);
            holder.ViewButton.Click += (sender, args) => holder.ItemData?.DoViewCommand.Execute(null);
            return holder;
        }
    }
}
