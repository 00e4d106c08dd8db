/*
 * Wraps one analysis group with the IDs of the analyses chosen from it for a sample point. Status,
 * IsPartial and ActiveColor are recalculated from that ID list and the selection flag every time
 * they are read. The constructor fills that state from an existing selection,
 * UpdateSelectedAnalysis replaces it, and the private RaisePropertyChanged overload notifies the
 * UI of the derived values together.
 */
using System.Collections.Generic;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.Styles;

namespace NorviZo.BusinessLogicLayer.ViewModelItemWrappers
{
    public class ActiveAnalysisGroupSelectedAnalyses : ExtendedBindableObject
    {
        private AnalysisGroup AnalysisGroup;
        private SelectedSamplePointAnalysisGroup SelectedSamplePointAnalysisGroup;
       
        private List<int> _selectedAnalysisIds;
        private bool _isSelected;

        public List<Analysis> Analyses => AnalysisGroup.Analysis;
        /// <summary>
        /// Reads Id.Value, so reading this for a group whose Id is null throws
        /// InvalidOperationException.
        /// </summary>
        public int GroupId => AnalysisGroup.Id.Value;
        public string GroupName => AnalysisGroup.Name;
        public string Status
        {
            get 
            {
                var isSelected = IsSelected;
                var isPartial = IsPartial;
                var status = "N/A";

                // Example: a group of 5 analyses with 3 chosen IDs gives Partial Group, and with 5
                // gives Full Group. A selected group with no IDs also counts as Full Group, and an
                // unselected one is N/A.
                if (isSelected && !isPartial )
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
                _isSelected = value;
                RaisePropertyChanged();
            }
        }

        public System.Drawing.Color ActiveColor
        {
            get { return IsPartial ? Color.Orange : Color.Green; }
        }

        public bool IsPartial => _selectedAnalysisIds.Count > 0 
                && _selectedAnalysisIds.Count < AnalysisGroup.Analysis.Count;
        
        public ActiveAnalysisGroupSelectedAnalyses(
                AnalysisGroup analysisGroup, 
                SelectedSamplePointAnalysisGroup selectedSamplePointAnalysisGroup)
        {
            AnalysisGroup = analysisGroup;
            SelectedSamplePointAnalysisGroup = selectedSamplePointAnalysisGroup;
            _selectedAnalysisIds = new List<int>();

            // A null selection leaves the group unselected with an empty ID list. A non-null one
            // marks the group selected even when it has no subsets.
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
        }

        public void UpdateSelectedAnalysis(IEnumerable<int> updatedIds)
        {
            _selectedAnalysisIds.Clear();
            _selectedAnalysisIds.AddRange(updatedIds);

            // Writes the field rather than going through the IsSelected setter, so selection
            // follows the ID count and an empty update deselects the group.
            _isSelected = _selectedAnalysisIds.Count > 0;

            RaisePropertyChanged();
            RaisePropertyChanged(() => ActiveColor);
        }

        public List<int> GetSelectedAnalysisIds()
        {
            // Returns the internal list itself, so changes made through it alter IsPartial and
            // Status without raising any notification.
            return _selectedAnalysisIds;
        }
    }
}
