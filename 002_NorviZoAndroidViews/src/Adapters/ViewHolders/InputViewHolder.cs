/*
 * Binds a labelled text input to a ValidatingProperty<string>: Configure fills the label, hint,
 * text and input type, and every later edit is copied into the property. Pressing Done hides the
 * soft keyboard.
 */
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using NorviZo.Validations;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class InputViewHolder : BaseViewHolder
    {
        public TextView Label { get; set; }
        public EditText Input { get; set; }

        private ValidatingProperty<string> _dataContext;

        public InputViewHolder(View itemView) : base(itemView)
        {
            Label = itemView.FindViewById<TextView>(Resource.Id.list_headerTitle);
            Input = itemView.FindViewById<EditText>(Resource.Id.input_editText);
        }

        public void Configure(string title, string placeholder, ValidatingProperty<string> dataContext, InputTypes inputType = InputTypes.ClassText)
        {
            // Handlers are removed before Input.Text is set, so loading the new value does not run
            // AfterTextChanged and write into either the previous or the new property. They are
            // added back once _dataContext points at the new one.
            Input.AfterTextChanged -= AfterTextChanged;
            Input.EditorAction -= Input_EditorAction;

            Label.Text = title;
            Input.Hint = placeholder;
            Input.Text = dataContext.Value;
            Input.InputType = inputType;
            Input.ImeOptions = ImeAction.Done;
            _dataContext = dataContext;

            Input.EditorAction += Input_EditorAction;
            Input.AfterTextChanged += AfterTextChanged;
        }

        protected void Input_EditorAction(object sender, global::Android.Widget.TextView.EditorActionEventArgs e)
        {
            // Each editor action is consumed; only Done hides the keyboard, using the Parent
            // view's window token.
            e.Handled = true;

            if (e.ActionId == ImeAction.Done)
            {
                var context = Input.Context;
                var imm = context.GetSystemService(Context.InputMethodService) as InputMethodManager;
                imm.HideSoftInputFromWindow(Parent.WindowToken, 0);
            }
        }

        void AfterTextChanged(object sender, global::Android.Text.AfterTextChangedEventArgs e)
        {
            _dataContext.Value = e.Editable.ToString();
        }
    }
}
