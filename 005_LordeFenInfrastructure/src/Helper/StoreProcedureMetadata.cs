/*
 * Holds the SQL text of the dashboard's lookup lists, grouped by area into two classes. Each
 * nested class has one GetProcedure method that returns a fixed query and runs nothing itself.
 * Callers run the text and must bind @rIsObsolete and @rOrgId, which every query uses, plus any
 * parent or user parameter the query names. Every query orders its rows by title.
 */
namespace LordeFen.Infrastructure
{
    /// <summary>
    /// Lookup queries of the examination MIS dashboard. Each text starts with a space so that several
    /// can run as one batch; the batch reads Id and Title, the single lookups Value and Text.
    /// </summary>
    public static class StoreProcedureMetadata
    {
        public static class sCommon
        {
            public static class GetEmployeeTypeList { public static string GetProcedure() => " select Id as Value, Title as Text from sHrm.tEmployeeTypeMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId and (@EmpGroupTypeId = 0 or EmployeeTypeGroupId = @EmpGroupTypeId) order by Title"; }
            public static class GetEmployeeType { public static string GetProcedure() => " select Id as Value, Title as Text from sHrm.tEmployeeSubTypeMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId and (@EmpTypeId = 0 or EmployeeTypeId = @EmpTypeId) order by Title"; }
            public static class GetBusinessList { public static string GetProcedure() => " select Id, Title from sHrm.tSectorMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title"; }
            public static class GetEmployeeTypeGroupList { public static string GetProcedure() => " select Id, Title from sHrm.tEmployeeTypeGroupMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title"; }
            public static class GetTargetGroupCodeList { public static string GetProcedure() => " select Id, Title from sHrm.tTargetGroupMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title"; }
            /// <summary>
            /// These three chained lookups compare the parent id directly. A parent id of 0
            /// therefore matches only rows whose parent column is 0, rather than listing all of
            /// them.
            /// </summary>
            public static class GetBusinessVerticalList { public static string GetProcedure() => " select Id as Value, Title as Text from sHrm.tVerticalMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId and SectorId = @rSectorId order by Title"; }
            public static class GetCompanyGroupList { public static string GetProcedure() => " select Id as Value, Title as Text from sHrm.tCompanyGroupMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId and VerticalId = @rVerticalId order by Title"; }
            public static class GetCompanyList { public static string GetProcedure() => " select Id as Value, Title as Text from sHrm.tEmployeeCompanyMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId and CompanyGroupId = @rCompanyGroupId order by Title"; }
        }

        public static class sAssessment
        {
            public static class GetFunctionListByUserId { public static string GetProcedure() => " select Id, Title from sCommon.tFunctionMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title"; }
            public static class GetDepartmentGroupListByUserId { public static string GetProcedure() => " select Id, Title from sCommon.tDepartmentGroupMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title"; }
            public static class GetStoreLocationList { public static string GetProcedure() => " select SLM.Id, SLM.Title from sIp.tStoreLocationMaster SLM inner join sSecurity.tUserLocation UL on UL.StoreLocationId = SLM.Id where UL.UserId = @rUserId and SLM.OrgId = @rOrgId and SLM.IsObsolete = @rIsObsolete order by SLM.Title"; }
            public static class GetRoundGroupList { public static string GetProcedure() => " select Id, Title from sExamination.tSetupGroupMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title"; }
            public static class GetGradeList { public static string GetProcedure() => " select Id, Title from sHrm.tGradeMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title"; }
            /// <summary>
            /// Binds no user parameter either, so it lists every company of the organisation with
            /// the given obsolete flag.
            /// </summary>
            public static class GetCompanyListByUserId { public static string GetProcedure() => " select Id, Title from sHrm.tEmployeeCompanyMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title"; }
            /// <summary>
            /// Department groups and departments both require their parent id, with no 0 shortcut.
            /// </summary>
            public static class GetDepartmentGroupList { public static string GetProcedure() => " select Id as Value, Title as Text from sCommon.tDepartmentGroupMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId and FunctionId = @rFunctionId order by Title"; }
            public static class GetDepartmentList { public static string GetProcedure() => " select Id as Value, Title as Text from sCommon.tOrganizationDepartmentMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId and DepartmentGroupId = @rDepartmentGroupId order by Title"; }
        }
    }
}
