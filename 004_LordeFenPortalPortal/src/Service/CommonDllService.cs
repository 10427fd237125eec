/*
 * Turns lists of document records into display URLs, and runs two lookup queries against the
 * database wrapped by clConn: one for vendors and one for employees. DocumentShow picks one of
 * three storage sources by the Type of the first record: a blob container, the configured document
 * folder, or the wwwroot Content tree. It returns one output row per input row, with DocumentId 0
 * and an empty DocumentUrl when no address could be made. The constructor reads the storage
 * settings into static properties, so every instance sees the values from the most recent
 * construction. The query methods log any exception raised inside their try blocks.
 */
using Google.Authenticator;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.OpenApi.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using static LordeFen.Portal.Portal.Entity.CommonDllDetail;
using LordeFen.SessionHelper;
using QRCoder;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading.Tasks;
using System.Web;
using static System.Net.Mime.MediaTypeNames;

namespace LordeFen.Portal.Portal.Service
{
    public class CommonDllService
    {
        public IHttpContextAccessor Context { get; }
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public IConfiguration Configuration { get; }
        public IOptions<AppSettings> Options { get; }

        /// <summary>
        /// These are static, so all instances share them and each constructor overwrites them from
        /// the same configuration keys.
        /// </summary>
        public static string DocumentPath { get; private set; }
        public static string StorageConnection { get; private set; }
        public static string ApplicationPath { get; private set; }

        public CommonDllService(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor _context, IConfiguration configuration, IOptions<AppSettings> options)
        {
            strConnectionString = _strConnectionString;
            this.Context = _context;
            Configuration = configuration;
            Options = options;
            DocumentPath = configuration["appSettings:DocumentPath"];
            StorageConnection = configuration["appSettings:StorageConnection"];
            ApplicationPath = configuration["appSettings:ApplicationPath"];

        }
        /// <summary>
        /// Creates a new clConn on every access, so each GetSqlParam call and each query below uses
        /// its own clConn built from the same connection strings.
        /// </summary>
        clConn clConnObj => new clConn(strConnectionString);

