/*
 * Section kinds and row kinds for a bottle checklist form, kept as two separate enums;
 * EmptyChecklist is a row kind with no matching section.
 */
using System;

namespace NorviZo.BusinessLogicLayer.DTO.Form
{
    public enum BottleChecklistFormSectionType
    {
        Header,
        DisplayFilterType,
        BottleChecklist,
        Action
    }

    public enum BottleChecklistFormItemType
    {
        DisplayFilterType,
        BottleChecklist,
        EmptyChecklist,
        ActionButton
    }
}
