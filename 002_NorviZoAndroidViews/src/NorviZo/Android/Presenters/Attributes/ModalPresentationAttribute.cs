using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace NorviZo.Android.Presenters.Attributes
{
    /// <summary>
    /// Shows the activity as a modal: the resource is either its enter animation (anim) or its
    /// sheet theme (style); AndroidPresenter tells them apart by the resource type.
    /// </summary>
    public class ModalPresentationAttribute : MvxActivityPresentationAttribute
    {
        public int ResourceId { get; }

        public ModalPresentationAttribute(int resourceId)
        {
            ResourceId = resourceId;
        }
    }
}
