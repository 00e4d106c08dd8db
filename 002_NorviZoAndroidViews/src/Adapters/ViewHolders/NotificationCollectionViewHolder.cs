/*
 * Shows a title plus one inflated child view per email in a container, and rebuilds that container
 * on every Configure call.
 */
using System.Collections.Generic;
using Android.Views;
using Android.Widget;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class NotificationCollectionViewHolder : BaseViewHolder
    {
        public TextView Title { get; internal set; }
        public LinearLayout EmailParent { get; set; }

        public NotificationCollectionViewHolder(View itemView) : base(itemView)
        {
            Title = itemView.FindViewById<TextView>(Resource.Id.title);
            EmailParent = itemView.FindViewById<LinearLayout>(Resource.Id.emailParent);
        }

        public void Configure(string title, List<string> emails) {
            Title.Text = title;

            // Recycled rows keep their old children, so clearing first stops emails from a
            // previous item piling up.
            EmailParent.RemoveAllViews();

            var inflater = LayoutInflater.FromContext(Title.Context);

            // A null or empty list yields a single preview item reading "Not Set". Three emails
            // would instead yield three action items, in list order.
            if (emails == null || emails.Count <= 0)
            {
                // Passing the parent with attachToRoot false lets the layout resolve its params
                // without attaching the view; the AddView call below attaches it.
                var emailView = inflater.Inflate(Resource.Layout.EmailPreviewItem, EmailParent, false);
                emailView.FindViewById<TextView>(Resource.Id.value).Text = "Not Set";
                emailView.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                EmailParent.AddView(emailView);
            }
            else
            {
                foreach (var email in emails)
                {
                    var emailView = inflater.Inflate(Resource.Layout.EmailActionItem, EmailParent, false);
                    emailView.FindViewById<TextView>(Resource.Id.email).Text = email;
                    emailView.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                    EmailParent.AddView(emailView);
                }
            }
        }
    }
}
