/*
 * Manages an organisation's external recipients (name, mobile, email): add, list, modify and
 * remove, each through one stored procedure whose name is held in a constant. Add and modify map
 * the entity's Name onto @rTitle and IsAbsolete onto @rIsObsolete. Removal goes through a shared
 * sCommon procedure that receives the target table name as a parameter. All four methods log and
 * swallow exceptions and return 0 or an empty list on failure.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Components.AlertBE;
using Serilog;
using System.Data;

namespace LordeFen.Infrastructure.Component.AlertDA
{
    public class ExternalRecipientMasterDB
    {
        private const string _ExternalRecipientMasterAdd = "sAlert.pExternalRecipientMasterAdd";
        private const string _ExternalRecipientMasterGet = "sAlert.pExternalRecipientMasterGet";
        private const string _ExternalRecipientMasterModify = "sAlert.pExternalRecipientMasterModify";
        private const string _RecordRemove = "sCommon.pRecordRemove";
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public ExternalRecipientMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// orgId is a separate argument here, while the update method reads OrgId from the entity.
        /// No Id is sent, and the procedure's scalar reply becomes the int result.
        /// </summary>
        public async Task<int> CreateExternalRecipientMaster(int orgId, ExternalRecipient ExternalRecipientObject)
        {
            Int32 Result = 0;
            try
            {
                string strResult = await clConnObj.ExecuteSQLScalarAsync(_ExternalRecipientMasterAdd, CommandType.StoredProcedure, new SqlParameter[] { 
				clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, ExternalRecipientObject.Name),
                clConnObj.GetSqlParam("@rMobile", SqlDbType.NVarChar, ExternalRecipientObject.Mobile),
                clConnObj.GetSqlParam("@rEmail", SqlDbType.NVarChar, ExternalRecipientObject.Email),
                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, ExternalRecipientObject.CreatedUserId.ToString()),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, ExternalRecipientObject.IsAbsolete.ToString())
			    
			});
                // Convert.ToInt32 gives 0 for a null reply. It throws on text that isn't an Int32,
                // for example a value above 2147483647, and the catch turns that into 0 as well.
                Result = Convert.ToInt32(strResult);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// Id and Name act as filters alongside orgId. Name may be null and is handed to
        /// GetSqlParam unchanged.
        /// </summary>
        public async Task<List<ExternalRecipient>> GetExternalRecipientMasterList(int orgId, int Id, string Name)
        {
            List<ExternalRecipient> ExternalRecipientDataList = new List<ExternalRecipient>();
            try
            {
                // ToList runs inside the try, so an error raised while the rows are materialised
                // is also caught and leaves the empty list.
                ExternalRecipientDataList = (await clConnObj.ExecuteSQLAsync<ExternalRecipient>(_ExternalRecipientMasterGet, CommandType.StoredProcedure, new SqlParameter[] {
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                clConnObj.GetSqlParam("@rId",SqlDbType.Int, Id.ToString()),
                clConnObj.GetSqlParam("@rName",SqlDbType.NVarChar, Name),
                })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ExternalRecipientDataList;
        }
        /// <summary>
        /// Sends the same fields as the add call, plus Id and OrgId taken from the entity.
        /// CreatedUserId is sent on modify too, under the same parameter name.
        /// </summary>
        public async Task<int> ExternalRecipintMasterUpdate(ExternalRecipient ExternalRecipientObject)
        {
            Int32 Result = 0;
            try
            {
                string strResult = await clConnObj.ExecuteSQLScalarAsync(_ExternalRecipientMasterModify, CommandType.StoredProcedure, new SqlParameter[] {
				clConnObj.GetSqlParam("@rId", SqlDbType.Int, ExternalRecipientObject.Id.ToString()),
				clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, ExternalRecipientObject.Name),
				clConnObj.GetSqlParam("@rMobile", SqlDbType.NVarChar, ExternalRecipientObject.Mobile),
                clConnObj.GetSqlParam("@rEmail", SqlDbType.NVarChar, ExternalRecipientObject.Email),
                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, ExternalRecipientObject.CreatedUserId.ToString()),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, ExternalRecipientObject.IsAbsolete.ToString()),
				clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ExternalRecipientObject.OrgId.ToString())
			});
                Result = Convert.ToInt32(strResult);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// Returns the removal procedure's scalar reply as an int. 0 stands both for a zero reply
        /// and for any failure.
        /// </summary>
        public async Task<int> DeleteRecord(int orgId, int id)
        {
            int ReturnCode = 0;
            try
            {
                ReturnCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(_RecordRemove, CommandType.StoredProcedure, new SqlParameter[] {
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, id.ToString()),
                clConnObj.GetSqlParam("@rTableName", SqlDbType.NVarChar, "sAlert.tExternalRecipientMaster"),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString())
			    }));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnCode;
        }
    }
}
