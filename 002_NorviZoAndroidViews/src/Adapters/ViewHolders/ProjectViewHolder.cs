/*
 * Caches the views of one project row so binding code can set them without repeated lookups. It
 * derives straight from RecyclerView.ViewHolder rather than BaseViewHolder and has no Configure
 * method. Whoever binds it fills the text views, buttons and ItemData.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Android.Widget;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class ProjectViewHolder : RecyclerView.ViewHolder
    {
        public TextView ProjectName { get; private set; }
        public TextView ProjectQuote { get; private set; }
        public TextView CocCount { get; private set; }
        public TextView CocLabel { get; private set; }
        public TextView SampleText { get; private set; }
        /// <summary>
        /// Four initial slots plus Extra, each found by its own id in the row layout.
        /// </summary>
        public TextView Initial1 { get; private set; }
        public TextView Initial2 { get; private set; }
        public TextView Initial3 { get; private set; }
        public TextView Initial4 { get; private set; }
        public TextView Extra { get; private set; }

        /// <summary>
        /// Both buttons have public setters, unlike the text views, whose setters are private and
        /// fixed at construction.
        /// </summary>
        public Button ProjectInfo { get; set; }
        public Button ViewButton { get; set; }

        /// <summary>
        /// ItemData is not set here; it stays null until binding code assigns the project wrapper
        /// for the row.
        /// </summary>
        public ProjectItemWrapper ItemData { get; set; }

        public ProjectViewHolder(View itemView) : base(itemView)
        {
            ProjectName = itemView.FindViewById<TextView>(Resource.Id.activity_projectName);
            ProjectQuote = itemView.FindViewById<TextView>(Resource.Id.activity_projectQuote);

            CocCount = itemView.FindViewById<TextView>(Resource.Id.content_cocCountText);
            CocLabel = itemView.FindViewById<TextView>(Resource.Id.content_cocLabel);
            SampleText = itemView.FindViewById<TextView>(Resource.Id.activity_sampleText);
            Initial1 = itemView.FindViewById<TextView>(Resource.Id.content_initial1);
            Initial2 = itemView.FindViewById<TextView>(Resource.Id.content_initial2);
            Initial3 = itemView.FindViewById<TextView>(Resource.Id.content_initial3);
            Initial4 = itemView.FindViewById<TextView>(Resource.Id.content_initial4);
            Extra = itemView.FindViewById<TextView>(Resource.Id.content_extraInitial);

            ProjectInfo = itemView.FindViewById<Button>(Resource.Id.project_diaryButton);
            ViewButton = itemView.FindViewById<Button>(Resource.Id.projectItem_viewbutton);
        }
    }
}
