/*
 * Procedure calls for the SMS-from-Excel filter drop-downs. They form three parent-to-child
 * chains: sector, vertical, company group, employer company; location main group, sub group,
 * location; and function, department group, department.
 */
namespace LordeFen.Web.Pages.Pages.Components.Alert.SMSFromExcel
{
    public static class CommComponents
    {
        public const string Alert_LoadOtherGroup = "exec sAlert.pSMSFromExcelOtherGroupGet @rIsObsolete=@rIsObsolete";
        public const string Alert_StoreLocation = "exec sAlert.pSMSFromExcelStoreLocationGet @rIsObsolete=@rIsObsolete,@rOrgId=@rOrgId";
        public const string Alert_LoadSector = "exec sAlert.pSMSFromExcelSectorGet @rIsObsolete=@rIsObsolete,@rOrgId=@rOrgId";
        public const string Alert_Vertical = "exec sAlert.pSMSFromExcelVerticalGet @rIsObsolete=@rIsObsolete,@rSectorId=@rSectorId,@rOrgId=@rOrgId";
        public const string Alert_CompanyGroup = "exec sAlert.pSMSFromExcelCompanyGroupGet @rIsObsolete=@rIsObsolete,@rVerticalId=@rVerticalId,@rOrgId=@rOrgId";
        public const string Alert_EmployerCompany = "exec sAlert.pSMSFromExcelCompanyGet @rIsObsolete=@rIsObsolete,@rCompanyGroupId=@rCompanyGroupId,@rOrgId=@rOrgId";
        public const string Alert_LoadLocationMain = "exec sAlert.pSMSFromExcelLocationMainGroupGet @rIsObsolete=@rIsObsolete,@rOrgId=@rOrgId";
        public const string Alert_LocationSubGroup = "exec sAlert.pSMSFromExcelLocationSubGroupGet @rIsObsolete=@rIsObsolete,@rLocationMainGroupId=@rLocationMainGroupId,@rOrgId=@rOrgId";
        public const string Alert_Location = "exec sAlert.pSMSFromExcelLocationGet @rIsObsolete=@rIsObsolete,@rLocationSubGroupId=@rLocationSubGroupId,@rOrgId=@rOrgId";
        public const string Alert_Function = "exec sAlert.pSMSFromExcelFunctionGet @rIsObsolete=@rIsObsolete,@rOrgId=@rOrgId";
        public const string Alert_DepartmentGroup = "exec sAlert.pSMSFromExcelDepartmentGroupGet @rIsObsolete=@rIsObsolete,@rFunctionId=@rFunctionId,@rOrgId=@rOrgId";
        public const string Alert_Department = "exec sAlert.pSMSFromExcelDepartmentGet @rIsObsolete=@rIsObsolete,@rDepartmentGroupId=@rDepartmentGroupId,@rOrgId=@rOrgId";
    }
}
