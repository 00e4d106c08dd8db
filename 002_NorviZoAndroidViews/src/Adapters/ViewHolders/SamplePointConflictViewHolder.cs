/*
 * Shows one sample point conflict as two choices, local and server, each with a diff label and a
 * formatted modified date. Click handlers are attached once in the constructor and act on the
 * conflict stored by the latest Configure, so rebinding needs no handler bookkeeping. A click runs
 * the matching command on the conflict result. It then recomputes both buttons' selected state
 * from SelectedVersion.
 */
using System;
using Android.Views;
using Android.Widget;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModels;
using static NorviZo.BusinessLogicLayer.ViewModels.ConflictsViewModel;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class SamplePointConflictViewHolder : BaseViewHolder
    {
        /// <summary>
        /// Conflict from the latest Configure. Both click handlers and UpdateSelectedState read it.
        /// </summary>
        ConflictResult<SamplePoint> _conflictResult;

        public TextView LocalVersionLabel { get; private set; }

        public TextView ServerVersionLabel { get; private set; }

        public View UseLocalVersionButton { get; private set; }

        public TextView UseLocalButtonSubtitle { get; private set; }

        public View UseServerVersionButton { get; private set; }

        public TextView UseServerButtonSubtitle { get; private set; }

        public SamplePointConflictViewHolder(View view) : base(view)
        {
            LocalVersionLabel = view.FindViewById<TextView>(Resource.Id.LocalVersionLabel);
            UseLocalVersionButton = view.FindViewById<View>(Resource.Id.UseLocalVersionButton);
            UseLocalButtonSubtitle = view.FindViewById<TextView>(Resource.Id.UseLocalVersionSubtitle);
            ServerVersionLabel = view.FindViewById<TextView>(Resource.Id.ServerVersionLabel);
            UseServerVersionButton = view.FindViewById<View>(Resource.Id.UseServerVersionButton);
            UseServerButtonSubtitle = view.FindViewById<TextView>(Resource.Id.UseServerVersionSubtitle);

            // Subscribed here only, once per holder, because the handlers look up _conflictResult
            // at click time. A click before any Configure would find the field null.
            UseLocalVersionButton.Click += UseLocalVersionButton_Click;
            UseServerVersionButton.Click += UseServerVersionButton_Click;
        }

        void UseLocalVersionButton_Click(object sender, EventArgs e)
        {
            // The command runs first, so UpdateSelectedState sees the version it chose.
            _conflictResult.DoUseLocalVersionCommand.Execute(null);
            UpdateSelectedState();
        }

        void UseServerVersionButton_Click(object sender, EventArgs e)
        {
            _conflictResult.DoUseServerVersionCommand.Execute(null);
            UpdateSelectedState();
        }

        public void Configure(ConflictResult<SamplePoint> item)
        {
            _conflictResult = item;
            LocalVersionLabel.Text = item.LocalVersionDiff;
            // Each subtitle shows when that side was last modified, formatted by DateHelper.
            UseLocalButtonSubtitle.Text = DateHelper.FormatDate(item.LocalVersion.Modified);
            ServerVersionLabel.Text = item.ServerVersionDiff;
            UseServerButtonSubtitle.Text = DateHelper.FormatDate(item.ServerVersion.Modified);

            // Called on bind so a recycled row shows the new conflict's current choice, not the
            // previous one.
            UpdateSelectedState();
        }

        void UpdateSelectedState()
        {
            // SelectedVersion.Value is compared with == against each version. A value equal to
            // neither leaves both buttons unselected.
            UseLocalVersionButton.Selected = _conflictResult.SelectedVersion.Value == _conflictResult.LocalVersion;
            UseServerVersionButton.Selected = _conflictResult.SelectedVersion.Value == _conflictResult.ServerVersion;
        }
    }
}
