/*
 * Binds a pair of numeric min and max inputs to two observable strings. Configure first detaches
 * every handler, then loads the current values into the edit texts and stores both properties.
 * Only after that does it reattach the handlers, so the text assignments made while binding do not
 * write back into any property. After binding, each edit copies the text into its property, and
 * the Done key hides the soft keyboard.
 */
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using NorviZo.BusinessLogicLayer.Utilities;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class MinMaxViewHolder : BaseViewHolder
    {
        /// <summary>
        /// Targets of the text-changed handlers. They are replaced on each Configure, so a recycled
        /// row writes into its new item's properties.
        /// </summary>
        ObservableProperty<string> _minDataContext;
        ObservableProperty<string> _maxDataContext;
        public  TextView Label { get; set; }
        TextView MinLabel { get; set; }
        public EditText MinInput { get; set; }
        TextView MaxLabel { get; set; }
        public EditText MaxInput { get; set; }

        public MinMaxViewHolder(View itemView) : base(itemView)
        {
            Label = itemView.FindViewById<TextView>(Resource.Id.InputLabel);
            MinLabel = itemView.FindViewById<TextView>(Resource.Id.MinLabel);
            MinInput = itemView.FindViewById<EditText>(Resource.Id.MinInput);
            MaxLabel = itemView.FindViewById<TextView>(Resource.Id.MaxLabel);
            MaxInput = itemView.FindViewById<EditText>(Resource.Id.MaxInput);
        }

        public void Configure(string title, string minPlaceholder, string maxPlaceholder, ObservableProperty<string> minDataContext, ObservableProperty<string> maxDataContext)
        {
            // Detaching first keeps one handler per event across rebinds. It also stops the Text
            // assignments below from firing AfterTextChanged into the previously bound properties.
            MinInput.AfterTextChanged -= MinInputAfterTextChanged;
            MaxInput.AfterTextChanged -= MaxInputAfterTextChanged;
            MinInput.EditorAction -= Input_EditorAction;
            MaxInput.EditorAction -= Input_EditorAction;

            Label.Text = title;
            MinInput.Hint = minPlaceholder;
            MinInput.Text = minDataContext.Value;
            // The number class with the decimal flag asks for a numeric keypad that allows a
            // decimal point, for example 2.5.
            MinInput.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
            MinInput.ImeOptions = ImeAction.Done;
            MaxInput.Hint = maxPlaceholder;
            MaxInput.Text = maxDataContext.Value;
            MaxInput.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
            MaxInput.ImeOptions = ImeAction.Done;
            _minDataContext = minDataContext;
            _maxDataContext = maxDataContext;

            MinInput.EditorAction += Input_EditorAction;
            MaxInput.EditorAction += Input_EditorAction;
            MinInput.AfterTextChanged += MinInputAfterTextChanged;
            MaxInput.AfterTextChanged += MaxInputAfterTextChanged;
        }

        protected void Input_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // Every editor action is marked handled, not only Done.
            e.Handled = true;

            if (e.ActionId == ImeAction.Done)
            {

                var context = MinInput.Context;
                var inputMethodManager = context.GetSystemService(global::Android.Content.Context.InputMethodService) as InputMethodManager;
                // The same handler serves both inputs and dismisses the keyboard through the
                // window token of Parent.
                inputMethodManager.HideSoftInputFromWindow(Parent.WindowToken, 0);
            }
        }

        void MinInputAfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            // The raw text is stored as typed. Nothing here parses it or compares min against max.
            _minDataContext.Value = e.Editable.ToString();
        }

        void MaxInputAfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            _maxDataContext.Value = e.Editable.ToString();
        }
    }
}
