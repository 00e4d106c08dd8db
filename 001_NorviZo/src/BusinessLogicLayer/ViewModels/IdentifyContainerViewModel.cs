/*
 * Lets the user scan a barcode to find which sample point of the event holds that container, then
 * closes returning that sample point. DoLocateContainerForBarcode records the match in
 * _locatedSamplePoint, and DoLocateFoundCountainer later returns it. Cancel closes without a
 * result.
 */
using System;
using System.Collections.Generic;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
	public class IdentifyContainerViewModel : ViewModelBase<SampleEvent, SamplePoint>
	{
		private SampleEvent _sampleEvent;

		private SamplePoint _locatedSamplePoint;

		private IMvxNavigationService _navigationService { get; }

		public IdentifyContainerViewModel(IMvxNavigationService navigationService, ILogger logger) : base(logger)
		{
			this._navigationService = navigationService;
		}

		public override void Prepare(SampleEvent parameter)
		{
			this._sampleEvent = parameter;
		}

		public void Cancel()
		{
			this._navigationService.Close(this, new System.Threading.CancellationToken());
		}

		public Tuple<bool, string> DoLocateContainerForBarcode(string barcode)
		{
			SamplePoint samplePoint = null;
			// Sample points are scanned in order, and the first one with a bottle whose Barcode
			// equals the input wins. For example, if the second and third points both hold the
			// barcode, the second is chosen.
			foreach (SamplePoint candidate in this._sampleEvent.SamplePoints)
			{
				List<SamplePointBottleCollectionInfo> bottleCollections = candidate.BottleCollections;
				// Points with null or empty BottleCollections are skipped.
				bool flag = bottleCollections != null && bottleCollections.Count > 0;
				if (flag)
				{
					SamplePointBottleCollectionInfo samplePointBottleCollectionInfo = bottleCollections.Find((SamplePointBottleCollectionInfo obj) => obj.Barcode == barcode);
					bool flag2 = samplePointBottleCollectionInfo != null;
					if (flag2)
					{
						samplePoint = candidate;
						break;
					}
				}
			}
			// This field is overwritten on every lookup, so a failed scan clears an earlier match.
			this._locatedSamplePoint = samplePoint;
			bool flag3 = samplePoint != null;
			Tuple<bool, string> result;
			if (flag3)
			{
				string arg = string.Format("The container is located at Sample Point {0}", samplePoint.Name);
				result = new Tuple<bool, string>(true, arg);
			}
			else
			{
				result = new Tuple<bool, string>(false, "The barcode can't be matched with a previously scanned container");
			}
			return result;
		}

		public async void DoLocateFoundCountainer()
		{
			// Nothing happens when no match is stored.
			bool flag = this._locatedSamplePoint == null;
			if (!flag)
			{
				bool flag2 = await this._navigationService.Close<SamplePoint>(this, this._locatedSamplePoint, new System.Threading.CancellationToken());
			}
		}
	}
}
