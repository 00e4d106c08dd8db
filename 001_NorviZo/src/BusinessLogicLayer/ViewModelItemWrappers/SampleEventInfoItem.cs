/*
 * Fixed display summary of a sample event: its name, identifier, last-updated time, matrices and
 * number of sample points.
 */
using System;
using System.Collections.Generic;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.Extensions;

namespace NorviZo.BusinessLogicLayer.ViewModelItemWrappers
{
    public class SampleEventInfoItem
    {
        public string Name { get; private set; }
        public string Identifier { get; private set; }
        public DateTime? LastUpdated { get; private set; }
        public List<Matrix> Matrices { get; private set; }
        public string NumSamplePoints { get; private set; }

        public SampleEventInfoItem(string name, string identifier, DateTime? lastUpdated, List<Matrix> matrices, int numSamplePoints)
        {
            Name = name;
            Identifier = identifier;
            LastUpdated = lastUpdated;
			// The list is kept by reference, so later changes the caller makes to it show through
			// Matrices.
			Matrices = matrices;
            // The count is stored as text, so 12 becomes "12".
            NumSamplePoints = numSamplePoints.ToString();
        }
    }
}
