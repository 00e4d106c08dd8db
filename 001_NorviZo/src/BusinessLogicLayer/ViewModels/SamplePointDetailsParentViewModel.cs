/*
 * Holds the sample event and sample point passed to it as a tuple. `Prepare` splits the tuple into
 * two fields, `Item1` as the event and `Item2` as the point, and the constructor sets
 * `ContainerId` to "SamplePointDetailParentView".
 */
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using MvvmCross.Navigation;
using System;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    public class SamplePointDetailsParentViewModel : ViewModelBase<Tuple<SampleEvent, SamplePoint>>
    {
        readonly IMvxNavigationService _navigationService;

        SampleEvent _sampleEvent;
        SamplePoint _samplePoint;

        public SamplePointDetailsParentViewModel(IMvxNavigationService navigationService, ILogger logger) 
            : base(logger)
        {
            ContainerId = "SamplePointDetailParentView";

            _navigationService = navigationService;
        }

        public override void Prepare(Tuple<SampleEvent, SamplePoint> parameter)
        {
            // A null tuple throws `NullReferenceException` here.
            _sampleEvent = parameter.Item1;
            _samplePoint = parameter.Item2;
        }
    }
}
