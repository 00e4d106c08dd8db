namespace NorviZo.BusinessLogicLayer.Models
{
    /// <summary>
    /// Defines the push notification types that are sent to devices from NorviZo backend system
    /// </summary>
    public enum PushNotificationType
    {
        /// <summary>
        /// Pushed once the chain-of-custody report has been generated.
        /// </summary>
        CocReportGenerated, // Notification is sent out when the coc report has been generated
        /// <summary>
        /// Sent to samplers assigned to a project.
        /// </summary>
        SamplerAssignedToProject, //Notification is sent out to samplers when they have been assigned to a project
        /// <summary>
        /// Sent to samplers assigned to a sample event.
        /// </summary>
        SamplerAssignedToSampleEvent, //Notification is sent out to sampler when they have been assigned to a sample event
        /// <summary>
        /// Sent to project managers when a sample event needs approval.
        /// </summary>
        SampleEventRequiresApproval, //Notification is sent out to project managers when a sample event requires approval
        /// <summary>
        /// Sent to the sampler once the sample event is approved.
        /// </summary>
        SampleEventApproved //Notification is sent to sampler upon sample event approval
    }
}
