/*
 * Fills a row with a title and one inflated sub-view for each assigned user, showing that user's
 * initials, short name and mobile number.
 */
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using NorviZo.BusinessLogicLayer.Models;


namespace NorviZo.Android.Views.Adapters.ViewHolders
{
	public class AssignedSamplersViewHolder : BaseViewHolder
	{

        public TextView Title { get; internal set; }
        public LinearLayout UserParent { get; set; }

        public AssignedSamplersViewHolder (View itemView) : base (itemView)
        {
			Title = itemView.FindViewById<TextView> (Resource.Id.title);
			UserParent = itemView.FindViewById<LinearLayout> (Resource.Id.userParent);
		}

        public void Configure(string title, List<User> samplers)
        {
            Title.Text = title;
            var inflater = LayoutInflater.FromContext(Title.Context);
            // Clearing first matters because holders are reused: without it, a rebound row would
            // keep the earlier users and append more. An empty list leaves the container empty.
            UserParent.RemoveAllViews();
            foreach (var sampler in samplers)
            {
                // Passing false for attachToRoot uses the parent for layout parameters during
                // inflation, while AddView below does the attaching.
                var userItemView = inflater.Inflate(Resource.Layout.LayoutSampler, UserParent, false);
				userItemView.FindViewById<TextView>(Resource.Id.initial).Text = sampler.Initials;
				userItemView.FindViewById<TextView>(Resource.Id.name).Text = sampler.ShortName;
				userItemView.FindViewById<TextView>(Resource.Id.phoneNumber).Text = sampler.Mobile;
				userItemView.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
                UserParent.AddView(userItemView);
            }
        }
    }
}
