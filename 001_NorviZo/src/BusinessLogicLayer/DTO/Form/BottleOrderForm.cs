/*
 * Section kinds and row kinds for a bottle order form; EmptyBottles is a row kind with no section
 * of its own.
 */
using System;

namespace NorviZo.BusinessLogicLayer.DTO.Form
{
    public enum BottleOrderFormSectionType
    {
        BottleList,
        DeliveryDate,
        Address,
        Notes,
        Action
    }

    public enum BottleOrderFormItemType
    {
        Bottle,
        EmptyBottles,
        DeliveryDate,
        Address,
        Notes,
        ActionButton
    }
}
