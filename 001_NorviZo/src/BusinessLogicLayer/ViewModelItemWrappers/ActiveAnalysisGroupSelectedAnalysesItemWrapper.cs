/*
 * Wraps an analysis group with the IDs of the analyses chosen from it for a sample point, and
 * recalculates Status, IsPartial and ActiveColor from those IDs on every read. Selection comes
 * either from the existing sample-point group passed to the constructor or from
 * UpdateSelectedAnalysis. Toggling IsSelected instead wipes the IDs and, if an IUpdatable was
 * passed in, asks it to save before the UI is notified.
 */
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.Interfaces;
using System.Collections.Generic;
using NorviZo.Styles;

namespace NorviZo.BusinessLogicLayer.ViewModelItemWrappers
{
    public class ActiveAnalysisGroupSelectedAnalysesItemWrapper : ExtendedBindableObject
    {
        private IUpdatable _updatable;
        
        private AnalysisGroup AnalysisGroup;
        private SelectedSamplePointAnalysisGroup SelectedSamplePointAnalysisGroup;

        // List of Analyses IDs that have been picked for this analysis group
        private List<int> _selectedAnalysisIds;
        
        // Whether this group has been selected for this sample point or not
        private bool _isSelected;
        
        public List<Analysis> Analyses => AnalysisGroup.Analysis;
        public int GroupId => AnalysisGroup.Id.Value;
        public string GroupName => AnalysisGroup.Name;
        public string Status
        {
            get
            {
                var isSelected = IsSelected;
                var isPartial = IsPartial;
                var status = "N/A";

                if (isSelected && !isPartial)
                {
                    status = "Full Group";
                }
                else if (isSelected && isPartial)
                {
                    status = "Partial Group";
                }

                return status;
            }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // Setting the current value again returns early, so no IDs are cleared, no save is
                // triggered and no notification is raised.
                if (value == _isSelected)
                    return;

                _isSelected = value;
                // Both selecting and deselecting empty the ID list, so a newly selected group
                // reads as Full Group with no IDs until UpdateSelectedAnalysis supplies them.
                _selectedAnalysisIds.Clear();
                if (_updatable != null)
                {
                    // The save runs before the notifications below, and the ID list is already
                    // empty when it does.
                    _updatable.SaveChanges();
                }

                RaisePropertyChanged();
            }
        }

        public System.Drawing.Color ActiveColor
        {
            get { return IsPartial ? Color.Orange : Color.Green; }
        }

        /// <summary>
        /// True only for a strict subset: with 4 analyses, 1 to 3 chosen IDs is partial, while 0 or
        /// 4 is not.
        /// </summary>
        public bool IsPartial => _selectedAnalysisIds.Count > 0
                                 && _selectedAnalysisIds.Count < AnalysisGroup.Analysis.Count;

        public ActiveAnalysisGroupSelectedAnalysesItemWrapper(
            AnalysisGroup analysisGroup,
            SelectedSamplePointAnalysisGroup selectedSamplePointAnalysisGroup,
            IUpdatable updatable = null
        )
        {
            _updatable = updatable;
            AnalysisGroup = analysisGroup;
            SelectedSamplePointAnalysisGroup = selectedSamplePointAnalysisGroup;
            _selectedAnalysisIds = new List<int>();

            if (selectedSamplePointAnalysisGroup != null)
            {
                _isSelected = true;
                foreach (var analysis in selectedSamplePointAnalysisGroup.AnalysisSubsets)
                {
                    if (analysis.AnalysisId != null)
                        _selectedAnalysisIds.Add(analysis.AnalysisId.Value);
                }
            }
        }

        private void RaisePropertyChanged()
        {
            RaisePropertyChanged(() => IsSelected);
            RaisePropertyChanged(() => IsPartial);
            RaisePropertyChanged(() => Status);
            // ActiveColor is raised here too because it depends on IsPartial.
            RaisePropertyChanged(() => ActiveColor);
        }

        public void UpdateSelectedAnalysis(IEnumerable<int> updatedIds)
        {
            _selectedAnalysisIds.Clear();
            _selectedAnalysisIds.AddRange(updatedIds);

            // Bypasses the IsSelected setter, so this path neither clears the new IDs nor calls
            // SaveChanges.
            _isSelected = _selectedAnalysisIds.Count > 0;

            RaisePropertyChanged();
        }

        public List<int> GetSelectedAnalysisIds()
        {
            return _selectedAnalysisIds;
        }
    }
}
