/*
 * Lets the user name a template and save it. Every edit of the field is copied into the view
 * model's Name, and whenever Name reports a change to its Errors, they are written under the
 * field. Save runs the view model's save command, while Cancel and the back key both run its
 * cancel command, so leaving always goes through the view model. Handlers are attached in OnCreate
 * and detached in OnDestroy.
 */
using System;
using System.ComponentModel;
using Android.App;
using Android.OS;
using Android.Text;
using Android.Widget;
using NorviZo.BusinessLogicLayer.ViewModels;

namespace NorviZo.Android.Views.Activities
{
    /// <summary>
    /// Names a template to be made from a COC; Save creates it, a missing name is shown under the
    /// field.
    /// </summary>
    [Activity(Label = "CreateSampleEventTemplateActivity")]
    public class CreateSampleEventTemplateActivity : BaseActivity<CreateSampleEventTemplateViewModel>
    {
        Button cancel, save;
        EditText name;
        TextView nameError;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_sample_event_template_create);

            FindViewById<TextView>(Resource.Id.list_headerTitle).Text = Strings.SampleEvent.TemplateNameRequiredLabel;
            name = FindViewById<EditText>(Resource.Id.input_editText);
            name.Hint = Strings.SampleEvent.TemplateNamePlaceholder;
            nameError = FindViewById<TextView>(Resource.Id.nameError);
            cancel = FindViewById<Button>(Resource.Id.cancel);
            save = FindViewById<Button>(Resource.Id.save);

            name.AfterTextChanged += NameChanged;
            cancel.Click += CancelClicked;
            save.Click += SaveClicked;
            // Listens on the Name object itself rather than on the view model, so the error text
            // follows Name's own PropertyChanged events.
            ViewModel.Name.PropertyChanged += NameErrorsChanged;
        }

        protected override void OnDestroy()
        {
            name.AfterTextChanged -= NameChanged;
            cancel.Click -= CancelClicked;
            save.Click -= SaveClicked;
            ViewModel.Name.PropertyChanged -= NameErrorsChanged;
            base.OnDestroy();
        }

        public override void OnBackPressed()
        {
            ViewModel.DoCancelCommand.Execute(null);
        }

        void NameChanged(object sender, AfterTextChangedEventArgs args)
        {
            ViewModel.Name.Value = name.Text;
        }

        void NameErrorsChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == nameof(ViewModel.Name.Errors))
            {
                // Each error goes on its own line: two errors A and B show as A, a line break,
                // then B. With no errors the text is empty, which clears an earlier message.
                RunOnUiThread(() => nameError.Text = string.Join("\n", ViewModel.Name.Errors));
            }
        }

        void CancelClicked(object sender, EventArgs args)
        {
            ViewModel.DoCancelCommand.Execute(null);
        }

        void SaveClicked(object sender, EventArgs args)
        {
            ViewModel.DoSaveCommand.Execute(null);
        }
    }
}
