/*
 * Binds an email entry row, where an EditText writes every edit into a ValidatingProperty and a
 * button runs a command. After each edit the button is enabled only while the property validates.
 * The Done key hides the soft keyboard.
 */
using System.Windows.Input;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using NorviZo.Validations;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class AddEmailViewHolder : BaseViewHolder
    {
        public EditText Input { get; set; }
        public Button Add { get; set; }

        private ValidatingProperty<string> _dataContext;
        private ICommand _actionCommand;


        public AddEmailViewHolder(View itemView) : base(itemView)
        {
            Input = itemView.FindViewById<EditText>(Resource.Id.input_editText);
            Add = itemView.FindViewById<Button>(Resource.Id.add_EmailBtn);
        }

        public void Configure(string hint, string buttonTitle, ValidatingProperty<string> dataContext, ICommand actionCommand)
        {
            Input.Hint = hint;
            Input.ImeOptions = ImeAction.Done;
            Input.InputType = InputTypes.TextVariationEmailAddress;
            // _dataContext is assigned before Input.Text, so if handlers from an earlier Configure
            // on this recycled holder are still attached, the text change is written into the new
            // property, not the old one.
            _dataContext = dataContext;
            _actionCommand = actionCommand;

            Input.Text = !string.IsNullOrEmpty(dataContext.Value) ? dataContext.Value : string.Empty;

            // Removing before adding keeps exactly one handler per event when a recycled holder is
            // configured again.
            Input.AfterTextChanged -= AfterTextChanged;
            Input.AfterTextChanged += AfterTextChanged;

            Input.EditorAction -= Input_EditorAction;
            Input.EditorAction += Input_EditorAction;
            Add.Text = buttonTitle;

            Add.Click -= AddClicked;
            Add.Click += AddClicked;

            UpdateAddButtonState();
        }

        void Input_EditorAction(object sender, global::Android.Widget.TextView.EditorActionEventArgs e)
        {
            // Every editor action is consumed; only Done also closes the keyboard, using the
            // Parent view's window token.
            e.Handled = true;

            if (e.ActionId == ImeAction.Done)
            {
                var context = Input.Context;
                var imm = context.GetSystemService(global::Android.Content.Context.InputMethodService) as InputMethodManager;
                imm.HideSoftInputFromWindow(Parent.WindowToken, 0);
            }
        }

        void AfterTextChanged(object sender, global::Android.Text.AfterTextChangedEventArgs e)
        {
            _dataContext.Value = e.Editable.ToString();
            UpdateAddButtonState();
        }

        /// <summary>
        /// A missing command makes the click do nothing; a present one runs with a null parameter.
        /// </summary>
        void AddClicked(object sender, System.EventArgs args)
        {
            _actionCommand?.Execute(null);
        }

        void UpdateAddButtonState()
        {
            Add.Enabled = _dataContext.Validate();
        }
    }
}
