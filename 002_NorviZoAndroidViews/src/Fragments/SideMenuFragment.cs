/*
 * Builds the side menu: a RecyclerView of menu entries plus contact details and a terms-of-use
 * link, all backed by SideMenuViewModel. ConfigureControls creates MenuAdapter from a list copy of
 * the view model's MenuItems and wires the click handlers. ConfigureBindings then binds the
 * contact name, phone and email text, so it must run after the TextView fields are assigned. A
 * menu tap travels from MenuAdapter.MenuClicked through MenuSelected to DoMenuSelectionCommand,
 * and MenuTouch is then raised to listeners. OnStart selects the first entry once per fragment
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Views.Activities;
using NorviZo.Android.Views.Adapters;
using NorviZo.BusinessLogicLayer.ViewModels;
using NorviZo.PresentationAttributes;
using MvvmCross.Binding.BindingContext;

namespace NorviZo.Android.Views.Fragments
{
    public class SideMenuFragment : BaseFragment
    {
        SideMenuViewModel _sideMenuViewModel;
        MenuAdapter menuAdapter;
        RecyclerView menuView;
        TextView nameContact;
        TextView phone;
        TextView email;
        TextView termsUse;
        /// <summary>
        /// Stays false until OnStart performs the automatic first selection, then keeps it from
        /// repeating on later starts of this instance.
        /// </summary>
        bool _didPreselectMenuItem;

        /// <summary>
        /// Raised after a menu selection, after the terms-of-use tap, and from RootViewClicked.
        /// </summary>
        public event EventHandler MenuTouch;

        public override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override global::Android.Views.View OnCreateView(global::Android.Views.LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Plain inflation with no binding context. Text bindings are added separately by
            // ConfigureBindings.
            var view = inflater.Inflate(Resource.Layout.fragment_sidemenu, null);

            _sideMenuViewModel = ViewModel as SideMenuViewModel;

            ConfigureControls(view);
            ConfigureBindings();

            return view;
        }

        public override void OnDestroy()
        {
            // Removes the handlers attached in ConfigureControls.
            menuAdapter.MenuSelected -= MenuAdapterMenuSelected;
            
            phone.Click -= PhoneClick;
            email.Click -= EmailClick;
            termsUse.Click -= TermsUseClick;
            
            base.OnDestroy();
        }

        public override void OnStart()
        {
            base.OnStart();
            // Runs DoMenuSelectionCommand on Data[0], so the menu needs at least one item.
            // SelectedIndex starts at 0, so the highlighted row matches this selection.
            if (!_didPreselectMenuItem)
            {
                //do a selection of dashboard when first loading
                _sideMenuViewModel.DoMenuSelectionCommand.Execute(menuAdapter.Data[0]);
                _didPreselectMenuItem = true;
            }
        }

        void ConfigureControls(global::Android.Views.View parent)
        {
            //configure menu view
            menuView = parent.FindViewById<RecyclerView>(Resource.Id.sideMenu);
            menuView.SetLayoutManager(new LinearLayoutManager(Activity, LinearLayoutManager.Vertical, false));
            // ToList makes a separate list. Later changes to MenuItems are not shown unless Data
            // is reassigned.
            menuAdapter = new MenuAdapter(menuView, _sideMenuViewModel.MenuItems.ToList());
            menuView.SetAdapter(menuAdapter);
            menuAdapter.MenuSelected += MenuAdapterMenuSelected;

            nameContact = parent.FindViewById<TextView>(Resource.Id.txtNameContact);
            phone = parent.FindViewById<TextView>(Resource.Id.txtPhoneContact);
            email = parent.FindViewById<TextView>(Resource.Id.txtEmailContact);
            termsUse = parent.FindViewById<TextView>(Resource.Id.txtUse);

            phone.Click += PhoneClick;
            email.Click += EmailClick;
            termsUse.Click += TermsUseClick;
        }

        void ConfigureBindings()
        {
            var set = this.CreateBindingSet<SideMenuFragment, SideMenuViewModel>();
            // Each TextView's text is bound to a sub-property of Contact on the view model.
            set.Bind(nameContact).To(vm => vm.Contact.FullName);
            set.Bind(phone).To(vm => vm.Contact.Phone);
            set.Bind(email).To(vm => vm.Contact.Email);

            set.Apply();
        }

        void RootViewClicked(object sender, EventArgs args)
        {
            MenuTouch?.Invoke(this, EventArgs.Empty);
        }

        void PhoneClick(object sender, EventArgs e)
        {
            // Phone and email taps only run their commands. Unlike menu and terms taps, they do
            // not raise MenuTouch.
            _sideMenuViewModel.DoCallContactCommand.Execute();
        }

        void EmailClick(object sender, EventArgs e)
        {
            _sideMenuViewModel.DoEmailContactCommand.Execute();
        }

        void TermsUseClick(object sender, EventArgs e)
        {
            // The command runs first, then MenuTouch is raised.
            _sideMenuViewModel.DoTermsOfUseCommand.Execute();
            MenuTouch?.Invoke(this, EventArgs.Empty);
        }

        void MenuAdapterMenuSelected(object sender, ItemSelectedEventArgs e)
        {
            _sideMenuViewModel.DoMenuSelectionCommand.Execute(e.MenuItem);
            MenuTouch?.Invoke(this, EventArgs.Empty);
        }
    }

    class ItemSelectedEventArgs : EventArgs
    {
        public ItemSelectedEventArgs(NorviZo.BusinessLogicLayer.ViewModels.SideMenuItem item)
        {
            MenuItem = item;
        }

        public SideMenuItem MenuItem { get; set; }
    }

    class MenuAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Used to map a tapped row view back to its adapter position.
        /// </summary>
        RecyclerView _parent;

        public event EventHandler<ItemSelectedEventArgs> MenuSelected;

        List<SideMenuItem> _data { get; set; }

        /// <summary>
        /// Defaults to 0, so the first row is highlighted before any tap.
        /// </summary>
        int SelectedIndex { get; set; }

        public List<SideMenuItem> Data
        {
            get
            {
                return _data;
            }
            set
            {
                // Assigning Data always triggers a full redraw through NotifyDataSetChanged.
                _data = value;
                NotifyDataSetChanged();
            }
        }

        public MenuAdapter(RecyclerView parent, List<SideMenuItem> menuItems)
        {
            _parent = parent;
            Data = menuItems;
        }

        public override int ItemCount
        {
            get
            {
                if (_data == null)
                    return 0;
                return _data.Count;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            int resId = Resource.Layout.sidemenu_list_item;

            View itemView = LayoutInflater.From(parent.Context).Inflate(resId, parent, false);

            MenuViewHolder viewHolder = new MenuViewHolder(itemView);
            return viewHolder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            SideMenuItem menuItem = _data[position];
            MenuViewHolder menuViewHolder = viewHolder as MenuViewHolder;
            // The handler is removed and then added, so a recycled holder that is bound many times
            // has exactly one MenuClicked handler. Removing a handler that was never added does
            // nothing.
            menuViewHolder.ParentView.Click -= MenuClicked;
            menuViewHolder.ParentView.Click += MenuClicked;

            // The selected row gets a visible marker and a highlighted background. Other rows use
            // Invisible, which keeps the marker's space, and the primary background.
            if (position == SelectedIndex)
            {
                menuViewHolder.Marker.Visibility = ViewStates.Visible;
                menuViewHolder.ParentView.SetBackgroundResource(Resource.Color.BackgroundHighlighted);
            }
            else
            {
                menuViewHolder.Marker.Visibility = ViewStates.Invisible;
                menuViewHolder.ParentView.SetBackgroundResource(Resource.Color.BackgroundPrimary);
            }

            menuViewHolder.MenuText.Text = menuItem.Title;

            menuViewHolder.Icon.SetImageResource(GetIconResource(menuItem.Type));
        }

        void MenuClicked(object sender, EventArgs args)
        {
            View view = sender as View;
            // GetChildLayoutPosition turns the tapped view into its position. Tapping the third
            // row gives 2: it becomes SelectedIndex, the full refresh moves the highlight, and
            // MenuSelected carries _data[2].
            int selectedIndex = _parent.GetChildLayoutPosition(view);

            SideMenuItem menuItem = _data[selectedIndex];

            SelectedIndex = selectedIndex;
            NotifyDataSetChanged();
            
            MenuSelected?.Invoke(this, new ItemSelectedEventArgs(menuItem));
        }

        /// <summary>
        /// Maps each listed menu type to its drawable. Types not listed fall through and return 0.
        /// </summary>
        int GetIconResource(SideMenuItemType type)
        {
            switch (type)
            {
                case SideMenuItemType.CompletedSampleEvents:
                    return Resource.Drawable.ic_dashboard;
                case SideMenuItemType.Projects:
                    return Resource.Drawable.ic_viewtype_projects;
                case SideMenuItemType.Quotes:
                    return Resource.Drawable.ic_quotations;
                case SideMenuItemType.MyAccount:
                    return Resource.Drawable.ic_settings;
                case SideMenuItemType.PocketGuide:
                    return Resource.Drawable.ic_help;
                case SideMenuItemType.ManageTeam:
                    return Resource.Drawable.ic_unauthorized;
            }

            return 0;
        }
    }

    class MenuViewHolder : RecyclerView.ViewHolder
    {
        public ImageView Icon;
        public ImageView Marker;
        public TextView MenuText;
        public View ParentView;

        /// <summary>
        /// Child views are looked up once per holder, so OnBindViewHolder does not search the
        /// layout on each bind.
        /// </summary>
        public MenuViewHolder(View view) : base(view)
        {
            ParentView = view;
            Marker = view.FindViewById<ImageView>(Resource.Id.ivSelectionMarker);
            Icon = view.FindViewById<ImageView>(Resource.Id.ivIcon);
            MenuText = view.FindViewById<TextView>(Resource.Id.tvMenuText);
        }
    }
}
