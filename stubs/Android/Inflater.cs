// Stand-in for Android: Android.Views.LayoutInflater. Builds the view tree from the app's layout
// XML (Resources/layout/NAME.xml in the output folder), ids through the app's Resource class.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.StandIn;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
    public class LayoutInflater : Java.Lang.Object
    {
        private static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        private static Dictionary<string, Type> _standIns;
        private readonly Context _context;

        private LayoutInflater(Context context)
        {
            _context = context;
        }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public static LayoutInflater FromContext(Context context) => From(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            // A layout file that is not in the output folder throws InvalidOperationException
            // here, where Android throws Resources.NotFoundException for an id it cannot resolve.
            var path = AppResources.LayoutPath(resource);
            if (!File.Exists(path))
            {
                throw new InvalidOperationException($"Layout file not found: {path}");
            }

            var element = XDocument.Load(path).Root;
            if (element.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot)
                {
                    throw new InvalidOperationException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                }

                AddChildren(root, element);
                return root;
            }

            var view = Create(element);
            if (root != null)
            {
                // Only the width and height of the root element reach the generated params here;
                // Android builds them from the whole attribute set, so margins and gravity also
                // apply there.
                var p = root.GenerateLayoutParams(Size(element, "layout_width"), Size(element, "layout_height"));
                if (attachToRoot)
                {
                    root.AddView(view, p);
                    return root;
                }

                view.LayoutParameters = p;
            }

            return view;
        }

        private View Create(XElement element)
        {
            var view = (View)Activator.CreateInstance(TypeOf(element.Name.LocalName, element.HasElements), _context, new AttributeSet(element));
            var id = (string)element.Attribute(AndroidNs + "id");
            if (id != null)
            {
                view.Id = AppResources.IdOf(id);
            }

            var visibility = (string)element.Attribute(AndroidNs + "visibility");
            view.Visibility = visibility == "gone" ? ViewStates.Gone : visibility == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            view.Enabled = (string)element.Attribute(AndroidNs + "enabled") != "false";
            if (view is TextView text)
            {
                var value = AppResources.Literal((string)element.Attribute(AndroidNs + "text"));
                if (value != null)
                {
                    text.Text = value;
                }

                text.Hint = AppResources.Literal((string)element.Attribute(AndroidNs + "hint"));
                if (view is CompoundButton button)
                {
                    button.Checked = (string)element.Attribute(AndroidNs + "checked") == "true";
                }
            }

            if (view is LinearLayout linear)
            {
                linear.Orientation = (string)element.Attribute(AndroidNs + "orientation") == "vertical" ? Orientation.Vertical : Orientation.Horizontal;
            }

            if (view is ViewGroup group)
            {
                AddChildren(group, element);
            }

            return view;
        }

        private void AddChildren(ViewGroup parent, XElement element)
        {
            foreach (var child in element.Elements())
            {
                if (child.Name.LocalName == "include")
                {
                    // The include tag's own attributes are ignored here, while Android lets an
                    // include override the included root's id and layout_width or layout_height.
                    Inflate(AppResources.IdOf((string)child.Attribute("layout")), parent, true);
                    continue;
                }

                parent.AddView(Create(child), parent.GenerateLayoutParams(Size(child, "layout_width"), Size(child, "layout_height")));
            }
        }

        private static int Size(XElement element, string name)
        {
            var value = (string)element.Attribute(AndroidNs + name);
            // Only "dp" sizes are converted (48dp gives (int)(48 * 2.625 + 0.5) = 126); px, sp,
            // dip and @dimen values fall to WrapContent here, where Android resolves them all.
            return value switch
            {
                "match_parent" or "fill_parent" => ViewGroup.LayoutParams.MatchParent,
                null or "wrap_content" => ViewGroup.LayoutParams.WrapContent,
                _ => value.EndsWith("dp") && float.TryParse(value[..^2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var dp)
                    ? (int)(dp * Android.Content.Res.Resources.System.DisplayMetrics.Density + 0.5f)
                    : ViewGroup.LayoutParams.WrapContent,
            };
        }

        /// <summary>Stand-in classes by short name (TextView) or Java name (androidx.…Toolbar); the
        /// app's own controls by their .NET full name. An unknown plain tag becomes a plain frame.</summary>
        private static Type TypeOf(string tag, bool hasChildren)
        {
            _standIns ??= typeof(View).Assembly.GetTypes()
                .Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract && t.IsPublic)
                .ToDictionary(t => t.Name, StringComparer.Ordinal);
            if (!tag.Contains('.'))
            {
                return _standIns.TryGetValue(tag, out var t) ? t : hasChildren ? typeof(FrameLayout) : typeof(View);
            }

            var own = (Host.AppAssembly == null ? null : Host.AppAssembly.GetType(tag))
                ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(tag)).FirstOrDefault(t => t != null);
            if (own != null)
            {
                return own;
            }

            var shortName = tag.Substring(tag.LastIndexOf('.') + 1);
            if ((tag.StartsWith("androidx.") || tag.StartsWith("com.google.android.material.") || tag.StartsWith("android."))
                && _standIns.TryGetValue(shortName, out var standIn))
            {
                return standIn;
            }

            // Android reports a class it cannot inflate with InflateException rather than
            // InvalidOperationException.
            throw new InvalidOperationException($"Error inflating class {tag}");
        }

        /// <summary>The attributes of an inflated element.</summary>
        private sealed class AttributeSet : Java.Lang.Object, IAttributeSet
        {
            internal AttributeSet(XElement element)
            {
                Element = element;
            }

            internal XElement Element { get; }
        }
    }
}
