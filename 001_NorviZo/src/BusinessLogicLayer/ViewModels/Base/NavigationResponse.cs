namespace NorviZo.BusinessLogicLayer.ViewModels.Base
{
    /// <summary>
    /// Result passed back from a ViewModel to the one that navigated to it when it is closed.
    /// </summary>
    public class NavigationResponse<T>
    {
        /// <summary>
        /// Status, see NavigationStatus enum for more info.
        /// </summary>
        private NavigationStatus _status;
        
        /// <summary>
        /// Value, value which is expected to be passed back to the former model.
        /// </summary>
        private T _value;
        
        /// <summary>
        /// Read-only: status and value are fixed when the response is built.
        /// </summary>
        public NavigationStatus Status
        {
            get { return _status; }
        }

        public T Value
        {
            get { return _value; }
        }

        /// <summary>
        /// Carries the close result together with a NavigationStatus so the caller can tell how the
        /// screen was left.
        /// </summary>
        public NavigationResponse(NavigationStatus status, T value)
        {
            _status = status;
            _value = value;
        }
    }
}
