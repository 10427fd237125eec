/*
 * Reads and writes employee-assignment data for the session's organisation by calling SQL Server
 * stored procedures, plus one inline text query, through clConn. Every method gets a fresh clConn
 * from the clConnObj property, builds its SqlParameter array and hands it to a single clConn call.
 * Most methods take the organisation id from SecuritySession.UserProfile rather than from their
 * arguments, so a user profile must be in session before those calls. Every method except
 * BindDropDowns catches failures, logs them through Serilog and returns an empty list, an empty
 * DataSet or 0 instead of throwing.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public class AssignEmployeeDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public AssignEmployeeDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Each read constructs a new clConn from the stored options, and none is cached in a
        /// field, so the GetSqlParam calls inside one method and its execute call each work on
        /// separate clConn instances.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                clConn clConnObj = new clConn(strConnectionString);
                return clConnObj;
            }
        }

        public DataSet BindDropDowns()
        {
            // Returns the raw DataSet for the non-obsolete drop-down entries of the session
            // organisation; this method has no try/catch, so a database or session failure reaches
            // the caller.
            return clConnObj.getDataSet("[sSupport].[pAssignHealthGetDropDown]", new SqlParameter[]
            {
                    clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit,1, false.ToString()),
                  clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString())

            });
        }

        /// <summary>
        /// Sends the hierarchy filter fields of the argument straight into VarChar parameters,
        /// while SetupGroupId, ProviderId and StatusId go through ToString into Int parameters; the
        /// session org and user id are added, and the typed rows are materialised into a List.
        /// </summary>
        public async Task<List<AssignEmployee>> GetAssignEmployeeList(AssignEmployee assignEmployee)
        {
            // Starts as an empty list so a failure in the query or in ToList still yields a
            // non-null, empty result.
            List<AssignEmployee> RequestOut = new List<AssignEmployee>();
            try
            {
                var requestOut = await clConnObj.ExecuteSQLAsync<AssignEmployee>("[sSupport].[pAssignEmployeeListGet]", System.Data.CommandType.StoredProcedure, new SqlParameter[]
                  {
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rSectorId", System.Data.SqlDbType.VarChar, assignEmployee.SectorId),
                        clConnObj.GetSqlParam("@rVerticalId", System.Data.SqlDbType.VarChar, assignEmployee.VerticalId),
                        clConnObj.GetSqlParam("@rCompanyGroupId", System.Data.SqlDbType.VarChar, assignEmployee.CompanyGroupId),
                        clConnObj.GetSqlParam("@rEmployeeCompanyId",  System.Data.SqlDbType.VarChar , assignEmployee.CompanyId),
                        clConnObj.GetSqlParam("@rLocationMainGroupId", System.Data.SqlDbType.VarChar, assignEmployee.LocationMainGroupId),
                        clConnObj.GetSqlParam("@rLocationSubGroupId", System.Data.SqlDbType.VarChar, assignEmployee.LocationSubGroupId),
                        clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.VarChar, assignEmployee.LocationId),
                        clConnObj.GetSqlParam("@rFunctionId", System.Data.SqlDbType.VarChar, assignEmployee.FunctionId),
                        clConnObj.GetSqlParam("@rDepartmentGroupId", System.Data.SqlDbType.VarChar, assignEmployee.DepartmentGroupId),
                        clConnObj.GetSqlParam("@rDepartmentId", System.Data.SqlDbType.VarChar, assignEmployee.DepartmentId),
                        clConnObj.GetSqlParam("@rEmployeeTypeId", System.Data.SqlDbType.VarChar, assignEmployee.EmployeeTypeId),
                        clConnObj.GetSqlParam("@rGradeId", System.Data.SqlDbType.VarChar, assignEmployee.GradeId),
                        clConnObj.GetSqlParam("@rTargetGroupId", System.Data.SqlDbType.VarChar, assignEmployee.TargetGroupId),
                        clConnObj.GetSqlParam("@rEmployeeDesignationId", System.Data.SqlDbType.VarChar, assignEmployee.EmployeeDesignationId),

                        clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                       clConnObj.GetSqlParam("@rEmployeeCode", System.Data.SqlDbType.NVarChar, assignEmployee.EmployeeCode.ToString()),
                       clConnObj.GetSqlParam("@rEmployeeName", System.Data.SqlDbType.NVarChar, assignEmployee.EmployeeName.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", System.Data.SqlDbType.Int, 200, assignEmployee.SetupGroupId.ToString()),
                    clConnObj.GetSqlParam("@rProviderId", System.Data.SqlDbType.Int, 200, assignEmployee.ProviderId.ToString()),
                    clConnObj.GetSqlParam("@rStatusId", System.Data.SqlDbType.Int, assignEmployee.StatusId.ToString())

                  });

                RequestOut = requestOut.ToList();
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so callers cannot tell a failure from a
                // search that matched nothing.
                Log.Error(ex, ex.Message);

            }

            return RequestOut;
        }

        /// <summary>
        /// Loads the round-group drop-down rows filtered only by the session organisation,
        /// returning the empty DataSet created first if the call fails.
        /// </summary>
        public async Task<DataSet> LoadRoundGroupMaster(AssignHealthPackage assignHealthPackage)
        {

            DataSet RequestOut = new DataSet();
            string query = "[sSupport].[pRoundGroupDrpGet]";
            try
            {

                RequestOut = await clConnObj.getDataSetAsync(query, System.Data.CommandType.StoredProcedure, new SqlParameter[]
                   {
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                   });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }

            return RequestOut;
        }

        /// <summary>
        /// Saves a batch of assignments described by the XML text in strXML for one patient source,
        /// its source type and Type, and returns the procedure's scalar result as an int.
        /// </summary>
        public async Task<int> AddAssignEmployeeList(AssignEmployee assignEmployee)
        {
            int ret = 0;
            string strSql = "[sSupport].[pAddAssignEmployeeList]";

            try
            {

                string rettype = await clConnObj.ExecuteSQLScalarAsync(strSql, System.Data.CommandType.StoredProcedure, new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rstrXML", System.Data.SqlDbType.NVarChar, assignEmployee.strXML),
                    clConnObj.GetSqlParam("@rPatientSourceId", System.Data.SqlDbType.BigInt, assignEmployee.PatientSourceId.ToString()),
                    clConnObj.GetSqlParam("@rPatientSourceTypeId", System.Data.SqlDbType.SmallInt, assignEmployee.PatientSourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rType", System.Data.SqlDbType.SmallInt, assignEmployee.Type.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())                 
                });
                // Convert.ToInt32 turns a scalar such as "5" into 5 and a null string into 0; text
                // that is not an integer throws, and the catch leaves the default 0 in place.
                ret = Convert.ToInt32(rettype);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ret;

        }

        /// <summary>
        /// Runs an inline text query with an empty parameter array, listing each distinct employee
        /// referenced as AssignedSourceId in provider appointments across the whole appointment
        /// table.
        /// </summary>
        public async Task<DataSet> EmployeeAssignDropDownList()
        {
            DataSet RequestOut = new DataSet();
            // The name is first + space + middle (or one space) + space + last, so FirstName 'X',
            // no middle and LastName 'Y' give 'X   Y' with three spaces; a NULL FirstName makes
            // the whole name NULL under SQL Server's default null-concatenation rule, and NOLOCK
            // reads without shared locks, so uncommitted rows can appear.
            string query = "  select Distinct EMP.Id , Emp.FirstName + ' ' + ISNULL(Emp.MiddleName,' ') + ' ' + ISNULL(Emp.LastName,'') as EmployeeFullNam  " + 
                           "FROM [sSupport].[tProviderAppointment] PA  WITH (NOLOCK)" +
                            " INNER JOIN sHrm.tEmployeeMaster AS EMP  WITH (NOLOCK) On EMP.Id = PA.AssignedSourceId";
               

            try
                {
                
                RequestOut = await clConnObj.getDataSetAsync(query, System.Data.CommandType.Text, new SqlParameter[] {
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return RequestOut;
        }

        /// <summary>
        /// Fetches the assignment rows for one patient source in the session organisation as a
        /// DataSet; on failure the empty DataSet created first is returned.
        /// </summary>
        public async Task<DataSet> EmployeeAssignListGet(AssignEmployee assignEmployee)
        {
            DataSet ds = new DataSet();
            string strSql = string.Empty;
            strSql = "[sSupport].[pEmployeeAssignListGet]";
            try
            {
                ds = await clConnObj.getDataSetAsync(strSql, System.Data.CommandType.StoredProcedure, new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rPatientSourceId", System.Data.SqlDbType.Int, assignEmployee.PatientSourceId.ToString())
                });

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

    }
}
