/*
 * Binds an editable text field to a name/value pair and writes every edit straight back into the
 * bound object.
 */
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using NorviZo.BusinessLogicLayer.Models;
using Java.Lang;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class FieldDataViewHolder: InputViewHolder
    {
        private MetaFieldValues _dataContext;

        public FieldDataViewHolder(View itemView) : base(itemView)
        { 
        }

        public void ConfigureWith (string placeholder, MetaFieldValues dataContext)
        {
            _dataContext = dataContext;
            // Both handlers are removed before the text is set, so assigning Input.Text below
            // causes no write-back during binding. They are added again after the field is
            // configured.
            Input.AfterTextChanged -= HandleAfterTextChanged;
            Input.EditorAction -= Input_EditorAction;

            Label.Text = _dataContext.Name;
            Input.Text = _dataContext.Value;
            Input.Hint = placeholder;
            Input.InputType = InputTypes.ClassText;
            Input.ImeOptions = ImeAction.Done;
            Input.EditorAction += Input_EditorAction;
            Input.AfterTextChanged += HandleAfterTextChanged;
        }

        private void HandleAfterTextChanged (object sender, AfterTextChangedEventArgs args)
        {
            // A null Editable stores null as the value.
            _dataContext.Value = args.Editable?.ToString();
        }
    }
}
