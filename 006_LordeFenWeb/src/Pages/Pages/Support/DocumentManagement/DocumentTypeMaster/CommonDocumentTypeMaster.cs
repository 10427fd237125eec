/*
 * Saves a document type record through one stored procedure and turns the procedure's scalar
 * return code into a two-entry result dictionary that the Create and Update page models read.
 * Insert and update share the same call and are told apart only by the Id argument: zero means a
 * new record, a positive value means an existing one. The current user, organisation and store
 * location come from SecuritySession.UserProfile, so the session profile must be populated before
 * any call. On success an audit activity entry is written before the dictionary is returned.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;

using Serilog;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Data;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using System.Security.Cryptography;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using System.Net.Mail;
using static System.Net.Mime.MediaTypeNames;
using System.Net.Http;
using System.Net.Http.Headers;
using Microsoft.AspNetCore.Http;
using System.Transactions;
using LordeFen.Infrastructure.Framework.UtilityDA;
using SkiaSharp;
using LordeFen.Infrastructure.Helper;
using ITfoxtec.Identity.Saml2;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.Support.DocumentManagement.DocumentTypeMaster
{
    public class CommonDocumentTypeMaster
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public CommonDocumentTypeMaster(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each access builds a new clConn from the stored options, so the procedure call and every
        /// GetSqlParam call below each use a separate instance.
        /// </summary>
        public clConn clConnObj { get { return new clConn(strConnectionString); } }


        /// <summary>
        /// Returns a dictionary whose "Id" entry is "1" for success or "2" for failure and whose
        /// "Tempvalue" entry holds the message to show. Callers compare these exact strings, so the
        /// keys and values must stay as they are.
        /// </summary>
        public async Task<IDictionary<string, string>> CreateDocumentType(string Code, string Title, string Remark, int Id, bool IsObsolete)
        {
            int queryResult = 0;
            string strqueryResult = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pDocumentTypeMasterAdd]", System.Data.CommandType.StoredProcedure,
               new SqlParameter[] {
                clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, Code),
                 clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.NVarChar, Title),
                 clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, Id),
                 clConnObj.GetSqlParam("@rRemark", System.Data.SqlDbType.NVarChar,Remark),
                 clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit,IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId),
                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())




               });
            // The scalar comes back as a string. A non-numeric value makes this conversion throw,
            // and the exception propagates to the calling page handler.
            queryResult = Convert.ToInt32(strqueryResult);
            // Any non-negative return counts as success. Negative values are failure codes, and
            // -103 and -102 get their own messages below.
            if (queryResult >= 0)
            {
                // An Id above zero marks an edit, so the audit entry is labelled "Update". Id 0,
                // which the Create page passes, is labelled "Save".
                if (Id > 0)
                  await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                                 20551, "Update", 0, Title, 3, 2023, false, false);
                else
                  await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                            20551, "Save", 0, Title, 3, 2023, false, false);

                return new Dictionary<string, string>() {
                        { "Id", "1" },
                        { "Tempvalue", "Saved Successfully" }
            };
            }
            else if (queryResult == -103)
            {
                return new Dictionary<string, string>() {
                        { "Id", "2" },
                        { "Tempvalue", "Code Already Exists " }
            };
            }
            else if (queryResult == -102)
            {

                return new Dictionary<string, string>() {
                        { "Id", "2" },
                        { "Tempvalue", "Title Already Exists " }
            };
            }
            else
            {
                // Any other negative return, for example -1, lands here with a generic failure
                // message.
                return new Dictionary<string, string>() {
                        { "Id", "2" },
                        { "Tempvalue", "Error in Saving" }
            };
            }
        }
    }

}
