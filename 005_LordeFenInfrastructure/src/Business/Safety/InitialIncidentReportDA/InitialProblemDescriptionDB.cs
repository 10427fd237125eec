/*
 * Reads and writes the problem descriptions of an initial incident report, and their attached
 * files, through stored procedures in the sSafety schema. Most methods take the organisation, user
 * and store location from SecuritySession.UserProfile when a profile exists, and use the caller's
 * arguments only when it is null. All methods except DOcDelete catch exceptions, log them through
 * Serilog and return a fallback value (-1, an empty DataSet, an empty string, a list or null)
 * instead of throwing. No connection object is kept between calls, because every read of clConnObj
 * builds a new clConn.
 */
using LordeFen.Core;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using System.Linq;
using System.Threading.Tasks;
using System.Data;

namespace LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA
{
    public class InitialProblemDescriptionDB
    {
        /// <summary>
        /// Connection string options handed to each new clConn that clConnObj creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public string ProblemDescription { get; set; }
        public string ProblemCause { get; set; }
        public string IncidentLocation { get; set; }
        public string IncidentTime { get; set; }
        public int incidentId { get; set; }
        public string Who { get; set; }
        public string Id { get; set; }
        public int StoreLocationId { get; set; }
        public int OrgId { get; set; }

        public static string UploadConfiguration { get; private set; }
        /// <summary>
        /// Filled and returned by GetProblemDescriptions, so its value carries over from one call
        /// to the next on the same instance.
        /// </summary>
        public List<InitialProblemDescription> ProblemDescriptionList { get; set; }
        public InitialProblemDescriptionDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// A new clConn is built on every access, so even each GetSqlParam call in one method works
        /// on its own instance.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Runs pInitialProblemDescriptionAdd and converts its scalar result to a long; any
        /// exception, including a non-numeric scalar rejected by Convert.ToInt64, is logged and
        /// turned into -1.
        /// </summary>
        public async Task<long> ProblemDescriptionAddUpdate(InitialProblemDescription InsertDescriptionDataInfo, int? cOrgId, long? cUserId, int? cStoreLocationId)
        {
            long rval;

            try
            {
                // The session profile takes priority over the arguments. If there is no profile
                // and the argument is also null, ExTOrgId.ToString() yields an empty string, and
                // that is the value passed on to GetSqlParam.
                int? ExTOrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;
                long? ExTUserId = SecuritySession.UserProfile == null ? cUserId : SecuritySession.UserProfile.UserId;
                long? ExTStoreLocationId = SecuritySession.UserProfile == null ? cStoreLocationId : (long?)SecuritySession.UserProfile.StoreLocationId;


                // All values are passed to GetSqlParam as strings; the creating user goes as
                // BigInt because ExTUserId is a long.
                rval = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync("[sSafety].[pInitialProblemDescriptionAdd]",
                                                System.Data.CommandType.StoredProcedure,
                                                new SqlParameter[]
                                                {
                                   clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int,InsertDescriptionDataInfo.Id.ToString()),
                                   clConnObj.GetSqlParam("@rIncidentId", System.Data.SqlDbType.Int,InsertDescriptionDataInfo.IncidentId.ToString()),
                                   clConnObj.GetSqlParam("@rProblemDescription",System.Data.SqlDbType.NVarChar,InsertDescriptionDataInfo.ProblemDescription),
                                   clConnObj.GetSqlParam("@rIncidentTime", System.Data.SqlDbType.NVarChar,InsertDescriptionDataInfo.IncidentTime),
                                   clConnObj.GetSqlParam("@rIncidentLocation", System.Data.SqlDbType.NVarChar,InsertDescriptionDataInfo.IncidentLocation),
                                   clConnObj.GetSqlParam("@rWho", System.Data.SqlDbType.NVarChar,InsertDescriptionDataInfo.Who),
                                   clConnObj.GetSqlParam("@rProblemCause", System.Data.SqlDbType.NVarChar,InsertDescriptionDataInfo.ProblemCause),
                                   clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int,ExTOrgId.ToString()),
                                   clConnObj.GetSqlParam("@rStoreLocationId",System.Data.SqlDbType.Int,ExTStoreLocationId.ToString()),
                                   clConnObj.GetSqlParam("@rIsObsolete",System.Data.SqlDbType.Bit,InsertDescriptionDataInfo.IsObsolete.ToString()),
                                   clConnObj.GetSqlParam("@rCreatedUserId",System.Data.SqlDbType.BigInt,ExTUserId.ToString())
                                                }));
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                rval = -1;
            }

            return rval;
        }

        /// <summary>
        /// Returns the DataSet produced by pProblemDescriptionPhotosGet for one problem
        /// description. On failure it returns the empty DataSet created at the start.
        /// </summary>
        public async Task<DataSet> GetProblemDescriptionFile(long Id, int? cOrgId)
        {
            DataSet ds = new DataSet();
            try
            {
                int? ExTOrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;

                ds = await clConnObj.getDataSetAsync("[sSafety].[pProblemDescriptionPhotosGet]", CommandType.StoredProcedure,
                    new SqlParameter[]
                     {
                         clConnObj.GetSqlParam("@rProblemDescriptionId",SqlDbType.Int,Id.ToString()),
                         clConnObj.GetSqlParam("@rOrgid",SqlDbType.Int,4,ExTOrgId.ToString())
                     }
                    );
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
            }
            return ds;
        }
        /// <summary>
        /// The UploadConfiguration parameter hides the static property of the same name, so only
        /// the argument is read here. The result is the proc's scalar as a string, or an empty
        /// string when the call fails.
        /// </summary>
        public async Task<string> ProblemDescriptionFileGet(long ExpId, int? cOrgId, string UploadConfiguration)
        {
            string FileGet = "";
            string ExAttID = "";
            try
            {
                // Both permission flags are fixed to true and are sent as the text "True".
                bool AppReWrt = true;
                bool AppRdWrt = true;
                string ExConfVal;
                // The storage setting is mapped to a numeric code: null or "Local Drive" gives
                // "1", "Different Drive" gives "2", and any other text, such as "Network", gives
                // "3".
                if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
                {
                    ExConfVal = "1";
                }
                else if (UploadConfiguration == "Different Drive")
                {
                    ExConfVal = "2";
                }
                else
                {
                    ExConfVal = "3";
                }
                int? ExTOrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;
                ExAttID = await clConnObj.ExecuteSQLScalarAsync("[sSafety].[pIncidentProblemDescriptionPhotosGet]", CommandType.StoredProcedure,
                       new SqlParameter[]
                       {
                           clConnObj.GetSqlParam("@rProblemDescriptionId",SqlDbType.Int,ExpId.ToString()),
                           clConnObj.GetSqlParam("@rReadPermission",SqlDbType.Bit,1,AppRdWrt.ToString()),
                           clConnObj.GetSqlParam("@rDeletePermission",SqlDbType.Bit,1,AppReWrt.ToString()),
                           clConnObj.GetSqlParam("@rConfVal",SqlDbType.Int,4,ExConfVal),
                           clConnObj.GetSqlParam("@rOrgid",SqlDbType.Int,4,ExTOrgId.ToString())
                       }
                       );
                // If the scalar comes back null, this call throws, and the catch block leaves
                // FileGet as an empty string.
                FileGet = ExAttID.ToString();
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
            }
            return FileGet;
        }

        /// <summary>
        /// Runs pDeleteProblemDescrioptionData with the id and the flag and returns its DataSet.
        /// Unlike the other methods it has no try/catch, so database errors reach the caller.
        /// </summary>
        public async Task<DataSet> DOcDelete(int DELId, string _flg)
        {
            return await clConnObj.getDataSetAsync("[sSafety].[pDeleteProblemDescrioptionData]", CommandType.StoredProcedure,
                new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@id",SqlDbType.Int,4,DELId.ToString()),
                    clConnObj.GetSqlParam("@flag",SqlDbType.SmallInt,_flg),
                }
                );
        }
        /// <summary>
        /// Synchronous lookup by Id through pProblemDescriptionGet. The result is stored in
        /// ProblemDescriptionList and then returned.
        /// </summary>
        public List<InitialProblemDescription> GetProblemDescriptions(InitialProblemDescription ProblemDescriptionObject)
        {
            List<InitialProblemDescription> problemdeslist = new List<InitialProblemDescription>();
            string SPName = "[sSafety].[pProblemDescriptionGet]";
            try
            {
                ProblemDescriptionList = clConnObj.ExecuteSQL<InitialProblemDescription>(SPName, new SqlParameter[] {
                                            clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, ProblemDescriptionObject.Id.ToString()),
                                           });
            }
            catch (Exception ex)
            {
                // After a failure the method returns whatever ProblemDescriptionList already held:
                // null on a new instance, or the list from an earlier call.
                Log.Error(ex, ex.Message);
            }
            return ProblemDescriptionList;

        }

        /// <summary>
        /// Fetches descriptions filtered by Id, IncidentId and the resolved org and store location,
        /// using the same rule as ProblemDescriptionAddUpdate of preferring the session over the
        /// arguments.
        /// </summary>
        public async Task<List<InitialProblemDescription>> GetProblemDescriptionData(InitialProblemDescription GetInfo, int? cOrgId, int? cStoreLocationId)
        {
            List<InitialProblemDescription> ProblemDes_Get = new List<InitialProblemDescription>();
            try
            {
                int? ExTOrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;
                int? ExTStoreLocationId = SecuritySession.UserProfile == null ? cStoreLocationId : SecuritySession.UserProfile.StoreLocationId;
                var Prodess_Get = await clConnObj.ExecuteSQLAsync<InitialProblemDescription>("sSafety.pInitialProblemDescriptionGet", System.Data.CommandType.StoredProcedure, new Microsoft.Data.SqlClient.SqlParameter[]
                { clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int,GetInfo.Id.ToString()),
                    clConnObj.GetSqlParam("@rIncidentId", System.Data.SqlDbType.Int, GetInfo.IncidentId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int,ExTOrgId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId",System.Data.SqlDbType.Int,ExTStoreLocationId.ToString())});

                // ToList turns the rows into the list that is returned. On failure the empty list
                // created at the start is returned instead.
                ProblemDes_Get = Prodess_Get.ToList();
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
            }
            return ProblemDes_Get;
        }
        /// <summary>
        /// Links a file name and type to a problem description through
        /// pInitialProblemDescriptionFileAdd. Org, store location and user come only from
        /// SecuritySession.UserProfile, with no fallback. When there is no profile, reading it
        /// throws, the exception is caught, and the method returns null.
        /// </summary>
        public async Task<List<InitialProblemDescription>> InitialProblemDescriptionFileAdd(InitialProblemDescription InsertProblemDescriptionFile)
        {
            try
            {
                var Problemdesfile = await clConnObj.ExecuteSQLAsync<InitialProblemDescription>("[sSafety].[pInitialProblemDescriptionFileAdd]", CommandType.StoredProcedure,
                  new SqlParameter[]
                        {
                            clConnObj.GetSqlParam("@rProblmeDescriptionId", System.Data.SqlDbType.Int,InsertProblemDescriptionFile.ProblemDescriptionId.ToString()),
                            clConnObj.GetSqlParam("@FileName", System.Data.SqlDbType.NVarChar,InsertProblemDescriptionFile.FileName),
                            clConnObj.GetSqlParam("@TypeId",System.Data.SqlDbType.NVarChar,InsertProblemDescriptionFile.TypeId),
                            clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rStoreLocationId",System.Data.SqlDbType.Int,SecuritySession.UserProfile.StoreLocationId.ToString()),
                            clConnObj.GetSqlParam("@rIsObsolete",System.Data.SqlDbType.Bit,InsertProblemDescriptionFile.IsObsolete.ToString()),
                            clConnObj.GetSqlParam("@rCreatedUserId",System.Data.SqlDbType.Int,SecuritySession.UserProfile.UserId.ToString()),
                                clConnObj.GetSqlParam("@rUpdatedUserId",System.Data.SqlDbType.Bit,InsertProblemDescriptionFile.IsObsolete.ToString())
                        });
                return Problemdesfile.ToList();
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                // Failure gives null rather than an empty list, so callers must check for null
                // before using the result.
                return null;
            }
        }


    }
}
