/*
 * Wraps the [sHealth] mediclaim card stored procedures: a create-or-update, a delete, a
 * single-record get and a filtered list. The two write methods turn the procedure's scalar status
 * into a (code, message) pair and swallow exceptions, while the two reads log and then rethrow.
 * After a write that completes without throwing, both write methods remove the cached dropdown
 * list for the session user's organisation, so a later read rebuilds it. Every database call goes
 * through a clConn built from the injected connection-string options.
 */
using LazyCache;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.AdministrationBE;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using SessionHelper = LordeFen.SessionHelper;

namespace LordeFen.Infrastructure.Business.Administration.MediclaimCardManagementDA
{
    public class MediclaimCardManagementDB
    {
        /// <summary>
        /// Set once by the constructor; every clConn is built from it on demand.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;

        public MediclaimCardManagementDB(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }

        #region Common
        /// <summary>
        /// Each read of this property constructs a new clConn, so one call site that also builds
        /// its parameters through it creates one instance per GetSqlParam plus one for the
        /// execution.
        /// </summary>
        private clConn ClConnObj
        {
            get
            {
                return new clConn(_strConnectionString);
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Sends every field of the record to the add-or-update procedure and maps its scalar
        /// result to a message; the returned code is the procedure's value, or 0 if the call or the
        /// conversion threw.
        /// </summary>
        public async Task<Tuple<int, string>> CreateorUpdateMediclaimCardManagement(MediclaimCardManagementBE MediclaimCardManagement)
        {
            int statusCode = 0;
            IAppCache cache = new CachingService();
            string strMessage;

            try
            {
                // Numeric and boolean fields are passed as their ToString text, next to the
                // declared SqlDbType.
                string sqlRetVal = await ClConnObj.ExecuteSQLScalarAsync("[sHealth].[pMediclaimCardManagementAddUpdate]", CommandType.StoredProcedure,
                    ClConnObj.GetSqlParam("@rId", SqlDbType.Int, MediclaimCardManagement.Id.ToString()),
                     ClConnObj.GetSqlParam("@rTPA", SqlDbType.VarChar, MediclaimCardManagement.TPA),
                    ClConnObj.GetSqlParam("@rUSERNAME", SqlDbType.VarChar, MediclaimCardManagement.Username),
                    ClConnObj.GetSqlParam("@rPASSWORD", SqlDbType.VarChar, MediclaimCardManagement.Password),
                    ClConnObj.GetSqlParam("@rJWTTokenAPI", SqlDbType.VarChar, MediclaimCardManagement.JWTTokenAPI),
                    ClConnObj.GetSqlParam("@rMemberCardURL", SqlDbType.VarChar, MediclaimCardManagement.MemberCardURL),
                     ClConnObj.GetSqlParam("@rFamilyCardURL", SqlDbType.VarChar, MediclaimCardManagement.FamilyCardURL),
                    ClConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, MediclaimCardManagement.IsObsolete.ToString()),
                      ClConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, MediclaimCardManagement.OrgId.ToString()),
                    ClConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, MediclaimCardManagement.CreatedUserId.ToString()));

                // A null scalar converts to 0 and so lands in the 'Error in Saving' branch; text
                // that is not a number throws and is handled by the catch.
                statusCode = Convert.ToInt32(sqlRetVal);

                // Any positive value counts as success, and -101, -102 and -103 have fixed
                // messages; zero or any other negative falls to the last branch. Example: a
                // returned "-103" gives (-103, "USERNAME already exist").
                if (statusCode > 0)
                {
                    strMessage = "Success";
                }
                else if (statusCode == -101)
                {
                    strMessage = "No record found!!!";
                }
                else if (statusCode == -102)
                {
                    strMessage = "TPA already exist";
                }

                else if (statusCode == -103)
                {
                    strMessage = "USERNAME already exist";
                }
                else
                {
                    strMessage = "Error in Saving";
                }
                // Runs for every status, but only if nothing above threw. The key uses the session
                // organisation, not the record's OrgId: for session OrgId 7 it is
                // "7_GetMediclaimCardManagementDropDownList".
                cache.Remove(SessionHelper.SecuritySession.UserProfile.OrgId + "_GetMediclaimCardManagementDropDownList");

            }
            catch (Exception ex)
            {
                // statusCode is still 0 here, unless the failure came after the conversion, for
                // example in the session lookup or the cache removal.
                strMessage = "Something went wrong, Please contact to administrator";
                Log.Error(ex, ex.Message);
            }
            return new Tuple<int, string>(statusCode, strMessage);
        }
        /// <summary>
        /// Deletes by Id within OrgId and maps the scalar like the save path; only -101 gets its
        /// own message, and everything else that is not positive reports "Error in Deleting".
        /// </summary>
        public async Task<Tuple<int, string>> DeleteMediclaimCardManagement(int Id, int OrgId)
        {
            int statusCode = 0;
            IAppCache cache = new CachingService();
            string strMessage;

            try
            {
                string sqlRetVal = await ClConnObj.ExecuteSQLScalarAsync("[sHealth].[pMediclaimCardManagementDelete]", CommandType.StoredProcedure,
                    ClConnObj.GetSqlParam("@rId", SqlDbType.Int, Id),
                    ClConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId));
                statusCode = Convert.ToInt32(sqlRetVal);

                if (statusCode > 0)
                {
                    strMessage = "Success";
                }
                else if (statusCode == -101)
                {
                    strMessage = "No record found!!!";
                }
                else
                {
                    strMessage = "Error in Deleting";
                }
                // Same session-keyed invalidation as after a save, skipped if the procedure call
                // or the conversion threw.
                cache.Remove(SessionHelper.SecuritySession.UserProfile.OrgId + "_GetMediclaimCardManagementDropDownList");

            }
            catch (Exception ex)
            {
                strMessage = "Request failure, please contact to system administrator.";
                Log.Error(ex, ex.Message);
            }
            return new Tuple<int, string>(statusCode, strMessage);
        }

        /// <summary>
        /// When the procedure yields no table or no rows, this returns a new, default-filled object
        /// rather than null. Only the first row of the first table is read.
        /// </summary>
        public async Task<MediclaimCardManagementBE> GetMediclaimCardManagement(int Id, int OrgId)
        {
            MediclaimCardManagementBE MediclaimCardManagement = new MediclaimCardManagementBE();
            try
            {
                DataSet ds = await ClConnObj.getDataSetAsync("[sHealth].[pMediclaimCardManagementGet]", CommandType.StoredProcedure,
                    ClConnObj.GetSqlParam("@rId", SqlDbType.Int, Id),
                    ClConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId));
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // Convert.ToInt32 and Convert.ToBoolean throw on a DBNull column, which
                    // reaches the catch and is rethrown.
                    MediclaimCardManagement.Id = Convert.ToInt32(ds.Tables[0].Rows[0]["Id"]);
                    MediclaimCardManagement.TPA = Convert.ToString(ds.Tables[0].Rows[0]["TPA"]);
                    MediclaimCardManagement.Username = Convert.ToString(ds.Tables[0].Rows[0]["Username"]);
                    MediclaimCardManagement.Password = Convert.ToString(ds.Tables[0].Rows[0]["Password"]);
                    MediclaimCardManagement.JWTTokenAPI = Convert.ToString(ds.Tables[0].Rows[0]["JWTTokenAPI"]);
                    MediclaimCardManagement.MemberCardURL = Convert.ToString(ds.Tables[0].Rows[0]["MemberCardURL"]);
                    MediclaimCardManagement.FamilyCardURL = Convert.ToString(ds.Tables[0].Rows[0]["FamilyCardURL"]);
                    MediclaimCardManagement.IsObsolete = Convert.ToBoolean(ds.Tables[0].Rows[0]["IsObsolete"]);
                    // OrgId goes through Convert.ToInt16, so a stored value above 32767 throws
                    // OverflowException.
                    MediclaimCardManagement.OrgId = Convert.ToInt16(ds.Tables[0].Rows[0]["OrgId"]);
                    

                }
            }
            catch (Exception ex)
            {
                // Unlike the write methods, read failures are logged and then rethrown to the
                // caller.
                Log.Error(ex, ex.Message);
                throw;
            }
            return MediclaimCardManagement;
        }

        public async Task<List<MediclaimCardManagementBE>> GetMediclaimCardManagementList(MediclaimCardManagementBE MediclaimCardManagement)
        {
            List<MediclaimCardManagementBE> MediclaimCardManagementList;
            try
            {
                // Every filter comes from the passed object, and OrgId is cast to int before it is
                // sent. A null argument throws here and is logged and rethrown. The rows from
                // ExecuteSQLAsync are materialised with ToList.
                MediclaimCardManagementList = (await ClConnObj.ExecuteSQLAsync<MediclaimCardManagementBE>("[sHealth].[pMediclaimCardManagementGetList]", CommandType.StoredProcedure,
                   ClConnObj.GetSqlParam("@rTPA", SqlDbType.NVarChar,MediclaimCardManagement.TPA),
                   ClConnObj.GetSqlParam("@rUsername", SqlDbType.NVarChar, MediclaimCardManagement.Username),
                    ClConnObj.GetSqlParam("@rPassword", SqlDbType.NVarChar, MediclaimCardManagement.Password),
                    ClConnObj.GetSqlParam("@rJWTTokenAPI", SqlDbType.NVarChar, MediclaimCardManagement.JWTTokenAPI),
                    ClConnObj.GetSqlParam("@rMemberCardURL", SqlDbType.NVarChar, MediclaimCardManagement.MemberCardURL),
                    ClConnObj.GetSqlParam("@rFamilyCardURL", SqlDbType.NVarChar, MediclaimCardManagement.FamilyCardURL),
                    ClConnObj.GetSqlParam("rOrgId", SqlDbType.Int, (int)MediclaimCardManagement.OrgId))).ToList();
            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return MediclaimCardManagementList;
        }

        #endregion
    }
}
