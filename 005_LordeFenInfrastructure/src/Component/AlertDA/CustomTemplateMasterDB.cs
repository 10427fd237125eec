/*
 * Stores and reads custom mail and SMS templates through two stored procedures, one for each
 * direction. Each public method builds a SqlParameter array from a CustomTemplateMaster, runs it
 * through a clConn made from the injected connection options, and converts the reply. Errors are
 * logged with Serilog and swallowed. Callers therefore get 0 or an empty list instead of an
 * exception.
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
    public class CustomTemplateMasterDB
    {
        /// <summary>
        /// Connection options are kept only so that a clConn can be built on demand. No connection
        /// or clConn is held between calls.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private const string _CustomTemplateAdd = "sAlert.pCustomTemplateMasterAdd";
        private const string _CustomTemplateGet = "sAlert.pCustomTemplateMasterGet";
        public CustomTemplateMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each read of this property makes a new clConn. Inside one method call, the instance that
        /// runs the procedure and the ones that build each parameter are all separate objects.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Id is sent together with the other fields, so the add procedure receives whatever Id the
        /// caller set. The procedure's scalar reply, converted to a long, is the method's result.
        /// </summary>
        public async Task<long> CreateCustomTemplate(CustomTemplateMaster customTemplateMaster)
        {
            long StatusCode = 0;
            try
            {
                string strResult = await clConnObj.ExecuteSQLScalarAsync(_CustomTemplateAdd, CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, customTemplateMaster.Id.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, customTemplateMaster.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, customTemplateMaster.Title),
                    clConnObj.GetSqlParam("@rMailSubject", SqlDbType.NVarChar, customTemplateMaster.MailSubject),
                    clConnObj.GetSqlParam("@rMailTemplate", SqlDbType.NVarChar, customTemplateMaster.MailTemplate),
                    clConnObj.GetSqlParam("@rSMSTemplate",SqlDbType.NVarChar, customTemplateMaster.SMSTemplate),
                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit, customTemplateMaster.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, customTemplateMaster.CreatedUserId.ToString()),
                    });
                // Convert.ToInt64 turns a null reply into 0. Non-numeric text throws, and the
                // catch below leaves StatusCode at 0. So 0 means either no value or a failure.
                StatusCode = Convert.ToInt64(strResult);
            }
            catch (Exception ex)
            {
                Log.Error(ex,ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// Title, MailSubject, Id and OrgId are sent as filters, with IsSearch passed as a bit. The
        /// rows returned are mapped onto CustomTemplateMaster.
        /// </summary>
        public async Task<List<CustomTemplateMaster>> GetCustomTemplateList(CustomTemplateMaster customTemplateMaster)
        {
            List<CustomTemplateMaster> CustomTemplateList = new List<CustomTemplateMaster>();
            try
            {
                IEnumerable<CustomTemplateMaster> resultList = await clConnObj.ExecuteSQLAsync<CustomTemplateMaster>(_CustomTemplateGet, CommandType.StoredProcedure, new SqlParameter[]{
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, customTemplateMaster.Id.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, customTemplateMaster.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rTitle",SqlDbType.NVarChar, customTemplateMaster.Title),
                    clConnObj.GetSqlParam("@rMailSubject",SqlDbType.NVarChar, customTemplateMaster.MailSubject),
                    clConnObj.GetSqlParam("@rIsSearch",SqlDbType.Bit, customTemplateMaster.IsSearch.ToString()),
                });
                CustomTemplateList = resultList.ToList();
            }
            catch (Exception ex)
            {
                // On any failure the empty list created above is returned, so an empty result
                // can't be told apart from an error.
                Log.Error(ex,ex.Message);
            }
            return CustomTemplateList;
        }
    }
}
