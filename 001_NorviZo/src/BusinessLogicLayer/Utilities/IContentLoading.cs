/*
 * Contract for objects that load and reset content and keep a loading state and an error;
 * LoadContent also has an overload that takes a callback.
 */
using System;

namespace NorviZo.BusinessLogicLayer.Utilities
{
    public interface IContentLoading
    {
        string LoadingState { get; set; }
        Error Error { get; set; }

        void LoadContent();
        void ResetContent();
        void LoadContent(Action<Loading> load);
    }
}
