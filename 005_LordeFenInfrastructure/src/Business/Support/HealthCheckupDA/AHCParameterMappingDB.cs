/*
 * Saves, lists and deletes health-checkup parameter mappings through stored procedures in the
 * sSupport schema. Each procedure result is mapped to a typed object by clConn.ExecuteSQLAsync.
 * The organisation id, and for saves the user id, come from SecuritySession.UserProfile rather
 * than from the request, so a loaded session is a precondition. Every method catches exceptions
 * and logs them. What it returns on failure depends on the method: an empty object, an empty list
 * or null.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;

namespace LordeFen.Infrastructure.Business.Support.HealthCheckupDA
{
    public class AHCParameterMappingDB
    {
        #region Variable And Constructor

        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        private readonly IOptions<AppSettings> appSetting;
        public AHCParameterMappingDB(IOptions<ConnectionStrings> _strConnectionString,
            IConfiguration _configuration,
            IOptions<AppSettings> _appSetting)
        {
            strConnectionString = _strConnectionString;
            configuration = _configuration;
            appSetting = _appSetting;
        }
        #endregion
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        //Save AHC Parameter Mapping & Source
        public async Task<AHCParameterMapping> SaveAHCParameterMapping(AHCParameterMapping aHCParameterMapping)
        {
            AHCParameterMapping records = new AHCParameterMapping();
            string strProc = "[sSupport].[pAHCParameterMappingSave]";


            try
            {
                var res = await clConnObj.ExecuteSQLAsync<AHCParameterMapping>(strProc, CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, aHCParameterMapping.Id.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, aHCParameterMapping.SetupGroupId.ToString()),
                clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, aHCParameterMapping.TypeId.ToString()),
                clConnObj.GetSqlParam("@rParameterSourceId", SqlDbType.BigInt, aHCParameterMapping.ParameterSourceId.ToString()),
                clConnObj.GetSqlParam("@rParameterId", SqlDbType.BigInt, aHCParameterMapping.ParameterId.ToString()),
                clConnObj.GetSqlParam("@rHighRiskRange", SqlDbType.VarChar, aHCParameterMapping.HighRiskRange),
                clConnObj.GetSqlParam("@rPendingRange", SqlDbType.VarChar, aHCParameterMapping.PendingRange),
                clConnObj.GetSqlParam("@rModerateRange", SqlDbType.VarChar, aHCParameterMapping.ModerateRange),
                clConnObj.GetSqlParam("@rMildRange", SqlDbType.VarChar, aHCParameterMapping.MildRange),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, aHCParameterMapping.IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())

                });
                records = res.FirstOrDefault();
            

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return records;
        }

        //Get AHC Parameter Mapping List
        public async Task<List<AHCParameterMappingListItem>> GetAHCParameterMappingList(AHCParameterMappingFilter filter)
        {
            List<AHCParameterMappingListItem> list = new List<AHCParameterMappingListItem>();
            string strProc = "[sSupport].[pAHCParameterMappingListGet]";

            try
            {
                var result = await clConnObj.ExecuteSQLAsync<AHCParameterMappingListItem>(strProc, CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                       clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                       clConnObj.GetSqlParam("@rSetupGroupId",SqlDbType.BigInt,filter.SetupGroupId.ToString()),
                       clConnObj.GetSqlParam("@rTypeId",SqlDbType.Int,filter.TypeId.ToString()),
                       clConnObj.GetSqlParam("@rParameterSourceId",SqlDbType.BigInt,filter.ParameterSourceId.ToString())
                    });
                list = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return list;
        }

        //Delete AHC Parameter Mapping
        public async Task<AHCParameterMappingDeleteResult> DeleteAHCParameterMapping(AHCParameterMappingDeleteFilter aHCParameterMappingDeleteObj)
        {
            try
            {
                string cSQL = "[sSupport].[pAHCParameterMappingDelete]";

                var result = await clConnObj.ExecuteSQLAsync<AHCParameterMappingDeleteResult>(cSQL, CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rId",SqlDbType.BigInt,aHCParameterMappingDeleteObj.Id.ToString()),
                    });
                return result.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
        }


    }
}
