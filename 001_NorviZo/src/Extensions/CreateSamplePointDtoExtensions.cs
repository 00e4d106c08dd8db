/*
 * Turns a sample point creation DTO into a SamplePoint model by copying its fields, in order, into
 * the model's constructor.
 */
using NorviZo.BusinessLogicLayer.DTO;
using NorviZo.BusinessLogicLayer.Models;

namespace NorviZo.Extensions
{
    public static class CreateSamplePointDtoExtensions
    {
        public static SamplePoint ToSamplePoint(this CreateSamplePointDto csp)
        {
            // The first argument is null rather than anything taken from the DTO. The DTO's
            // LastModifiedDateTime is passed to each of the last three parameters, so those three
            // always start out equal.
            return new SamplePoint(
                    null,
                    csp.Name,
                    csp.Description,
                    csp.OnHold,
                    csp.Additional,
                    csp.SelectedAnalysis,
                    csp.AlternativeAnalysis,
                    csp.BottleCollections,
                    csp.UnknownCollections,
                    csp.CollectionDate,
                    csp.Contamination,
                    csp.MinimumSoilDepth,
                    csp.MaximumSoilDepth,
                    csp.SamplingStartDate,
                    csp.LastModifiedDateTime,
                    csp.LastModifiedDateTime,
                    csp.LastModifiedDateTime
                    );
        }
    }
}
