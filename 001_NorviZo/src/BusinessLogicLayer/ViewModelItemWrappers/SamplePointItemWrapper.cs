/*
 * Mirrors a sample point into observable properties for binding. The constructor and
 * UpdateWithSamplePoint copy its name and description, and derive its analysis state, collected
 * state and soil-depth text; both states are looked up through the shared analysis group manager.
 */
namespace NorviZo.BusinessLogicLayer.ViewModelItemWrappers
{
	using System;
	using NorviZo.BusinessLogicLayer.Models;
	using NorviZo.BusinessLogicLayer.Utilities;
	using NorviZo.Extensions;

	public class SamplePointItemWrapper
	{
		private AnalysisGroupEntityManager _analysisGroupItemManager;
		public SamplePoint SamplePoint { get; private set; }
		/// <summary>
		/// Each observable is created once with the wrapper and then reused, so bindings keep the
		/// same objects while updates change only their values.
		/// </summary>
		public ObservableProperty<string> Name { get; private set; } = new ObservableProperty<string>();
		public ObservableProperty<string> Description { get; private set; } = new ObservableProperty<string>();
		public ObservableProperty<string> SoilDepth { get; private set; } = new ObservableProperty<string>();
		public ObservableProperty<SamplePointAnalysisState> AnalysisState { get; private set; } = new ObservableProperty<SamplePointAnalysisState>();
		public ObservableProperty<SamplePointCollectedState> CollectedState { get; private set; } = new ObservableProperty<SamplePointCollectedState>();

		public SamplePointItemWrapper(SamplePoint samplePoint, AnalysisGroupEntityManager analysisGroupItemManager)
		{
			_analysisGroupItemManager = analysisGroupItemManager;
			// The manager has to be stored before this call, because the state lookups read it.
			UpdateWithSamplePoint(samplePoint);
		}

		public void UpdateWithSamplePoint(SamplePoint samplePoint)
		{
			SamplePoint = samplePoint;
			Name.Value = SamplePoint.Name;
			Description.Value = SamplePoint.Description;
			AnalysisState.Value = SamplePoint.GetAnalysisState(_analysisGroupItemManager);
			CollectedState.Value = SamplePoint.GetCollectedState(_analysisGroupItemManager);
			SoilDepth.Value = SamplePoint.GetSoilDepthDisplayString();
		}

		public override bool Equals(object obj)
		{
			var otherObj = obj as SamplePointItemWrapper;
			// Equality rests on the wrapped sample point's own Equals, and the observable values
			// are not compared; a null or non-wrapper argument gives false.
			return otherObj != null && SamplePoint.Equals(otherObj.SamplePoint);
		}
	}
}
