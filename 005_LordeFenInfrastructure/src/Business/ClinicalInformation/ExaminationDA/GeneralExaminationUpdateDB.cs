/*
 * Data access for general examination settings: dropdowns of general templates, of one template's
 * parameters and of organization departments, plus a lookup of a parameter's value type. Each
 * method runs one parameterized query or stored procedure through a clConn built at the moment of
 * use, and the template and department queries are scoped to the organization in SecuritySession.
 * Failures are logged with Serilog and give back an empty list, a list holding only an --All--
 * entry, or 0, instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public class GeneralExaminationUpdateDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> options;

        /// <summary>
        /// The IConfiguration argument is accepted but not stored.
        /// </summary>
        public GeneralExaminationUpdateDB(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options, IConfiguration configuration)
        {
            strConnectionString = _strConnectionString;
            this.options = options;
        }

        private clConn clConnObj => new clConn(strConnectionString);

        public ExaminationDB examinationDB => new ExaminationDB(strConnectionString, options);

        #region General Parameter
        /// <summary>
        /// Load General Template Lists
        /// </summary>
        /// <returns></returns>
        public async Task<List<CommonIDTitle<int, string>>> LoadGeneralTemplateGroupLists()
        {
            List<CommonIDTitle<int, string>> getDropDownLists = new List<CommonIDTitle<int, string>>();

            // Only non-obsolete templates of the session's organization, sorted by title; OrgId is
            // bound as SmallInt here.
            string query = @"select Id,Title from sExamination.tGeneralTemplateMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title";
            try
            {
                var _genrtemp_grp = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(
                    query,
                    CommandType.Text,
                    new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                    });
                getDropDownLists = _genrtemp_grp.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return getDropDownLists;
        }

  
        /// <summary>
        /// Returns the scalar from pGetParameterValueTypeById as an int; a null scalar converts to
        /// 0, and any exception also leaves 0.
        /// </summary>
        public async Task<int> GetParameterValueTypeById(int TestParameterId)
        {
            int Result = 0;
            try
            {
                string _getejobPreviousExaminationResult = await clConnObj.ExecuteSQLScalarAsync(
                        "[sExamination].[pGetParameterValueTypeById]", System.Data.CommandType.StoredProcedure,
                        new SqlParameter[]
                        {
                            clConnObj.GetSqlParam("@rParameterId", System.Data.SqlDbType.Int, TestParameterId.ToString()),
                        });
                Result = Convert.ToInt32(_getejobPreviousExaminationResult);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }
        #endregion


        /// <summary>
        /// Lists the non-obsolete parameters of one general template within the session's
        /// organization, sorted by title; an empty list is returned on failure.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> GeneralDropDownListChanged(int DDLGeneralTemplateId)
        {
            List<CommonIDTitle<int, string>> getDropDownLists = new List<CommonIDTitle<int, string>>();
            try
            {
                var query = @"select Id,Title from sExamination.tGeneralTemplateParameter where IsObsolete = @rIsObsolete and OrgId = @rOrgId and GeneralTemplateId = @rGeneralTemplateId order by Title";
                var _genrtemp_grp = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(
                    query,
                    CommandType.Text,
                    new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rGeneralTemplateId",System.Data.SqlDbType.Int, DDLGeneralTemplateId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                    });
                getDropDownLists = _genrtemp_grp.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return getDropDownLists;
        }
        /// <summary>
        /// Starts with an --All-- entry (Id -1). Unless the examination type is 7 with a round id
        /// of 0 or more, it replaces that list with the organization's non-obsolete departments
        /// sorted by title.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> LoadRoundDropDownListChanged(int DDLExaminationTypeId, int DDLRoundId)
        {
            List<CommonIDTitle<int, string>> getDropDownLists = new List<CommonIDTitle<int, string>>(); 
            try
            {
                getDropDownLists.Add(new CommonIDTitle<int, string> { Title = "--All--", Id = -1 });
                // Type 7 with round 3 skips the query and returns only --All--; type 7 with round
                // -1, or type 2 with any round, runs it.
                if (DDLExaminationTypeId != 7 || DDLRoundId < 0)
                {
                    var query = @"select Id,Title from sCommon.tOrganizationDepartmentMaster where OrgId = @OrgId and IsObsolete = @rObsoleteDept Order by Title asc";
                    var _genrtemp_grp = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(
                        query,
                        CommandType.Text,
                        new SqlParameter[]
                        {
                        clConnObj.GetSqlParam("@rObsoleteDept", System.Data.SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@OrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        });
                    // The query result is assigned, not appended, so --All-- survives only when
                    // the query is skipped or throws.
                    getDropDownLists = _genrtemp_grp.ToList();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return getDropDownLists;
        }
    }
}
