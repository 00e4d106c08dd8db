/*
 * Shows a sample's options as a dropdown menu under an anchor view. The adapter fills the inflated
 * menu and cancel containers and raises ItemClickedEvent when an option is picked, which closes
 * the popup. The window is 300 dp wide and 64 dp tall for each option, with its right edge lined
 * up with the anchor's right edge.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using NorviZo.Android.Helpers;
using NorviZo.Android.Views.Adapters;
using System;

namespace NorviZo.Android.Views.Popup
{
    public class SampleOptionsPopup
    {
        private View _anchorView;
        private View _parentView;
        private LinearLayout _menuParent;
        private FrameLayout _cancelParent;
        private SampleEventOptionsAdapter _adapter;
        private PopupWindow popupWindow;
        private Context _context;

        public SampleOptionsPopup(Context context, string adapterKey, SampleEventOptionsAdapter adapter, View anchorView)
        {
            this._context = context;
            this._anchorView = anchorView;
            this._adapter = adapter;
        }

        public void Show()
        {
            if(popupWindow == null)
            {
                _parentView = LayoutInflater.FromContext(_context).Inflate(Resource.Layout.SampleEventOptionPopupLayout, null);
                _menuParent = _parentView.FindViewById<LinearLayout>(Resource.Id.OptionsItemParent);
                _cancelParent = _parentView.FindViewById<FrameLayout>(Resource.Id.OptionCancelParent);

                // Subscribed before the adapter fills the containers; ItemClicked removes the
                // handler again, so reopening does not add a second one.
                _adapter.ItemClickedEvent += ItemClicked;
                _adapter.SetContainerViews(_menuParent, _cancelParent);
                var width = ResourceHelper.GetPixelsFromDp(300, _parentView.Context);

                int ItemHeight = 64;
                // Example: 3 options give 192 dp. Options must be filled before Show, or the
                // height is 0.
                var height = ResourceHelper.GetPixelsFromDp((ItemHeight) * _adapter.Options.Count, _parentView.Context);

                popupWindow = new PopupWindow(_parentView, width, height)
                {
                    Focusable = true,
                    Elevation = 10,
                };
                popupWindow.SetBackgroundDrawable(ContextCompat.GetDrawable(_context, Resource.Drawable.bg_pop));

                // Example: a 600 px popup under a 100 px anchor gets an x offset of -500, so both
                // right edges line up.
                var marginBack = -(width - _anchorView.Width);
                popupWindow.ShowAsDropDown(_anchorView, marginBack, 0);
            }
        }

        private void ItemClicked(object sender, EventArgs args)
        {
            _adapter.ItemClickedEvent -= ItemClicked;
            popupWindow.Dismiss();
            // Clearing the field lets a later Show build a fresh popup.
            popupWindow = null;
        }
    }
}
