// Stand-in for Android: Android.Views (+ .Animations, .InputMethods). Views keep their properties
// and raise their events; nothing is drawn. A layout pass (measure) runs on the main loop after
// RequestLayout.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.StandIn;
using Android.Util;
using Android.Views.Animations;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    [Flags]
    public enum GravityFlags
    {
        Center = 17,
        Top = 48,
    }

    public enum TextAlignment
    {
        Center = 4,
    }

    [Flags]
    public enum WindowManagerFlags
    {
        NotFocusable = 8,
        AltFocusableIm = 0x20000,
    }

    [Flags]
    public enum SoftInput
    {
        StateVisible = 4,
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Cancel = 3,
    }

    public class MotionEvent : Java.Lang.Object
    {
        private MotionEvent()
        {
        }

        public MotionEventActions Action { get; }
    }

    public class View : Java.Lang.Object
    {
        /// <summary>
        /// Every layout pass and every Display.GetSize uses this fixed 1080 by 2160 screen; no real
        /// display is read.
        /// </summary>
        internal const int ScreenWidth = 1080, ScreenHeight = 2160;
        internal static bool LayoutRequested;
        private static bool _inLayout;
        private IOnTouchListener _touchListener;

        public View(Context context)
        {
            Context = context;
        }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public event EventHandler Click;

        public Context Context { get; }

        public Resources Resources => Context?.Resources ?? Resources.System;

        /// <summary>
        /// Defaults to 0 here, while Android's default is View.NO_ID (-1); FindViewById never
        /// matches id 0.
        /// </summary>
        public int Id { get; set; }

        public ViewStates Visibility { get; set; }

        public Java.Lang.Object Tag { get; set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public float Alpha { get; set; } = 1;

        public bool Enabled { get; set; } = true;

        public bool Selected { get; set; }

        public bool Clickable { get; set; }

        public TextAlignment TextAlignment { get; set; }

        public int Width => MeasuredWidth;

        public int Height => MeasuredHeight;

        public int MeasuredWidth { get; private set; }

        public int MeasuredHeight { get; private set; }

        public IBinder WindowToken => null;

        internal ViewGroup Parent { get; set; }

        internal static T Cast<T>(View view) where T : View =>
            view == null ? null : view as T ?? throw new InvalidCastException(
                $"Unable to convert instance of type '{view.GetType().FullName}' (id {AppResources.NameOf(view.Id) ?? view.Id.ToString()}) to type '{typeof(T).FullName}'.");

        public virtual View FindViewById(int id) => Id == id && id != 0 ? this : null;

        public T FindViewById<T>(int id) where T : View => Cast<T>(FindViewById(id));

        public virtual bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        public void SetOnTouchListener(IOnTouchListener listener) => _touchListener = listener;

        /// <summary>
        /// This method and the two below keep nothing; background and padding have no effect here.
        /// </summary>
        public void SetBackgroundResource(int resid)
        {
        }

        public void SetBackgroundColor(Color color)
        {
        }

        public void SetPadding(int left, int top, int right, int bottom)
        {
        }

        public ViewPropertyAnimator Animate() => new ViewPropertyAnimator(this);

        /// <summary>
        /// The animation is dropped and its listener is never called, unlike Android, which runs it
        /// and reports start and end.
        /// </summary>
        public void StartAnimation(Animation animation)
        {
        }

        /// <summary>
        /// Always true here; Android returns false when the view cannot take focus.
        /// </summary>
        public bool RequestFocus() => true;

        public bool Post(Action action)
        {
            MainLoop.Post(action);
            return true;
        }

        public void RequestLayout()
        {
            if (!LayoutRequested && !_inLayout)
            {
                LayoutRequested = true;
                MainLoop.Post(LayoutPass);
            }
        }

        /// <summary>Measures the top activity's views and every shown window's views.</summary>
        private static void LayoutPass()
        {
            LayoutRequested = false;
            _inLayout = true;
            try
            {
                var roots = new List<View> { Host.TopActivity?.Content };
                roots.AddRange(Host.WindowList.Select(Host.ContentOf));
                foreach (var root in roots.Where(r => r != null))
                {
                    root.Measure(ScreenWidth, ScreenHeight);
                }
            }
            finally
            {
                _inLayout = false;
            }
        }

        /// <summary>
        /// Sizes are plain pixels here, not Android's encoded MeasureSpec; a fixed size wins, and
        /// MatchParent or WrapContent both take the parent's full size, so a 126-pixel child of the
        /// 1080-pixel root measures 126, but a wrap_content one measures 1080.
        /// </summary>
        internal void Measure(int width, int height)
        {
            var p = LayoutParameters;
            var w = p != null && p.Width >= 0 ? p.Width : width;
            var h = p != null && p.Height >= 0 ? p.Height : height;
            OnMeasure(w, h);
        }

        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            MeasuredWidth = widthMeasureSpec;
            MeasuredHeight = heightMeasureSpec;
        }

        /// <summary>The view leaves its window (its fragment or activity is gone).</summary>
        internal virtual void Detach()
        {
        }

        public interface IOnTouchListener
        {
            bool OnTouch(View v, MotionEvent e);
        }
    }

    public abstract class ViewGroup : View
    {
        private readonly List<View> _children = new List<View>();

        protected ViewGroup(Context context) : base(context)
        {
        }

        protected ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int ChildCount => _children.Count;

        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;

        public virtual void AddView(View child) => AddView(child, child.LayoutParameters ?? GenerateLayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent));

        public virtual void AddView(View child, LayoutParams @params)
        {
            if (child.Parent != null)
            {
                throw new InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            }

            child.LayoutParameters = @params;
            child.Parent = this;
            _children.Add(child);
            RequestLayout();
        }

        /// <summary>
        /// Unlike Android, no layout is requested here and the removed children are not detached.
        /// </summary>
        public virtual void RemoveAllViews()
        {
            foreach (var child in _children)
            {
                child.Parent = null;
            }

            _children.Clear();
        }

        internal void RemoveView(View child)
        {
            if (_children.Remove(child))
            {
                child.Parent = null;
            }
        }

        internal virtual LayoutParams GenerateLayoutParams(int width, int height) => new LayoutParams(width, height);

        public override View FindViewById(int id)
        {
            var self = base.FindViewById(id);
            if (self != null)
            {
                return self;
            }

            foreach (var child in _children)
            {
                var found = child.FindViewById(id);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            foreach (var child in _children.ToList())
            {
                child.Measure(widthMeasureSpec, heightMeasureSpec);
            }
        }

        internal override void Detach()
        {
            foreach (var child in _children)
            {
                child.Detach();
            }
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            public void SetMargins(int left, int top, int right, int bottom)
            {
            }
        }
    }

    public class ViewPropertyAnimator : Java.Lang.Object
    {
        private readonly View _view;

        internal ViewPropertyAnimator(View view)
        {
            _view = view;
        }

        /// <summary>
        /// Translation and duration are ignored; only Alpha changes the view.
        /// </summary>
        public ViewPropertyAnimator TranslationY(float value) => this;

        public ViewPropertyAnimator Alpha(float value)
        {
            _view.Alpha = value;
            return this;
        }

        public ViewPropertyAnimator SetDuration(long duration) => this;

        /// <summary>Nothing is drawn, so the animation has ended at once.</summary>
        public ViewPropertyAnimator WithEndAction(Java.Lang.IRunnable runnable)
        {
            runnable.Run();
            return this;
        }
    }

    public class Display : Java.Lang.Object
    {
        internal Display()
        {
        }

        public void GetSize(Point outSize)
        {
            outSize.X = View.ScreenWidth;
            outSize.Y = View.ScreenHeight;
        }
    }

    public interface IWindowManager
    {
        Display DefaultDisplay { get; }
    }

    public class Window : Java.Lang.Object
    {
        internal Window()
        {
        }

        public IWindowManager WindowManager { get; } = new Manager();

        /// <summary>
        /// This method and the three below are ignored; window layout, gravity, flags and soft
        /// input mode keep no state.
        /// </summary>
        public void SetLayout(int width, int height)
        {
        }

        public void SetGravity(GravityFlags gravity)
        {
        }

        public void ClearFlags(WindowManagerFlags flags)
        {
        }

        public void SetSoftInputMode(SoftInput mode)
        {
        }

        private sealed class Manager : Java.Lang.Object, IWindowManager
        {
            public Display DefaultDisplay { get; } = new Display();
        }
    }

    public class SurfaceView : View
    {
        private readonly SurfaceHolder _holder;

        public SurfaceView(Context context) : base(context)
        {
            _holder = new SurfaceHolder();
        }

        public SurfaceView(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public ISurfaceHolder Holder => _holder;

        internal override void Detach() => _holder.Destroy();

        /// <summary>The surface exists from the first callback until the view leaves its window.</summary>
        private sealed class SurfaceHolder : Java.Lang.Object, ISurfaceHolder
        {
            private readonly List<ISurfaceHolderCallback> _callbacks = new List<ISurfaceHolderCallback>();
            private bool _created;

            public void AddCallback(ISurfaceHolderCallback callback)
            {
                _callbacks.Add(callback);
                // The surface comes into being on a later turn of the main loop; a callback
                // removed before then triggers nothing, and one added after creation gets no call.
                MainLoop.Post(() =>
                {
                    if (_callbacks.Contains(callback) && !_created)
                    {
                        _created = true;
                        foreach (var c in _callbacks.ToList())
                        {
                            c.SurfaceCreated(this);
                            c.SurfaceChanged(this, Format.Opaque, View.ScreenWidth, View.ScreenHeight);
                        }
                    }
                });
            }

            public void RemoveCallback(ISurfaceHolderCallback callback) => _callbacks.Remove(callback);

            internal void Destroy()
            {
                if (_created)
                {
                    _created = false;
                    foreach (var c in _callbacks.ToList())
                    {
                        c.SurfaceDestroyed(this);
                    }
                }
            }
        }
    }

    public interface ISurfaceHolder
    {
        void AddCallback(ISurfaceHolderCallback callback);

        void RemoveCallback(ISurfaceHolderCallback callback);
    }

    public interface ISurfaceHolderCallback
    {
        void SurfaceChanged(ISurfaceHolder holder, Format format, int width, int height);

        void SurfaceCreated(ISurfaceHolder holder);

        void SurfaceDestroyed(ISurfaceHolder holder);
    }
}

namespace Android.Views.Animations
{
    public abstract class Animation : Java.Lang.Object
    {
        public long Duration { get; set; }

        public bool FillAfter { get; set; }

        public interface IAnimationListener
        {
            void OnAnimationStart(Animation animation);

            void OnAnimationEnd(Animation animation);

            void OnAnimationRepeat(Animation animation);
        }
    }

    public class TranslateAnimation : Animation
    {
        public TranslateAnimation(float fromXDelta, float toXDelta, float fromYDelta, float toYDelta)
        {
        }
    }

    public class AlphaAnimation : Animation
    {
        public AlphaAnimation(float fromAlpha, float toAlpha)
        {
        }
    }

    public class AnimationSet : Animation
    {
        private readonly List<Animation> _animations = new List<Animation>();

        public AnimationSet(bool shareInterpolator)
        {
        }

        public void AddAnimation(Animation a) => _animations.Add(a);
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction
    {
        Done = 6,
    }

    public enum HideSoftInputFlags
    {
        None = 0,
    }

    public class InputMethodManager : Java.Lang.Object
    {
        internal InputMethodManager()
        {
        }

        /// <summary>
        /// Always true; no keyboard is shown or hidden here.
        /// </summary>
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) => true;
    }
}