        /// <summary>
        /// The branch is chosen once, from the first element only; later elements are handled the
        /// same way whatever their own Type. An empty or null list makes the first index access
        /// throw, the outer catch logs it, and an empty list is returned. Output order follows
        /// input order.
        /// </summary>
        public List<MobDocumentViewListOut> DocumentShow(List<MobDocumentView> MobDocumentViewListin)
        {
            List<MobDocumentViewListOut> MobDocumentViewListOut = new List<MobDocumentViewListOut>();

            try
            {
                if (MobDocumentViewListin[0].Type == 3)
                {
                    // The account, client and container are set up once per call, before the loop.
                    // CreateIfNotExists makes a request to storage, and a failure there goes to
                    // the outer catch, which returns an empty list.
                    CloudStorageAccount cloudStorageAccount = CloudStorageAccount.Parse(StorageConnection);
                    CloudBlobClient cloudBlobClient = cloudStorageAccount.CreateCloudBlobClient();
                    CloudBlobContainer container = cloudBlobClient.GetContainerReference("lordefencontainer");
                    container.CreateIfNotExists();
                    foreach (MobDocumentView item in MobDocumentViewListin)
                    {
                        try
                        {
                            // GetBlockBlobReference only composes the blob address locally, so a
                            // row gets a URL whether or not the blob exists. The path is
                            // Content/OrgId/FolderName/EmployeeId/FileName, for example
                            // Content/5/Reports/9/a.pdf.
                            string Url = container.GetBlockBlobReference("Content/" + item.OrgId + "/" + item.FolderName + "/" + item.EmployeeId + "/" + item.FileName).Uri.AbsoluteUri;
                            MobDocumentViewListOut MobDocumentViewListin1 = new MobDocumentViewListOut();
                            MobDocumentViewListin1.DocumentId = item.DocumentId;
                            MobDocumentViewListin1.FileName = item.FileName;
                            MobDocumentViewListin1.OrgId = item.OrgId;
                            MobDocumentViewListin1.EmployeeId = item.EmployeeId;
                            MobDocumentViewListin1.DocumentUrl = Url;
                            MobDocumentViewListOut.Add(MobDocumentViewListin1);
                        }
                        catch (Exception ex)
                        {
                            // A failure for one item yields a placeholder row with DocumentId 0
                            // and an empty URL, and the loop goes on to the next item.
                            Log.Error(ex, ex.Message);
                            MobDocumentViewListOut mobDocumentViewListout = new MobDocumentViewListOut();
                            mobDocumentViewListout.DocumentId = 0;
                            mobDocumentViewListout.OrgId = item.OrgId;
                            mobDocumentViewListout.EmployeeId = item.EmployeeId;
                            mobDocumentViewListout.DocumentUrl = "";
                            mobDocumentViewListout.FileName = item.FileName;
                            MobDocumentViewListOut.Add(mobDocumentViewListout);
                        }
                    }
                    return MobDocumentViewListOut;
                }
                else if (MobDocumentViewListin[0].Type == 2)
                {
                    foreach (var item in MobDocumentViewListin)
                    {
                        // The flag chooses between the two folder layouts below; mtitle becomes
                        // the segment after FolderName in both.
                        int modeType = item.flag;
                        string id = item.mtitle;
                        string name = item.name;
                        string code = item.code;
                        string setupid = item.setupid;
                        string title = item.title;

                        var filePath = DocumentPath + @"/Content/" + item.OrgId + "/" + item.FolderName + "/" + item.OrgId + "/" + item.FileName;

                        string destinationFile;
                        // With flag 1 the path ends in setupid/code/title; any other flag gives
                        // code/name. For example, DocumentPath "/docs", OrgId 5, FolderName
                        // "Reports", mtitle "7", code "A1" and name "x.pdf" give
                        // /docs/5/Reports/7/A1/x.pdf.
                        if (modeType == 1)
                        {
                            destinationFile = (DocumentPath + "/" + item.OrgId + "/" + item.FolderName + "/" + id + "/" + setupid + "/" + code + "/" + title).ToString();
                        }
                        else
                        {
                            destinationFile = (DocumentPath + "/" + item.OrgId + "/" + item.FolderName + "/" + id + "/" + code + "/" + name).ToString();
                        }
                        if (System.IO.File.Exists(destinationFile))
                        {
                            MobDocumentViewListOut mobDocumentViewListout = new MobDocumentViewListOut();
                            mobDocumentViewListout.DocumentId = item.DocumentId;
                            mobDocumentViewListout.OrgId = item.OrgId;
                            mobDocumentViewListout.EmployeeId = item.EmployeeId;
                            // Cutting off the DocumentPath prefix and the leading slash makes the
                            // path relative, so the example above becomes ApplicationPath +
                            // "5/Reports/7/A1/x.pdf". This relies on destinationFile starting with
                            // DocumentPath, which both layouts ensure.
                            mobDocumentViewListout.DocumentUrl = ApplicationPath + destinationFile.Substring(DocumentPath.Length).TrimStart('/');
                            mobDocumentViewListout.FileName = item.FileName;
                            MobDocumentViewListOut.Add(mobDocumentViewListout);

                        }
                        else
                        {
                            MobDocumentViewListOut mobDocumentViewListout = new MobDocumentViewListOut();
                            mobDocumentViewListout.DocumentId = 0;
                            mobDocumentViewListout.OrgId = item.OrgId;
                            mobDocumentViewListout.EmployeeId = item.EmployeeId;
                            mobDocumentViewListout.DocumentUrl = "";
                            mobDocumentViewListout.FileName = item.FileName;
                            MobDocumentViewListOut.Add(mobDocumentViewListout);

                        }


                    }
                    return MobDocumentViewListOut;
                }
                else
                {
                    foreach (var item in MobDocumentViewListin)
                    {

                        // Any other Type looks under wwwroot in the process's current directory
                        // rather than under DocumentPath, using
                        // OrgId/FolderName/EmployeeId/FileName.
                        var filePath = Directory.GetCurrentDirectory() + @"/wwwroot/Content/" + item.OrgId.ToString() + "/" + item.FolderName + "/" + item.EmployeeId.ToString() + "/" + item.FileName;

                        if (System.IO.File.Exists(filePath))
                        {
                            MobDocumentViewListOut mobDocumentViewListout = new MobDocumentViewListOut();
                            mobDocumentViewListout.DocumentId = item.DocumentId;
                            mobDocumentViewListout.FileName = item.FileName;
                            mobDocumentViewListout.OrgId = item.OrgId;
                            mobDocumentViewListout.EmployeeId = item.EmployeeId;
                            // The path is built with double slashes, and each "//" is then
                            // replaced by "/". For OrgId 5, FolderName "Reports", EmployeeId 9 and
                            // file a.pdf, this gives Content/5/Reports/9/a.pdf after
                            // ApplicationPath.
                            string path = "Content//" + item.OrgId.ToString() + "//" + item.FolderName + "//" + item.EmployeeId.ToString() + "//" + item.FileName;
                            mobDocumentViewListout.DocumentUrl = ApplicationPath + path.Replace("//", "/");
                            MobDocumentViewListOut.Add(mobDocumentViewListout);
                        }
                        else
                        {
                            MobDocumentViewListOut mobDocumentViewListout = new MobDocumentViewListOut();
                            mobDocumentViewListout.DocumentId = 0;
                            mobDocumentViewListout.OrgId = item.OrgId;
                            mobDocumentViewListout.EmployeeId = item.EmployeeId;
                            mobDocumentViewListout.FileName = item.FileName;
                            mobDocumentViewListout.DocumentUrl = "";
                            MobDocumentViewListOut.Add(mobDocumentViewListout);
                        }


                    }
                    return MobDocumentViewListOut;
                }
            }
            catch (Exception ex)
            {
                // Rows added before the failure are kept in the returned list.
                Log.Error(ex, ex.Message);
            }
            return MobDocumentViewListOut;

        }
        /// <summary>
        /// Returns vendor Id, Code and Title rows for one location, filtered by prefix on code and
        /// title and sorted by code ascending.
        /// </summary>
        public async Task<DataTable> MobContractorCommonPopup(string code, string title,int cLocationId)
        { 
            DataSet ds = new DataSet();
            try
            {
                // Each filter is a prefix match: code "AB" matches "AB12" but not "XAB". An empty
                // parameter satisfies its OR branch and switches that filter off. ISNULL makes a
                // null Code or Title compare as an empty string. LocationId must match exactly.
                string Query = "SELECT Id,Code,Title From sProcurement.tVendorMaster WHERE  ((  ISNULL( Code , '')  Like @rCode + '%' ) OR(@rCode = ''))  AND((ISNULL(Title, '')  Like @rDescription + '%') OR(@rDescription = ''))  AND LocationId = @rLocationId ORDER BY  Code ASC ";

                SqlParameter[] arrParam = new SqlParameter[3];
                // A null code or title becomes an empty string, so a null argument means no filter
                // on that column.
                arrParam[0] = clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, (code ?? ""));
                arrParam[1] = clConnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar, (title ?? ""));
                // The location is passed as text, like the other values, and typed as Int by the
                // parameter.
                arrParam[2] = clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, (cLocationId.ToString()));
                ds = await clConnObj.getDataSetAsync(Query, CommandType.Text, arrParam);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return ds.Tables[0];

        }
        /// <summary>
        /// Runs the employee search procedure with filters read from a JSON object and the caller's
        /// organisation and locations, and returns the second result set.
        /// </summary>
        public async Task<DataTable> BindEmployeeDetails(object str, int? cOrgId, int? cStoreLocationId, int? cLocationId)
        {

            DataSet ds = new DataSet();

            try
            {
                // str is turned into text and parsed as a JSON object. The keys empcode, empfname,
                // emplname, emptype, othertype, pageindex and empviewflag are read dynamically. A
                // missing key makes the .Value access throw before the procedure is called, which
                // lands in the catch.
                dynamic joResponses = JObject.Parse(str.ToString());

                // When a user profile is in the session, all three ids come from it and the
                // arguments are ignored; the arguments are used only when no profile is present.
                int? rOrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;
                int? rLocationId = SecuritySession.UserProfile == null ? cLocationId : SecuritySession.UserProfile.LocationId;
                int? rStoreLocationId = SecuritySession.UserProfile == null ? cStoreLocationId : SecuritySession.UserProfile.StoreLocationId;

                // Numeric values are passed as strings, and a null int? becomes an empty string
                // through ToString.
                ds = await clConnObj.getDataSetAsync("[sExamination].[pBindEmployees]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, joResponses.empcode.Value),
                    clConnObj.GetSqlParam("@rEmpFirstName", SqlDbType.NVarChar, joResponses.empfname.Value),
                    clConnObj.GetSqlParam("@rEmpLastName", SqlDbType.NVarChar, joResponses.emplname.Value),
                    clConnObj.GetSqlParam("@rEmpType", SqlDbType.Int, joResponses.emptype.Value.ToString()),
                    clConnObj.GetSqlParam("@rOtherType", SqlDbType.Int, joResponses.othertype.Value.ToString()),
                    clConnObj.GetSqlParam("@rPageIndex", SqlDbType.Int, joResponses.pageindex.Value.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, rOrgId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, rStoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, rLocationId.ToString()),
                    clConnObj.GetSqlParam("@rViewFlag", SqlDbType.Int, joResponses.empviewflag.Value.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            // Only the second table of the result is returned; the procedure's first table is not
            // passed on.
            return ds.Tables[1];
        }




    }


}
