/*
 * Handles an action, given a callback for cancelling it.
 */
using System;
namespace NorviZo.Android.Views.Contracts
{
    public interface IActionHandler
    {
        void HandleAction(Action cancelAction);
    }
}
