/*
 * Saves and reads an examination's past disease history, habit and hygiene record, allergies and
 * lookup lists by calling stored procedures through the shared clConnObj helper. Habit and allergy
 * saves run in two steps: a header procedure returns a new id, and each detail row is then written
 * under that id. The readers for habit, allergy and habit-type rows register a column-to-property
 * map on clConnObj for the row type right before their query, so the result columns land on the
 * right properties. Every database method catches any exception, logs it through Serilog and
 * returns a fallback value (-1, 0, null or an empty list) instead of throwing.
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
        /// This function is for SAVE Disease PastHistory  to the database.
        /// </summary>
        /// <param name="PastHistoryData"></param>
        /// <returns></returns>
        public async Task<long> CreateDiseasePastHistory(Disease PastHistoryData)
        {
            // Stays 0 unless the procedure returns a positive scalar, so an exception or an empty
            // scalar both end in -1 below.
            long Result = 0;
            string _Query = "sExamination.pDiseasePastHistoryAdd";
            try
            {
                // Each value is passed as a string with an explicit SqlDbType. Duration and
                // DurationId are nullable, so each picks one of two parameter builds depending on
                // HasValue. DetailId is sent as @rHistoryDetailId and RelationId as
                // @rRelationshipId, so the property and parameter names differ.
                var objScalar = await clConnObj.ExecuteSQLScalarAsync(_Query, CommandType.StoredProcedure,
                                                                                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(PastHistoryData.OrgId)),
                                                                                     clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, Convert.ToString(PastHistoryData.Id)),
                                                                                     clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.BigInt, Convert.ToString(PastHistoryData.ParticipantSourceTypeId)),
                                                                                     clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, Convert.ToString(PastHistoryData.ParticipantSourceId)),
                                                                                     clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, Convert.ToString(PastHistoryData.IsObsolete)),
                                                                                     clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, PastHistoryData.Remark),
                                                                                     clConnObj.GetSqlParam("@rSurgeryRemark", SqlDbType.NVarChar, PastHistoryData.SurgeryRemark),
                                                                                     clConnObj.GetSqlParam("@rIsSurgerydone", SqlDbType.Bit, Convert.ToString(PastHistoryData.IsSurgerydone)),
                                                                                     clConnObj.GetSqlParam("@rHistoryDetailId", SqlDbType.BigInt, Convert.ToString(PastHistoryData.DetailId)),
                                                                                     clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, Convert.ToString(PastHistoryData.SourceId)),
                                                                                     PastHistoryData.Duration.HasValue ?
                                                                                     clConnObj.GetSqlParam("@rDuration", SqlDbType.Int, Convert.ToString(PastHistoryData.Duration)) : clConnObj.GetSqlParam("@rDuration", SqlDbType.Int, Convert.ToString(DBNull.Value)),
                                                                                     PastHistoryData.DurationId.HasValue ?
                                                                                     clConnObj.GetSqlParam("@rDurationUnitId", SqlDbType.Int, Convert.ToString(PastHistoryData.DurationId)) : clConnObj.GetSqlParam("@rDurationUnitId", SqlDbType.Int, Convert.ToString(DBNull.Value)),
                                                                                     clConnObj.GetSqlParam("@rDiseaseRemark", SqlDbType.NVarChar, PastHistoryData.DieseaseRemark),
                                                                                     clConnObj.GetSqlParam("@rRelationshipId", SqlDbType.Int, Convert.ToString(PastHistoryData.RelationId)),
                                                                                     clConnObj.GetSqlParam("@rDiseaseId", SqlDbType.Int, Convert.ToString(PastHistoryData.DiseaseId))
                                                                                    );

                // Convert.ToInt64 turns a null reference into 0, but throws on DBNull or text that
                // is not a number. The throw is caught below, so the caller then sees -1.
                Result = Convert.ToInt64(objScalar);
            }
            catch (Exception ex)
            {
                // Only the exception and its message are logged. Nothing is rethrown, so the
                // caller learns of the failure only from the -1.
                Log.Error(ex, ex.Message);
            }
            // Any non-positive scalar is flattened into -1. For example, a scalar of 0 or -5 both
            // come back as -1, while 42 comes back as 42.
            if (Result > 0)
            { return Result; }
            else
            {
                return -1;
            }
        }






        /// <summary>
        /// This function is for Getting List of Duration
        /// </summary>
        /// <returns></returns>
        public async Task<List<DurationUnitExamination>> GetDurationExamintionList()
        {
            // Starts as an empty list, so after a failed call the count check below still works
            // and yields null.
            List<DurationUnitExamination> ListObject = new List<DurationUnitExamination>();
            String _Query = "sExamination.pDurationUnitGet";
            try
            {

                // The procedure takes no parameters, so every call returns the same unit list.
                ListObject = (await clConnObj.ExecuteSQLAsync<DurationUnitExamination>(_Query, CommandType.StoredProcedure
                                                                    )).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Callers get null both when the procedure returns no rows and when it throws; they
            // cannot tell an empty table from a failure.
            if (ListObject.Count > 0)
            {
                return ListObject;
            }
            else { return null; }

        }





        /// <summary>
        /// This function is for Getting Duration Number
        /// </summary>
        /// <returns></returns>
        public List<DurationUnitExamination> GetExaminationDurationlNumber()
        {
            // Builds the duration numbers in memory with no database call, so this method is
            // synchronous and needs no error handling.
            DurationUnitExamination ObjUnit;
            List<DurationUnitExamination> ListObject = new List<DurationUnitExamination>();
            // Produces nine entries with Number 1 through 9 in ascending order, for example the
            // third entry has Number 3.
            for (int i = 1; i <= 9; i++)
            {
                // A new object is created on each pass, so every call returns new instances that
                // callers can mark as selected without affecting other lists.
                ObjUnit = new DurationUnitExamination();
                ObjUnit.Number = i;
                ObjUnit.Selected = false;
                ListObject.Add(ObjUnit);
            }
            if (ListObject.Count > 0)
            {
                return ListObject;
            }
            else { return null; }
        }





        /// <summary>
        /// This function is for SAVE HabitHygine.
        /// </summary>
        /// <param name="HabitHygineData"></param>
        /// <param name="HabitHygineList"></param>
        /// <returns></returns>
        public async Task<long> CreatehabitHygine(HabitHygine HabitHygineData, List<HabitHygine> HabitHygineList)
        {
            // Header id from pHabitHygineAdd. It stays 0 if the header call throws, which forces
            // -1 below.
            long Result = 0;
            // Status of the detail step. It stays 0 only when an exception is raised; the else
            // branch sets it to 1 when there is no detail work to do.
            long StatusHistoryDetail = 0;
            String _Query = "[sExamination].[pHabitHygineAdd]";
            try
            {
                // SourceId is sent as @rExaminationId, so the header is tied to the examination by
                // that property. The Remark values go through Convert.ToString before they are
                // sent.
                var objScalar = await clConnObj.ExecuteSQLScalarAsync(_Query, CommandType.StoredProcedure,
                                                          clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(HabitHygineData.OrgId)),
                                                          clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, Convert.ToString(HabitHygineData.HabitHygineId)),
                                                          clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, Convert.ToString(HabitHygineData.SourceId)),
                                                          clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, Convert.ToString(HabitHygineData.SourceTypeId)),
                                                          clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, Convert.ToString(HabitHygineData.IsObsolete)),
                                                          clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, Convert.ToString(HabitHygineData.Remark))
                                        );
                Result = Convert.ToInt64(objScalar);
                // A null HabitHygineList throws here after the header is already saved. The catch
                // then leaves StatusHistoryDetail at 0, and the method returns -1 even though the
                // header row exists.
                if (Result > 0 && HabitHygineList.Count > 0)
                {
                    // The new header id is passed down so that each detail row is written under
                    // it. The returned status is the scalar from the last detail row only.
                    StatusHistoryDetail = await CreateHabitHygineDetaile(HabitHygineList, Result);
                }
                else
                { StatusHistoryDetail = 1; }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Both steps must report a positive value. For example, header 57 with last detail
            // scalar 12 returns 57. Header 57 with last detail scalar 0 returns -1, although the
            // header and any earlier detail rows stay saved.
            if (Result > 0 && StatusHistoryDetail > 0)
            { return Result; }
            else
            {
                return -1;
            }
        }




        /// <summary>
        /// This function is for SAVE Habit Hygine  Detaile
        /// </summary>
        /// <param name="HabitHygineList"></param>
        /// <param name="HabitHygineId"></param>
        /// <returns></returns>
        public async Task<long> CreateHabitHygineDetaile(List<HabitHygine> HabitHygineList, long HabitHygineId)
        {
            // Ends up holding the scalar from the last row written. Earlier rows' values are
            // overwritten, so only the final row decides what the caller sees.
            long Result = 0;
            // Holds only the procedure name. Every detail row in the loop goes through this same
            // procedure.
            String _HabitHygineDetailAdd = "[sExamination].[pHabitHygineDetailAdd]";
            try
            {
                // Rows are written one at a time in list order. An exception stops the loop:
                // earlier rows stay written and 0 is returned.
                foreach (var obj in HabitHygineList)
                {
                    // Each row carries its own OrgId, while all rows share the header id passed
                    // in. HabitRemark is sent as @rRemark and HabitId as @rHabitId.
                    var objScalar = await clConnObj.ExecuteSQLScalarAsync(_HabitHygineDetailAdd, CommandType.StoredProcedure,
                                                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(obj.OrgId)),
                                                                    clConnObj.GetSqlParam("@rHabitHygineId", SqlDbType.BigInt, Convert.ToString(HabitHygineId)),
                                                                    clConnObj.GetSqlParam("@rHabitHygineDetailId", SqlDbType.BigInt, Convert.ToString(obj.HabitHygineDetailId)),
                                                                    obj.Duration.HasValue  ?
                                                                    clConnObj.GetSqlParam("@rDuration", SqlDbType.Int, Convert.ToString(obj.Duration)): clConnObj.GetSqlParam("@rDuration", SqlDbType.Int, Convert.ToString(DBNull.Value)),
                                                                    obj.DurationId.HasValue ?
                                                                    clConnObj.GetSqlParam("@rDurationUnitId", SqlDbType.Int, Convert.ToString(obj.DurationId)): clConnObj.GetSqlParam("@rDurationUnitId", SqlDbType.Int, Convert.ToString(DBNull.Value)),
                                                                    clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, Convert.ToString(obj.HabitRemark)),
                                                                    clConnObj.GetSqlParam("@rHabitId", SqlDbType.Int, Convert.ToString(obj.HabitId)),
                                                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, Convert.ToString(obj.IsObsolete))
                                                                    );
                    // For an empty list the loop never runs, and 0 is returned. CreatehabitHygine
                    // does not call this method with an empty list.
                    Result = Convert.ToInt64(objScalar);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                Result = 0;
            }
            // The caller treats any positive value as success for the whole list.
            return Result;
        }






        /// <summary>
        /// This function is for Get HabitHygine
        /// </summary>
        /// <param name="HabitHygineDataObject"></param>
        /// <returns></returns>
        public async Task<HabitHygine> GetHabitHygine(HabitHygine HabitHygineDataObject)
        {
            String _Query = "[sExamination].[pHabitHygineGet]";
            // Stays null if the procedure returns no rows or if it throws, so callers must check
            // for null.
            HabitHygine HabitHygineData = null;
            try
            {
                // The same six filters as GetHabitHygine_ExaminationAll are sent, but no column
                // map is registered first. Columns bind only where their names already match
                // HabitHygine properties.
                var Results = await clConnObj.ExecuteSQLAsync<HabitHygine>(_Query, CommandType.StoredProcedure,
                                                        clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, Convert.ToString(HabitHygineDataObject.ParticipantSourceId)),
                                                        clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.BigInt, Convert.ToString(HabitHygineDataObject.ParticipantSourceTypeId)),
                                                        clConnObj.GetSqlParam("@rIsLastHabitDetailAuto", SqlDbType.Bit, Convert.ToString(HabitHygineDataObject.IsLastHabitDetailAuto)),
                                                        clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, Convert.ToString(HabitHygineDataObject.SourceId)),
                                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(HabitHygineDataObject.OrgId)),
                                                        clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, Convert.ToString(HabitHygineDataObject.SourceTypeId))
                                                        );
                // Only the first row is kept; any further rows are dropped.
                HabitHygineData = Results.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return HabitHygineData;
        }





        /// <summary>
        /// This function is For Get Habit Hygine_Examination All
        /// </summary>
        /// <param name="HabitHygineData"></param>
        /// <returns></returns>
        public async Task<List<HabitHygine>> GetHabitHygine_ExaminationAll(HabitHygine HabitHygineData)
        {
            String _Query = "[sExamination].[pHabitHygineGet_NEW]";
            // Starts empty, so on failure the caller gets an empty list rather than null, unlike
            // the lookup methods in this class.
            List<HabitHygine> HabitHygineDetailList = new List<HabitHygine>();
            try
            {
                // Renames result columns to properties: selected to IsSelected, Remark to
                // HabitRemark and DurationUnitId to DurationId. HabitRemark and DurationId are the
                // properties that CreateHabitHygineDetaile reads when saving.
                var mapper = new Dictionary<string, string>() { { "selected", "IsSelected" }, { "Remark", "HabitRemark" }, { "DurationUnitId", "DurationId" } };
                // The map is registered on the shared clConnObj for HabitHygine just before the
                // query. GetHabitHygineDetail registers a different HabitHygine map, so each
                // method sets its own map right before reading.
                clConnObj.customMapper<HabitHygine>(mapper);

                var Results = await clConnObj.ExecuteSQLAsync<HabitHygine>(_Query, CommandType.StoredProcedure,
                                                        clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, Convert.ToString(HabitHygineData.ParticipantSourceId)),
                                                        clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.BigInt, Convert.ToString(HabitHygineData.ParticipantSourceTypeId)),
                                                        clConnObj.GetSqlParam("@rIsLastHabitDetailAuto", SqlDbType.Bit, Convert.ToString(HabitHygineData.IsLastHabitDetailAuto)),
                                                        clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, Convert.ToString(HabitHygineData.SourceId)),
                                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(HabitHygineData.OrgId)),
                                                        clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, Convert.ToString(HabitHygineData.SourceTypeId))
                                                        );

                // Materialises every row so the list can be counted and indexed after the call.
                HabitHygineDetailList = Results.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return HabitHygineDetailList;
        }





        /// <summary>
        /// This function is for Get Habit Hygine Details
        /// </summary>
        /// <param name="HabitHygineData"></param>
        /// <returns></returns>
        public async Task<List<HabitHygine>> GetHabitHygineDetail(HabitHygine HabitHygineData)
        {
            String _Query = "[sExamination].[pHabitHygineDetaileGet]";
            // Starts empty, so a failure or no rows both give an empty list.
            List<HabitHygine> HabitHygineDetailList = new List<HabitHygine>();
            try
            {

                // Maps DurationUnitId to DurationId, DurationUnit to Unit and Habit to HabitType.
                // This differs from the map in GetHabitHygine_ExaminationAll because this
                // procedure returns different column names.
                var mapper = new Dictionary<string, string>() { { "DurationUnitId", "DurationId" }, { "DurationUnit", "Unit" }, { "Habit", "HabitType"} };
                clConnObj.customMapper<HabitHygine>(mapper);

                // Filters by the header id in HabitHygineId together with the examination
                // (SourceId), organisation, source type and the IsLastHabitDetailAuto flag.
                var Results = await clConnObj.ExecuteSQLAsync<HabitHygine>(_Query, CommandType.StoredProcedure,
                                                        clConnObj.GetSqlParam("@rHabitHygineId", SqlDbType.BigInt, Convert.ToString(HabitHygineData.HabitHygineId)),
                                                        clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, Convert.ToString(HabitHygineData.SourceId)),
                                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(HabitHygineData.OrgId)),
                                                        clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, Convert.ToString(HabitHygineData.SourceTypeId)),
                                                        clConnObj.GetSqlParam("@rIsLastHabitDetailAuto", SqlDbType.Bit, Convert.ToString(HabitHygineData.IsLastHabitDetailAuto))
                                                        );

                HabitHygineDetailList = Results.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return HabitHygineDetailList;

        }






        /// <summary>
        /// This function is for Gets the Habit Type for Add HabitType Popup 
        /// </summary>
        /// <param name="HabitTypeExaminationObject"></param>
        /// <param name="CurrentAlphabet"></param>
        /// <returns></returns>
        public async Task<List<HabitType>> GetHabitTypelistForHabitHygine(HabitType HabitTypeExaminationObject, string CurrentAlphabet)
        {
            // Stays empty on failure, so the caller always gets a list here and never null.
            List<HabitType> HabitTypeExaminationList = new List<HabitType>();
            String _Query = "[sExamination].[pHabitTypeMasterGet]";
            try
            {
                // Maps the master table's Id and Title columns onto HabitTypeId and Habittitle.
                var mapper = new Dictionary<string, string>() { { "Id", "HabitTypeId" }, { "Title", "Habittitle" } };
                clConnObj.customMapper<HabitType>(mapper);
                // CurrentAlphabet is passed unchanged as @rCurrentAlphabet, beside the OrgId taken
                // from the passed object.
                var Results = await clConnObj.ExecuteSQLAsync<HabitType>(_Query, CommandType.StoredProcedure,
                                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(HabitTypeExaminationObject.OrgId)),
                                                        clConnObj.GetSqlParam("@rCurrentAlphabet", SqlDbType.NVarChar, Convert.ToString(CurrentAlphabet))
                                                        );
                HabitTypeExaminationList = Results.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return HabitTypeExaminationList;
        }






        /// <summary>
        /// This function is for Get Allergy Type list
        /// </summary>
        /// <param name="OrgId"></param>
        /// <param name="CurrentAlphabet"></param>
        /// <returns></returns>
        public async Task<List<AllergyTypeMaster>> GetAllergyTypeList(int OrgId, string CurrentAlphabet)
        {
            // If the procedure throws, this stays empty, and the count check below turns it into
            // null.
            List<AllergyTypeMaster> ListObject = new List<AllergyTypeMaster>();
            String _Query = "[sExamination].[pAllergyTypeGet]";
            try
            {
                // Takes OrgId and CurrentAlphabet as plain arguments instead of reading them from
                // an object, as GetHabitTypelistForHabitHygine does.
                ListObject = (await clConnObj.ExecuteSQLAsync<AllergyTypeMaster>(_Query, CommandType.StoredProcedure,
                                                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(OrgId)),
                                                                clConnObj.GetSqlParam("@rCurrentAlphabet", SqlDbType.NVarChar, Convert.ToString(CurrentAlphabet))
                                                                )).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Returns null both for no rows and for a failed call, the same as
            // GetDurationExamintionList.
            if (ListObject.Count > 0)
            {
                return ListObject;
            }
            else { return null; }
        }







        /// <summary>
        /// This function is for SAVE Allergies to the database.
        /// </summary>
        /// <param name="AllergyData"></param>
        /// <param name="AllergyList"></param>
        /// <returns></returns>
        public async Task<long> CreateAllergies(Allergies AllergyData, List<Allergies> AllergyList)
        {
            string _Query = string.Empty;
            // Header id from pAllergyAdd. It stays 0 when the header call throws or returns
            // nothing, which leads to -1.
            long Result = 0;
            // Stays 0 only if an exception is raised; the else branch sets it to 1 when no detail
            // rows need saving.
            long AllergyDetailStatusCode = 0;
            _Query = "sExamination.pAllergyAdd";
            try
            {
                // The header is keyed by ParticipantId and ParticipantSourceTypeId. A non-zero Id
                // is passed through as @rId together with the new Remark and IsObsolete values.
                var objScalarForAllergyData = await clConnObj.ExecuteSQLScalarAsync(_Query, CommandType.StoredProcedure,
                                                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(AllergyData.OrgId)),
                                                                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, Convert.ToString(AllergyData.Id)),
                                                                        clConnObj.GetSqlParam("@rParticipantId", SqlDbType.BigInt, Convert.ToString(AllergyData.ParticipantId)),
                                                                        clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, Convert.ToString(AllergyData.ParticipantSourceTypeId)),
                                                                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, Convert.ToString(AllergyData.IsObsolete)),
                                                                        clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, AllergyData.Remark)
                                                                       );
                Result = Convert.ToInt64(objScalarForAllergyData);
                // A null AllergyList throws here after the header is written. The catch leaves the
                // status at 0, so -1 is returned while the header row remains saved.
                if (Result > 0 && AllergyList.Count > 0)
                {
                    // Each detail row is linked to the new header id. Success depends on the
                    // scalar returned for the last row only.
                    AllergyDetailStatusCode = await CreateAllergyDetail(AllergyList, Result);
                }
                else
                { AllergyDetailStatusCode = 1; }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // For example, header 31 with a last detail scalar of 9 returns 31. A header of 0, or
            // a detail failure, returns -1.
            if (Result > 0 && AllergyDetailStatusCode > 0)
            { return Result; }
            else
            {
                return -1;
            }
        }







        /// <summary>
        /// This function is for SAVE Allergy Detail.
        /// </summary>
        /// <param name="AllergyList"></param>
        /// <param name="AllergyId"></param>
        /// <returns></returns>
        public async Task<long> CreateAllergyDetail(List<Allergies> AllergyList, long AllergyId)
        {
            // Holds the scalar of the most recently written row. An exception resets it to 0 in
            // the catch.
            long Result = 0;
            String _AllergyDetailAdd = "[sExamination].[pAllergyDetailAdd]";

            try
            {
                // Rows are written one at a time in list order. If one throws, the loop stops:
                // rows already written stay saved and 0 is returned.
                foreach (var obj in AllergyList)
                {

                    // Besides the fields that the habit detail sends, this also sends
                    // CreatedUserId. The Duration and DurationId branches without a value declare
                    // BigInt, while the branches with a value declare Int.
                    var objScalar = await clConnObj.ExecuteSQLScalarAsync(_AllergyDetailAdd, CommandType.StoredProcedure,
                                                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(obj.OrgId)),
                                                                    clConnObj.GetSqlParam("@rAllergyId", SqlDbType.BigInt, Convert.ToString(AllergyId)),
                                                                    clConnObj.GetSqlParam("@rAllergyDetailId", SqlDbType.BigInt, Convert.ToString(obj.AllergyDetailId)),
                                                                    obj.Duration.HasValue ? clConnObj.GetSqlParam("@rDuration", SqlDbType.Int, Convert.ToString(obj.Duration)) : clConnObj.GetSqlParam("@rDuration", SqlDbType.BigInt, Convert.ToString(DBNull.Value)),
                                                                    obj.DurationId.HasValue ? clConnObj.GetSqlParam("@rDurationUnitId", SqlDbType.Int, Convert.ToString(obj.DurationId)) : clConnObj.GetSqlParam("@rDurationUnitId", SqlDbType.BigInt, Convert.ToString(DBNull.Value)),
                                                                    clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, Convert.ToString(obj.AllergyDetaileRemark)),
                                                                    clConnObj.GetSqlParam("@rAllergyTypeId", SqlDbType.Int, Convert.ToString(obj.AllergyTypeId)),
                                                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, Convert.ToString(obj.IsObsolete)),
                                                                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, Convert.ToString(obj.CreatedUserId))
                                                                    );
                    // Each assignment overwrites the last, so for rows returning 5, 6 and 0 the
                    // method returns 0 and the caller reports failure.
                    Result = Convert.ToInt64(objScalar);

                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);               
                Result = 0;
            }
            return Result;
        }







        /// <summary>
        /// This function is for Get Allergy
        /// </summary>
        /// <param name="AllergiesDataObject"></param>
        /// <returns></returns>
        public async Task<Allergies> GetAllergy(Allergies AllergiesDataObject)
        {
            String _Query = "sExamination.pAllergyGet";
            // Stays null if no allergy header exists for the participant, or if the query throws.
            Allergies AllergyData = null;
            try
            {
                // The procedure's AllergyId column is bound to Id, the same property
                // CreateAllergies sends as @rId.
                var mapper = new Dictionary<string, string>() { { "AllergyId", "Id" } };
                clConnObj.customMapper<Allergies>(mapper);
                var Results = await clConnObj.ExecuteSQLAsync<Allergies>(_Query, CommandType.StoredProcedure,
                                                   clConnObj.GetSqlParam("@rParticipantId", SqlDbType.BigInt, Convert.ToString(AllergiesDataObject.ParticipantId)),
                                                   clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.BigInt, Convert.ToString(AllergiesDataObject.ParticipantSourceTypeId)),
                                                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(AllergiesDataObject.OrgId))
                                                   );
                // Keeps only the first header row.
                AllergyData = Results.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return AllergyData;

        }







        /// <summary>
        /// This function is for Gets the Allergies Details.
        /// </summary>
        /// <param name="AllergyDataobject"></param>
        /// <returns></returns>
        public async Task<List<Allergies>> GetAllergiesDetails(Allergies AllergyDataobject)
        {
            string _Query = null;
            List<Allergies> AllergyDataList = new List<Allergies>();
            // Reads every allergy detail row for one participant, organisation and source type. No
            // header id is passed.
            _Query = "[sExamination].[pAllergyDetailGet]";
            try
            {
                // Maps AllergyId to Id, Number to Duration, Unit to DurationName and
                // DurationUnitId to DurationId. Duration and DurationId are the properties
                // CreateAllergyDetail reads when it saves a row.
                var mapper = new Dictionary<string, string>() { { "AllergyId", "Id" }, { "Number", "Duration" }, { "Unit", "DurationName" }, { "DurationUnitId", "DurationId" } };
                clConnObj.customMapper<Allergies>(mapper);
                var Results = await clConnObj.ExecuteSQLAsync<Allergies>(_Query, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rParticipantId", SqlDbType.BigInt, Convert.ToString(AllergyDataobject.ParticipantId)),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(AllergyDataobject.OrgId)),
                    clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.BigInt, Convert.ToString(AllergyDataobject.ParticipantSourceTypeId))
                    );
                // Failure and no rows both give an empty list, never null.
                AllergyDataList = Results.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return AllergyDataList;
        }






        /// <summary>
        /// This function is for Delete Allergy 
        /// </summary>
        /// <param name="ParticipantId"></param>
        /// <param name="ParticipantSourceTypeId"></param>
        /// <param name="AreaId"></param>
        /// <returns></returns>
        public async Task<long> DeleteAllergyRecord(long ParticipantId, long ParticipantSourceTypeId, long AreaId)
        {
            // Returns the procedure's scalar. It is 0 after an exception, not -1 as in the create
            // methods.
            long ReturnCode = 0;
            String _Query = "[sExamination].[pAllergyRemove]";
            try
            {
                // The ParticipantSourceTypeId argument is sent as @rParticipantSourceId, and
                // AreaId as @rAreaId. The scalar is converted in the same expression, so a DBNull
                // result throws and is caught below.
                ReturnCode = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(_Query, CommandType.StoredProcedure,
                                                                                    clConnObj.GetSqlParam("@rParticipantId", SqlDbType.BigInt, Convert.ToString(ParticipantId)),
                                                                                    clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, Convert.ToString(ParticipantSourceTypeId)),
                                                                                    clConnObj.GetSqlParam("@rAreaId", SqlDbType.BigInt, Convert.ToString(AreaId))
                                                                                     ));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnCode;

        }

        /// <summary>
        /// This function is for Get Chief Complaint Type List
        /// </summary>
        /// <param name="OrgId"></param>
        /// <param name="CurrentAlphabet"></param>
        /// <returns></returns>
        public async Task<List<ChiefComplaintMaster>> GetChiefComplaintTypeList(int OrgId, string CurrentAlphabet)
        {
            // Stays empty on failure, and the count check below then returns null.
            List<ChiefComplaintMaster> ListObject = new List<ChiefComplaintMaster>();
            String _Query = "[sExamination].[pChiefCompainMasterGet]";
            try
            {
                // Sends the same parameters as GetAllergyTypeList, @rOrgId and @rCurrentAlphabet,
                // to the chief complaint master procedure.
                ListObject = (await clConnObj.ExecuteSQLAsync<ChiefComplaintMaster>(_Query, CommandType.StoredProcedure,
                                                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(OrgId)),
                                                                clConnObj.GetSqlParam("@rCurrentAlphabet", SqlDbType.NVarChar, Convert.ToString(CurrentAlphabet))
                                                                )).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // As with the other lookups in this class, an empty result and a failed call both come
            // back as null.
            if (ListObject.Count > 0)
            {
                return ListObject;
            }
            else { return null; }
        }
    }
}
