// Stands in for MvvmCross 7.1's MvxViewModelRequest, MvxViewModelInstanceRequest and MvxPresentationHint.
using System;
using System.Collections.Generic;

namespace MvvmCross.ViewModels
{
    /// <summary>
    /// What navigation asks the presenter to show: the view model's type and the presentation
    /// values of the navigation's bundle.
    /// </summary>
    public class MvxViewModelRequest
    {
        public MvxViewModelRequest(Type viewModelType, IMvxBundle presentationBundle = null)
        {
            ViewModelType = viewModelType;
            PresentationValues = presentationBundle?.Data ?? new Dictionary<string, string>();
        }

        public Type ViewModelType { get; }

        public IDictionary<string, string> PresentationValues { get; }
    }

    /// <summary>
    /// A request carrying the view model navigation has already built and prepared; the view takes
    /// this instance. Navigation always sends this kind.
    /// </summary>
    public class MvxViewModelInstanceRequest : MvxViewModelRequest
    {
        public MvxViewModelInstanceRequest(IMvxViewModel viewModelInstance, IMvxBundle presentationBundle = null)
            : base(viewModelInstance.GetType(), presentationBundle)
        {
            ViewModelInstance = viewModelInstance;
        }

        public IMvxViewModel ViewModelInstance { get; }
    }

    /// <summary>
    /// Base of the hints a presenter acts on through ChangePresentation.
    /// </summary>
    public abstract class MvxPresentationHint
    {
    }
}
