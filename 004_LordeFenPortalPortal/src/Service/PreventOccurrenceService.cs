/*
 * Resolves the organisation from the OrgId request header and reads that organisation's upload
 * configuration once, when the service is built. It uses that setting to make document lookups and
 * deletions into calls on PreventOccurrenceDB that carry an upload type code. The code is "1" for
 * null or "Local Drive", "2" for "Different Drive", and "3" for any other value. Both public
 * methods log any exception, swallow it and return an empty result.
 */
using Microsoft.AspNetCore.Http;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Safety;
using Serilog;
using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Hosting;
using System.IO;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.Portal.Portal.Entity;

namespace LordeFen.Portal.Portal.Service
{
    public class PreventOccurrenceService
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment environment;
        /// <summary>
        /// Each read of this property builds a new clConn from the stored connection strings.
        /// </summary>
        public clConn clConnObj { get { return new clConn(strConnectionString); } }
        public string UploadConfiguration { get; private set; }
        private readonly int cOrgId;
        /// <summary>
        /// Each access creates a new Helper, just as each access to _PreventOccurrenceDB creates a
        /// new PreventOccurrenceDB.
        /// </summary>
        private Helper helperObj => new Helper(strConnectionString);
        public PreventOccurrenceService(IOptions<ConnectionStrings> _strConnectionString, IWebHostEnvironment _environment, IHttpContextAccessor httpContextAccessor)
        {
            this.strConnectionString = _strConnectionString;
            this.environment = _environment;
            this.HttpContextAccessor = httpContextAccessor;
            #region Assign Header Property
            // The OrgId header must hold an integer, because a missing or non-numeric value makes
            // Convert.ToInt32 throw and the service cannot be constructed.
            cOrgId = Convert.ToInt32(HttpContextAccessor.HttpContext.Request.Headers["OrgId"].ToString());
            #endregion

            // Path.Combine with a single argument returns that value unchanged, so
            // UploadConfiguration holds the raw setting; a null setting makes Path.Combine throw.
            UploadConfiguration = Path.Combine(helperObj.GetUserConfigurationValueDirect(cOrgId, 0, "Utility.UploadConfiguration"));
        }
        private PreventOccurrenceDB _PreventOccurrenceDB => new PreventOccurrenceDB(strConnectionString);

        public IHttpContextAccessor HttpContextAccessor { get; }

        /// <summary>
        /// The cOrgId parameter hides the field of the same name, so the caller's value, which may
        /// be null, is the one passed to GetDocument rather than the header value.
        /// </summary>
        public async Task<string> GetDocumentById(long ExpId, int? cOrgId, bool ReadPermission, bool DeletePermission)
        {
            string strData = "";
            try
            {
                string UploadType;
                if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
                    UploadType = "1";
                else if (UploadConfiguration == "Different Drive")
                    UploadType = "2";
                else
                    UploadType = "3";
                strData = await _PreventOccurrenceDB.GetDocument(ExpId, ReadPermission, DeletePermission, UploadType, cOrgId);
            }
            catch (Exception exVulalidation)
            {
                Log.Error(exVulalidation, exVulalidation.Message);
            }
            return strData;
        }
        /// <summary>
        /// Uses the same upload type mapping as GetDocumentById; on failure it returns the empty
        /// DataSet created below, not null.
        /// </summary>
        public async Task<DataSet> DeleteDocument(int DELId)
        {
            var ds = new DataSet();
            try
            {
                string UploadType;
                if (UploadConfiguration == null)
                    UploadType = "1";
                else if (UploadConfiguration == "Local Drive")
                    UploadType = "1";
                else if (UploadConfiguration == "Different Drive")
                    UploadType = "2";
                else
                    UploadType = "3";
                ds = await _PreventOccurrenceDB.DeletePreventOccurrenceDocuments(DELId, UploadType);
            }
            catch (Exception exVulalidation)
            {
                Log.Error(exVulalidation, exVulalidation.Message);
            }
            return ds;
        }
    }
}
