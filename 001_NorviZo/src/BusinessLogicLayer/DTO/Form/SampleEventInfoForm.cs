/*
 * Section kinds and row kinds for a sample event's info screen: the primary sampler, sample point
 * status counts and an action button.
 */
using System;

namespace NorviZo.BusinessLogicLayer.DTO.Form
{
    public enum SampleEventInfoFormSectionType
    {
        Header,
        Sampler,
        SamplesStatus,
        Action
    }

    public enum SampleEventInfoFormItemType
    {
        Blank,
        PrimarySampler,
        ToBeAnalysed,
        NotCollected,
        OnHold,
        PartiallyCollected,
        FullyCollected,
        ActionButton
    }
}
