/*
 * Drives the screen that completes a sample event. It lays out four form sections for the view and
 * lets the user edit the event, request its report or mark it completed, then closes back to the
 * caller with a NavigationResponse. Both a successful edit and a successful finish set
 * _returnNavigationStatus to Update so the caller learns the event changed, while Cancel returns
 * whatever status is held at that moment. GetItemsCount and FormItemTypeAt must agree on each
 * section's rows, because the view asks for a count and then for the type of each row.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.DTO;
using NorviZo.BusinessLogicLayer.DTO.Form;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.Extensions;
using NorviZo.ServiceAccessLayer;
using MvvmCross.Commands;
using MvvmCross.Navigation;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
	public class FinishSampleEventViewModel : SampleEventInfoBaseViewModel
	{
		public ICommand DoFinishSampleEventCommand
		{
			get
			{
				return new MvxAsyncCommand(new Func<Task>(FinishSampleEvent), (Func<bool>)null, false);
			}
		}

		public ICommand DoRequestSampleEventReportCommand
		{
			get
			{
				return new MvxAsyncCommand(new Func<Task>(this.DoRequestSampleEventReport), (Func<bool>)null, false);
			}
		}

		public ICommand DoEditSampleEventCommand
		{
			get
			{
				return new MvxAsyncCommand(new Func<Task>(this.DoEditSampleEvent), (Func<bool>)null, false);
			}
		}

		public FinishSampleEventViewModel(IMvxNavigationService navigationService, ILogger logger, IAsyncCacheUpdate syncService) : base(navigationService, logger, syncService)
		{
			this.ContainerId = "FinishSampleEventView";
			// The order of these adds is the order of the form's sections.
			base.Sections.Add(new FormSection<SampleEventInfoFormSectionType>(SampleEventInfoFormSectionType.Header, null));
			base.Sections.Add(new FormSection<SampleEventInfoFormSectionType>(SampleEventInfoFormSectionType.Sampler, null));
			base.Sections.Add(new FormSection<SampleEventInfoFormSectionType>(SampleEventInfoFormSectionType.SamplesStatus, null));
			base.Sections.Add(new FormSection<SampleEventInfoFormSectionType>(SampleEventInfoFormSectionType.Action, null));
		}

		public void Cancel()
		{
			this._navigationService.Close<NavigationResponse<SampleEvent>>(this, new NavigationResponse<SampleEvent>(this._returnNavigationStatus, this._sampleEvent), new System.Threading.CancellationToken());
		}

		private async Task DoRequestSampleEventReport()
		{
			// The Id is checked only after SyncIfRequired finishes. An event that still has no Id
			// gets the offline message instead of a report request.
			await this.SyncIfRequired();
			bool flag = !this._sampleEvent.Id.HasValue;
			if (!flag)
			{
				string projectId = this._sampleEvent.ProjectId;
				long valueOrDefault = this._sampleEvent.Id.GetValueOrDefault();
				await this.RequestSampleEventReport(projectId, valueOrDefault, this._sampleEventService);
			}
			else
			{
				this.ErrorMessage.Value = "Cannot view COC report when you are offline.";
			}
		}

		private async Task DoEditSampleEvent()
		{
			SampleEvent result = await this._navigationService.Navigate<EditSampleEventViewModel, SampleEvent, SampleEvent>(this._sampleEvent, null, new System.Threading.CancellationToken());
			// A null result leaves the event and the return status untouched. Otherwise the edited
			// event replaces the held one and the displayed properties are reloaded.
			bool flag = result != null;
			if (flag)
			{
				this._returnNavigationStatus = NavigationStatus.Update;
				this._sampleEvent = result;
				this.ReloadSampleEventProperties();
			}
		}

		private async Task FinishSampleEvent()
		{
			// Nothing past this point runs when the permission check returns false.
			bool flag = await SampleEventHelper.CheckHasSampleEventEditPermissions(this._sampleEvent, true);
			if (flag)
			{
				SampleEvent savedSampleEvent = null;
				// UpdateSampleEvent needs the Id, so an event without one is refused with a
				// message.
				bool flag2 = !this._sampleEvent.Id.HasValue;
				if (flag2)
				{
					this.ErrorMessage.Value = "The COC needs to be synchronized before finishing the sample event.";
				}
				else
				{
					try
					{
						this.IsBusy.Value = true;
						// A quote analysis sync failure does not stop the finish. The message is
						// logged and shown in ErrorPopupViewModel, and the code waits for that
						// popup to close before updating the event.
						string quoteAnalysisSyncFailureMessage = await QuoteHelper.SyncQuoteAnalysisGroups(this._sampleEvent.QuoteId.Value);
						flag = !string.IsNullOrWhiteSpace(quoteAnalysisSyncFailureMessage);
						if (flag)
						{
							this.Logger.Warning(quoteAnalysisSyncFailureMessage);
							bool flag3 = await this._navigationService.Navigate<ErrorPopupViewModel, string, bool>(quoteAnalysisSyncFailureMessage, null, new System.Threading.CancellationToken());
						}
						// The update is sent as an EditableSampleEvent marked Completed with a UTC
						// modification time. _sampleEvent itself is replaced only through
						// SaveSampleEvent once the save returns an event.
						EditableSampleEvent editableSampleEvent = this._sampleEvent.ToEditableSampleEvent();
						editableSampleEvent.Status = new SampleEventStatus?(SampleEventStatus.Completed);
						editableSampleEvent.LastModifiedDateTime = new DateTime?(DateTime.UtcNow);
						savedSampleEvent = await this._sampleEventService.UpdateSampleEvent(editableSampleEvent, this._sampleEvent.ProjectId, this._sampleEvent.Id.Value);
					}
					catch (APIException ex)
					{
						this.Logger.Error("Failed to finish sample event", ex);
						this.ErrorMessage.Value = ex.Message;
					}
					catch (Exception ex)
					{
						this.Logger.Error(ex.Message, ex);
						this.ErrorMessage.Value = ex.Message;
					}
					finally
					{
						// IsBusy is cleared on every path, including after a failure.
						this.IsBusy.Value = false;
					}
					// Only a saved event closes the screen, and it reports Update together with
					// the event the service returned rather than the local one.
					flag = savedSampleEvent != null;
					if (flag)
					{
						this._returnNavigationStatus = NavigationStatus.Update;
						this.SaveSampleEvent(savedSampleEvent);
						bool flag4 = await this._navigationService.Close<NavigationResponse<SampleEvent>>(this, new NavigationResponse<SampleEvent>(this._returnNavigationStatus, savedSampleEvent), new System.Threading.CancellationToken());
					}
				}
			}
		}

		/// <summary>
		/// Row counts per section are Header 0, Sampler 1, SamplesStatus 5 and Action 1, and any
		/// other type gives 0.
		/// </summary>
		public override int GetItemsCount(int section)
		{
			FormSection<SampleEventInfoFormSectionType> sectionItem = this.GetSectionItem(section);
			SampleEventInfoFormSectionType type = sectionItem.Type;
			int result;
			if (type != SampleEventInfoFormSectionType.Header)
			{
				if (type != SampleEventInfoFormSectionType.Sampler)
				{
					if (type != SampleEventInfoFormSectionType.SamplesStatus)
					{
						if (type != SampleEventInfoFormSectionType.Action)
						{
							result = 0;
						}
						else
						{
							result = 1;
						}
					}
					else
					{
						// These five rows match the five status items 0 to 4 in FormItemTypeAt.
						result = 5;
					}
				}
				else
				{
					result = 1;
				}
			}
			else
			{
				result = 0;
			}
			return result;
		}

		/// <summary>
		/// Maps a row to its item type. Header and unknown sections yield null. In SamplesStatus,
		/// row 2 gives NotCollected and any row past 4 gives Blank.
		/// </summary>
		public override SampleEventInfoFormItemType? FormItemTypeAt(int section, int item)
		{
			FormSection<SampleEventInfoFormSectionType> sectionItem = this.GetSectionItem(section);
			SampleEventInfoFormSectionType type = sectionItem.Type;
			SampleEventInfoFormItemType? result;
			if (type != SampleEventInfoFormSectionType.Header)
			{
				if (type != SampleEventInfoFormSectionType.Sampler)
				{
					if (type != SampleEventInfoFormSectionType.SamplesStatus)
					{
						if (type != SampleEventInfoFormSectionType.Action)
						{
							result = default(SampleEventInfoFormItemType?);
						}
						else
						{
							result = new SampleEventInfoFormItemType?(SampleEventInfoFormItemType.ActionButton);
						}
					}
					else if (item == 0)
					{
						result = new SampleEventInfoFormItemType?(SampleEventInfoFormItemType.ToBeAnalysed);
					}
					else if (item == 1)
					{
						result = new SampleEventInfoFormItemType?(SampleEventInfoFormItemType.OnHold);
					}
					else if (item == 2)
					{
						result = new SampleEventInfoFormItemType?(SampleEventInfoFormItemType.NotCollected);
					}
					else if (item == 3)
					{
						result = new SampleEventInfoFormItemType?(SampleEventInfoFormItemType.PartiallyCollected);
					}
					else if (item == 4)
					{
						result = new SampleEventInfoFormItemType?(SampleEventInfoFormItemType.FullyCollected);
					}
					else
					{
						result = new SampleEventInfoFormItemType?(SampleEventInfoFormItemType.Blank);
					}
				}
				else
				{
					result = new SampleEventInfoFormItemType?(SampleEventInfoFormItemType.PrimarySampler);
				}
			}
			else
			{
				result = default(SampleEventInfoFormItemType?);
			}
			return result;
		}

		public override void ViewDestroy(bool viewFinishing = true)
		{
			base.ViewDestroy(viewFinishing);
		}
	}
}
