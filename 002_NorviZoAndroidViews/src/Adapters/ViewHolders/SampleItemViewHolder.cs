/*
 * Shows a selection mark for an analysis wrapper through the background of one image. The wrapper
 * is read once per Configure call; unlike AnalysisGroupViewHolder, this holder does not listen for
 * later changes.
 */
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;
using Android.Views;
using Android.Widget;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class SampleItemViewHolder : BaseViewHolder
    {
        private ActiveAnalysisGroupSelectedAnalysesItemWrapper _dataContext;
        public ImageView Image { get; internal set; }

        public SampleItemViewHolder(View view) : base(view)
        {
            Image = view.FindViewById<ImageView>(Resource.Id.analysisImage);
        }

        public void Configure(ActiveAnalysisGroupSelectedAnalysesItemWrapper dataContext) {
            _dataContext = dataContext;
            UpdateState();
        }

        /// <summary>
        /// Partial takes priority only when the item is also selected. IsPartial true with
        /// IsSelected false falls through to the last branch, as does any other unselected item.
        /// </summary>
        private void UpdateState() {
            if (_dataContext.IsPartial && _dataContext.IsSelected) {
                    Image.SetBackgroundResource(Resource.Drawable.minusicon);
                }
            else if (_dataContext.IsSelected) {
                Image.SetBackgroundResource(Resource.Drawable.green_check);
            } else {
                Image.SetBackgroundResource(Resource.Color.flWhite);
            }
        }
    }
}
