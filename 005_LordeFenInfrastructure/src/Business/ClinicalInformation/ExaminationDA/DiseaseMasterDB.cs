/*
 * Reads and writes disease master data, disease systems and habit hygiene rows. Each public method
 * calls one stored procedure in the sExamination schema through clConn and maps the result to
 * DiseaseMaster objects, a scalar or a DataSet. Every method builds its parameters inside a try
 * block and awaits a single call. Any exception is logged with Serilog and swallowed, so the
 * caller gets 0, an empty list, an empty DataSet or, for void tasks, nothing. The only state is
 * the injected connection options, and no method depends on another having been called first.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using Serilog;
using System.Data;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    /// <summary>
    /// Stateless apart from the options, so one instance can serve any sequence of calls.
    /// </summary>
    public class DiseaseMasterDB
    {
        /// <summary>
        /// Kept only to build clConn instances; never read for anything else.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public DiseaseMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Each read builds a new clConn from the stored options. Within one method, the executing
        /// call and every GetSqlParam call therefore run on separate clConn instances.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Inserts one disease under DiseaseData.OrgId and returns the procedure's scalar result as
        /// Int64. A null Code or Title makes Trim throw inside the try block, which is caught, so
        /// the method returns 0.
        /// </summary>
        public async Task<long> CreateDisease(DiseaseMaster DiseaseData)
        {
            long StatusCode = 0;
            string sSQLCommand = "sExamination.pDiseaseMasterAdd";
            try
            {
                // Booleans go out as their ToString text, "True" or "False", typed as Bit. Code
                // and Title are trimmed, so "  A01 " becomes "A01", while Remark is sent exactly
                // as given.
                var lsSQLResult = await clConnObj.ExecuteSQLScalarAsync(sSQLCommand, CommandType.StoredProcedure, new[] {  

                            clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,DiseaseData.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar, DiseaseData.Code.Trim()),
                            clConnObj.GetSqlParam("@rTitle",SqlDbType.NVarChar, DiseaseData.Title.Trim()),
                            clConnObj.GetSqlParam("@rIsGenetic", SqlDbType.Bit, DiseaseData.IsGenetic.ToString()),
                            clConnObj.GetSqlParam("@rIsCommonForExamination", SqlDbType.Bit, DiseaseData.IsCommonForExamination.ToString()),
                            clConnObj.GetSqlParam("@rIsCommon", SqlDbType.Bit, DiseaseData.IsCommon.ToString()),
                            clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,DiseaseData.IsObsolete.ToString()),
                            clConnObj.GetSqlParam("@rIsForOPD",SqlDbType.Bit,DiseaseData.IsForOPD.ToString()),
                            clConnObj.GetSqlParam("@rIsCarryForward", SqlDbType.Bit, DiseaseData.IsCarryForward.ToString()),
                            clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt,DiseaseData.CreatedUserId.ToString()),
                            clConnObj.GetSqlParam("@rRemark",SqlDbType.NVarChar, DiseaseData.Remark),
                            clConnObj.GetSqlParam("@rDiseaseSystemId",SqlDbType.Int, DiseaseData.DiseaseSystemId.ToString()),
                            });

                // Convert.ToInt64 turns a null scalar into 0. The caller therefore sees the same 0
                // for a failed call and for a procedure that returns no value.
                StatusCode = Convert.ToInt64(lsSQLResult);
            }
            catch (Exception ex)
            {
                // The exception is swallowed here, so StatusCode keeps its initial 0.
                Log.Error(ex, ex.Message);
            }
            return StatusCode;

        }
        /// <summary>
        /// Searches diseases using every filter field of DiseaseObject plus IsWildCardSearch, whose
        /// effect is left to the procedure. Unlike CreateDisease and UpdateDisease, Code and Title
        /// are passed untrimmed.
        /// </summary>
        public async Task<List<DiseaseMaster>> GetDiseaseList(DiseaseMaster DiseaseObject, bool IsWildCardSearch)
        {
            List<DiseaseMaster> DiseaseList = new List<DiseaseMaster>();

            string sSQLCommand = "sExamination.pDiseaseMasterGet";

            try
            {
                // The parameter names are sent as written here, including @IsGenetic and @IsForOPD
                // without the r prefix and @rIscomman. They differ from the names CreateDisease
                // uses for the same fields.
                var objList = await clConnObj.ExecuteSQLAsync<DiseaseMaster>(sSQLCommand, CommandType.StoredProcedure, new[] {

                            clConnObj.GetSqlParam("@rId",SqlDbType.Int,DiseaseObject.Id.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,DiseaseObject.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar,DiseaseObject.Code),
                            clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, DiseaseObject.Title),
                            clConnObj.GetSqlParam("@IsGenetic",SqlDbType.Bit,DiseaseObject.IsGenetic.ToString()),
                            clConnObj.GetSqlParam("@IsForOPD",SqlDbType.Bit,DiseaseObject.IsForOPD.ToString()),
                            clConnObj.GetSqlParam("@rIsCommonForExamination",SqlDbType.Bit,DiseaseObject.IsCommonForExamination.ToString()),
                            clConnObj.GetSqlParam("@rIscomman",SqlDbType.Bit,DiseaseObject.IsCommon.ToString()),
                            clConnObj.GetSqlParam("@rIsCarryForward", SqlDbType.Bit, DiseaseObject.IsCarryForward.ToString()),
                            clConnObj.GetSqlParam("@rDiseaseSystemId",SqlDbType.Int, DiseaseObject.DiseaseSystemId.ToString()),
                            clConnObj.GetSqlParam("@rIsWildCardSearch",SqlDbType.Bit,IsWildCardSearch.ToString())

                });
                // If ExecuteSQLAsync returns null, ToList throws and the exception is caught. The
                // method then returns the empty list created above rather than null.
                DiseaseList = objList.ToList<DiseaseMaster>();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return DiseaseList;
        }
        /// <summary>
        /// Reads disease patient history using only OrgId and IsCommon from DiseaseObject; every
        /// other field of the object is ignored.
        /// </summary>
        public async Task<List<DiseaseMaster>> GetDiseasePatientHistoryList(DiseaseMaster DiseaseObject)
        {
            List<DiseaseMaster> DiseaseList = new List<DiseaseMaster>();

            string sSQLCommand = "sExamination.pDiseasePatientHistoryGet";

            try
            {
                // IsCommon is typed as Int here rather than Bit. @rRelationId is always the fixed
                // integer 2, whatever the input.
                var objList = await clConnObj.ExecuteSQLAsync<DiseaseMaster>(sSQLCommand, CommandType.StoredProcedure, new[] {

                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,DiseaseObject.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rIsCommon",SqlDbType.Int,DiseaseObject.IsCommon.ToString()),
                            clConnObj.GetSqlParam("@rRelationId", SqlDbType.Int,2),

                });
                // A null result or any failure leaves DiseaseList as the empty list created above.
                DiseaseList = objList.ToList<DiseaseMaster>();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return DiseaseList;
        }
        /// <summary>
        /// Updates the disease identified by Id and OrgId and returns the scalar as Int32, or 0 on
        /// failure. CreatedUserId is not sent. As in CreateDisease, a null Code or Title throws
        /// inside the try block and yields 0.
        /// </summary>
        public async Task<int> UpdateDisease(DiseaseMaster DiseaseObject)
        {
            int Result = 0;
            string sSQLCommand = "sExamination.pDiseaseMasterModify";
            try
            {
                var lsSQLResult = await clConnObj.ExecuteSQLScalarAsync(sSQLCommand, CommandType.StoredProcedure, new[] {
                             
                            clConnObj.GetSqlParam("@rId",SqlDbType.Int,DiseaseObject.Id.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,DiseaseObject.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar, DiseaseObject.Code.Trim()),
                            clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, DiseaseObject.Title.Trim()),
                            clConnObj.GetSqlParam("@rIsGenetic",SqlDbType.Bit, DiseaseObject.IsGenetic.ToString()),
                            clConnObj.GetSqlParam("@rIsForOPD",  SqlDbType.Bit, DiseaseObject.IsForOPD.ToString()),
                            clConnObj.GetSqlParam("@rIsCarryForward",SqlDbType.Bit, DiseaseObject.IsCarryForward.ToString()),
                            clConnObj.GetSqlParam("@rIsCommonForExamination",SqlDbType.Bit, DiseaseObject.IsCommonForExamination.ToString()),
                            clConnObj.GetSqlParam("@rIsCommon",SqlDbType.Bit, DiseaseObject.IsCommon.ToString()),
                            clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit, DiseaseObject.IsObsolete.ToString()),
                            clConnObj.GetSqlParam("@rRemark",SqlDbType.NVarChar, DiseaseObject.Remark),
                            clConnObj.GetSqlParam("@rDiseaseSystemId",SqlDbType.Int, DiseaseObject.DiseaseSystemId.ToString()),
                            });

                // Convert.ToInt32 throws OverflowException for a scalar beyond Int32 range, for
                // example 3000000000. That exception is caught and leaves Result at 0.
                Result = Convert.ToInt32(lsSQLResult);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;

        }
        /// <summary>
        /// Returns the static disease rows offered for import to OrgId within DiseaseSystemId. On
        /// an exception, the empty DataSet created above is returned.
        /// </summary>
        public async Task<DataSet> BindDiseaseGrid(int OrgId, int DiseaseSystemId)
        {
            DataSet ds = new DataSet();
            string sSQLCommand = "[sExamination].[pBindStaticDiseaseForImport]";
            try
            {
                ds = await clConnObj.getDataSetAsync(sSQLCommand, CommandType.StoredProcedure, new[] {
                         clConnObj.GetSqlParam("@rOrgId",  SqlDbType.Int, OrgId),
                         clConnObj.GetSqlParam("@rDiseaseSystemId",  SqlDbType.Int, DiseaseSystemId),
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;

        }
        /// <summary>
        /// Sends Diseasestr as one NVarChar value for the procedure to process. The value returned
        /// by ExecuteDMLSQLAsync is discarded and exceptions are only logged, so the caller gets no
        /// signal of success or failure.
        /// </summary>
        public async Task ImportDisease(int OrgId, string Diseasestr, long UserId)
        {
            string sSQLCommand = "[sExamination].[pSaveStaticDiseaseForImport]";
            try
            {
                _ = await clConnObj.ExecuteDMLSQLAsync(sSQLCommand, CommandType.StoredProcedure,
                    new[] {
                        clConnObj.GetSqlParam("@rOrgId",  SqlDbType.Int, OrgId),
                         clConnObj.GetSqlParam("@rDiseasestr",  SqlDbType.NVarChar, Diseasestr),
                          clConnObj.GetSqlParam("@rUserId",  SqlDbType.BigInt, UserId.ToString()),
                     });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

        }
        /// <summary>
        /// Takes DiseaseSystemId first and OrgId second, the reverse of BindDiseaseGrid. Callers
        /// passing arguments by position must follow this order, although both values go to the
        /// procedure by name.
        /// </summary>
        public async Task<DataSet> BindDiseaseGridGet(int DiseaseSystemId, int OrgId)
        {
            DataSet ds = new DataSet();
            string sSQLCommand = "[sExamination].[pBindDiseaseGridGet]";
            try
            {
                ds = await clConnObj.getDataSetAsync(sSQLCommand, CommandType.StoredProcedure, new[] {
                         clConnObj.GetSqlParam("@rOrgId",  SqlDbType.Int, OrgId),
                        clConnObj.GetSqlParam("@rDiseaseSystemId",  SqlDbType.Int, DiseaseSystemId),
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;

        }
        /// <summary>
        /// Saves disease system and disease data for OrgId and DiseaseSystemId from the single
        /// string str, recording UserId. Like the import methods, it returns nothing and a failure
        /// shows only in the log.
        /// </summary>
        public async Task SaveDisease(int OrgId, string str, int DiseaseSystemId, long UserId)
        {
            string sSQLCommand = "[sExamination].[pSaveDiseaseSystemAndDisease]";
            try
            {
                _ = await clConnObj.ExecuteDMLSQLAsync(sSQLCommand, CommandType.StoredProcedure,
                    new[] {
                        clConnObj.GetSqlParam("@rOrgId",  SqlDbType.Int, OrgId),
                         clConnObj.GetSqlParam("@rDiseaseSystemId",  SqlDbType.Int, DiseaseSystemId),
                         clConnObj.GetSqlParam("@rStr",  SqlDbType.NVarChar, str),
                          clConnObj.GetSqlParam("@rUserId",  SqlDbType.BigInt, UserId.ToString()),
                     });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

        }
        /// <summary>
        /// Calls the N variant of the save procedure with only OrgId and DiseaseSystemId. No string
        /// payload and no user id are sent.
        /// </summary>
        public async Task SaveDiseaseN(int OrgId, int DiseaseSystemId)
        {
            string sSQLCommand = "[sExamination].[pSaveDiseaseSystemAndDiseaseN]";
            try
            {
                _ = await clConnObj.ExecuteDMLSQLAsync(sSQLCommand, CommandType.StoredProcedure,
                    new[] {
                        clConnObj.GetSqlParam("@rOrgId",  SqlDbType.Int, OrgId),
                         clConnObj.GetSqlParam("@rDiseaseSystemId",  SqlDbType.Int, DiseaseSystemId),
                     });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

        }
        /// <summary>
        /// Returns the static disease system rows for OrgId, or an empty DataSet if the call
        /// throws.
        /// </summary>
        public async Task<DataSet> BindDiseaseSystemGrid(int OrgId)
        {
            DataSet ds = new DataSet();
            string sSQLCommand = "[sExamination].[pBindStaticDiseaseSystemForImport]";
            try
            {
                ds = await clConnObj.getDataSetAsync(sSQLCommand, CommandType.StoredProcedure, new[] {
                         clConnObj.GetSqlParam("@rOrgId",  SqlDbType.Int, OrgId),
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;

        }
        /// <summary>
        /// Returns the static habit hygiene rows for OrgId, or an empty DataSet if the call throws.
        /// </summary>
        public async Task<DataSet> BindHabithygineGrid(int OrgId)
        {
            DataSet ds = new DataSet();
            string sSQLCommand = "[sExamination].[pBindStaticHabithygineForImport]";
            try
            {
                ds = await clConnObj.getDataSetAsync(sSQLCommand, CommandType.StoredProcedure, new[] {
                         clConnObj.GetSqlParam("@rOrgId",  SqlDbType.Int, OrgId),
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;

        }
        /// <summary>
        /// Imports disease systems from Diseasestr for OrgId, sending UserId as BigInt text. The
        /// outcome reaches the caller only through the log.
        /// </summary>
        public async Task ImportDiseaseSystem(int OrgId, string Diseasestr, long UserId)
        {
            DataSet ds = new DataSet();
            string sSQLCommand = "[sExamination].[pSaveStaticDiseaseSystemForImport]";
            try
            {
                _ = await clConnObj.ExecuteDMLSQLAsync(sSQLCommand, CommandType.StoredProcedure,
                    new[] {
                        clConnObj.GetSqlParam("@rOrgId",  SqlDbType.Int, OrgId),
                         clConnObj.GetSqlParam("@rDiseasestr",  SqlDbType.NVarChar, Diseasestr),
                          clConnObj.GetSqlParam("@rUserId",  SqlDbType.BigInt, UserId.ToString()),
                     });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

        }
        public async Task ImportHabitHygine(int OrgId, string Habitstr, long UserId)
        {
            DataSet ds = new DataSet();
            string sSQLCommand = "[sExamination].[pSaveStaticHabitHygineForImport]";
            try
            {
                _ = await clConnObj.ExecuteDMLSQLAsync(sSQLCommand, CommandType.StoredProcedure,
                    new[] {
                        clConnObj.GetSqlParam("@rOrgId",  SqlDbType.Int, OrgId),
                         clConnObj.GetSqlParam("@rDiseasestr",  SqlDbType.NVarChar, Habitstr),
                          clConnObj.GetSqlParam("@rUserId",  SqlDbType.BigInt, UserId.ToString()),
                     });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

        }
        /// <summary>
        /// Lists every static disease row with no filter, mapped to DiseaseMaster. The list is
        /// empty on failure.
        /// </summary>
        public async Task<List<DiseaseMaster>> ExportToExcelStaticDisease()
        {

            List<DiseaseMaster> objList = new List<DiseaseMaster>();
            string sSQLCommand = "[sExamination].[pStaticDiseaseMasterGet]";

            try
            {
                var lobjList = await clConnObj.ExecuteSQLAsync<DiseaseMaster>(sSQLCommand, CommandType.StoredProcedure);
                objList = lobjList.ToList<DiseaseMaster>();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return objList;
        }
        /// <summary>
        /// Only objParam.OrgId is read. A null objParam throws inside the try block and yields an
        /// empty list.
        /// </summary>
        public async Task<List<DiseaseMaster>> ExportToExcelDiseaseSystem(DiseaseMaster objParam)

        {

            List<DiseaseMaster> objList = new List<DiseaseMaster>();
            string sSQLCommand = "[sExamination].[pDiseaseSystemMasterExport]";

            try
            {
                var lobjList = await clConnObj.ExecuteSQLAsync<DiseaseMaster>(sSQLCommand, CommandType.StoredProcedure, new[] {
                       clConnObj.GetSqlParam("@rOrgId",  SqlDbType.Int, objParam.OrgId),
                });
                objList = lobjList.ToList<DiseaseMaster>();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return objList;
        }
        /// <summary>
        /// Exports all static disease system rows with no parameters, as a list that is empty on
        /// failure.
        /// </summary>
        public async Task<List<DiseaseMaster>> ExportToExcelStaticDiseaseSystem()
        {
            List<DiseaseMaster> objList = new List<DiseaseMaster>();
            string sSQLCommand = "[sExamination].[pStaticDiseaseSystemMasterExport]";

            try
            {
                var lobjList = await clConnObj.ExecuteSQLAsync<DiseaseMaster>(sSQLCommand, CommandType.StoredProcedure);
                objList = lobjList.ToList<DiseaseMaster>();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return objList;
        }
        /// <summary>
        /// Returns the static disease system rows with no filter as a DataSet, or an empty DataSet
        /// if the call throws.
        /// </summary>
        public async Task<DataSet> BindDiseaseSystem()
        {
            DataSet ds = new DataSet();
            string sSQLCommand = "[sExamination].[pBindStaticDiseaseSystemGet]";
            try
            {
                ds = await clConnObj.getDataSetAsync(sSQLCommand, CommandType.StoredProcedure);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
    }
}
