/*
 * Read-only holder that pairs a sample event with a quote's name and identifier. All three are set
 * once in the constructor, with no change notification.
 */
namespace NorviZo.BusinessLogicLayer.ViewModelItemWrappers
{
	using NorviZo.BusinessLogicLayer.Models;

	public class QuoteSampleEventItemWrapper
	{
		private string _quoteName;
		private string _quoteIdentifier;
		private SampleEvent _sampleEvent;

		public string QuoteName
		{
			get { return _quoteName; }
		}

		public string QuoteIdentifier
		{
			get { return _quoteIdentifier; }
		}

		public SampleEvent SampleEvent
		{
			get { return _sampleEvent; }
		}

		public QuoteSampleEventItemWrapper(string quoteName, string quoteIdentifier, SampleEvent sampleEvent)
		{
			_quoteName = quoteName;
			_quoteIdentifier = quoteIdentifier;
			_sampleEvent = sampleEvent;
		}
	}
}
