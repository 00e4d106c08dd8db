/*
 * Exposes the registration URL, read once from configuration at construction and not changed
 * afterward.
 */
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModels.Base;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
	public class RegisterViewModel : ViewModelBase
	{
		public string UrlString { get; private set; }

        public RegisterViewModel(ILogger logger, IConfigurationSettings configuration) : base(logger)
        {
            UrlString = configuration.RegisterUrl;
        }
    }
}
