/*
 * Asks the sample event service for a sample event report and shows the outcome through the view
 * model's busy state and message fields.
 */
using System;
using System.Threading.Tasks;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.ServiceAccessLayer;

namespace NorviZo.Extensions
{
    public static class ViewModelBaseExtensions
    {
        public static async Task<bool> RequestSampleEventReport(this IViewModelBase viewModel, string projectId, long sampleEventId, SampleEventService sampleEventService)
        {
            bool success = false;
            try
            {
                // The busy state is set before the call and reset to Idle in finally, so it clears
                // after success, failure or an exception.
                viewModel.BusyState.Value = BusyState.Request;
                success = await sampleEventService.RequestPDF(projectId, sampleEventId);
                if (success)
                {
                    viewModel.SuccessMessage.Value = "COC request is being processed. A notification will be sent once completed.";
                }
                else
                {
                    viewModel.ErrorMessage.Value = "Failed to request COC.";
                }
            }
            catch (Exception e)
            {
                // An exception leaves success false and shows its message as the error in place of
                // the fixed text.
                viewModel.ErrorMessage.Value = e.Message;
            }
            finally
            {
                viewModel.BusyState.Value = BusyState.Idle;
            }

            return success;
        }
    }
}
