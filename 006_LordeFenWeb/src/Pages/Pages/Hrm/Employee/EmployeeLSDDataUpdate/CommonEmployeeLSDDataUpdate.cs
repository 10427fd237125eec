/*
 * Supplies data for a page that lists employees' lifestyle and health screening figures and saves
 * edits to them. Three dropdown loaders run inline SQL text filtered by the signed-in user's
 * organisation. A grid loader calls [sHrm].[pLSDEmployeeDataGet] with filter and paging values. A
 * save method sends one edited LSDDataUpdate record to [sHrm].[pLSDEmployeeDataUpdate] and returns
 * the rows it yields. Every database call goes through a fresh clConn built from the injected
 * connection strings, and organisation and location always come from SecuritySession.UserProfile
 * rather than from method arguments.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeLSDDataUpdate
{
    /// <summary>
    /// Keeps no state besides the connection settings, so one instance can serve any number of the
    /// calls below; session values are read anew on each call.
    /// </summary>
    public class CommonEmployeeLSDDataUpdate
    {
        #region Constructor(s)

        /// <summary>
        /// Set once by the constructor and only read through clConnObj.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public CommonEmployeeLSDDataUpdate(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        #endregion

        #region Get object
        /// <summary>
        /// Each read builds a new clConn, so one method creates several instances;
        /// BindDepartmentDropDownList makes four, one for the query call and three for its
        /// parameters.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        #endregion

        #region Object Declartion
        /// <summary>
        /// One employee's screening row, used both as the input to UpdateEmployeeDetailsList and as
        /// the shape its result rows are mapped into.
        /// </summary>
        public class LSDDataUpdate
        {
            public long Id { get; set; }
            public string Code { get; set; }
            public string Name { get; set; }
            public bool Tobacco { get; set; }
            public bool Smoker { get; set; }
            public bool Alcohol { get; set; }
            /// <summary>
            /// Measurements are kept as strings and passed as NVarChar unchanged, so no numeric
            /// format is checked here; a value such as "120/80" goes through as typed.
            /// </summary>
            public string BMI { get; set; }
            public string BloodPressure { get; set; }
            public string FBS { get; set; }
            public string Cholesterol { get; set; }
            public string Triglyceride { get; set; }
            public string LDL { get; set; }
            public string HDL { get; set; }
            public bool IsonSugarMedication { get; set; }
            public bool IsonBPMedication { get; set; }
            /// <summary>
            /// These three ids, Code and Name are not among the save parameters, so changing them
            /// on an object has no effect on UpdateEmployeeDetailsList.
            /// </summary>
            public int DepartmentId { get; set; }
            public int DesignationId { get; set; }
            public int CompanyId { get; set; }
        }

        #endregion

        #region Process & Function(s)

        /// <summary>
        /// Binding department dropdown
        /// </summary>
        public async Task<List<SelectListItem>> BindDepartmentDropDownList()
        {
            // Passed to a Bit parameter; bool.ToString() gives "False", so @rIsObsolete receives
            // false.
            bool rIsObsolete = false;
            string vquery = mr.auva.s;

            // The SQL text runs as CommandType.Text with three parameters; the fixed status type
            // "4" is also sent by the company list, but not by the designation list.
            IEnumerable<SelectListItem> records = await clConnObj.ExecuteSQLAsync<SelectListItem>(vquery,CommandType.Text, new SqlParameter[]
            {
                                                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                                            clConnObj.GetSqlParam("@rStatusTypeId", SqlDbType.Int, "4"),
            });

            return records.ToList();
        }

        /// <summary>
        /// Binding designation dropdown
        /// </summary>
        public async Task<List<SelectListItem>> BindDesignationDropDownList()
        {
            bool rIsObsolete = false;
            // Follows the department pattern with only two parameters; no @rStatusTypeId is sent,
            // so the query text must not expect it.
            string vquery = mr.auxx.s;

            IEnumerable<SelectListItem> records = await clConnObj.ExecuteSQLAsync<SelectListItem>(vquery,CommandType.Text, new SqlParameter[]
            {
                                                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
            });

            return records.ToList();
        }

        /// <summary>
        /// Binding company dropdown
        /// </summary>
        public async Task<List<SelectListItem>> BindCompanyDropDownList()
        {
            bool rIsObsolete = false;
            string vquery = mr.auxu.s;

            // Sends the same three parameters as the department list, including the fixed status
            // type.
            IEnumerable<SelectListItem> records = await clConnObj.ExecuteSQLAsync<SelectListItem>(vquery,CommandType.Text, new SqlParameter[]
            {
                                                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                                            clConnObj.GetSqlParam("@rStatusTypeId", SqlDbType.Int, "4"),
            });

            return records.ToList();
        }

        /// <summary>
        /// Function to load grid
        /// </summary>
        public async Task<DataSet> GetEmployeeDetails(int DepartmentId, int DesignationId, int CompanyId, DateTime? FromDate, DateTime? ToDate, string Code,long PageNumber,long FromValue,long ToValue)
        {
            // A procedure name, so the call below uses CommandType.StoredProcedure.
            string vQuery = "[sHrm].[pLSDEmployeeDataGet]";
            // Starting with an empty DataSet means a failed call still returns a non-null object
            // with no tables, so callers must check Tables.Count before reading rows.
            DataSet ds = new DataSet();
            try
            {
                // Filters and paging are forwarded as given. The dates go through
                // ConvertDateToString first, and the three paging values are sent as strings for
                // BigInt parameters. Organisation and location are taken from the session instead.
                ds = await clConnObj.getDataSetAsync(vQuery, CommandType.StoredProcedure, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                        clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, DepartmentId),
                        clConnObj.GetSqlParam("@rDesignationId", SqlDbType.Int, DesignationId),
                        clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, CompanyId),
                        clConnObj.GetSqlParam("@rDOJDate", SqlDbType.Date,LordeFen.Core.Common.Common.ConvertDateToString(FromDate)),
                        clConnObj.GetSqlParam("@rDOJToDate", SqlDbType.Date,LordeFen.Core.Common.Common.ConvertDateToString(ToDate)),
                        clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int,SecuritySession.UserProfile.LocationId),
                        clConnObj.GetSqlParam("@rMulCode",SqlDbType.NVarChar,Code),
                        clConnObj.GetSqlParam("@PageNumber",SqlDbType.BigInt,PageNumber.ToString()),
                        clConnObj.GetSqlParam("@FromValue",SqlDbType.BigInt,FromValue.ToString()),
                        clConnObj.GetSqlParam("@ToValue",SqlDbType.BigInt,ToValue.ToString())
                        
                    });
            }
            catch (Exception ex)
            {
                // Unlike the save method, the exception is logged and not rethrown, so the caller
                // gets the empty DataSet created above and cannot tell a failure from a search
                // with no matches.
                Serilog.Log.Error(ex, ex.Message);
            }

            return ds;
        }


        /// <summary>
        /// Function to save the selected employee details
        /// </summary>
        public async Task<List<LSDDataUpdate>> UpdateEmployeeDetailsList(LSDDataUpdate _Obj)
        {
            // Called with CommandType.StoredProcedure below; the result rows are expected to map
            // onto LSDDataUpdate.
            string vQuery = "[sHrm].[pLSDEmployeeDataUpdate]";
            List<LSDDataUpdate> LSDDataUpdateList = new List<LSDDataUpdate>();
            try
            {

                // Fifteen parameters are sent: organisation and location from the session, the
                // record key, and the twelve editable fields. The booleans go as "True" or "False"
                // strings for Bit parameters.
                IEnumerable<LSDDataUpdate> records = await clConnObj.ExecuteSQLAsync<LSDDataUpdate>(vQuery, CommandType.StoredProcedure, new SqlParameter[]
                                    {
                                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                                                            clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, _Obj.Id.ToString()),
                                                            clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId),
                                                            clConnObj.GetSqlParam("@rTobacco", SqlDbType.Bit, _Obj.Tobacco.ToString()),
                                                            clConnObj.GetSqlParam("@rSmoker", SqlDbType.Bit, _Obj.Smoker.ToString()),
                                                            clConnObj.GetSqlParam("@rAlcohol", SqlDbType.Bit, _Obj.Alcohol.ToString()),
                                                            clConnObj.GetSqlParam("@rBMI", SqlDbType.NVarChar, _Obj.BMI),
                                                            clConnObj.GetSqlParam("@rBloodPressure", SqlDbType.NVarChar, _Obj.BloodPressure),
                                                            clConnObj.GetSqlParam("@rFBS", SqlDbType.NVarChar, _Obj.FBS),
                                                            clConnObj.GetSqlParam("@rCholesterol", SqlDbType.NVarChar, _Obj.Cholesterol),
                                                            clConnObj.GetSqlParam("@rTriglyceride", SqlDbType.NVarChar, _Obj.Triglyceride),
                                                            clConnObj.GetSqlParam("@rLDL", SqlDbType.NVarChar, _Obj.LDL),
                                                            clConnObj.GetSqlParam("@rHDL", SqlDbType.NVarChar, _Obj.HDL),
                                                            clConnObj.GetSqlParam("@rIsonSugarMedication", SqlDbType.Bit, _Obj.IsonSugarMedication.ToString()),
                                                            clConnObj.GetSqlParam("@rIsonBPMedication", SqlDbType.Bit, _Obj.IsonBPMedication.ToString()),
                                    });
                // Replaces the empty list only once the call succeeds; if the procedure returns no
                // rows, the list stays empty.
                LSDDataUpdateList = records.ToList();
            }
            catch (Exception ex)
            {
                // The error is logged and rethrown, so the caller can tell a failed save apart
                // from a procedure that returns no rows.
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }

            // Reached only when the save succeeded, because any exception leaves the method
            // through the rethrow.
            return LSDDataUpdateList;
        }
        #endregion

    }
}
