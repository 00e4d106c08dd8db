/*
 * Shows the LayoutPopUp layout in a 203 by 192 dp popup just below an anchor view. The popup
 * closes on an outside touch, and closing it raises DismissEvent.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using NorviZo.Android.Helpers;
using System;

namespace NorviZo.Android.Views.Popup
{
    public class GridPopup
    {
        public event EventHandler DismissEvent;

        private View _anchorView;
        private View _parentView;

        private PopupWindow popupWindow;
        private Context _context;

        public GridPopup(Context context, View anchorView)
        {
            this._context = context;
            this._anchorView = anchorView;
        }

        public void Show()
        {
            // popupWindow is never reset, so only the first Show call builds and shows a popup;
            // later calls on the same instance do nothing.
            if(popupWindow == null)
            {
                _parentView = LayoutInflater.FromContext(_context).Inflate(Resource.Layout.LayoutPopUp, null);

                var width = ResourceHelper.GetPixelsFromDp(203, _context);
                var height = ResourceHelper.GetPixelsFromDp(192, _context);

                popupWindow = new PopupWindow(_parentView, width, height)
                {
                    OutsideTouchable = true,
                    Focusable = true
                };
                // A background drawable is needed for outside touches to dismiss a PopupWindow on
                // older Android versions; a transparent one leaves the layout's look as it is.
                popupWindow.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
                popupWindow.ShowAsDropDown(_anchorView, 0, 0);

                popupWindow.DismissEvent += PopupWindowDismissed;
            }
        }

        private void PopupWindowDismissed(object sender, EventArgs args)
        {
            // Unsubscribes before raising DismissEvent, so a second dismiss notification does not
            // raise the event again.
            popupWindow.DismissEvent -= PopupWindowDismissed;
            this.DismissEvent?.Invoke(this, EventArgs.Empty);
        }
    }
}
