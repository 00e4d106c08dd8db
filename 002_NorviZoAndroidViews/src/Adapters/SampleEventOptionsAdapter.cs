/*
 * Builds a menu of option rows outside any RecyclerView. Actions are queued with AddAction, then
 * SetContainerViews inflates one row per queued action, placing cancel-style rows in the cancel
 * container and all others in the menu container. Each row's holder is told whether it ends the
 * list, and its clicks are relayed through ItemClickedEvent with this adapter as sender. AddAction
 * calls must therefore come before SetContainerViews, and Cleanup detaches the holder
 * subscriptions.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using NorviZo.Android.Views.Adapters.ViewHolders;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace NorviZo.Android.Views.Adapters
{
    public struct SampleEventOptionAction
    {
        public int ImageResource { get; }
        public string Title { get; }
        public SampleEventOptionActionStyle Style;
        public ICommand ActionHandler { get; }

        public SampleEventOptionAction(int imageName, string title, SampleEventOptionActionStyle style, ICommand action)
        {
            ImageResource = imageName;
            Title = title;
            Style = style;
            ActionHandler = action;
        }
    }

    public class SampleEventOptionsAdapter
    {
        private List<SampleOptionsViewHolder> _itemViews = new List<SampleOptionsViewHolder>();

        public EventHandler ItemClickedEvent;
        public List<SampleEventOptionAction> Options;
        Action<SampleEventOptionAction> _itemSelectedAction;
        Context Context;
        /// <summary>
        /// Set only when AddAction accepts a cancel-style action; SetContainerViews reads it to
        /// decide which rows count as last.
        /// </summary>
        SampleEventOptionAction? _cancelAction;

        LinearLayout _menuParent;
        FrameLayout _cancelParent;

        public SampleEventOptionsAdapter(Context context, Action<SampleEventOptionAction> itemSelectedAction)
        {
            Context = context;
            Options = new List<SampleEventOptionAction>();
            _itemSelectedAction = itemSelectedAction;
        }

        public void SetContainerViews(LinearLayout menuParent, FrameLayout cancelParent)
        {
            _menuParent = menuParent;
            _cancelParent = cancelParent;

            foreach (SampleEventOptionAction option in Options)
            {
                // IndexOf compares the struct field by field, so two equal options would both get
                // the first one's index.
                int position = Options.IndexOf(option);
                int layoutId = 0;

                switch (option.Style)
                {
                    case SampleEventOptionActionStyle.Default:
                        {
                            layoutId = Resource.Layout.itemview_sample_event_option_item;
                        }
                        break;

                    case SampleEventOptionActionStyle.Destructive:
                        {
                            layoutId = Resource.Layout.itemview_sample_event_option_item_destructive;
                        }
                        break;

                    case SampleEventOptionActionStyle.Cancel:
                        {
                            layoutId = Resource.Layout.itemview_sample_event_option_item_cancel;
                        }
                        break;
                }

                View itemView = LayoutInflater.FromContext(_menuParent.Context).
                    Inflate(layoutId, _menuParent, false);

                SampleOptionsViewHolder itemViewHolder = new SampleOptionsViewHolder(itemView);
                itemViewHolder.ItemClickedEvent += ItemClicked;
                bool bHasCancel = _cancelAction.HasValue;
                // With a cancel action the last two entries are both flagged: for four options,
                // positions 2 and 3 are marked; without one, only position 3 is.
                bool isLastItem = (bHasCancel && position == Options.Count - 2) || position == Options.Count - 1;
                itemViewHolder.SetOption(option, isLastItem);
                _itemViews.Add(itemViewHolder);

                if (SampleEventOptionActionStyle.Cancel != option.Style)
                {
                    _menuParent.AddView(itemView);
                }
                else
                {
                    _cancelParent.AddView(itemView);
                }
            }
        }

        public void AddAction(SampleEventOptionAction action)
        {
            if (action.Style == SampleEventOptionActionStyle.Cancel)
            {
                // When this resource flag is true the cancel action is dropped entirely: it is
                // neither stored nor added to Options, so no cancel row is built.
                if (Context.Resources.GetBoolean(Resource.Boolean.remove_top_actionsheet_cancel_button))
                {
                    return;
                }
                _cancelAction = action;
            }

            Options.Add(action);
        }

        public void Cleanup()
        {
            foreach (SampleOptionsViewHolder holder in _itemViews)
            {
                holder.ItemClickedEvent -= ItemClicked;
            }
        }

        /// <summary>
        /// The tapped option and the holder are not passed on, so subscribers learn only that some
        /// row was tapped.
        /// </summary>
        private void ItemClicked(object sender, EventArgs args)
        {
            ItemClickedEvent?.Invoke(this, EventArgs.Empty);
        }
    }
}
