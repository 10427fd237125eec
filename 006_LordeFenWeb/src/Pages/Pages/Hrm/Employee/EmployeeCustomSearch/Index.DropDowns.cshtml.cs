/*
 * Loads the option lists for an employee search page's filters by running SQL queries that map
 * rows to SelectListItem. Most queries pass @rIsObsolete as false and the signed-in user's OrgId
 * from SecuritySession. The Bind* methods block on the async call and return the list directly.
 * The async Get* methods also store the list in a matching page property; on failure they log the
 * error and return whatever that property held before. The OnGet* handlers return some of these
 * lists as JSON, including companies for a company group, departments for a department group, and
 * details for another group.
 */
using LordeFen.Core.Business.ClinicalInformationBE;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Components.Alert.SMSFromExcel;
using Serilog;
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeCustomSearch
{
    public partial class IndexModel : MasterPageModel
    {
        public List<SelectListItem> BindEmployeeDesignationCheckBoxList()
        {
            string query = Hrm.sDropdownEmplopyeeDesignationMyode;
            // The @rOrgId value is converted to a string and typed as Int by GetSqlParam.
            // SecuritySession.UserProfile must already be set, or reading OrgId fails before any
            // query runs.
            var result = clConnObj.ExecuteSQLAsync<SelectListItem>(query
                                , CommandType.Text, new SqlParameter[] {
                                clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.NVarChar,false.ToString()),
                                clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                                }).Result.ToList();
            return result;
        }

        /// <summary>
        /// Runs the same pattern as the designation list against the employee-type query. It has no
        /// error handling, so any exception propagates to the caller.
        /// </summary>
        public List<SelectListItem> BindEmployeeTypeCheckBoxList()
        {
            string query = Hrm.sDropdownEmplopyeeTypeMyode;
            var result = clConnObj.ExecuteSQLAsync<SelectListItem>(query
                                , CommandType.Text, new SqlParameter[] {
                                clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.NVarChar,false.ToString()),
                                clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                                }).Result.ToList();
            return result;
        }

        public List<SelectListItem> BindBloodGroupCheckBoxList()
        {
            string query = Hrm.sDropdownBloodGroupMyode;
            var result = clConnObj.ExecuteSQLAsync<SelectListItem>(query
                                , CommandType.Text, new SqlParameter[] {
                                clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.NVarChar,false.ToString())
                                }).Result.ToList();
            return result;
        }

        public List<SelectListItem> BindMedicalCoverageCheckBoxList()
        {
            string query = Hrm.sDropdownMedicalCoverage;
            var result = clConnObj.ExecuteSQLAsync<SelectListItem>(query
                                , CommandType.Text, new SqlParameter[] {
                                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.NVarChar,false.ToString()),
                                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                                }).Result.ToList();
            return result;
        }

        public List<SelectListItem> BindLocationDropDownList()
        {
            bool IsObsolete = false;
            string query = Hrm.sDropdownLocationMain;
            var result = clConnObj.ExecuteSQLAsync<SelectListItem>(query
                                , CommandType.Text, new SqlParameter[] {
                                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,IsObsolete.ToString()),
                                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                                }).Result.ToList();
            return result;
        }

        /// <summary>
        /// Unlike the Bind methods, this awaits the query and catches exceptions. If the call
        /// throws, CompanyGroupList keeps its earlier contents and that value is returned.
        /// </summary>
        public async Task<List<SelectListItem>> GetCompanyGroupList()
        {
            try
            {
                bool IsObsolete = false;
                string query = Hrm.sDropdownCompanyGroup;
                var CompanyGroupList = (await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, new SqlParameter[] {
                                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,IsObsolete.ToString()),
                                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                })).ToList();
                // The property is assigned only after ToList succeeds, so a failed query never
                // leaves a partial list in it.
                this.CompanyGroupList = CompanyGroupList;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // This return runs on both paths, so a failed call gives callers the previous list
            // rather than an exception.
            return this.CompanyGroupList;
        }

        public async Task<List<SelectListItem>> GetCompanyList(int companygroupid)
        {
            try
            {
                bool IsObsolete = false;
                string query = Hrm.sDropdownCompanyGroup_Company;
                var CompanyList = (await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, new SqlParameter[] {
                                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,IsObsolete.ToString()),
                                    clConnObj.GetSqlParam("@rCompanyGroupId",SqlDbType.Int,companygroupid.ToString()),
                                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                })).ToList();
                // This overwrites CompanyList on each successful call. Later reads of the property
                // see the companies for the group requested last.
                this.CompanyList = CompanyList;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return this.CompanyList;
        }

        /// <summary>
        /// Returns no list; the only output is LocationMainList. On failure the exception is logged
        /// and the property is left as it was.
        /// </summary>
        public async Task GetLocMainGroupList()
        {
            try
            {
                bool IsObsolete = false;
                string query = Hrm.sDropdownLocationMain;
                var LocationMainList = (await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, new SqlParameter[] {
                                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,IsObsolete.ToString()),
                                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                })).ToList();
                this.LocationMainList = LocationMainList;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Loads department groups for the user's organisation and caches them in
        /// DepartmentGroupList, falling back to the earlier value on error.
        /// </summary>
        public async Task<List<SelectListItem>> GetDepartmentGroupList()
        {
            try
            {
                bool IsObsolete = false;
                string query = Hrm.sDropdownDepartmentGroup;
                var DepartmentGroupList = (await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, new SqlParameter[] {
                                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,IsObsolete.ToString()),
                                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                })).ToList();
                this.DepartmentGroupList = DepartmentGroupList;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return this.DepartmentGroupList;
        }

        public async Task<List<SelectListItem>> GetDepartmentList(int departmentgroupid)
        {
            try
            {
                bool IsObsolete = false;
                string query = Hrm.sDropdownDepartmentGroup_Department;
                var DepartmentList = (await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, new SqlParameter[] {
                                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,IsObsolete.ToString()),
                                    clConnObj.GetSqlParam("@rDepartmentGroupId",SqlDbType.Int,departmentgroupid.ToString()),
                                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                })).ToList();
                // As with CompanyList, each successful call replaces DepartmentList with the
                // departments for the requested group.
                this.DepartmentList = DepartmentList;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return this.DepartmentList;
        }

        public async Task<List<SelectListItem>> GetOtherGroupList()
        {
            try
            {
                bool IsObsolete = false;
                string query = Alert.sDropdownOtherGroup;
                var OtherGroupList = (await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, new SqlParameter[] {
                                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,IsObsolete.ToString())
                })).ToList();
                this.OtherGroupList = OtherGroupList;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return this.OtherGroupList;
        }

        public async Task<List<SelectListItem>> GetStatusList()
        {
            try
            {
                string query = Alert.sDropdownStatus;
                var ddlStatusAlert = (await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, new SqlParameter[] {
                                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.NVarChar,false.ToString()),
                                    clConnObj.GetSqlParam("@rStatusTypeId", SqlDbType.Int,"4"),
                })).ToList();
                this.ddlStatusAlert = ddlStatusAlert;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return this.ddlStatusAlert;
        }

        /// <summary>
        /// Loads the gender options with only the obsolete flag and caches them in ddlGenderAlert.
        /// </summary>
        public async Task<List<SelectListItem>> GetGenderList()
        {
            try
            {
                string query = Hrm.sDropdownGenderMyode;
                var ddlGenderAlert = (await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, new SqlParameter[] {
                                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.NVarChar,false.ToString())
                })).ToList();
                this.ddlGenderAlert = ddlGenderAlert;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return this.ddlGenderAlert;
        }

        /// <summary>
        /// Runs the same query and parameters as BindEmployeeDesignationCheckBoxList, but
        /// asynchronously. It stores the result in ddlDesignationAlert and logs any error instead
        /// of throwing.
        /// </summary>
        public async Task<List<SelectListItem>> GetDesignationList()
        {
            try
            {
                string query = Hrm.sDropdownEmplopyeeDesignationMyode;
                var ddlDesignationAlert = (await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, new SqlParameter[] {
                                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.NVarChar,false.ToString()),
                                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                })).ToList();
                this.ddlDesignationAlert = ddlDesignationAlert;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return this.ddlDesignationAlert;
        }

        /// <summary>
        /// This is the async counterpart of BindEmployeeTypeCheckBoxList. It caches the result in
        /// EmployeeTypeListAlert.
        /// </summary>
        public async Task<List<SelectListItem>> GetEmployeeTypeList()
        {
            try
            {
                string query = Hrm.sDropdownEmplopyeeTypeMyode;
                var EmployeeTypeListAlert = (await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, new SqlParameter[] {
                                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.NVarChar,false.ToString()),
                                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                })).ToList();
                this.EmployeeTypeListAlert = EmployeeTypeListAlert;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return this.EmployeeTypeListAlert;
        }

        /// <summary>
        /// Uses the nationality query from the Personal set, scoped by the user's OrgId, and caches
        /// the result in ddlNationalityAlert.
        /// </summary>
        public async Task<List<SelectListItem>> GetNationalityList()
        {
            try
            {
                string query = Personal.sDropdownNationality;
                var ddlNationalityAlert = (await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, new SqlParameter[] {
                                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.NVarChar,false.ToString()),
                                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                })).ToList();
                this.ddlNationalityAlert = ddlNationalityAlert;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return this.ddlNationalityAlert;
        }

        /// <summary>
        /// This is the async counterpart of BindBloodGroupCheckBoxList. Like it, it sends no
        /// organisation id and caches the result in ddlBloodGroupAlert.
        /// </summary>
        public async Task<List<SelectListItem>> GetBloodGroupList()
        {
            try
            {
                string query = Hrm.sDropdownBloodGroupMyode;
                var ddlBloodGroupAlert = (await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, new SqlParameter[] {
                                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.NVarChar,false.ToString())
                })).ToList();
                this.ddlBloodGroupAlert = ddlBloodGroupAlert;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return this.ddlBloodGroupAlert;
        }

        /// <summary>
        /// Loads job titles for the user's organisation and caches them in ddljobTitleAlert.
        /// </summary>
        public async Task<List<SelectListItem>> GetJobTitleList()
        {
            try
            {
                string query = Hrm.sDropdownEmplopyeeJobTitelMyode;
                var ddljobTitleAlert = (await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, new SqlParameter[] {
                                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.NVarChar,false.ToString()),
                                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                })).ToList();
                this.ddljobTitleAlert = ddljobTitleAlert;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return this.ddljobTitleAlert;
        }

        /// <summary>
        /// Razor Pages sends GET requests with handler=OtherGroup here. Errors from the query are
        /// already caught inside GetOtherGroupList, so this outer catch only handles what escapes
        /// that method and then returns JSON null.
        /// </summary>
        public async Task<JsonResult> OnGetOtherGroup()
        {
            try
            {
                var res = await GetOtherGroupList();
                return new JsonResult(res);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(null);
            }
        }

        public async Task<JsonResult> OnGetOtherGroupList(int Otherid)
        {
            try
            {
                string proc = "sAlert.pOtherGroupDetailGet";
                // The result is fully materialised with ToList before serialisation, so the JSON
                // holds every returned row.
                List<LordeFen.Web.Pages.Pages.Components.Alert.SMSFromExcel.IndexModel.GetOtherGroup> OtherGroup = (await clConnObj.ExecuteSQLAsync<LordeFen.Web.Pages.Pages.Components.Alert.SMSFromExcel.IndexModel.GetOtherGroup>(proc, CommandType.StoredProcedure, new SqlParameter[] {
                            clConnObj.GetSqlParam("@rOtherGroupId",SqlDbType.Int,Otherid.ToString())
                })).ToList();
                return new JsonResult(OtherGroup);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // On any failure the client receives JSON null instead of an error status, so
                // client code must treat null as "no data".
                return new JsonResult(null);
            }
        }

        /// <summary>
        /// Razor Pages sends GET requests with handler=CGId here. The companygroupid query value
        /// binds to the parameter, and a missing value binds to 0. GetCompanyList catches its own
        /// query errors, so a failed lookup returns the previously cached CompanyList as JSON
        /// rather than null.
        /// </summary>
        public async Task<JsonResult> OnGetCGId(int companygroupid)
        {
            try
            {
                var res = await GetCompanyList(companygroupid);
                return new JsonResult(res);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(null);
            }
        }

        /// <summary>
        /// Razor Pages sends GET requests with handler=DepartGroupId here. It returns the
        /// departments for the given group as JSON. As with OnGetCGId, a failed query returns the
        /// previously cached DepartmentList rather than null.
        /// </summary>
        public async Task<JsonResult> OnGetDepartGroupId(int departmentgroupid)
        {
            try
            {
                var res = await GetDepartmentList(departmentgroupid);
                return new JsonResult(res);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(null);
            }
        }
    }
}
