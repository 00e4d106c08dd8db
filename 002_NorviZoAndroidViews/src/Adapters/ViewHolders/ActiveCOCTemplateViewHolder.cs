/*
 * Adds a template-name text view to the active COC row holder. The base constructor finds its own
 * views before this one looks up TemplateName, and Configure fills the inherited fields before
 * setting the name.
 */
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using NorviZo.Android.Views.Controls;
using NorviZo.BusinessLogicLayer.Models;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class ActiveCOCTemplateViewHolder : ActiveCOCViewHolder
    {
        public TextView TemplateName { get; private set; }

        public ActiveCOCTemplateViewHolder(View view) : base(view)
        {
            TemplateName = view.FindViewById<TextView>(Resource.Id.TemplateName);
        }

        public void Configure(List<Matrix> matrices, string templateName, string name, string num, string lastUpdated, string count)
        {
            // This call resolves to the inherited five-argument overload, which fills every field
            // except the template name.
            Configure(matrices, name, num, lastUpdated, count);
            TemplateName.Text = templateName;
        }
    }
}
