/*
 * Display wrapper for a checklist bottle with a fixed id, name, volume and image path, plus an
 * observable quantity that callers may replace.
 */
namespace NorviZo.BusinessLogicLayer.ViewModelItemWrappers
{
	using NorviZo.BusinessLogicLayer.Utilities;

	public class BottleChecklistWrapper
	{
		public int Id { get; private set; }
		public string Volume { get; private set; }
		public string Name { get; private set; }
		public ObservableProperty<int> Quantity { get; set; }
		public string LocalImageUrl { get; private set; }

		public BottleChecklistWrapper(int id,
			string name,
			string volume,
			ObservableProperty<int> quantity,
            string imageUrl)
		{
			Id = id;
			Name = name;
			Volume = volume;
			Quantity = quantity;
			LocalImageUrl = imageUrl;
		}

		public void AddQuantity(int number)
		{
			// Zero and negative numbers are ignored, so this only increases the quantity; adding 2
			// to 3 gives 5.
			if (number > 0)
			{
				Quantity.Value += number;
			}
		}
	}
}
