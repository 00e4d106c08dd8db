using AndroidX.RecyclerView.Widget;

namespace NorviZo.Android.Views.Adapters
{
    public abstract class BaseSectionAdapter : RecyclerView.Adapter
	{
		public abstract int NumberOfSections { get; }

		public abstract int GetItemCountInSection(int section);

		/// <summary>
		/// Maps a flat position to a section and an index within it. An index of -1 means the
		/// section header. A position past the last section, or NoPosition, leaves both at -1.
		/// </summary>
		public virtual void GetSectionAndIndexbyPosition(int position, out int section, out int index)
		{
			section = -1;
			index = -1;
			if (position == RecyclerView.NoPosition)
			{
				return;
			}

			// Starts at -1 so the first header falls on position 0.
			var itemCount = -1;

			for (var i = 0; i < NumberOfSections; i++)
			{
				// Add on one to represent section header.
				itemCount += 1;

				if (position == itemCount)
				{
					section = i;
					index = -1;
					break;
				}

				// Otherwise check if position falls within this section's items.
				if (position <= itemCount + GetItemCountInSection(i))
				{
					section = i;
					index = position - itemCount - 1;
					break;
				}

				// Otherwise add on section item count and continue the loop.
				itemCount += GetItemCountInSection(i);
			}
		}
	}
}
