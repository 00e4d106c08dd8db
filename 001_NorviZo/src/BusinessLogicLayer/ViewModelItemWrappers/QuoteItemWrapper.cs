/*
 * Wraps a quote for a list row and exposes commands to view, select, call or email. Each command
 * forwards to the quotes view model when it is executed.
 */
using System.Windows.Input;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModels;
using MvvmCross.Commands;

namespace NorviZo.BusinessLogicLayer.ViewModelItemWrappers
{
    public class QuoteItemWrapper
    {
        private QuotesViewModel _viewModel;
        private Quote _quote;

        public QuoteItemWrapper(QuotesViewModel viewModel, Quote quote)
        {
            _viewModel = viewModel;
            _quote = quote;
        }
        public Quote Quote {
            get {
                // The quote is set only in the constructor and cannot be replaced.
                return _quote;
            }
        }

		public ICommand DoCallContactCommand
		{
			get
			{
				// Each read creates a new command, and the lambda defers the call until the
				// command runs.
				return new MvxCommand(() => CallContact());
			}
		}

		public ICommand DoEmailContactCommand
		{
			get
			{
				return new MvxCommand(() => EmailContact());
			}
		}

		public ICommand DoViewQuoteCommand
		{
			get
			{
				return new MvxCommand(() => ViewQuote());
			}
		}

        public ICommand DoSelectQuoteCommand
        {
            get
            {
                return new MvxCommand(() => SelectQuote());
            }
        }

		void ViewQuote()
		{
			_viewModel.DoViewQuoteCommand.Execute(Quote);
		}

        void SelectQuote()
        {
            _viewModel.DoSelectQuoteCommand.Execute(Quote);
        }

		void CallContact()
		{
			// Call and email pass the quote's contact, while view and select pass the whole quote.
			_viewModel.DoCallContactCommand.Execute(Quote.Contact);
		}

		void EmailContact()
		{
			_viewModel.DoEmailContactCommand.Execute(Quote.Contact);
		}
    }
}
