/*
 * Reads injury form rows through one stored procedure, combining the caller's filter object with
 * the user id held in SecuritySession.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.IncidentBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;
using Serilog;

namespace LordeFen.Infrastructure.Business.Safety.IncidentDA
{
    public class InjuryFormDB
    {
        readonly IOptions<ConnectionStrings> strConnectionString;

        public InjuryFormDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        public List<IncidentListing> GetInjuryFormList(IncidentListing InjuryFormListObject)
        {
            List<IncidentListing> lstInjuryFormStatusList = new List<IncidentListing>();
            string spName = "[sExamination].[pInjuryFormGet]";
            try
            {
                lstInjuryFormStatusList = clConnObj.ExecuteSQL<IncidentListing>(spName,
                clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, InjuryFormListObject.Id.ToString()),
                clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, InjuryFormListObject.EmployeeCode),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, InjuryFormListObject.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString())

                );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Errors are logged and rethrown unchanged, leaving handling to the caller.
                throw;
            }
            return lstInjuryFormStatusList;
        }
    }
}
