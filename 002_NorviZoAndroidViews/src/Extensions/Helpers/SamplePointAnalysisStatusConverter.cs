using NorviZo;
using NorviZo.BusinessLogicLayer.Models;
using Java.Lang;
using System;

namespace NorviZo.Android.Views.Extensions.Helpers
{
    public class SamplePointAnalysisStatusConverter
    {
        #region Public Methods

        /// <summary>
        /// AnalysisSetOnHold shares the on-hold badge with OnHold. Any state not listed throws
        /// InvalidDataException, so a new enum value needs a case here.
        /// </summary>
        public static SamplePointStatusLabelType Convert(SamplePointAnalysisState value)
        {
            switch(value)
            {
                case SamplePointAnalysisState.OnHold:
                    return SamplePointStatusLabelType.OnHold;
                case SamplePointAnalysisState.AnalysisSetOnHold:
                    return SamplePointStatusLabelType.OnHold;
                case SamplePointAnalysisState.AnalysisNotSet:
                    return SamplePointStatusLabelType.AnalysisNotSet;
                case SamplePointAnalysisState.AnalysisSet:
                    return SamplePointStatusLabelType.ToBeAnalysed;
                default:

                    throw new System.IO.InvalidDataException("value is not supported");
            }
        }

        #endregion Public Methods
    }
}
