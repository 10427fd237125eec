/*
 * Reads and writes the sections of an examination through stored procedures in the sExamination
 * schema: PPE, participant areas, existing and family diseases, disease details, habits, general
 * findings and cardiovascular findings. clConnObj builds the typed parameters and runs each call.
 * Write methods send an entity's fields as parameters and convert the scalar the procedure returns
 * into a long status. Single-record reads keep the first row or null. List reads may first pass
 * column-name pairs to customMapper. Every method catches exceptions, logs them with Serilog and
 * falls back to a default: 0, null or an empty list.
 */
#region "References"

using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

#endregion References

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public partial class ExaminationDB
    {
        #region clinicalinformation PPE details

        /// <summary>
        /// GetExposurePPE
        /// </summary>
        /// <param name="examinationId"></param>
        /// <returns></returns>
        public async Task<long> GetExposurePPE(long examinationId)
        {
           // StatusCode is 0 unless the scalar call completes, so 0 is also what a caller receives
           // after a logged exception.
           long StatusCode = 0;
            string _sp = "sExamination.pExposurePPEMode";
            try
            {
                // The examination id goes in as a BigInt parameter built from its string form.
                // Convert.ToInt64 turns a null scalar into 0 and throws FormatException on
                // non-numeric text, which the catch below logs.
                StatusCode = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(_sp, CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, examinationId.ToString())
                }));
            }
            catch (Exception ex)
            {
                // The exception is logged with its message and not rethrown, so the awaiting
                // caller never sees it and only gets the default value.
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }

        /// <summary>
        /// CreatePPEList
        /// </summary>
        /// <param name="ppeList"></param>
        /// <returns></returns>
        public async Task<long> CreatePPElist(List<PPEAvailable> ppeList)
        {
           // Holds the outcome of the item most recently handled by the loop. With an empty list
           // the loop body never runs, no procedure is called and 0 is returned.
           long StatusCode = 0;
            string _PPEAdd = "sExamination.pPPEAdd";
            string _PPERemove = "sExamination.pPPERemove";
            try
            {    
                // Items are handled one at a time, each with its own procedure call, and nothing
                // wraps them together. If the third item throws, the first two are already written
                // and StatusCode keeps the second item's value. A null list throws here inside the
                // try, so it is logged and 0 is returned.
                foreach (PPEAvailable ppeitem in ppeList)
                {    
                    long identity=ppeitem.Id;
                    bool isSelect=ppeitem.Selected;
                    // Id and Selected pick the action. A new item (Id 0) that is selected is added
                    // through pPPEAdd, with @rId sent as 0, and the procedure's scalar becomes the
                    // status. For example, {Id=0, Selected=true, PPEId=4} leads to one add call
                    // carrying OrgId, SourceId and PPEId 4.
                    if (identity == 0 && isSelect != false  )
                    {
                        List<SqlParameter> sqlParams = new List<SqlParameter>();
                        sqlParams.Add(clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ppeitem.OrgId.ToString()));
                        sqlParams.Add(clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, ppeitem.Id.ToString()));
                        sqlParams.Add(clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, ppeitem.SourceId.ToString()));
                        sqlParams.Add(clConnObj.GetSqlParam("@rPPEId", SqlDbType.Int, ppeitem.PPEId.ToString()));
                        string result = await clConnObj.ExecuteSQLScalarAsync(_PPEAdd, CommandType.StoredProcedure,sqlParams.ToArray());
                        StatusCode = Convert.ToInt64(result);
                    }
                    else if (identity != 0 && isSelect == false)
                    {
                        // An existing item (Id not 0) that is no longer selected is removed
                        // through pPPERemove, identified by its Id alone, and that procedure's
                        // scalar becomes the status.
                        List<SqlParameter> sqlParams = new List<SqlParameter>();
                        sqlParams.Add(clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, ppeitem.Id.ToString()));
                        string result = await clConnObj.ExecuteSQLScalarAsync(_PPERemove, CommandType.StoredProcedure,sqlParams.ToArray());
                        StatusCode = Convert.ToInt64(result);
                    }
                    else if (identity != 0 )
                    {
                        // An existing item that is still selected needs no database call, so
                        // StatusCode is set to 1 directly. An item with Id 0 and Selected false
                        // matches none of the branches, triggers no call and leaves StatusCode
                        // unchanged.
                        if (isSelect) 
                        {
                            StatusCode = 1;
                        }
                    }
                }
                // This is the normal exit after every item has been handled; the return after the
                // catch runs only after a logged exception.
                return StatusCode; 
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }

        /// <summary>
        /// GetPPEList
        /// </summary>
        /// <param name="PPEObject"></param>
        /// <returns></returns>
        public async Task<List<PPEAvailable>> GetPPEList(PPEAvailable PPEObject)
        {
            // The list starts empty so the Count check below is valid even when the query throws
            // before assigning it.
            List<PPEAvailable> PPEList = new List<PPEAvailable>();
            string _sp = "sExamination.pPPEListGet";
            try
            {
                // Three column-name pairs for PPEAvailable, handed to customMapper; the names are
                // used exactly as spelled here.
                var columnMappings = new Dictionary<string, string> 
                { 
                   { "PPEId", "Id" },
                   { "PPEMasterId", "PPEId" },
                   { "PPEName", "Tital" }
                }; 
                // customMapper runs before ExecuteSQLAsync, so whatever mapping it sets up is in
                // place when the rows are read into PPEAvailable objects.
                clConnObj.customMapper<PPEAvailable>(columnMappings);  
                // All five filter values come from the PPEObject passed in. The
                // IsExposureDetailAutoSave flag fills the @rIsLastExposureDetailAutoSave bit
                // parameter.
                var result = await clConnObj.ExecuteSQLAsync<PPEAvailable>(_sp, CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, PPEObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, PPEObject.SourceId.ToString()),
                    clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, PPEObject.ParticipantSourceId.ToString()),
                    clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.BigInt, PPEObject.ParticipantSourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rIsLastExposureDetailAutoSave", SqlDbType.Bit, PPEObject.IsExposureDetailAutoSave.ToString())
                });

                PPEList = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // An empty result, including the empty list left after a logged exception, comes back
            // as null instead of an empty list. Callers must check for null; they will never
            // receive a list with zero items.
            if (PPEList.Count > 0)
            {
                return PPEList;
            }
            return null;
        }

        #endregion clinicalinformation PPE details

        #region Examination Participant

        public async Task<long> CreateParticipantArea(ParticipantArea participantArea)
        {
            // Same pattern as the other Create methods: the status stays 0 unless the procedure
            // returns a numeric scalar.
            long StatusCode = 0;
            string _sp = "sExamination.pParticipantAreaAdd";
            try
            {
                // One call per area. The org, the area row's own Id, the examination, the area id
                // and the IsDone and Selected flags go to pParticipantAreaAdd, and its scalar
                // becomes the status.
                string result = await clConnObj.ExecuteSQLScalarAsync(_sp, CommandType.StoredProcedure, new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, participantArea.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, participantArea.Id.ToString()),
                    clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt ,participantArea.ExaminationId.ToString()),
                    clConnObj.GetSqlParam("@rAreaId", SqlDbType.Int, participantArea.AreaId.ToString()),
                    clConnObj.GetSqlParam("@rIsDone", SqlDbType.Bit, participantArea.IsDone.ToString()),
                    clConnObj.GetSqlParam("@rSelected", SqlDbType.Bit, participantArea.Selected.ToString())
                });
                StatusCode = Convert.ToInt64(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }

        public async Task<long> CreateDiseaseExisting(Disease diseaseExisting)
        {
            // Returns the procedure's scalar as a long, or 0 when the call throws or returns
            // nothing.
            long StatusCode = 0;
            string _sp = "sExamination.pDiseaseExistingAdd";
            try
            {
                // The @rExaminationId parameter is filled from the Disease's SourceId, so callers
                // must put the examination id in SourceId before calling.
                string result = await clConnObj.ExecuteSQLScalarAsync(_sp, CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, diseaseExisting.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, diseaseExisting.Id.ToString()),
                    clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, diseaseExisting.SourceId.ToString()),
                    clConnObj.GetSqlParam("@rDiseaseId", SqlDbType.Int, diseaseExisting.DiseaseId.ToString())
                });
                StatusCode = Convert.ToInt64(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }

        public async Task<Disease> GetDiseaseExisting(long examinationId)
        {
            Disease DiseaseExistingData = null;
            string _sp = "sExamination.pDiseaseExistingGet";
            try
            {
                var result = await clConnObj.ExecuteSQLAsync<Disease>(_sp, CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, examinationId.ToString())
                });
                // FirstOrDefault keeps only the first row when the procedure returns several, and
                // gives null when it returns none.
                DiseaseExistingData = result.FirstOrDefault();
                return DiseaseExistingData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached only after a logged exception, when the value is still null.
            return DiseaseExistingData;
        }

        public async Task<long> CreateDiseaseFamily(DiseaseFamily diseaseFamily)
        {
            long StatusCode = 0;
            string _sp = "sExamination.pDiseaseFamilyAdd";
            try
            {
                // Each family-history row pairs a RelationshipId with a DiseaseId for one
                // examination. The scalar the procedure returns becomes the status.
                string result = await clConnObj.ExecuteSQLScalarAsync(_sp, CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, diseaseFamily.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, diseaseFamily.Id.ToString()),
                    clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt,diseaseFamily.ExaminationId.ToString()),
                    clConnObj.GetSqlParam("@rRelationshipId", SqlDbType.Int, diseaseFamily.RelationshipId.ToString()),
                    clConnObj.GetSqlParam("@rDiseaseId", SqlDbType.Int, diseaseFamily.DiseaseId.ToString())
                });
                StatusCode = Convert.ToInt64(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }

        public async Task<DiseaseFamily> GetDiseaseFamily(long examinationId)
        {
            DiseaseFamily DiseaseFamilyData = null;
            string _sp = "sExamination.pDiseaseFamilyGet";
            try
            {
                var result = await clConnObj.ExecuteSQLAsync<DiseaseFamily>(_sp, CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rExaminationId", SqlDbType.Int, examinationId.ToString())
                });
                // First row or null, as with the other single-record reads; a logged exception
                // also ends in null.
                DiseaseFamilyData = result.FirstOrDefault();
                return DiseaseFamilyData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return DiseaseFamilyData;
        }

        public async Task<long> CreateDiseaseDetail(Disease diseaseDetail)
        {
            long StatusCode = 0;
            string _sp = "sExamination.pDiseaseDetailAdd";
            try
            {
                // The detail row uses the same Disease type as CreateDiseaseExisting and again
                // takes the examination id from SourceId. Remark and SurgeryRemark are passed as
                // they are, without ToString, while IsSurgerydone fills the @rIsSurgeryDone bit
                // parameter.
                string result = await clConnObj.ExecuteSQLScalarAsync(_sp, CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, diseaseDetail.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, diseaseDetail.Id.ToString()),
                    clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, diseaseDetail.SourceId.ToString()),
                    clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, diseaseDetail.Remark),
                    clConnObj.GetSqlParam("@rIsSurgeryDone", SqlDbType.Bit, diseaseDetail.IsSurgerydone.ToString()),
                    clConnObj.GetSqlParam("@rSurgeryRemark", SqlDbType.NVarChar, diseaseDetail.SurgeryRemark),
                });
                StatusCode = Convert.ToInt64(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }

        public async Task<Disease> GetDiseaseDetail(long examinationId)
        {
            Disease DiseaseDetailData = null;
            string _sp = "sExamination.pDiseaseDetailGet";
            try
            {
                var result = await clConnObj.ExecuteSQLAsync<Disease>(_sp, CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, examinationId.ToString())
                });
                // There is no return inside this try. The result is still the same as in the other
                // reads: the first row, or null after no rows or a logged error.
                DiseaseDetailData = result.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return DiseaseDetailData;
        }

        public async Task<long> CreateHabit(Habit habit)
        {
            long StatusCode = 0;
            string _sp = "sExamination.pHabitAdd";
            try
            {
                // Each habit group is a flag followed by its details. Alcohol has a type id.
                // Chewing and smoking each have a habit id, a thing id and a duration, and both
                // durations are sent as BigInt. The flag parameter names keep the IsAlcolhol
                // spelling used by the Habit member.
                string result = await clConnObj.ExecuteSQLScalarAsync(_sp, CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, habit.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, habit.Id.ToString()),
                    clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, habit.ExaminationId.ToString()),
                    clConnObj.GetSqlParam("@rIsAlcolhol", SqlDbType.Bit, habit.IsAlcolhol.ToString()),
                    clConnObj.GetSqlParam("@rAlcoholTypeId", SqlDbType.Int, habit.AlcoholTypeId.ToString()),
                    clConnObj.GetSqlParam("@rIsTobaco", SqlDbType.Bit, habit.IsTobaco.ToString()),
                    clConnObj.GetSqlParam("@rIsChewer", SqlDbType.Bit, habit.IsChewer.ToString()),
                    clConnObj.GetSqlParam("@rChewingHabitId", SqlDbType.Int, habit.ChewingHabitId.ToString()),
                    clConnObj.GetSqlParam("@rChewingThingId", SqlDbType.Int, habit.ChewingThingId.ToString()),
                    clConnObj.GetSqlParam("@rChewingDurationInYears", SqlDbType.BigInt, habit.ChewingDurationInYears.ToString()),
                    clConnObj.GetSqlParam("@rIsSmoker", SqlDbType.Bit, habit.IsSmoker.ToString()),
                    clConnObj.GetSqlParam("@rSmokingHabitId", SqlDbType.Int, habit.SmokingHabitId.ToString()),
                    clConnObj.GetSqlParam("@rSmokingThingId", SqlDbType.Int, habit.SmokingThingId.ToString()),
                    clConnObj.GetSqlParam("@rSmokingDuration", SqlDbType.BigInt, habit.SmokingDuration.ToString())
                });
                StatusCode = Convert.ToInt64(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }

        public async Task<Habit> GetHabit(long examinationId)
        {
            Habit HabitData = null;
            string _sp = "sExamination.pHabitGet";
            try
            {
                var result = await clConnObj.ExecuteSQLAsync<Habit>(_sp, CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, examinationId.ToString())
                });
                // FirstOrDefault yields null when the examination has no habit row.
                HabitData = result.FirstOrDefault();
                return HabitData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return HabitData;
        }

        public async Task<List<Habit>> GetHabitHistoryList(long Id)
        {
            // Starts empty, so a failed query gives the caller an empty list rather than null.
            // This differs from GetPPEList.
            List<Habit> HistoryList = new List<Habit>();
            string _sp = "sExamination.pHabitHistoryListGet";
            try
            {
                // Six column-name pairs for Habit are passed to customMapper before the query. The
                // spellings, such as Chever and Alcolhol, are kept exactly as written.
                var columnMappings = new Dictionary<string,string>
                {
                    { "Alcohol","AlcolholName" },
                    { "Chever", "ChewerName" },
                    { "Smoker", "SmokerName" },
                    { "IsAlcohol", "Alcolhol" },
                    { "IsChewer", "Chewer" },
                    { "IsSmoker", "Smoker" }
                };
                clConnObj.customMapper<Habit>(columnMappings);
                // The id is sent under @rParticipantSourceId as NVarChar text, not as a BigInt.
                // The rows are therefore selected by that parameter rather than by an examination
                // id.
                var result = await clConnObj.ExecuteSQLAsync<Habit>(_sp, CommandType.StoredProcedure, new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.NVarChar, Id.ToString())

                });

                HistoryList = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            if (HistoryList.Count < 0)
            {
                return null;
            }
            // Callers receive every row the procedure returned, or an empty list after a logged
            // error.
            return HistoryList;
        }

        public async Task<long> CreateGeneral(General  general)
        {
            long StatusCode = 0;
            string _sp = "sExamination.pGeneralAdd";
            try
            {
                // Most general findings are a bit flag followed by a free-text remark sent as
                // NVarChar. Oedema instead carries a type id, a pitting location id and a
                // non-pitting location text. String remarks are passed without ToString; bools and
                // ids are passed through their string forms.
                string result = await clConnObj.ExecuteSQLScalarAsync(_sp, CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, general.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, general.Id.ToString()),
                    clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, general.SourceId.ToString()),
                    clConnObj.GetSqlParam("@rIsPolarPresent", SqlDbType.Bit, general.IsPolarPresent.ToString()),
                    clConnObj.GetSqlParam("@rIsIcterusPresent", SqlDbType.Bit, general.IsIcterusPresent.ToString()),
                    clConnObj.GetSqlParam("@rIsCynosisPresent", SqlDbType.Bit, general.IsCynosisPresent.ToString()),
                    clConnObj.GetSqlParam("@rIsOedemaPresent", SqlDbType.Bit, general.IsOedemaPresent.ToString()),
                    clConnObj.GetSqlParam("@rOedemaTypeId", SqlDbType.Int, general.OedemaTypeId.ToString()),
                    clConnObj.GetSqlParam("@rOedemaPittingLocationId", SqlDbType.Int, general.OedemaPittingLocationId.ToString()),
                    clConnObj.GetSqlParam("@rOedemaNonPittingLocation", SqlDbType.NVarChar, general.OedemaNonPittingLocation),
                    clConnObj.GetSqlParam("@rIsLymphnodeEnlargementPresent", SqlDbType.Bit, general.IsLymphnodeEnlargementPresent.ToString()),
                    clConnObj.GetSqlParam("@rLymphnodeEnlargementPresentRemark", SqlDbType.NVarChar, general.LymphnodeEnlargementPresentRemark),
                    clConnObj.GetSqlParam("@rIsTonsillerEnlargementPresent", SqlDbType.Bit,general.IsTonsillerEnlargementPresent.ToString()),
                    clConnObj.GetSqlParam("@rTonsillerEnlargementPresentRemark", SqlDbType.NVarChar, general.TonsillerEnlargementPresentRemark),
                    clConnObj.GetSqlParam("@rIsTongueAbnormal", SqlDbType.Bit, general.IsTongueAbnormal.ToString()),
                    clConnObj.GetSqlParam("@rTongueAbnormalRemark", SqlDbType.NVarChar, general.TongueAbnormalRemark),
                    clConnObj.GetSqlParam("@rIsBuccalMucasaAbnormal", SqlDbType.Bit, general.IsBuccalMucasaAbnormal.ToString()),
                    clConnObj.GetSqlParam("@rBuccalMucasaAbnormalRemark", SqlDbType.NVarChar, general.BuccalMucasaAbnormalRemark),
                    clConnObj.GetSqlParam("@rIsPigmentationPresent", SqlDbType.Bit, general.IsPigmentationPresent.ToString()),
                    clConnObj.GetSqlParam("@rPigmentationPresentRemark", SqlDbType.NVarChar, general.PigmentationPresentRemark),
                });
                // The scalar returned by pGeneralAdd becomes the status, or 0 if the call throws.
                StatusCode = Convert.ToInt64(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }

        public async Task<General> GetGeneral(long SourceId)
        {
            General GeneralData = null;
            string _sp = "sExamination.pGeneralGet";
            try
            {
                // The general record is looked up by SourceId, the same value CreateGeneral sends
                // as @rSourceId.
                var result = await clConnObj.ExecuteSQLAsync<General>(_sp, CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, SourceId.ToString())
                }); ;
                GeneralData = result.FirstOrDefault();
                return GeneralData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return GeneralData;
        }

        public async Task<long> CreateCardiovascular(Cardiovascular cardiovascular)
        {
            long StatusCode = 0;
            string _sp = "sExamination.pCardiovascularAdd";
            try
            {
                // Each abnormality flag is paired with a type id. The heart-sound part sends first
                // and second sound flags with their types, a general abnormal sound with a type
                // and a murmur type, and separate friction rub and venous hum flags. The two blood
                // pressure readings are nullable: when a reading has no value, its parameter is
                // built from DBNull.Value instead of the number.
                string result = await clConnObj.ExecuteSQLScalarAsync(_sp, CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, cardiovascular.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, cardiovascular.Id.ToString()),
                    clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, cardiovascular.SourceId.ToString()),
                    clConnObj.GetSqlParam("@rPulseRateId", SqlDbType.Int, cardiovascular.PulseRateId.ToString()),
                    clConnObj.GetSqlParam("@rPulseRateOtherRemark", SqlDbType.NVarChar, cardiovascular.PulseRateOtherRemark),
                    clConnObj.GetSqlParam("@rRhythmTypeId", SqlDbType.Int, cardiovascular.RhythmTypeId.ToString()),
                    clConnObj.GetSqlParam("@rIsApexBitAbnormal", SqlDbType.Bit, cardiovascular.IsApexBitAbnormal.ToString()),
                    clConnObj.GetSqlParam("@rApexBitAbnormalType", SqlDbType.Int, cardiovascular.ApexBitAbnormalType.ToString()),
                    clConnObj.GetSqlParam("@rIsHeartSoundFirstAbnormal", SqlDbType.Bit, cardiovascular.IsHeartSoundFirstAbnormal.ToString()),
                    clConnObj.GetSqlParam("@rHeartSoundFirstAbnormalTypeId", SqlDbType.Int, cardiovascular.HeartSoundFirstAbnormalTypeId.ToString()),
                    clConnObj.GetSqlParam("@rIsHeartSoundSecondAbnormal", SqlDbType.Bit, cardiovascular.IsHeartSoundSecondAbnormal.ToString()),
                    clConnObj.GetSqlParam("@rHeartSoundSecondAbnormalTypeId", SqlDbType.Int, cardiovascular.HeartSoundSecondAbnormalTypeId.ToString()),
                    clConnObj.GetSqlParam("@rIsAbnormalHeartSoundPresent", SqlDbType.Bit, cardiovascular.IsAbnormalHeartSoundPresent.ToString()),
                    clConnObj.GetSqlParam("@rAbnormalHeartSoundTypeId", SqlDbType.Int, cardiovascular.AbnormalHeartSoundTypeId.ToString()),
                    clConnObj.GetSqlParam("@rAbnormalHeartSoundMurmurTypeId", SqlDbType.Int, cardiovascular.AbnormalHeartSoundMurmurTypeId.ToString()),
                    clConnObj.GetSqlParam("@rIsAbnormalHeartSoundFrictionRubPresent", SqlDbType.Bit, cardiovascular.IsAbnormalHeartSoundFrictionRubPresent.ToString()),
                    clConnObj.GetSqlParam("@rIsAbnormalHeartSoundVenousHumPresent", SqlDbType.Bit, cardiovascular.IsAbnormalHeartSoundVenousHumPresent.ToString()),
                    clConnObj.GetSqlParam("@rBloodPressureId", SqlDbType.Int, cardiovascular.BloodPressureId.ToString()),
                     cardiovascular.BloodPressureUpper.HasValue
                     ? clConnObj.GetSqlParam("@rBloodPressureUpper", SqlDbType.Int, cardiovascular.BloodPressureUpper.ToString())
                     : clConnObj.GetSqlParam("@rBloodPressureUpper", SqlDbType.Int, DBNull.Value.ToString()),
                     cardiovascular.BloodPressureLower.HasValue
                     ? clConnObj.GetSqlParam("@rBloodPressureLower", SqlDbType.Int, cardiovascular.BloodPressureLower.ToString())
                     : clConnObj.GetSqlParam("@rBloodPressureLower", SqlDbType.Int, DBNull.Value.ToString()),
                });
                // The scalar returned by pCardiovascularAdd becomes the status, or 0 after a
                // logged exception.
                StatusCode = Convert.ToInt64(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }

        public async Task<Cardiovascular> GetCardiovascular(long SourceId)
        {
            Cardiovascular CardiovascularData = null;
            string _sp = "sExamination.pCardiovascularGet";
            try
            {
                var result = await clConnObj.ExecuteSQLAsync<Cardiovascular>(_sp, CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, SourceId.ToString())
                });
                // First row by SourceId, or null when none exists.
                CardiovascularData = result.FirstOrDefault();
                return CardiovascularData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return CardiovascularData;
        }

        public async Task<List<Cardiovascular>> GetCardiovascularHistoryList(long Id)
        {
            // Starts empty, so an exception leaves callers with an empty list rather than null.
            List<Cardiovascular>CardiovascularList  = new List<Cardiovascular>();
            string _sp = "sExamination.pCardiovascularHistoryListGet";
            try
            {
                var columnMappings = new Dictionary<string, string>
                {
                    { "BloodPressureUpper","BloodPressureLower" },
                };
                // customMapper runs before ExecuteSQLAsync, as in GetHabitHistoryList, so the
                // mapping applies to the rows read below.
                clConnObj.customMapper<Cardiovascular>(columnMappings);
                // As in the habit history, the participant source id is sent as NVarChar text.
                var result = await clConnObj.ExecuteSQLAsync<Cardiovascular>(_sp, CommandType.StoredProcedure, new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.NVarChar, Id.ToString())
                });

                CardiovascularList = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            if (CardiovascularList.Count < 0)
            {
                return null;
            }
            // Returns every row read, or an empty list after a logged error.
            return CardiovascularList;
        }
        #endregion Examination Participant
    }
}
