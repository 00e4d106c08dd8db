// Stands in for MvvmCross 7.1's MvxBasePresentationAttribute.
using System;

namespace MvvmCross.Presenters.Attributes
{
    /// <summary>
    /// Base of the attributes on a view class that tell the presenter how to show it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class MvxBasePresentationAttribute : Attribute
    {
    }
}
