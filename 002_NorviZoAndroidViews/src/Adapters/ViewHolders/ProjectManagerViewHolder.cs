/*
 * Shows a heading and one person's initials, full name and mobile number. The four text views are
 * found once in the constructor. Configure copies the four strings into them in the same order as
 * its parameters, with no formatting or checks.
 */
using Android.Views;
using Android.Widget;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
	public class ProjectManagerViewHolder : BaseViewHolder
	{
        public TextView Title { get; internal set; }
        public TextView Initial { get; internal set; }
        public TextView Name { get; internal set; }
        public TextView PhoneNumber { get; internal set; }

        public ProjectManagerViewHolder(View itemView) : base(itemView)
        {
            Title = itemView.FindViewById<TextView>(Resource.Id.title);
            Initial = itemView.FindViewById<TextView>(Resource.Id.initial);
            Name = itemView.FindViewById<TextView>(Resource.Id.name);
            PhoneNumber = itemView.FindViewById<TextView>(Resource.Id.phoneNumber);
        }

        public void Configure (string title, string initials, string fullName, string mobile)
        {
            Title.Text = title;
            Initial.Text = initials;
            Name.Text = fullName;
            PhoneNumber.Text = mobile;
        }
    }
}
