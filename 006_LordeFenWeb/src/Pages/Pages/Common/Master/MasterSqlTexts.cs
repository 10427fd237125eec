/*
 * Holder classes for the SQL texts and procedure names that the master screens run. Each is a
 * static class of static readonly strings that callers read by class and field name. Because the
 * fields are readonly rather than const, callers read each value from this assembly at run time
 * instead of compiling a copy of it into their own code.
 */
namespace LordeFen.Web.Pages.Pages.Common.Master
{
    /// <summary>
    /// Named SQL texts that the master screens read. Their text is not in this repository, so each
    /// holds none.
    /// </summary>
    public static class SQL
    {
        /// <summary>
        /// Unlike a const, a static readonly field can't be used where C# needs a compile-time
        /// constant, such as a switch case label or an attribute argument.
        /// </summary>
        public static readonly string LoadCountryDropDownSql = string.Empty;
        public static readonly string LoadStateDropDownSql = string.Empty;
        public static readonly string LoadStateByCountryDropDownSql = string.Empty;
        public static readonly string LoadCityByStateDropDownSql = string.Empty;
        public static readonly string LoadCityDropDownSql = string.Empty;
        public static readonly string DefaultPrefixMasterSetup = string.Empty;
    }

    /// <summary>
    /// The fields keep their s prefix, so callers must use the names exactly as written here.
    /// </summary>
    public static class Statement
    {
        public static readonly string sBindAssetManagementList = string.Empty;
        public static readonly string sNumberingSelectNo = string.Empty;
    }

    /// <summary>
    /// GetStatesByCountyId is spelled as written, and callers must use that spelling.
    /// </summary>
    public static class MasterConstants
    {
        public static readonly string GetCountry = string.Empty;
        public static readonly string GetStatesByCountyId = string.Empty;
    }

    /// <summary>
    /// Each _ById field sits beside the unfiltered field of the same list, so a caller chooses
    /// between two separate texts rather than one text with an optional filter.
    /// </summary>
    public static class Queries
    {
        public static readonly string Common_LoadCountry = string.Empty;
        public static readonly string Common_LoadStates = string.Empty;
        public static readonly string Common_LoadStates_ById = string.Empty;
        public static readonly string Common_LoadLocationMainGroup = string.Empty;
        public static readonly string Common_LoadLocationSubGroup = string.Empty;
        public static readonly string Common_LoadLocationSubGroup_ById = string.Empty;
    }

    /// <summary>
    /// This class has a single field, the department group drop-down text.
    /// </summary>
    public static class QueryStrings
    {
        public static readonly string GetDepartmentGroupDropdown = string.Empty;
    }

    /// <summary>
    /// The class and field name a stored procedure. Callers pass whatever text the field holds.
    /// </summary>
    public static class StoredProceduresConstantsOCC
    {
        public static readonly string SpGetCommonMaster = string.Empty;
    }

    public static class StoredProcedureConstants
    {
        public static readonly string spGetCountry_id_text = string.Empty;
    }

    /// <summary>
    /// This class has a single field, named as written.
    /// </summary>
    public static class SQL_QUERY
    {
        public static readonly string getWBeneficiaryTypeUsedInTransaction = string.Empty;
    }

    /// <summary>
    /// Query groups one text per list. The Groupsub_ names keep their underscore, and callers must
    /// match that spelling.
    /// </summary>
    public static class Query
    {
        public static readonly string GetLocation = string.Empty;
        public static readonly string GetBusiness = string.Empty;
        public static readonly string GetSubBusiness = string.Empty;
        public static readonly string GetSublocation = string.Empty;
        public static readonly string GetGroupsub_Location = string.Empty;
        public static readonly string GetDepartment = string.Empty;
        public static readonly string GetGroupsub_Department = string.Empty;
        public static readonly string GetOccupation = string.Empty;
        public static readonly string GetCompanyInformation = string.Empty;
    }

    /// <summary>
    /// The field name carries a schema-style prefix. The class holds only this one value.
    /// </summary>
    public static class AppResources
    {
        public static readonly string ORGMST_Sp_DepartmentListGet = string.Empty;
    }

    /// <summary>
    /// These field names are used exactly as written. Nothing here says what they hold beyond being
    /// strings.
    /// </summary>
    public static class ClsPage
    {
        public static readonly string auyy = string.Empty;
        public static readonly string auus = string.Empty;
    }
}
