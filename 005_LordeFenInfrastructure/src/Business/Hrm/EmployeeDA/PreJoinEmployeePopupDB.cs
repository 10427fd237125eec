/*
 * Loads the id-and-title lists behind the employee type group, type, sub-type and designated
 * position selectors, using inline parameterized SQL against the sHrm master tables. Every query
 * filters on IsObsolete with the value false and on the OrgId of the user in the static
 * SecuritySession, so these methods depend on a populated session. Two methods narrow their lists
 * by a parent selection, types by the chosen group and sub-types by the chosen type, forming a
 * group-type-sub-type cascade. Each method logs any exception and returns null instead of a list.
 */
#region PreJoinEmployeePopupDB
namespace LordeFen.Infrastructure.Business.Hrm.EmployeeDA
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.Data.SqlClient;
    using Microsoft.Extensions.Options;
    using LordeFen.Core;
    using LordeFen.Core.Business.ClinicalInformationBE;
    using LordeFen.Core.Business.Hrm.EmployeeBE;
    using LordeFen.Core.Common;

    using Serilog;

    public class PreJoinEmployeePopupDB
    {
        /// <summary>
        /// Connection-string options from which each clConn is built.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public PreJoinEmployeePopupDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Public, and returns a new clConn on every read, so the execute call and each GetSqlParam
        /// call in a method use separate instances.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        public async Task<List<DDlRoundDropDownList>> LoadEmployeeTypeGroupMasterDropDown()
        {
            try
            {
                // @rIsObsolete is set from false, so only active groups are listed; the org id
                // comes from the session, not from a parameter of this method.
                string SqlText = @"select Id,Title from sHrm.tEmployeeTypeGroupMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";
                // This GetSqlParam overload takes a size as its third argument: 1 for the bit
                // parameter and 4 for the int parameters.
                var data = await this.clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(SqlText, CommandType.Text,
                           new SqlParameter[]
                           {
                        this.clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1,false.ToString()),
                        this.clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                        this.clConnObj.GetSqlParam("@rOrg1Id", SqlDbType.Int, 4, 1.ToString()),
                        this.clConnObj.GetSqlParam("@rStatusTypeId", SqlDbType.Int, 4, 4.ToString())

                           });

                // On success the rows are returned as a list, which is empty when no active group
                // exists.
                return data.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Callers must check for null, since failure returns null rather than an empty
                // list.
                return null;
            }
        }
        public async Task<List<DDlRoundDropDownList>> LoadEmployeeTypeMasterDropDown()
        {
            try
            {
                // Lists every active employee type of the session organization regardless of
                // group; the group-filtered variant is ChangedEmployeeTypeDropDown.
                string SqlText = @"select Id,Title from sHrm.tEmployeeTypeMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";
                var data = await this.clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(SqlText, CommandType.Text,
                           new SqlParameter[]
                           {
                        this.clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1,false.ToString()),
                        this.clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                        this.clConnObj.GetSqlParam("@rOrg1Id", SqlDbType.Int, 4, 1.ToString()),
                        this.clConnObj.GetSqlParam("@rStatusTypeId", SqlDbType.Int, 4, 4.ToString())

                           });

                return data.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
        }

        public async Task<List<DDlRoundDropDownList>> LoadEmployeeSubTypeMasterDropDown()
        {
            try
            {
                // Lists all active sub-types of the organization without a type filter;
                // ChangedEmployeeSubTypeDropDown narrows them by type.
                string SqlText = @" select Id,Title from sHrm.tEmployeeSubTypeMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";
                var data = await this.clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(SqlText, CommandType.Text,
                           new SqlParameter[]
                           {
                        this.clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1,false.ToString()),
                        this.clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                        this.clConnObj.GetSqlParam("@rOrg1Id", SqlDbType.Int, 4, 1.ToString()),
                        this.clConnObj.GetSqlParam("@rStatusTypeId", SqlDbType.Int, 4, 4.ToString())

                           });

                return data.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
        }

        public async Task<List<DDlRoundDropDownList>> ChangedEmployeeTypeDropDown(prejoin prejoinObj)
        {
            try
            {
                // Adds the group filter, so only types belonging to prejoinObj.EmployeeTypeGroupId
                // are returned. A group with no types yields an empty list, not null.
                string SqlText = @"select Id,Title from sHrm.tEmployeeTypeMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId and EmployeeTypeGroupId = @rEmployeeTypeGroupId";
                // The group id is sent as a string with no size argument, using the shorter
                // GetSqlParam overload.
                var data = await this.clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(SqlText, CommandType.Text,
                           new SqlParameter[]
                           {
                        this.clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,1,false.ToString()),
                        this.clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                        this.clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, prejoinObj.EmployeeTypeGroupId.ToString())

                           });

                return data.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
        }

        public async Task<List<DDlRoundDropDownList>> ChangedEmployeeSubTypeDropDown(prejoin prejoinObj)
        {
            try
            {
                // Second step of the cascade: sub-types whose EmployeeTypeId equals the type
                // chosen in prejoinObj.
                string SqlText = @"select Id,Title from sHrm.tEmployeeSubTypeMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId and EmployeeTypeId = @rEmployeeTypeId";
                var data = await this.clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(SqlText, CommandType.Text,
                           new SqlParameter[]
                           {
                        this.clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1,false.ToString()),
                        this.clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                        this.clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int,prejoinObj.EmployeeTypeId.ToString())

                           });

                return data.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
        }
        public async Task<List<DDlRoundDropDownList>> LoadDesignatedPositionMaster()
        {
            try
            {
                // Designated positions are not filtered by any parent selection, only by active
                // state and session organization.
                string SqlText = @"select Id,Title from sHrm.tDesignatedPositionMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";
                // Both parameters use the overload without a size argument, unlike the other
                // methods here.
                var data = await this.clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(SqlText, CommandType.Text,
                           new SqlParameter[]
                           {
                        this.clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        this.clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),


                           });

                // ToList materializes the rows; null comes only from the catch.
                return data.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
        }

    }
}
#endregion
