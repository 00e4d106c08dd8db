using System.ComponentModel;

namespace NorviZo.BusinessLogicLayer.Utilities
{
    /// <summary>
    /// A single value the UI binds to. Every set raises PropertyChanged for "Value" with this
    /// property as sender, even when the value is unchanged.
    /// </summary>
    public class ObservableProperty<T> : INotifyPropertyChanged
    {
        private T _value;

        public event PropertyChangedEventHandler PropertyChanged;

        public ObservableProperty()
        {
        }

        public ObservableProperty(T initial)
        {
            _value = initial;
        }

        public T Value
        {
            get { return _value; }
            set
            {
                _value = value;
                RaisePropertyChanged(nameof(Value));
            }
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
