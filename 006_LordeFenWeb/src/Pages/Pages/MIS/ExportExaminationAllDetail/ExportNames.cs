/*
 * Gathers what the examination export screen refers to. This covers dropdown query texts, dropdown
 * and audit enums, a product constant, and a generic response that carries a status and a message.
 */
namespace LordeFen.Web.Pages.Pages.MIS.ExportExaminationAllDetail
{
    /// <summary>
    /// Named SQL texts that this screen reads. Their text is not in this repository, so each holds none.
    /// </summary>
    public static class SqlMain
    {
        /// <summary>
        /// These fields are static readonly rather than const, so they are read at run time. They
        /// cannot appear in constant expressions such as switch cases or attribute arguments.
        /// </summary>
        public static readonly string Select_Examination_CompanyGroup_For_DropDown = string.Empty;
        public static readonly string Select_Examination_ContractorList_For_DropDown = string.Empty;
        public static readonly string Select_Examination_Employee_Sub_Type_For_DropDown = string.Empty;
        public static readonly string Select_Examination_Employee_Type_For_DropDown = string.Empty;
        public static readonly string Select_Examination_Employee_Type_Group_For_DropDown = string.Empty;
        public static readonly string Select_Examination_ExaminationCompanyBusiness_For_DropDown = string.Empty;
        public static readonly string Select_Examination_ExaminationCompany_For_DropDown = string.Empty;
        public static readonly string Select_Examination_ExaminationLocationWise_For_DropDown = string.Empty;
        public static readonly string Select_Examination_ExaminationType_For_DropDown = string.Empty;
        public static readonly string Select_Examination_StoreLocation_For_DropDown = string.Empty;
        public static readonly string Select_Examination_TargetGroupWise_From_DropDown = string.Empty;
        public static readonly string Select_Examination_Vertical_For_DropDown = string.Empty;
        public static readonly string Select_lm_Employee_Type_All_For_DropDown = string.Empty;
        public static readonly string Select_lm_Employee_Type_For_DropDown = string.Empty;
        public static readonly string Select_lm_Location_ForDropDown = string.Empty;
    }

    public static class CoreEnum
    {
        public enum Drop_Banner_Enum
        {
            ddlEmployeeSubType = -1,
            ddlVertical = -2
        }
    }

    public enum AuditStatus
    {
        /// <summary>
        /// Takes its number from ClinicalInformationScreenId.Examination.ExportExaminationAllData,
        /// so this audit status always equals that screen id.
        /// </summary>
        ExportExamination = LordeFen.Core.Framework.BaseFrameworkBE.ClinicalInformationScreenId.Examination.ExportExaminationAllData
    }

    public enum AuditSubModuleType
    {
        Examination = -1
    }

    public enum AuditModuleType
    {
        WPMFieldExamination = -1
    }

    public enum MainType
    {
        field = -1
    }

    public enum EventType
    {
        EXPORT = -1
    }

    public static class Const
    {
        public const int APP_OccupationalProduct = -1;
    }

    /// <summary>
    /// Pairs a status and a message whose types the caller picks. The constructor sets both, and
    /// either can still be replaced later through its setter.
    /// </summary>
    public class Response<TStatus, TMessage>
    {
        public Response(TStatus status, TMessage message)
        {
            Status = status;
            Message = message;
        }

        public TStatus Status { get; set; }
        public TMessage Message { get; set; }
    }
}
