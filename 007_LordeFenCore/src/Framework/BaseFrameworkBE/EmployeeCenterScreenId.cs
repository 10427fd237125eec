namespace LordeFen.Core.Framework.BaseFrameworkBE
{

    /// <summary>
    /// Represents functionality of EmployeeCenter
    /// </summary>
    public static class EmployeeCenterScreenId
    {
        /// <summary>
        /// Screens used in pages EmployeeCenter
        /// </summary>
        public enum EmployeeCenter
        {

            /// <summary>
            /// used in EmployeeOPDList page
            /// </summary>
            EmployeeMedicalRecords = 20309,
            /// <summary>
            /// These are screen IDs for employee self-service.
            /// </summary>
            EmployeeDirectAppointment = 20523,
            MySurvey = 20580,
            WellnessMySurvey = 20904
        }
    }
}
