/*
 * Lets the user choose a default sub-matrix for each matrix of a sample event, then writes that
 * choice onto the event's sample points. Prepare stores the incoming event, and Initialize must
 * run after it. Initialize builds one wrapper for each of the event's matrix ids that the
 * signed-in user's account also holds, seeded with the event's default sub-matrix for that matrix.
 * DoApplySampleTypes copies each wrapper's selection onto the sample points of that matrix, marks
 * changed points and the event for commit, saves, waits for blocking sync tasks and closes with
 * the event as its result. The row methods describe one list section made of those rows plus an
 * apply row.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using NorviZo.BusinessLogicLayer.Models;
using static NorviZo.BusinessLogicLayer.Models.BusinessEntity;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.DataAccessLayer.Interfaces;
using NorviZo.ServiceAccessLayer;
using NorviZo.ServiceAccessLayer.User;
using NorviZo.DataAccessLayer;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.Business_Logic_Layer.Utilities;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    public class ApplySampleTypesViewModel : ViewModelBase<SampleEvent, SampleEvent>
    {
        #region Properties and Backing Fields
        readonly IMvxNavigationService _navigationService;
        AccountEntityManager _accountItemManager;
        SampleEventEntityManager _sampleEventEntityManager;
        IAsyncCacheUpdate _asyncCacheUpdate;
        /// <summary>
        /// Set only by Prepare, then read and changed in place by Initialize and
        /// DoApplySampleTypes, so the caller gets back the same object it passed in.
        /// </summary>
        SampleEvent _sampleEvent;
        #endregion

        #region View Model States
        /// <summary>
        /// Filled once in Initialize, and read both by the apply step and by the row-count methods.
        /// </summary>
        public MvxObservableCollection<SelectedMatriceItemWrapper> SelectedSampleTypes { get; private set; } = new MvxObservableCollection<SelectedMatriceItemWrapper>();
        #endregion

        #region Constructor
        public ApplySampleTypesViewModel(IMvxNavigationService navigationService, ILogger logger)
            : base(logger)
        {
            var resolvedEntityManager = Mvx.IoCProvider.Resolve<IEntityManagerFactory>();

            _asyncCacheUpdate = Mvx.IoCProvider.Resolve<IAsyncCacheUpdate>();
            _navigationService = navigationService;
            _accountItemManager = resolvedEntityManager.Get().GetEntityManager<AccountEntityManager>();
            _sampleEventEntityManager = resolvedEntityManager.Get().GetEntityManager<SampleEventEntityManager>();
        }
        #endregion

        #region Overrides
        public override void Prepare(SampleEvent sampleEvent)
        {
            _sampleEvent = sampleEvent;
        }

        public override Task Initialize()
        {
            IUser user = IdentityManager.Shared.User;
            // The account is looked up by the current user's email, and its Matrices decide which
            // of the event's matrices get a row.
            Account userAccount = _accountItemManager.GetAccountByUser(user.Email);

            // With no matrix ids the collection stays empty, so the list shows only the apply row.
            if (_sampleEvent.MatrixIds != null)
            {
                foreach (int matrixId in _sampleEvent.MatrixIds)
                {
                    // Matrix ids that the account does not hold are skipped and get no row.
                    var matrix = userAccount.Matrices.FirstOrDefault(m => m.Matrix.Id == matrixId);
                    if (matrix != null)
                    {
                        // When the event has no default for this matrix, a null sub-matrix id goes
                        // to the wrapper.
                        var defaultMatrixInfo = _sampleEvent.DefaultMatrixInfoList.FirstOrDefault(dmi => dmi.MatrixId == matrixId);

                        SelectedSampleTypes.Add(new SelectedMatriceItemWrapper(matrix, defaultMatrixInfo?.SubMatrixId));
                    }
                }
            }
            return base.Initialize();

        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);
        }
        #endregion

        #region Public Methods
        public void DoCancel()
        {
            _navigationService.Close(this);
        }



        public async void DoApplySampleTypes()
        {
            try
            {
                IsBusy.Value = true;
                foreach (SamplePoint samplePoint in _sampleEvent.SamplePoints)
                {
                    // Points whose matrix has no row, or whose row has no sub-matrix chosen, are
                    // left unchanged.
                    var selectedMatrix = this.SelectedSampleTypes.FirstOrDefault(m => m.Matrix.Id == samplePoint.Additional.MatrixId);
                    if (selectedMatrix != null && selectedMatrix.SelectedSubMatrix.Value != null)
                    {
                        // Only points whose sub-matrix actually changes are touched, so unchanged
                        // points keep their status and timestamps.
                        if (samplePoint.Additional.SubMatrixId != selectedMatrix.SelectedSubMatrix.Value.Id)
                        {
                            // An existing commit status is kept and only an empty one becomes
                            // Update.
                            if (!samplePoint.CommitStatus.HasValue)
                            {
                                samplePoint.CommitStatus = CommitStatusEnum.Update;
                            }
                            samplePoint.Modified = DateTime.UtcNow;
                            // Both timestamps get the same UTC instant, read once from Modified.
                            samplePoint.LastModifiedDateTime = samplePoint.Modified;
                            samplePoint.Additional.SubMatrixId = selectedMatrix.SelectedSubMatrix.Value.Id;
                        }
                    }
                }
                // This also counts points that were already marked Update before this call, not
                // only those changed above.
                if (_sampleEvent.SamplePoints.Any(sp => sp.CommitStatus == CommitStatusEnum.Update))
                {
                    if (!_sampleEvent.CommitStatus.HasValue)
                    {
                        _sampleEvent.CommitStatus = CommitStatusEnum.Revise;
                    }
                }

                this.BusyState.Value = Models.BusyState.Update;
                _sampleEventEntityManager.Save(this._sampleEvent);
                await _asyncCacheUpdate.ExecuteBlockingSyncTasks();
            }
            finally
            {
                IsBusy.Value = false;
                this.BusyState.Value = Models.BusyState.Idle;
            }
            await this._navigationService.Close(this, _sampleEvent);
        }

        /// <summary>
        /// The list always has exactly one section.
        /// </summary>
        public int NumberOfSections()
        {
            return 1;
        }

        public int GetItemsCount(int section)
        {
            // One row per matrix row added plus one for the apply button, e.g. 3 rows give 4.
            return SelectedSampleTypes.Count + 1;
        }

        /// <summary>
        /// The section argument is ignored because there is only one section.
        /// </summary>
        public DTO.Form.ApplySampleTypesFormItemType? FormItemTypeAt(int section, int item)
        {
            // Indexes below the matrix row count are sample-type rows and the last index is the
            // button.
            return (DTO.Form.ApplySampleTypesFormItemType?)(item < SelectedSampleTypes.Count ? DTO.Form.ApplySampleTypesFormItemType.DefaultSampleType : DTO.Form.ApplySampleTypesFormItemType.Save);
        }
        #endregion
    }
}
