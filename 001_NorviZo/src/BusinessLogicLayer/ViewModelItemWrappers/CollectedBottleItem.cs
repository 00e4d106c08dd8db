/*
 * Presents one collected bottle. It reads the name and volume from its bottle type, and the
 * barcode, filter flag, reason and deletion state from its collection info. Removal is handed back
 * to the owning view model.
 */
namespace NorviZo.BusinessLogicLayer.ViewModelItemWrappers
{
	using System.Windows.Input;
	using NorviZo.BusinessLogicLayer.Models;
	using NorviZo.BusinessLogicLayer.Utilities;
	using NorviZo.BusinessLogicLayer.ViewModels;
	using MvvmCross.Commands;

	public class CollectedBottleItem
	{
		private BottleCollectionViewModel _viewModel;

		public BottleType BottleType { get; private set; }
		public SamplePointBottleCollectionInfo BottleCollectionInfo { get; private set; }

		public int Id => BottleType.Id.Value;
		public string Name => BottleType.Name;
		public string Volume => BottleType.Volume;

		public string Barcode => BottleCollectionInfo.Barcode;
		public bool? IsFiltered => BottleCollectionInfo.Filtered;
		public string Reason => BottleCollectionInfo.Reason;
		public string ImagePath { get; private set; }
		/// <summary>
		/// True only when the commit status is Delete; any other status gives false, never null.
		/// </summary>
		public bool? IsDeleted => BottleCollectionInfo.CommitStatus == Models.BusinessEntity.CommitStatusEnum.Delete;
		public ICommand DoRemoveBottleCommand {
			get
			{
				// A new command object is built on every read of this property.
				return new MvxCommand(RemoveBottle);
			}
		}

		public CollectedBottleItem(BottleType bottleType, SamplePointBottleCollectionInfo bottleCollectionInfo, string imagePath, BottleCollectionViewModel viewModel)
		{
			BottleType = bottleType;
			BottleCollectionInfo = bottleCollectionInfo;
			_viewModel = viewModel;
			ImagePath = imagePath;
		}

		private void RemoveBottle()
		{
			// Passes this item itself as the parameter, so the view model knows which bottle to
			// remove.
			_viewModel.DoRemoveCollectedBottleCommand.Execute(this);
		}
	}
}
