/*
 * A frameless dialog that lists items of any type, shows each through a caller-supplied text
 * function, and reports the tapped item through a command. NewInstance is the entry point: it
 * stores the items, function and command and builds the ItemAdapter before any view exists.
 * OnCreateView then attaches that adapter to the ListView. Tapping a row executes DidSelectCommand
 * with the item at that position and dismisses the dialog, while Cancel only dismisses.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Java.Lang;
using AndroidX.RecyclerView.Widget;

namespace NorviZo.Android.Views.Fragments
{
    public class SelectItemFragment<T>: DialogFragment
    {
        /// <summary>
        /// The same list instance is given to the adapter, so a row position indexes both in the
        /// same way.
        /// </summary>
        IList<T> Items;
        ListView listView;
        View cancel;
        ItemAdapter<T> listAdapter;

        public Func<T, ICharSequence> GetData { get; internal set; }

        public ICommand DidSelectCommand { get; internal set; }

        /// <summary>
        /// Everything is set directly on the instance before it is shown. OnCreateView relies on
        /// listAdapter already existing.
        /// </summary>
        public static SelectItemFragment<T> NewInstance(IList<T> items, Context context, Func<T, ICharSequence> getData, ICommand didSelectCommand)
        {
            var inst = new SelectItemFragment<T>();

            inst.Items = items;
            inst.GetData = getData;
            inst.DidSelectCommand = didSelectCommand;

            inst.CreateListAdapter(items, context, getData, didSelectCommand);

            return inst;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // StyleNoFrame with theme 0 removes the dialog frame and keeps the default dialog
            // theme.
            SetStyle(DialogFragment.StyleNoFrame, 0);
        }

        public override global::Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.view_alertfragment_list_dialog, container, false);
            
            cancel = view.FindViewById(Resource.Id.cancel);
            
            listView = view.FindViewById<ListView>(Resource.Id.lvalertfragmentlist);
            listView.Adapter = listAdapter;
            
            // Both handlers are detached in OnDestroyView.
            cancel.Click += CancelClicked;
            listView.ItemClick += ItemClicked;
            
            return view;
        }

        public override void OnDestroyView()
        {
            cancel.Click -= CancelClicked;
            listView.ItemClick -= ItemClicked;
            base.OnDestroyView();
        }

        void CreateListAdapter(IList<T> items, Context context, Func<T, Java.Lang.ICharSequence> getData, ICommand didSelectCommand)
        {
            // The command parameter is not used here. The adapter needs only the items, a context
            // for inflation, and the text function.
            listAdapter = new ItemAdapter<T>(items, context, getData);
        }

        void CancelClicked(object sender, EventArgs args)
        {
            Dismiss();
        }

        void ItemClicked(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The command runs before Dismiss and receives Items[e.Position]. For example, tapping
            // the third row passes Items[2].
            DidSelectCommand.Execute(Items[e.Position]);
            Dismiss();
        }
    }

    /// <summary>
    /// A BaseAdapter that renders each item as a single TextView, with formatted text from the
    /// getData function.
    /// </summary>
    class ItemAdapter<T>: global::Android.Widget.BaseAdapter
    {
        IList<T> Items { get; set; }

        public Func<T, ICharSequence> _getData;

        Context _context;

        public ItemAdapter(IList<T> items, Context context, Func<T, ICharSequence> getData): base()
        {
            Items = items;
            _context = context;
            _getData = getData;
        }

        public override int Count
        {
            get
            {
                // A null list yields zero rows instead of throwing.
                if (Items == null)
                    return 0;
                return Items.Count;
            }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // Returns the position boxed as a Java object, not the item. Callers get an index
            // back.
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override global::Android.Views.View GetView(int position, global::Android.Views.View convertView, global::Android.Views.ViewGroup parent)
        {
            // Reuses a recycled row when one is given and inflates only otherwise. The row's root
            // must be a TextView for the cast below.
            if (convertView == null)
            {
                convertView = LayoutInflater.FromContext(_context).Inflate(Resource.Layout.list_spinner_item, parent, false);
            }

            (convertView as TextView).TextFormatted = _getData(Items[position]);

            return convertView;
        }
    }
}
