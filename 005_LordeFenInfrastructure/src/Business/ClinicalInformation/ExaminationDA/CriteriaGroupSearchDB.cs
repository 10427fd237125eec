/*
 * Reads the current user's organisation's criteria groups as Id/Title pairs for a drop-down. It
 * also asks a stored procedure for a numeric result for an employee code within a setup.
 * Organisation values come from SecuritySession.UserProfile, and the employee code and setup id
 * come from the passed object. Both methods catch every exception, log it through Serilog and
 * return a fallback value instead of throwing.
 */
using LordeFen.Core;
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using System.Threading.Tasks;
using System.Linq;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.SessionHelper;
using Microsoft.Data.SqlClient;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public class CriteriaGroupSearchDB
    {
        readonly IOptions<ConnectionStrings> strConnectionString;

        public CriteriaGroupSearchDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Each read constructs a fresh clConn from the stored options, so the parameter-building
        /// calls and the execute call within one method each use their own instance.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }


        public async Task<List<DDlRoundDropDownList>> CriteriaGroupDropDown()
        {
            // On any exception the error is logged and the caller receives null rather than an
            // empty list, so callers must check for null.
            try
            {
                // Only rows that are not obsolete and that belong to the signed-in user's
                // organisation are returned. The bit filter is sent as the text form of false.
                string sql = "select Id,Title from sExamination.tCriteriaGroup where IsObsolete = @rIsObsolete  and OrgId = @rOrgId";
                SqlParameter[] oloParams = { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int ,SecuritySession.UserProfile.OrgId.ToString()),
                                             clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int ,SecuritySession.UserProfile.StoreLocationId.ToString()),
                                            };
                return (await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(sql, CommandType.Text, oloParams)).ToList();
            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); return null; }
        }
        public async Task<int> AddToFreezeList(CriteriaGroup dDlRoundDropDownList)
        {
            // Starts at 0 and stays 0 if the call throws, so a failure and a scalar of 0 look the
            // same to the caller.
            int Result = 0;
            try
            {
                String DATA = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pGetFlagEmployeesBySetupGroupByCodeN]", CommandType.StoredProcedure, new SqlParameter[]
                {
                clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, 300,dDlRoundDropDownList.EmployeeCode.ToString()),
                clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int,dDlRoundDropDownList.SetupId.ToString()),
                });
                // The scalar arrives as a string. A null string converts to 0, and non-numeric
                // text throws inside the try, which also leaves Result at 0.
                Result = Convert.ToInt32(DATA);
            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); }
            return Result;
        }

    }

}
