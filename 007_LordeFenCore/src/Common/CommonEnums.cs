namespace LordeFen.Core.Common
{
    public partial class Common
    {
        /// <summary>
        /// Employee document types of sHrm.pEmployeeMasterDocumentGet (the permit approval page sends 2).
        /// </summary>
        public enum DocumentTypeEnum
        {
            Selfie = 2
        }

        /// <summary>
        /// Employee status ids of sHrm.pEmployeeMasterDocumentGet (the permit approval page sends 7).
        /// </summary>
        public enum EmployeeStatusEnum
        {
            Permanent = 7
        }
    }
}
