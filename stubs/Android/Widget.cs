// Stand-in for Android: Android.Widget and Android.Webkit. Widgets keep their state and raise
// their events; lists ask their adapters for every row; popups and toasts are recorded for the
// device.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.StandIn;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Java.Lang;

namespace Android.Widget
{
    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1,
    }

    public enum ToastLength
    {
        Short = 0,
    }

    public class TextView : View
    {
        private string _text = "";

        public TextView(Context context) : base(context)
        {
        }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<EditorActionEventArgs> EditorAction;

        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

        /// <summary>Setting the text (by code or by typing) tells the text watchers, as on Android.</summary>
        public string Text
        {
            get => _text;
            set
            {
                _text = value ?? "";
                AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(new Editable(_text)));
            }
        }

        public ICharSequence TextFormatted
        {
            // Spans are lost here: the getter wraps the plain text and the setter keeps only its
            // string, unlike Android, where the styled text that was set comes back.
            get => new SpannedString(_text);
            set => Text = value?.ToString();
        }

        public string Hint { get; set; }

        public Typeface Typeface { get; set; }

        public GravityFlags Gravity { get; set; }

        public InputTypes InputType { get; set; }

        public ImeAction ImeOptions { get; set; }

        public bool ShowSoftInputOnFocus { get; set; }

        /// <summary>The text colour last set (ARGB).</summary>
        public int CurrentTextColor { get; private set; } = unchecked((int)0xFF000000);

        public void SetTextColor(Color color) => CurrentTextColor = color.Argb;

        /// <summary>
        /// Only the list's default colour is kept, unlike Android, which shows the colour the list
        /// gives for the view's current state.
        /// </summary>
        public void SetTextColor(ColorStateList colors) => CurrentTextColor = colors.DefaultColor;

        /// <summary>
        /// This stub ignores the limit, unlike Android, which caps the shown lines.
        /// </summary>
        public void SetMaxLines(int maxLines)
        {
        }

        /// <summary>
        /// This stub does nothing, unlike Android, which applies the style's text colour, size and
        /// typeface.
        /// </summary>
        public void SetTextAppearance(int resId)
        {
        }

        /// <summary>The keyboard's action key (e.g. Done).</summary>
        public virtual void OnEditorAction(ImeAction actionCode) =>
            EditorAction?.Invoke(this, new EditorActionEventArgs(false, actionCode));

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId)
            {
                Handled = handled;
                ActionId = actionId;
            }

            public bool Handled { get; set; }

            public ImeAction ActionId { get; }
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }

        public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }

        public Button(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public abstract class CompoundButton : Button
    {
        private bool _checked;

        protected CompoundButton(Context context) : base(context)
        {
        }

        protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public bool Checked
        {
            get => _checked;
            set
            {
                if (_checked != value)
                {
                    _checked = value;
                    CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                    (Parent as RadioGroup)?.OnChildChecked(this);
                }
            }
        }

        /// <summary>A tap toggles the button, then tells the click listeners.</summary>
        public override bool PerformClick()
        {
            Checked = this is RadioButton || !Checked;
            base.PerformClick();
            // This always returns true, unlike Android, where CompoundButton returns true only
            // when a click listener ran.
            return true;
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context)
        {
        }

        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context)
        {
        }

        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// The image setters keep nothing in this stub, unlike Android, which shows the image.
        /// </summary>
        public void SetImageResource(int resId)
        {
        }

        public void SetImageBitmap(Bitmap bm)
        {
        }

        public void SetImageDrawable(Drawable drawable)
        {
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context)
        {
        }

        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context)
        {
        }

        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// This is a fixed transparent drawable, unlike Android, where it comes from the bar's
        /// style.
        /// </summary>
        public Drawable IndeterminateDrawable { get; } = new ColorDrawable(Color.Transparent);
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// The default style attribute is ignored in this stub.
        /// </summary>
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        public Orientation Orientation { get; set; }

        internal override ViewGroup.LayoutParams GenerateLayoutParams(int width, int height) => new LayoutParams(width, height);

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            /// <summary>
            /// The weight is dropped, unlike Android, whose LayoutParams keep it for sharing
            /// leftover space.
            /// </summary>
            public LayoutParams(int width, int height, float weight) : base(width, height)
            {
            }
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        internal override ViewGroup.LayoutParams GenerateLayoutParams(int width, int height) => new LayoutParams(width, height);

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public GravityFlags Gravity { get; set; }
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }

        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context) : base(context)
        {
        }

        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        internal void OnChildChecked(CompoundButton button)
        {
            if (!button.Checked)
            {
                return;
            }

            for (var i = 0; i < ChildCount; i++)
            {
                // Any CompoundButton child is unchecked here, a CheckBox too, unlike Android,
                // whose RadioGroup only tracks its RadioButton children.
                if (GetChildAt(i) is CompoundButton other && other != button)
                {
                    other.Checked = false;
                }
            }

            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(button.Id));
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(int checkedId)
            {
                CheckedId = checkedId;
            }

            public int CheckedId { get; }
        }
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context)
        {
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        /// <summary>A tap on a row.</summary>
        public bool PerformItemClick(View view, int position, long id)
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, id));
            return ItemClick != null;
        }

        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;

        /// <summary>A long press on a row.</summary>
        public bool PerformItemLongClick(View view, int position, long id)
        {
            ItemLongClick?.Invoke(this, new ItemLongClickEventArgs(this, view, position, id));
            return ItemLongClick != null;
        }

        public class ItemLongClickEventArgs : ItemClickEventArgs
        {
            public ItemLongClickEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id)
            {
            }
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }

            public View View { get; }

            public int Position { get; }

            public long Id { get; }
        }
    }

    public abstract class AbsListView : AdapterView
    {
        protected AbsListView(Context context) : base(context)
        {
        }
    }

    /// <summary>Asks its adapter for every row's view on the next layout pass.</summary>
    public class ListView : AbsListView
    {
        private BaseAdapter _adapter;
        private bool _pending;

        public ListView(Context context) : base(context)
        {
        }

        public ListView(Context context, IAttributeSet attrs) : base(context)
        {
        }

        public BaseAdapter Adapter
        {
            get => _adapter;
            set
            {
                _adapter?.Lists.Remove(this);
                _adapter = value;
                _adapter?.Lists.Add(this);
                Refresh();
            }
        }

        internal void Refresh()
        {
            if (_pending)
            {
                return;
            }

            _pending = true;
            MainLoop.Post(() =>
            {
                _pending = false;
                var old = Enumerable.Range(0, ChildCount).Select(GetChildAt).ToList();
                RemoveAllViews();
                for (var i = 0; _adapter != null && i < _adapter.Count; i++)
                {
                    AddView(_adapter.GetView(i, i < old.Count ? old[i] : null, this));
                }
            });
        }
    }

    public abstract class BaseAdapter : Java.Lang.Object
    {
        internal readonly List<ListView> Lists = new List<ListView>();

        public abstract int Count { get; }

        public abstract Java.Lang.Object GetItem(int position);

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public void NotifyDataSetChanged() => Lists.ForEach(l => l.Refresh());
    }

    public class DatePicker : FrameLayout
    {
        private DateTime _date = DateTime.Today;

        public DatePicker(Context context) : base(context)
        {
        }

        public DatePicker(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public DateTime DateTime
        {
            get => _date;
            set => _date = value.Date;
        }

        public int Year => _date.Year;

        /// <summary>Zero-based, as on Android.</summary>
        public int Month => _date.Month - 1;

        public int DayOfMonth => _date.Day;

    }

    public class TimePicker : FrameLayout
    {
        public TimePicker(Context context) : base(context)
        {
        }

        public TimePicker(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// These start at 0 in this stub, unlike Android, where a new TimePicker shows the current
        /// time.
        /// </summary>
        public int Hour { get; set; }

        public int Minute { get; set; }

        public Integer CurrentHour
        {
            get => new Integer(Hour);
            set => Hour = (int)value;
        }

        public Integer CurrentMinute
        {
            get => new Integer(Minute);
            set => Minute = (int)value;
        }
    }

    /// <summary>Shown popups are recorded in Host.Windows.</summary>
    public class PopupWindow : Java.Lang.Object
    {
        /// <summary>
        /// The width and height are ignored in this stub.
        /// </summary>
        public PopupWindow(View contentView, int width, int height)
        {
            ContentView = contentView;
        }

        public event EventHandler DismissEvent;

        public View ContentView { get; }

        public bool OutsideTouchable { get; set; }

        public bool Focusable { get; set; }

        public float Elevation { get; set; }

        public bool IsShowing => Host.WindowList.Contains(this);

        public void SetBackgroundDrawable(Drawable background)
        {
        }

        /// <summary>
        /// The anchor and offsets are ignored, and the popup only goes into the host's window list,
        /// unlike Android, which places it below the anchor.
        /// </summary>
        public void ShowAsDropDown(View anchor, int xoff, int yoff)
        {
            if (!IsShowing)
            {
                Host.WindowList.Add(this);
                ContentView.RequestLayout();
            }
        }

        public void Dismiss()
        {
            if (Host.WindowList.Remove(this))
            {
                DismissEvent?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>Shown toasts are recorded in Host.Toasts.</summary>
    public class Toast : Java.Lang.Object
    {
        private readonly string _text;

        private Toast(string text)
        {
            _text = text;
        }

        /// <summary>
        /// The context and duration are ignored in this stub.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public void Show() => Host.ToastList.Add(_text);
    }
}

namespace Android.Webkit
{
    public class WebView : Android.Views.ViewGroup
    {
        public WebView(Context context) : base(context)
        {
        }

        public WebView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();

        /// <summary>The URL last loaded.</summary>
        public string Url { get; private set; }

        /// <summary>
        /// Nothing is loaded here; Url gives back exactly the string passed, unlike Android, where
        /// it is the current page's address after any redirect.
        /// </summary>
        public void LoadUrl(string url) => Url = url;
    }

    public class WebSettings : Java.Lang.Object
    {
        internal WebSettings()
        {
        }

        public bool AllowUniversalAccessFromFileURLs { get; set; }

        public bool JavaScriptEnabled { get; set; }
    }
}
