/*
 * A selectable list entry with an id, a name and a description. Its selection state sits in an
 * observable property, and changes to it can be forwarded to a handler the caller supplies.
 */
using NorviZo.BusinessLogicLayer.Utilities;

namespace NorviZo.BusinessLogicLayer.ViewModelItemWrappers
{
	public class ActiveListItem
	{
		public int? Id { get; private set; }
		public string Name { get; private set; }
		public string Description { get; private set; }
		public ObservableProperty<bool> IsSelected { get; private set; }

		public ActiveListItem(int? id, string name, string description, bool isSelected, IsSelectedPropertyChanged isSelectedPropertyChanged = null)
		{
			Id = id;
			Name = name;
			Description = description;
			IsSelected = new ObservableProperty<bool>(isSelected);
			if (isSelectedPropertyChanged != null)
			{
				// The lambda passes each change on with the original sender and arguments; with no
				// handler, nothing subscribes.
				IsSelected.PropertyChanged += (sender, e) => isSelectedPropertyChanged(sender, e);
			}
		}

		public delegate void IsSelectedPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs eventArgs);
	}
}
