/*
 * Maps the screen's query names to relative .sql paths and reads a file's full text on demand. A
 * caller passes one of the SqlFilePaths constants to SqlFileReader.GetSqlFile and gets back the
 * SQL, or an empty string when the file is absent. Nothing is cached, so each call reads the disk
 * again.
 */
using System.IO;

namespace LordeFen.Web.Pages.Pages.clinicalinformation.MRO.ExaminationCustomSearch
{
    /// <summary>
    /// Paths of the SQL files this screen reads. The files are not in this repository.
    /// </summary>
    public static class SqlFilePaths
    {
        /// <summary>
        /// Relative paths resolve against the process's current directory, so that directory must
        /// contain the SqlFiles folder.
        /// </summary>
        public const string MST_HEALTH_ASSESSMENT_TEMPLATE_MAIN_SEL_UspHealthAssessmentRoundGrpListGet_SqlFile_Path = "SqlFiles/MST_HEALTH_ASSESSMENT_TEMPLATE_MAIN_SEL_UspHealthAssessmentRoundGrpListGet.sql";
        public const string MST_TOP_PROJECT_02_FIELD_SEL_UspCustomReportFieldListLoad_SqlFile_Path = "SqlFiles/MST_TOP_PROJECT_02_FIELD_SEL_UspCustomReportFieldListLoad.sql";
        public const string MST_TOP_PROJECT_EXAMINATION_STATUS_SEL_UspExaminationStatusGet_SqlFile_Path = "SqlFiles/MST_TOP_PROJECT_EXAMINATION_STATUS_SEL_UspExaminationStatusGet.sql";
        public const string comp_lic_comcd_row_sel_uspComlGroupCmbLoad_SqlFile_Path = "SqlFiles/comp_lic_comcd_row_sel_uspComlGroupCmbLoad.sql";
        public const string mst_store_location_00_base_uspSubLocationListGet_SqlFile_Path = "SqlFiles/mst_store_location_00_base_uspSubLocationListGet.sql";
        public const string org_dept_grp_org_dept_map_row_get_uspEmployeeDepartmentListGet_SqlFile_Path = "SqlFiles/org_dept_grp_org_dept_map_row_get_uspEmployeeDepartmentListGet.sql";
        public const string org_dept_grp_org_dept_map_row_sel_uspDepartmentListGet_SqlFile_Path = "SqlFiles/org_dept_grp_org_dept_map_row_sel_uspDepartmentListGet.sql";
        public const string org_dept_grp_org_dept_map_row_sel_uspOrgDepartmentListOrgIdDepartmentGroupIdGet_SqlFile_Path = "SqlFiles/org_dept_grp_org_dept_map_row_sel_uspOrgDepartmentListOrgIdDepartmentGroupIdGet.sql";
        public const string topproject_row_sel_uspCustomReportFieldListLoad_SqlFile_Path = "SqlFiles/topproject_row_sel_uspCustomReportFieldListLoad.sql";
    }

    public static class SqlFileReader
    {
        /// <summary>
        /// Text of a SQL file under the program's folder; empty when the file is not there.
        /// </summary>
        public static string GetSqlFile(string path)
        {
            // File.Exists also returns false for a null, empty or invalid path, or for one the
            // process cannot access, and each of these cases yields string.Empty. ReadAllText can
            // still throw if the file is deleted or locked after the check. It detects the
            // encoding from a byte order mark and otherwise reads UTF-8. For example, calling
            // GetSqlFile with comp_lic_comcd_row_sel_uspComlGroupCmbLoad_SqlFile_Path returns that
            // file's whole contents when SqlFiles holds it.
            return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
        }
    }
}
