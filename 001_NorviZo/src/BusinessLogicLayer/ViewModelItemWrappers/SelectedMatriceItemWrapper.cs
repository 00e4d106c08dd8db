using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.Utilities;
using MvvmCross.Commands;

namespace NorviZo.BusinessLogicLayer.ViewModelItemWrappers
{
    /// <summary>
    /// A sample type chosen for a sample event, with the sub-matrix picked for it. Matrix is the
    /// account's own instance, so callers match it by reference.
    /// </summary>
    public class SelectedMatriceItemWrapper
    {
        public Matrix Matrix { get; private set; }

        public IList<SubMatrixInfo> Submatrices { get; private set; }

        public ObservableProperty<SubMatrixInfo> SelectedSubMatrix { get; private set; } = new ObservableProperty<SubMatrixInfo>();

        public ICommand DoSampleTypeSelectedCommand => new MvxCommand<SubMatrixInfo>(subMatrix => SelectedSubMatrix.Value = subMatrix);

        /// <summary>
        /// Starts with the sub-matrix whose id is subMatrixId selected, or none.
        /// </summary>
        public SelectedMatriceItemWrapper(Matrice matrice, int? subMatrixId)
        {
            Matrix = matrice.Matrix;
            Submatrices = matrice.Submatrices ?? new List<SubMatrixInfo>();
            SelectedSubMatrix.Value = subMatrixId == null ? null : Submatrices.FirstOrDefault(sm => sm.Id == subMatrixId);
        }
    }
}
