/*
 * Reads and writes examination records through stored procedures: past history, existing diseases,
 * the disease and complaint masters, exposure hazards by area, popup alerts, "other" remarks and
 * accident logs. Each method turns its arguments into SqlParameter values with
 * clConnObj.GetSqlParam and runs one procedure through the shared clConnObj. Reads map rows onto
 * entity types, sometimes after registering name pairs with customMapper. Writes convert the
 * returned scalar to a long. Every method catches any exception, logs it with Serilog and returns
 * a fallback (empty list, null, 0 or DateTime.MinValue) rather than throwing. Callers therefore
 * have to check for these fallbacks.
 */
using Microsoft.Data.SqlClient;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;


namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public partial class ExaminationDB
    {


       /// <summary>
       /// Returns all past-history rows for one participant within one examination context, with
       /// every input taken from fields of the Disease passed in. If the procedure returns nothing
       /// or any step throws, the result is an empty list, so a caller cannot tell a failure from a
       /// participant with no history.
       /// </summary>
       public async Task<List<Disease>> GetHistory_ExamiantionAll(Disease ExistingDiseaseDataObject)
        {
            string _PastHistoryGetStoredProcedureName = "[sExamination].[pPastHistoryGet_NEW]";
            Disease ExistingDiseaseData = new Disease();
            List<Disease> ExistingDiseaseList = new List<Disease>();
            try
            {
                // Pairs of column and property names given to customMapper for Disease. They are
                // registered again on every call, just before the read that builds the Disease
                // objects.
                Dictionary<string, string> CustomMappingClient = new Dictionary<string, string>{
                    { "Remark", "DieseaseRemark" },
                    { "HistoryDetailId", "DetailId" },
                    { "DurationUnitId", "DurationId" },
                    { "Title", "DiseaseType" },
                    { "RelationshipId", "RelationId" },
                    { "HistoryId", "Id" },
                    { "Relations", "RelationalName" },
                };
                clConnObj.customMapper<Disease>(CustomMappingClient);

                // Each value is turned into a string with ToString and typed by the SqlDbType
                // beside it. The argument's SourceId travels here as @rExaminationId, while
                // GetExistingDisease sends the same field as @rSourceId.
                IEnumerable<Disease> ExistingDiseaseDataList = await clConnObj.ExecuteSQLAsync<Disease>(_PastHistoryGetStoredProcedureName, CommandType.StoredProcedure,
                new SqlParameter[] {
                            clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, ExistingDiseaseDataObject.ParticipantSourceId.ToString()),
                              clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.BigInt, ExistingDiseaseDataObject.ParticipantSourceTypeId.ToString()),
                              clConnObj.GetSqlParam("@rExaminationId",SqlDbType.BigInt,ExistingDiseaseDataObject.SourceId.ToString()),
                               clConnObj.GetSqlParam("@rSourceTypeId",SqlDbType.Int,ExistingDiseaseDataObject.SourceTypeId.ToString()),
                              clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,ExistingDiseaseDataObject.OrgId.ToString()),
                              clConnObj.GetSqlParam("@rIsLastHabitDetailAuto",SqlDbType.Bit,ExistingDiseaseDataObject.IsLastHabitDetailAuto.ToString())
                });
                // ToList runs inside the try, so an error raised while the rows are enumerated is
                // caught and logged like any other.
                ExistingDiseaseList = ExistingDiseaseDataList.ToList();
            }
            catch (Exception ex)
            {
                // The failure is only logged. The list is assigned only after a full read, so it
                // is still empty when returned here.
                Log.Error(ex, ex.Message);
            }


            return ExistingDiseaseList;
        }


        /// <summary>
        /// Runs the existing-disease procedure with the same six inputs as the history read and
        /// returns only the first row. It returns null when there are no rows or when anything
        /// throws.
        /// </summary>
        public async Task<Disease> GetExistingDisease(Disease ExistingDiseaseDataObject)
        {
            string _ExistingDiseaseGetStoredProcedureName = "sExamination.pExistingDiseaseGet";
            Disease ExistingDiseaseData = null;
            try
            {
                Dictionary<string, string> CustomMappingClient = new Dictionary<string, string>{
                    { "ExistingDiseaseId", "Id" },
                   
                };
                // Only the existing-disease id is paired here. Disease gets other pairs in
                // GetHistory_ExamiantionAll, so each method registers its own pairs right before
                // its own read.
                clConnObj.customMapper<Disease>(CustomMappingClient);

                IEnumerable<Disease> ExistingDiseaseDataList = await clConnObj.ExecuteSQLAsync<Disease>(_ExistingDiseaseGetStoredProcedureName, CommandType.StoredProcedure,
                new SqlParameter[] {
                              clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, ExistingDiseaseDataObject.ParticipantSourceId.ToString()),
                              clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.BigInt, ExistingDiseaseDataObject.ParticipantSourceTypeId.ToString()),
                              clConnObj.GetSqlParam("@rSourceId",SqlDbType.BigInt,ExistingDiseaseDataObject.SourceId.ToString()),
                               clConnObj.GetSqlParam("@rSourceTypeId",SqlDbType.Int,ExistingDiseaseDataObject.SourceTypeId.ToString()),
                              clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,ExistingDiseaseDataObject.OrgId.ToString()),
                              clConnObj.GetSqlParam("@rIsLastHabitDetailAuto",SqlDbType.Bit,ExistingDiseaseDataObject.IsLastHabitDetailAuto.ToString())
                });
                // FirstOrDefault drops any rows after the first and yields null for an empty
                // result.
                ExistingDiseaseData = (ExistingDiseaseDataList).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ExistingDiseaseData;
        }

        /// <summary>
        /// Lists disease master rows filtered by organisation, the IsCommon flag and the
        /// CurrentAlphabet string, which is passed through unchanged. No customMapper pairs are
        /// registered for DiseaseMaster before this read. On failure the empty list is returned.
        /// </summary>
        public async Task<List<DiseaseMaster>> GetDiseaseList(DiseaseMaster DiseaseMasterObject, string CurrentAlphabet)
        {
            List<DiseaseMaster> DiseaseMasterList = new List<DiseaseMaster>();
            string StrStoredProcedureName = "[sExamination].[pDiseaseForExistingDiseaseGet]";
            try
            {
               

                IEnumerable<DiseaseMaster> DiseaseMasterListData = await clConnObj.ExecuteSQLAsync<DiseaseMaster>(StrStoredProcedureName, CommandType.StoredProcedure,
                new SqlParameter[] {
                              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, DiseaseMasterObject.OrgId.ToString()),
                              clConnObj.GetSqlParam("@rIsCommon", SqlDbType.Int, DiseaseMasterObject.IsCommon.ToString()),
                              clConnObj.GetSqlParam("@rCurrentAlphabet",SqlDbType.NVarChar,CurrentAlphabet),
                             
                    });

                DiseaseMasterList = DiseaseMasterListData.ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return DiseaseMasterList;
        }



        /// <summary>
        /// Collects record ids for one examination and area. Each result row contributes three
        /// longs, so the list length is always a multiple of three unless a parse fails partway.
        /// </summary>
        public async Task<List<long>> GetExaminationAreaRecordId(long examinationId,int AreaId)
        {
            List<long> IdList = new List<long>();

          
            long Id = 0;
      
            string StrStoredProcedureName = "[sExamination].[pExaminationTableIdGet]";
                try
                {
               
              using IDataReader ExaminationExaminationListData = await clConnObj.getIDataReaderAsync(StrStoredProcedureName, CommandType.StoredProcedure,
                      new SqlParameter[] {
                              clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, examinationId.ToString()),
                              clConnObj.GetSqlParam("@rAreaId", SqlDbType.Int, AreaId.ToString()),
            });


                // Each row adds its ids in the fixed order ID, ID1, ID2. For example, rows (5,6,7)
                // and (8,9,10) yield [5,6,7,8,9,10], and callers must read the list in strides of
                // three.
                while (ExaminationExaminationListData.Read())
                {
                    Id = 0;
                    // long.Parse on the column's string form throws FormatException for a NULL
                    // column, because DBNull gives an empty string. The catch then ends the loop
                    // with the ids already added, so a failure at the second row's ID1 leaves 4
                    // entries.
                    Id = long.Parse(ExaminationExaminationListData["ID"].ToString());
                    IdList.Add(Id);
                    Id = long.Parse(ExaminationExaminationListData["ID1"].ToString());
                    IdList.Add(Id);
                    Id = long.Parse(ExaminationExaminationListData["ID2"].ToString());
                    IdList.Add(Id);
                }
               
            }
            catch (Exception ex)
                {
                    Log.Error(ex, ex.Message);
                }
                // Holds whatever was added before any failure, or nothing if the reader call
                // itself threw.
                return IdList;
            }

        /// <summary>
        /// Runs the removal procedure for one examination and returns its scalar as a long. The
        /// result is 0 when the call throws, when the scalar is null, or when the scalar is not
        /// numeric, because the FormatException is caught.
        /// </summary>
        public async Task<long> DeleteExaminationRecord(long SourceId)
        {
            long ReturnCode = 0;


            string StrStoredProcedureName = "[sExamination].[pExaminationRecordRemove]";
            try
            {
                // Convert.ToInt64 on a null string returns 0 rather than throwing, so a procedure
                // that returns no scalar reads the same as a failure.
                ReturnCode = Convert.ToInt64((await clConnObj.ExecuteSQLScalarAsync(StrStoredProcedureName, CommandType.StoredProcedure,
                new SqlParameter[] {
                              clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, SourceId.ToString()),
                })));


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnCode;
        }


        /// <summary>
        /// Returns the exposure hazard list for one organisation. It returns null, not an empty
        /// list, when there are no rows or the read fails.
        /// </summary>
        public async Task<List<ExposureOrganizationMaster>> GetExposureHazardOrganizationMasterList(int orgId)
        {
            List<ExposureOrganizationMaster> ExposureOrganizationMasterList = new List<ExposureOrganizationMaster>();


            string StrStoredProcedureName = "[sExamination].[pExposureHazardMasterListGet]";
            try
            {
                Dictionary<string, string> CustomMappingClient = new Dictionary<string, string>{
                    { "ExposureHazardMasterOrganizationId", "Id" },
                   
                };
                // Maps the hazard-organisation id pair onto ExposureOrganizationMaster just before
                // the read.
                clConnObj.customMapper<ExposureOrganizationMaster>(CustomMappingClient);

                IEnumerable<ExposureOrganizationMaster> ExposureOrganizationMasterData = await clConnObj.ExecuteSQLAsync<ExposureOrganizationMaster>(StrStoredProcedureName, CommandType.StoredProcedure,
                        new SqlParameter[] {
                              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
        });

                ExposureOrganizationMasterList = ExposureOrganizationMasterData.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // The count check covers both an empty result and a caught failure, since the list
            // then stays empty. Callers must null-check, unlike GetDiseaseList, which hands back
            // an empty list.
            if (ExposureOrganizationMasterList.Count <= 0)
            {
                return null;
            }
            return ExposureOrganizationMasterList;


        }

        /// <summary>
        /// Sends each area-exposure entry to the add procedure one at a time and returns a single
        /// status. An empty list makes no calls and returns 0, and a null list throws inside the
        /// try, which also returns 0.
        /// </summary>
        public async Task<long> CreateAreaExposureMaster(List<ExaminationArea> areaExposureOrganizationList)
        {
            long StatusCode = 0;
            string _AreaOrganizationMasterAdd = "[sExamination].[pAreaExposureMasterAdd]";
            try
            {

                // Each call is awaited before the next starts. If one throws, the loop stops,
                // later items are never sent, and calls already made for earlier items are not
                // undone here.
                foreach (var items in areaExposureOrganizationList)
                {
                    string statusData = await clConnObj.ExecuteSQLScalarAsync(_AreaOrganizationMasterAdd, CommandType.StoredProcedure,
                    new SqlParameter[] {
                              clConnObj.GetSqlParam("@rId", SqlDbType.Int,items.Id.ToString()),
                              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,items.OrgId.ToString()),
                              clConnObj.GetSqlParam("@rExposureHarzardId", SqlDbType.Int,items.ExposureHazardId.ToString()),
                              clConnObj.GetSqlParam("@rAreaId", SqlDbType.Int,items.AreaId.ToString()),
                                 clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,items.Selected.ToString()),
                              clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt,items.CreatedUserId.ToString()),

                      });
                    // StatusCode is overwritten on every pass, so only the last item's result
                    // survives. For example, three items returning 11, 12 and 13 give 13.
                    StatusCode = Convert.ToInt64(statusData);
                }


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // After a failure, this holds the status of the last item that succeeded, or 0 if the
            // first one failed.
            return StatusCode;
        }


        public async Task<List<ExaminationArea>> GetAreaExposureHazardList(int orgId, int ExposureId, int AreaType)
        {
            List<ExaminationArea> AreaList = new List<ExaminationArea>();

            string StrStoredProcedureName = "[sExamination].[pAreaExposureHazardListGet]";


            try
            {
                Dictionary<string, string> CustomMappingClient = new Dictionary<string, string>{
                    { "ExposureAreaId", "Id" }

                  

                };
                // Maps the exposure-area id pair onto ExaminationArea before the read.
                clConnObj.customMapper<ExaminationArea>(CustomMappingClient);


                IEnumerable<ExaminationArea> AreaListData = await clConnObj.ExecuteSQLAsync<ExaminationArea>(StrStoredProcedureName, CommandType.StoredProcedure,
                        new SqlParameter[] {
                              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                              clConnObj.GetSqlParam("@rExposureHazardId", SqlDbType.Int, ExposureId.ToString()),
                              clConnObj.GetSqlParam("@rAreaId", SqlDbType.Int, AreaType.ToString()),
        });

                AreaList = AreaListData.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // An empty list becomes null here, so a caught exception and a genuinely empty result
            // look the same to the caller.
            if (AreaList.Count <= 0)
            {
                return null;
            }
            return AreaList;
        }

        /// <summary>
        /// Adds or saves one complaint master entry with its level and parent and returns the
        /// procedure's scalar as a long. A null Title makes Title.ToString() throw inside the try,
        /// so that case returns 0.
        /// </summary>
        public async Task<long> CreateComplaintMaster(Complaint ComplaintData)
        {
            long StatusCode = 0;
            string _ComplaintAddStoredProcedureName = "sExamination.pComplaintMasterAdd";
            try
            {

                string statusData = await clConnObj.ExecuteSQLScalarAsync(_ComplaintAddStoredProcedureName, CommandType.StoredProcedure,
                    new SqlParameter[] {
                              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ComplaintData.OrgId.ToString()),
                              clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, ComplaintData.Id.ToString()),
                              clConnObj.GetSqlParam("@rLevelId", SqlDbType.Int, ComplaintData.LevelId.ToString()),
                              clConnObj.GetSqlParam("@rParentId", SqlDbType.BigInt, ComplaintData.ParentId.ToString()),
                              clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, ComplaintData.Title.ToString()),
                      });
                // A null scalar converts to 0, and a non-numeric one throws FormatException, which
                // is caught, so it also returns 0.
                StatusCode = Convert.ToInt64(statusData);


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }


        /// <summary>
        /// Lists complaint master entries for one organisation and level, filtered by
        /// CurrentAlphabet as given. On failure the empty list is returned.
        /// </summary>
        public async Task<List<Complaint>> GetComplaintMasterList(int OrgId, int LevelId, string CurrentAlphabet)
        {

            List<Complaint> ListObject = new List<Complaint>();


            string StrStoredProcedureName = "[sExamination].[pComplaintMasterGet]";
            try
            {
             

                IEnumerable<Complaint> ListData = await clConnObj.ExecuteSQLAsync<Complaint>(StrStoredProcedureName, CommandType.StoredProcedure,
                        new SqlParameter[] {
                              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                             clConnObj.GetSqlParam("@rLevelId", SqlDbType.Int, LevelId.ToString()),
                              clConnObj.GetSqlParam("@rCurrentAlphabet",SqlDbType.NVarChar, CurrentAlphabet),
                    });

                ListObject = ListData.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return ListObject;
        }

        /// <summary>
        /// Removes one complaint master entry within an organisation. The scalar is converted to
        /// long, with 0 for a null scalar or any caught failure.
        /// </summary>
        public async Task<long> RemoveComplaint(long Id, int OrgId)
        {
            long StatusCode = 0;
            string StrStoredProcedureName = "sExamination.pComplaintMasterRemove";
            try
            {
                StatusCode = Convert.ToInt64((await clConnObj.ExecuteSQLScalarAsync(StrStoredProcedureName, CommandType.StoredProcedure,
                new SqlParameter[]
                {
                              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,OrgId.ToString()),
                              clConnObj.GetSqlParam("@rId", SqlDbType.BigInt,Id.ToString())
                })));


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }

        /// <summary>
        /// Links a complaint to a source record with a remark and returns the procedure's scalar as
        /// a long. Remark is passed without ToString, so a null remark reaches GetSqlParam as null
        /// rather than throwing here.
        /// </summary>
        public async Task<long> CreateComplaint(Complaint ComplaintData)
        {
            long StatusCode = 0;
            string _ComplaintAddStoredProcedureName = "sExamination.pComplaintAdd";
            try
            {

                string statusData = await clConnObj.ExecuteSQLScalarAsync(_ComplaintAddStoredProcedureName, CommandType.StoredProcedure,
                    new SqlParameter[] {
                              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ComplaintData.OrgId.ToString()),
                              clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, ComplaintData.Id.ToString()),
                              clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, ComplaintData.SourceId.ToString()),
                              clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, ComplaintData.SourceTypeId.ToString()),
                              clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, ComplaintData.Remark),
                    
                      });
                StatusCode = Convert.ToInt64(statusData);


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }

        /// <summary>
        /// Although the name says list, it returns a single Complaint: the first row for the
        /// organisation and source, or null.
        /// </summary>
        public async Task<Complaint> GetComplaintList(Complaint ComplaintDataObject)
        {
            List<Complaint> ListObject = new List<Complaint>();
            Complaint ComplaintData = null;


            string StrStoredProcedureName = "[sExamination].[pComplaintGet]";
            try
            {
              IEnumerable<Complaint> ListData = await clConnObj.ExecuteSQLAsync<Complaint>(StrStoredProcedureName, CommandType.StoredProcedure,
                        new SqlParameter[] {
                              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ComplaintDataObject.OrgId.ToString()),
                             clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, ComplaintDataObject.SourceId.ToString()),

                    });

                ListObject = ListData.ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // FirstOrDefault runs after the catch, so a failed read, where ListObject is still
            // empty, gives null.
            ComplaintData = ListObject.FirstOrDefault();
            return ComplaintData;
        }

        /// <summary>
        /// Adds or saves the popup alert for one participant, recording the updating user. It
        /// returns the scalar as a long, with 0 for a null scalar or any failure.
        /// </summary>
        public async Task<long> CreatePopupAlert(PopupAlert PopupAlertData)
        {
            long StatusCode = 0;
            string _PopAlertAddStoredProcedureName = "sExamination.pPopupAlertAdd";
            try
            {

                string statusData = await clConnObj.ExecuteSQLScalarAsync(_PopAlertAddStoredProcedureName, CommandType.StoredProcedure,
                    new SqlParameter[] {
                              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, PopupAlertData.OrgId.ToString()),
                              clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, PopupAlertData.Id.ToString()),
                              clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, PopupAlertData.ParticipantSourceId.ToString()),
                              clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, PopupAlertData.ParticipantSourceTypeId.ToString()),
                              clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, PopupAlertData.Remark),
                              clConnObj.GetSqlParam("@rUpdateUserId", SqlDbType.BigInt, PopupAlertData.UpdateUserId.ToString()),
                    
                      });
                StatusCode = Convert.ToInt64(statusData);


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }

        /// <summary>
        /// Fetches the popup alert for one participant within an organisation. Only the first row
        /// is kept, and null is returned when there is none or the read throws.
        /// </summary>
        public async Task<PopupAlert> GetPopupAlert(PopupAlert PopupAlertDataObject)
        {
            PopupAlert PopupAlertData = null;

            string _PopupAlertGetStoredProcedureName = "[sExamination].[pPopupAlertGet]";
            try
            {
              
               IEnumerable<PopupAlert> PopupAlertDataList = await clConnObj.ExecuteSQLAsync<PopupAlert>(_PopupAlertGetStoredProcedureName, CommandType.StoredProcedure,
                        new SqlParameter[] {
                              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, PopupAlertDataObject.OrgId.ToString()),
                              clConnObj.GetSqlParam("@rParticipantSourceId",SqlDbType.BigInt,PopupAlertDataObject.ParticipantSourceId.ToString()),
                              clConnObj.GetSqlParam("@rParticipantSourceTypeId",SqlDbType.Int,PopupAlertDataObject.ParticipantSourceTypeId.ToString())
                    });

               PopupAlertData = (PopupAlertDataList).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return PopupAlertData;
        }

        /// <summary>
        /// Returns the previous examination date for an id and area. The int AreaId is sent as a
        /// BigInt parameter.
        /// </summary>
        public async Task<DateTime> GetExaminationPreviousDate(long Id,int AreaId)
        {
           DateTime Previousdate = DateTime.MinValue;

            string StrStoredProcedureName = "[sExamination].[pExaminationPreviousDateGet]";
            try
            {

                // FirstOrDefault over DateTime values yields DateTime.MinValue for an empty
                // result. That is also the starting value, so no row and a failure both return
                // DateTime.MinValue.
                Previousdate = (await clConnObj.ExecuteSQLAsync<DateTime>(StrStoredProcedureName, CommandType.StoredProcedure,
                        new SqlParameter[] {
                              clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, Id.ToString()),
                              clConnObj.GetSqlParam("@rAreaId", SqlDbType.BigInt, AreaId.ToString()),
                }
                )).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Previousdate;
        }

        /// <summary>
        /// Saves the free-text remark for a source record and returns the scalar as a long. It
        /// returns 0 on a null scalar or any caught failure.
        /// </summary>
        public async Task<long> CreateOther(Other Other)
        {
            long StatusCode = 0;
            string CreateOtherStoredProcedureName = "sExamination.pOtherAdd";

            try
            {
                string statusData = await clConnObj.ExecuteSQLScalarAsync(CreateOtherStoredProcedureName, CommandType.StoredProcedure,
                 new SqlParameter[] {
                              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Other.OrgId.ToString()),
                              clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, Other.Id.ToString()),
                              clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, Other.SourceId.ToString()),
                              clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, Other.Remark)
                 });
                StatusCode = Convert.ToInt64(statusData);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }

        /// <summary>
        /// Returns the first "other" row for the source record, or null when there is none or the
        /// read throws.
        /// </summary>
        public async Task<Other> GetOther(long SourceId)
        {
            Other OtherData = null;
            string GetOtherStoredProcedureName = "sExamination.pOtherGet";

            try
            {
                OtherData = (await clConnObj.ExecuteSQLAsync<Other>(GetOtherStoredProcedureName, CommandType.StoredProcedure,
                 new SqlParameter[] {
                              clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, SourceId.ToString()),
                 })).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return OtherData;
        }
        /// <summary>
        /// Saves one accident log in a single procedure call. Incident and reporting times go as
        /// NVarChar strings, while the matching dates go as DateTime parameters built from their
        /// string forms. The scalar comes back as a long, with 0 for a null scalar or any caught
        /// failure.
        /// </summary>
        public async Task<long> CreateAccidentLog(AccidentLog AccidentLog)
        {
            long StatusCode = 0;
            string CreateAccidentStoredProcedureName = "sExamination.pAccidentLogAdd";

            try
            {
                string statusData = await clConnObj.ExecuteSQLScalarAsync(CreateAccidentStoredProcedureName, CommandType.StoredProcedure,
                 new SqlParameter[] {
                              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, AccidentLog.OrgId.ToString()),
                              clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, AccidentLog.Id.ToString()),
                              clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt,AccidentLog.ExaminationId.ToString()),
                              clConnObj.GetSqlParam("@rIncidentTime", SqlDbType.NVarChar, AccidentLog.IncidentTime),
                              clConnObj.GetSqlParam("@rIncidentDate", SqlDbType.DateTime, AccidentLog.IncidentDate.ToString()),
                              clConnObj.GetSqlParam("@rReportingTime", SqlDbType.NVarChar, AccidentLog.ReportingTime),
                              clConnObj.GetSqlParam("@rReportingDate", SqlDbType.DateTime, AccidentLog.ReportingDate.ToString()),
                              clConnObj.GetSqlParam("@rPlaceofIncident", SqlDbType.NVarChar, AccidentLog.PlaceofIncident),
                              clConnObj.GetSqlParam("@rIncidentRemark", SqlDbType.NVarChar, AccidentLog.IncidentRemark),
                              clConnObj.GetSqlParam("@rNatureAndExtant", SqlDbType.NVarChar, AccidentLog.NatureAndExtant),
                              clConnObj.GetSqlParam("@rTreatmentRemark", SqlDbType.NVarChar, AccidentLog.TreatmentRemark),
                              clConnObj.GetSqlParam("@rTransportationToOhcId", SqlDbType.Int, AccidentLog.TransportationToOhcId.ToString()),
                              clConnObj.GetSqlParam("@rTransportationFromOhcId", SqlDbType.Int, AccidentLog.TransportationFromOhcId.ToString()),
                              clConnObj.GetSqlParam("@rIsPPEUsed", SqlDbType.Bit, AccidentLog.IsPPEUsed.ToString()),
                              clConnObj.GetSqlParam("@rIsAvoidedByPPE", SqlDbType.Bit, AccidentLog.IsAvoidedByPPE.ToString()),
                              clConnObj.GetSqlParam("@rCauseId", SqlDbType.Int,AccidentLog.CauseId.ToString()),
                              clConnObj.GetSqlParam("@rBodyPartIds", SqlDbType.NVarChar,AccidentLog.BodyPartIds.ToString()),
                              clConnObj.GetSqlParam("@rBodySideId", SqlDbType.Int, AccidentLog.BodySideId.ToString()),
                              clConnObj.GetSqlParam("@rIncidentTypeId", SqlDbType.Int,AccidentLog.IncidentTypeId.ToString()),
                              clConnObj.GetSqlParam("@rLegalPointId", SqlDbType.Int, AccidentLog.LegalPointId.ToString()),
                              clConnObj.GetSqlParam("@rShiftId", SqlDbType.Int, AccidentLog.ShiftId.ToString()),
                              clConnObj.GetSqlParam("@rFurtherActionId", SqlDbType.Int, AccidentLog.FurtherActionId.ToString()),
                              clConnObj.GetSqlParam("@rTreatmentType", SqlDbType.Int, AccidentLog.TreatmentTypeId.ToString()),
                              clConnObj.GetSqlParam("@rActWAcc", SqlDbType.NVarChar, AccidentLog.ActivityWAccident),
                              clConnObj.GetSqlParam("@rEmployeeCompanyId", SqlDbType.Int, AccidentLog.ActivityWAccident.ToString()),
                              clConnObj.GetSqlParam("@rIncidentLogFields", SqlDbType.NVarChar, AccidentLog.IncidentLogFields),
                            
                 });
                // An exception from any ToString above on a null field is caught like a database
                // error, so it also returns 0.
                StatusCode = Convert.ToInt64(statusData);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }

        /// <summary>
        /// Returns the accident log for the source record: the first row only, or null when none
        /// exists or the read throws.
        /// </summary>
        public async Task<AccidentLog> GetAccidentLog(long SourceId)
        {
            AccidentLog AccidentLogData = null;
            string GetAccidentStoredProcedureName = "sExamination.pAccidentLogGet";

            try
            {
                AccidentLogData = (await clConnObj.ExecuteSQLAsync<AccidentLog>(GetAccidentStoredProcedureName, CommandType.StoredProcedure,
                 new SqlParameter[] {
                              clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, SourceId.ToString()),
                 })).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return AccidentLogData;
        }

        /// <summary>
        /// Looks up a disease master entry by title and returns only the first match, or null. A
        /// null DiseaseName makes ToString throw inside the try, so that case returns null too.
        /// </summary>
        public async Task<Disease>  GetOPDQuickDiseaseList(string DiseaseName)
        {
            List<Disease> DiseaseMasterList = new List<Disease>();
            string DiseaseMasterStoredProcedureName = "sExamination.pDiseaseMasterGet";
            Disease DiseaseData = null;
            try
            {
                   // Id is paired with DiseaseId here, while GetHistory_ExamiantionAll and
                   // GetExistingDisease pair other names with Id. These pairs are therefore
                   // registered again before this read.
                   Dictionary<string, string>CustomMappingClient = new Dictionary<string, string>{
                    {"Id", "DiseaseId"},
                    {"Title", "DiseaseType"},

                  

                };
                clConnObj.customMapper<Disease>(CustomMappingClient);
                DiseaseMasterList= (await clConnObj.ExecuteSQLAsync<Disease>(DiseaseMasterStoredProcedureName, CommandType.StoredProcedure,
                        new SqlParameter[] {
                              clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar,DiseaseName.ToString()),                           
                          })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Taken after the catch, so a failed read, which leaves the list empty, returns null.
            DiseaseData = DiseaseMasterList.FirstOrDefault();
            return DiseaseData;
        }
    }
}
