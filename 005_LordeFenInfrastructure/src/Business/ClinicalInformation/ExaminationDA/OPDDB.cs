/*
 * Looks up dropdown options for OPD screens by running parameterized SQL text through clConn,
 * scoping every query to the organisation of the signed-in user held in SecuritySession. Each
 * public method picks one of two queries from a field on the request entity, binds the
 * non-obsolete flag and organisation id as parameters, and returns the mapped rows as a list. Both
 * methods catch any exception, log it through Serilog and return null, so callers must check for
 * null before binding results.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Serilog;
namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public class OPDDB
    {
        /// <summary>
        /// Injected connection settings, kept so the clConnObj property can build a connection
        /// helper on demand.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public OPDDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Each read constructs a new clConn from the stored options, so parameter building and
        /// query execution within one method use separate helper instances and no connection object
        /// is held between calls.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        /// <summary>
        /// With a positive FunctionId, returns the non-obsolete department groups of that function,
        /// within the session organisation, with no ordering. Otherwise returns all non-obsolete groups
        /// of the session organisation, ordered by title. Returns null on failure.
        /// </summary>
        public async Task<List<DDlRoundDropDownList>> FunctionDropDownListChanged(OpdEntity OpdEntityRequest)
        {
            try
            {
                string getTitle = "";
                // Zero or negative ids take the else branch. For example, FunctionId 5 returns
                // only the groups of function 5 in no set order, while FunctionId 0 returns every
                // group of the organisation sorted by Title.
                if (OpdEntityRequest.FunctionId > 0)
                {
                    // Results are filtered on FunctionId and on the session organisation.
                    getTitle ="select Id ,Title, FunctionId from sCommon.tDepartmentGroupMaster where IsObsolete = @rIsObsolete and FunctionId = @rFunctionId and OrgId = @rOrgId";
                    SqlParameter[] parameters = new SqlParameter[]
                               {
                           clConnObj.GetSqlParam("@rIsObsolete",  SqlDbType.Bit, false.ToString()),
                           clConnObj.GetSqlParam("@rFunctionId",  SqlDbType.Int,OpdEntityRequest.FunctionId.ToString()),
                           clConnObj.GetSqlParam("@rOrgId",  SqlDbType.Int , 4, SecuritySession.UserProfile.OrgId.ToString())
                               };
                    return (await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(
                                           getTitle, CommandType.Text, parameters)).ToList();
                }
                else
                {
                    getTitle = "select Id ,Title, FunctionId from sCommon.tDepartmentGroupMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId Order by Title asc";
                    SqlParameter[] parameters = new SqlParameter[]
                                {
                           clConnObj.GetSqlParam("@rIsObsolete",  SqlDbType.Bit, false.ToString()),
                           clConnObj.GetSqlParam("@rOrgId",  SqlDbType.Int , 4, SecuritySession.UserProfile.OrgId.ToString())
                                };
                    return (await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(
                                           getTitle, CommandType.Text, parameters)).ToList();
                }

            }
            catch (Exception ex)
            {
                // The null return is the only signal the caller receives about the failure.
                Log.Error(ex, ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Returns designation and department options for the session organisation, or null when
        /// PatientId matches neither branch.
        /// </summary>
        public async Task<List<DDlRoundDropDownList>> PatientDropDownListChanged(OpdEntity OpdEntityRequest)
        {
            try
            {
                // The first test is implied by the second, so this branch runs only for PatientId
                // 95. PatientId 0 takes the next branch, and every other value, including
                // negatives, returns null without touching the database.
                if (OpdEntityRequest.PatientId > 0 && OpdEntityRequest.PatientId == 95)
                {
                    string getTitle = "select Id ,Title  from sHrm.tEmployeeDesignationMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";
                    // Appends a second SELECT to the same command text, so the batch holds two
                    // statements that share @rIsObsolete and @rOrgId. The leading space keeps the
                    // two statements apart.
                    getTitle += " select  Id ,Title  from sCommon.tOrganizationDepartmentMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";
                    SqlParameter[] parameters = new SqlParameter[]
                               {
                           clConnObj.GetSqlParam("@rIsObsolete",  SqlDbType.Bit, false.ToString()),
                           clConnObj.GetSqlParam("@rOrgId",  SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                               };
                    return (await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(
                                           getTitle, CommandType.Text, parameters)).ToList();
                }
                else if (OpdEntityRequest.PatientId == 0)
                {
                    string getTitle = "select Id ,Title from sHrm.tEmployeeDesignationMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";
                    // Builds the same two-statement batch and the same parameters as the PatientId
                    // 95 branch.
                    getTitle += " select Id ,Title  from sCommon.tOrganizationDepartmentMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";

                    SqlParameter[] parameters = new SqlParameter[]
                                {
                           clConnObj.GetSqlParam("@rIsObsolete",  SqlDbType.Bit, false.ToString()),
                           clConnObj.GetSqlParam("@rOrgId",  SqlDbType.Int , SecuritySession.UserProfile.OrgId.ToString())
                                };
                    return (await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(
                                           getTitle, CommandType.Text, parameters)).ToList();
                }
                else
                {
                    return null;
                }

            }
            catch (Exception ex)
            {
                // Any database or session failure ends here and is reported to the caller as null,
                // the same result as an unmatched PatientId.
                Log.Error(ex, ex.Message);
                return null;
            }

        }
    }
}
