/*
 * Handles the upload and recipient-list work behind the mobile notification page. It deletes
 * uploaded files from a per-organisation DiagnosisTemp folder, moves a temp folder into a
 * per-circular DiagnosisParameterTips folder, returns permission flags and drop-down data, and
 * builds the recipient employee list. Each file path starts from the web root, "/Content/" and the
 * session's OrgId. Paths built from caller-supplied names are checked with IsInsideFolder before
 * any file is read, copied or deleted. The recipient list comes from a stored procedure, and when
 * TypeId is 2 its employee codes are first read from an uploaded Excel sheet by EmployeeListGet.
 */
using LordeFen.Core.Business.CommunicationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Data.SqlClient;
using System.Data;
using LordeFen.SessionHelper;
using System.Net.WebSockets;
using Newtonsoft.Json.Linq;
using Serilog;
namespace LordeFen.Web.Pages.Pages.Components.Alert.SendMobileNotification
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Expects a JSON body whose Value object holds FolderName and FileName. It returns rS 1
        /// whether or not a file was actually deleted, and -101 after logging any exception.
        /// </summary>
        public IActionResult OnPostRemoveUplodedFile([FromBody] object _object)
        {
            try
            {
                dynamic rquestParameters = JObject.Parse(_object.ToString());
                string baseFolder = environment.WebRootPath + "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/DiagnosisTemp/";
                string folderPath = baseFolder + rquestParameters.Value.FolderName;
                string filePath = folderPath + "//" + rquestParameters.Value.FileName;
                // IsInsideFolder runs first, so a FolderName or FileName whose ".." segments
                // resolve outside DiagnosisTemp is never deleted. The existence checks turn a
                // missing folder or file into a quiet success rather than an exception.
                if (IsInsideFolder(baseFolder, filePath) && Directory.Exists(folderPath) && System.IO.File.Exists(filePath))
                {
                    System.IO.File.Delete(filePath);
                }
                return new JsonResult(new rS<int>(1));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(new rS<int>(-101));
            }
        }

        /// <summary>
        /// Copies the top-level files of DiagnosisTemp/FolderName into
        /// DiagnosisParameterTips/CircularId, overwriting files with the same name, then removes
        /// the temp folder with everything under it. Files in subfolders are deleted without being
        /// copied, because Directory.GetFiles is called without a search option. Nothing here
        /// catches exceptions, so failures reach the caller.
        /// </summary>
        public void SimpleFileCopy(string FolderName, long CircularId)
        {

            string sourceBase = environment.WebRootPath + "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/DiagnosisTemp/";
            string sourcePath = sourceBase + FolderName;
            // Only the source path is checked; the destination is built from the numeric
            // CircularId.
            if (!IsInsideFolder(sourceBase, sourcePath))
            {
                // Returns without creating the destination folder or touching any files.
                return;
            }
            string destinationPath = environment.WebRootPath + "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/DiagnosisParameterTips/" + CircularId;
            if (!Directory.Exists(destinationPath))
            {
                Directory.CreateDirectory(destinationPath);
            }
            // If the source folder does not exist, Directory.GetFiles throws, and the destination
            // folder has already been created by this point.
            foreach (string file in Directory.GetFiles(sourcePath))
            {
                System.IO.File.Copy(file, Path.Combine(destinationPath, Path.GetFileName(file)), true);
            }
            if (Directory.Exists(sourcePath))
            {
                Directory.Delete(sourcePath, recursive: true);
            }
        }

        /// <summary>
        /// Reports four flags for the SendMobileNotification task, one each for create, update,
        /// export and read.
        /// </summary>
        public IActionResult OnPostLoadPermissions()
        {
            var output = new
            {
                IsCreateAllowed = SecurityHelper.IsTaskPermissionAllowed(TaskId.Alert.SendMobileNotification, PermissionType.Create),
                IsUpdateAllowed = SecurityHelper.IsTaskPermissionAllowed(TaskId.Alert.SendMobileNotification, PermissionType.Update),
                IsExportAllowed = SecurityHelper.IsTaskPermissionAllowed(TaskId.Alert.SendMobileNotification, PermissionType.Export),
                IsViewAllowed = SecurityHelper.IsTaskPermissionAllowed(TaskId.Alert.SendMobileNotification, PermissionType.Read)
            };
            return new JsonResult(output);
        }
        public async Task<IActionResult> OnPostBindDropDowns()
        {
            // The procedure receives 0 as the user id, and only its first result table is
            // returned.
            var dsresult = await clConnObj.getDataSetAsync("sExamination.pExaminationMainTypeGetForEmployee", CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, 0.ToString()) });
            return new JsonResult(clConnObj.DataTableToJSONArray(dsresult.Tables[0], false));
        }
        public async Task<IActionResult> OnPostGetSectorData([FromBody] object _object)
        {
            // Sectors are looked up for the current organisation and employee.
            return new JsonResult(await Infrastructure.DataService.AppModule.RCommon.DeptSectorDataService.Instance.SelectAllSector(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.EmployeeId));
        }
        public async Task<IActionResult> OnPostBindLocationSubGroup([FromBody] object _object)
        {
            var ds = await clConnObj.getDataSetAsync("sCommon.pGetEmployeeCompanyLocations", CommandType.StoredProcedure,
                            new SqlParameter("@rOrgId", int.Parse(SecuritySession.UserProfile.OrgId.ToString())),
                            new SqlParameter("@rUserId", SecuritySession.UserProfile.UserId));
            DataTable dtEmployeeLocations = ds.Tables[0];
            DataView dv = new DataView(dtEmployeeLocations);
            // Keeps only the rows flagged IsLocationMainGroup = 1 before they are serialised.
            dv.RowFilter = "IsLocationMainGroup = 1";
            return new JsonResult(clConnObj.DataTableToJSONArray(dv.ToTable()));
        }
        public async Task<IActionResult> OnPostGetEmpList([FromBody] object _object)
        {
            // The dynamic values are converted to each parameter type at run time. A missing or
            // non-numeric TypeId makes int.Parse throw, and nothing here catches that.
            dynamic rquestParameters = JObject.Parse(_object.ToString());
            var EmployeeList = await getEmployeeList(int.Parse(rquestParameters.Value.TypeId.ToString()), rquestParameters.Value.Subject, rquestParameters.Value.Message, rquestParameters.Value.FileName,
                                                             rquestParameters.Value.EmployeeCodeList, rquestParameters.Value.SectorId, rquestParameters.Value.VerticalId,
                                                             rquestParameters.Value.CompanyGroupId, rquestParameters.Value.EmployeeCompanyId,
                                                             rquestParameters.Value.LocationMainGroupId, rquestParameters.Value.LocationSubGroupId,
                                                             rquestParameters.Value.LocationId, rquestParameters.Value.StoreLocationId, rquestParameters.Value.FunctionId,
                                                             rquestParameters.Value.DepartmentGroupId, rquestParameters.Value.DepartmentId, rquestParameters.Value.EmployeeCode,
                                                             rquestParameters.Value.EmpFirstName, rquestParameters.Value.EmpLastName);
            return new JsonResult(new
            {
                SelectedEmployee = clConnObj.DataTableToJSONArray(EmployeeList.Tables[0], false)
            });

        }
        /// <summary>
        /// TypeId 1 uses the caller's EmployeeCodeList and TypeId 2 reads codes from the uploaded
        /// file. Any other TypeId sends an empty code list and leaves the filters to the procedure.
        /// Subject and Message are accepted, but the procedure always receives empty strings for
        /// them.
        /// </summary>
        public async Task<DataSet> getEmployeeList(int TypeId, string Subject, string Message, string FileName,
            string EmployeeCodeList,
            int SectorId, int VerticalId, int CompanyGroupId, int EmployeeCompanyId, int LocationMainGroupId, int LocationSubGroupId,
            int LocationId, int StoreLocationId, int FunctionId, int DepartmentGroupId, int DepartmentId,
            string EmployeeCode, string empFirstName, string empLastName)
        {
            string EmployeeId = string.Empty;
            if (TypeId == 1)
            {
                EmployeeId = EmployeeCodeList;
            }
            else if (TypeId == 2)
            {
                EmployeeId = EmployeeListGet(FileName);
            }

            // Only the first table of the returned set is used by OnPostGetEmpList.
            var dsResult = await clConnObj.getDataSetAsync("[sAlert].[pSendMobileNotificationUserListGet]", CommandType.StoredProcedure,
                   new SqlParameter[] {
                        clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, TypeId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, SectorId.ToString()),
                        clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, VerticalId.ToString()),
                        clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, CompanyGroupId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeCompanyId", SqlDbType.Int, EmployeeCompanyId.ToString()),
                        clConnObj.GetSqlParam("@rLocationMainGroupId", SqlDbType.Int, LocationMainGroupId.ToString()),
                        clConnObj.GetSqlParam("@rLocationSubGroupId", SqlDbType.Int, LocationSubGroupId.ToString()),
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, LocationId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, FunctionId.ToString()),
                        clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, DepartmentGroupId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, EmployeeCode),
                        clConnObj.GetSqlParam("@rEmployeeLname", SqlDbType.VarChar, empLastName),
                        clConnObj.GetSqlParam("@rEmployeeFname", SqlDbType.VarChar, empFirstName),
                        clConnObj.GetSqlParam("@rSubject", SqlDbType.VarChar, string.Empty),
                        clConnObj.GetSqlParam("@rMsgText", SqlDbType.VarChar, string.Empty),
                          clConnObj.GetSqlParam("@EmployeeCodeList", SqlDbType.VarChar, EmployeeId.Trim()),

                        clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, DepartmentId.ToString()),
                      }
                   );
            return dsResult;
        }
        /// <summary>
        /// Builds a comma-separated list of EmployeeCode values that ends with a comma. For
        /// example, rows "E1", empty and "E2" give "E1,E2,". A null FileName, a path outside the
        /// organisation's Content folder, a missing file or a missing EmployeeCode column all give
        /// an empty string.
        /// </summary>
        public string EmployeeListGet(string FileName)
        {
            string EmployeeIds = string.Empty;
            if(FileName != null)
            {
                // Unlike the other handlers, FileName is resolved against the organisation's
                // Content root rather than DiagnosisTemp.
                string baseFolder = environment.WebRootPath + "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/";
                string filePath = baseFolder + FileName;
                if (IsInsideFolder(baseFolder, filePath) && System.IO.File.Exists(filePath) && filePath != null)
                {
                    // Only the first table of the workbook data set is read.
                    var EmployeeListTable = ExportToExcelCommon.ReadExcelDataSet(filePath);
                    var result = EmployeeListTable.Tables[0];
                    if (result.Columns.Contains("EmployeeCode"))
                    {
                        foreach (DataRow row in result.Rows)
                        {
                            // Null cells and cells that convert to an empty string are skipped.
                            if (row["EmployeeCode"] != DBNull.Value && Convert.ToString(row["EmployeeCode"]) != string.Empty && Convert.ToString(row["EmployeeCode"]) != "")
                            {
                                EmployeeIds = EmployeeIds + Convert.ToString(row["EmployeeCode"]) + ",";
                            }
                        }
                    }
                }
            }
            return EmployeeIds;
        }

        /// <summary>
        /// Both paths are resolved with Path.GetFullPath, which collapses "." and ".." segments.
        /// The path must then start with the trimmed base plus a separator, compared
        /// case-insensitively. For example, with base "/w/Content/5/DiagnosisTemp/", the path
        /// "/w/Content/5/DiagnosisTemp/../x" resolves to "/w/Content/5/x" and fails.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            string fullBase = Path.GetFullPath(baseFolder).TrimEnd('\\', '/');
            string fullPath = Path.GetFullPath(path);
            // Appending a separator stops a sibling such as "DiagnosisTemp2" from matching. Both
            // separators are tried so that Windows and Unix forms are accepted.
            return fullPath.StartsWith(fullBase + "\\", StringComparison.OrdinalIgnoreCase)
                || fullPath.StartsWith(fullBase + "/", StringComparison.OrdinalIgnoreCase);
        }


    }
}
