namespace LordeFen.Core.Components.AlertBE
{
    public static class AlertFeatureEnums
    {
        /// <summary>
        /// Alert events by feature. Their ids are not in this repository.
        /// </summary>
        public enum AlertFeature
        {
            HC_Employee_Provider_Appointment_Completed = -1,
            HC_Employee_Provider_Appointment_Incomplete = -2,
            HC_Employee_Provider_Appointment_Cancelled = -3
        }
    }
}
