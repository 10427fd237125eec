/*
 * Reads and writes clinical examination records through named stored procedures in the
 * sExamination schema: respiratory symptoms, respiratory findings, GI tract, ear, hearing
 * questionnaire and hearing examination. Each Create method flattens one entity into parameters
 * whose values are built as text with ToString, runs the procedure as a scalar call and converts
 * the scalar to a long. The Get methods pass a SourceId, plus a SideId for ear and hearing
 * examination rows, and then keep the first mapped row, return the whole list, or hand back a raw
 * DataSet. All database work goes through the clConnObj member. Every method catches any
 * exception, logs it with Serilog and returns its fallback value, so callers get 0, null, an empty
 * object, an empty list or an empty DataSet rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using Serilog;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public partial class ExaminationDB
    {
        /// <summary>
        /// Saves one RespiratorySymptom through sExamination.pRespiratorySymptomAdd and returns the
        /// procedure's scalar as a long. OrgId, Id and SourceId go first, as in the other Create
        /// methods here. The symptom flags and lookup ids follow in the order the procedure's
        /// parameter names list them.
        /// </summary>
        public async Task<long> CreateRespiratorySymptom(RespiratorySymptom respiratorySymptom)
        {
            // Starts at 0 and stays 0 if the call throws. A caller therefore cannot tell a logged
            // failure from a procedure that itself returned 0.
            long StatusCode = 0;
            string strpName = "sExamination.pRespiratorySymptomAdd";
            try
            {
                // Every value is passed as text. For example, SourceId 1005 goes in as "1005" and
                // a true flag goes in as "True"; GetSqlParam receives these strings together with
                // the SqlDbType. CoughDuration and BreathlessnessDurationInYears are the only
                // fields with an explicit null check. When one is null, the text of DBNull.Value
                // is passed in place of the number's text. The remark fields are passed as the
                // strings themselves, without ToString.
                var result = await clConnObj.ExecuteSQLScalarAsync(strpName, System.Data.CommandType.StoredProcedure,
                    new[] {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, respiratorySymptom.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, respiratorySymptom.Id.ToString()),
                        clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, respiratorySymptom.SourceId.ToString()),
                        clConnObj.GetSqlParam("@rIsCoughPresent", SqlDbType.Bit, respiratorySymptom.IsCoughPresent.ToString()),
                        clConnObj.GetSqlParam("@rCoughTimeId", SqlDbType.Int, respiratorySymptom.CoughTimeId.ToString()),
                        clConnObj.GetSqlParam("@rCoughSeasonId", SqlDbType.Int, respiratorySymptom.CoughSeasonId.ToString()),
                        respiratorySymptom.CoughDuration != null ? clConnObj.GetSqlParam("@rCoughDuration", SqlDbType.Int, respiratorySymptom.CoughDuration.ToString()) : clConnObj.GetSqlParam("@rCoughDuration", SqlDbType.Int, DBNull.Value.ToString()),
                        clConnObj.GetSqlParam("@rIsCoughBeginsWithWork", SqlDbType.Bit, respiratorySymptom.IsCoughBeginsWithWork.ToString()),
                        clConnObj.GetSqlParam("@rIsSputumPresent", SqlDbType.Bit, respiratorySymptom.IsSputumPresent.ToString()),
                        clConnObj.GetSqlParam("@rSputumColorId", SqlDbType.Int, respiratorySymptom.SputumColorId.ToString()),
                        clConnObj.GetSqlParam("@rSputumColorOtherRemark", SqlDbType.NVarChar, respiratorySymptom.SputumColorOtherRemark),
                        clConnObj.GetSqlParam("@rSputumQuantityId", SqlDbType.Int, respiratorySymptom.SputumQuantityId.ToString()),
                        clConnObj.GetSqlParam("@rIsSputumFoulSmelling", SqlDbType.Bit, respiratorySymptom.IsSputumFoulSmelling.ToString()),
                        clConnObj.GetSqlParam("@rIsSputumHeamaptosis", SqlDbType.Bit, respiratorySymptom.IsSputumHeamaptosis.ToString()),
                        clConnObj.GetSqlParam("@rIsBreathlessnessPresent", SqlDbType.Bit, respiratorySymptom.IsBreathlessnessPresent.ToString()),
                        clConnObj.GetSqlParam("@rBreathlessnessTimeId", SqlDbType.Int, respiratorySymptom.BreathlessnessTimeId.ToString()),
                        clConnObj.GetSqlParam("@rBreathlessnessSeasonId", SqlDbType.Int, respiratorySymptom.BreathlessnessSeasonId.ToString()),
                        respiratorySymptom.BreathlessnessDurationInYears != null ? clConnObj.GetSqlParam("@rBreathlessnessDurationInYears", SqlDbType.Int, respiratorySymptom.BreathlessnessDurationInYears.ToString()) : clConnObj.GetSqlParam("@rBreathlessnessDurationInYears", SqlDbType.Int, DBNull.Value.ToString()),
                        clConnObj.GetSqlParam("@rBreathlessnessWalkingAtId", SqlDbType.Int, respiratorySymptom.BreathlessnessWalkingAtId.ToString()),
                        clConnObj.GetSqlParam("@rIsWheezing", SqlDbType.Bit, respiratorySymptom.IsWheezing.ToString()),
                        clConnObj.GetSqlParam("@rIsWheezingWithCold", SqlDbType.Bit, respiratorySymptom.IsWheezingWithCold.ToString()),
                        clConnObj.GetSqlParam("@rWheezingTimeId", SqlDbType.Int, respiratorySymptom.WheezingTimeId.ToString()),
                        clConnObj.GetSqlParam("@rIsWheezingRelatedToBreathing", SqlDbType.Bit, respiratorySymptom.IsWheezingRelatedToBreathing.ToString()),
                        clConnObj.GetSqlParam("@rIsAlergy", SqlDbType.Bit, respiratorySymptom.IsAlergy.ToString()),
                        clConnObj.GetSqlParam("@rAlergyRemark", SqlDbType.NVarChar, respiratorySymptom.AlergyRemark),
                        clConnObj.GetSqlParam("@rIsPainInChest", SqlDbType.Bit, respiratorySymptom.IsPainInChest.ToString()),
                        clConnObj.GetSqlParam("@rIsLossOfWeight", SqlDbType.Bit, respiratorySymptom.IsLossOfWeight.ToString()),
                        clConnObj.GetSqlParam("@rIsLossOfAppetite", SqlDbType.Bit, respiratorySymptom.IsLossOfAppetite.ToString()),
                    });
                // Convert.ToInt64 accepts whatever boxed numeric the scalar returns. A boxed int
                // 42 becomes 42L, and a null scalar becomes 0. Some values cannot be converted,
                // such as DBNull. Those throw into the catch below, so the method returns 0.
                StatusCode = Convert.ToInt64(result);
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed here, so the method always completes and
                // returns a long.
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// Loads the respiratory symptom record for one SourceId from
        /// sExamination.pRespiratorySymptomGet. Only the first mapped row is kept.
        /// </summary>
        public async Task<RespiratorySymptom?> GetRespiratorySymptom(long SourceId)
        {
            // Unlike the other single-record getters, this one starts from a new, empty
            // RespiratorySymptom rather than null. If the query throws, the caller gets that
            // default-constructed object. If the query succeeds with no rows, FirstOrDefault
            // replaces it with null.
            RespiratorySymptom RespiratorySymptomData = new RespiratorySymptom();
            string strpName = "sExamination.pRespiratorySymptomGet";
            try
            {
                // The long SourceId is turned into text and tagged as SqlDbType.Int.
                // FirstOrDefault drops any rows after the first.
                RespiratorySymptomData = (await clConnObj.ExecuteSQLAsync<RespiratorySymptom>(strpName, System.Data.CommandType.StoredProcedure,
                    new[] {
                        clConnObj.GetSqlParam("@rSourceId", SqlDbType.Int, SourceId.ToString())
                    })).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // The result is either the first mapped row, null when no row came back, or the empty
            // object from above when an exception was logged.
            return RespiratorySymptomData;
        }
        public async Task<List<RespiratorySymptom>?> GetRespiratoryHistoryList(long Id)
        {
            // The list starts out empty, so a logged exception leaves the caller with an empty
            // list rather than null.
            List<RespiratorySymptom> RespiratoryList = new List<RespiratorySymptom>();
            string strpName = "sExamination.pResporatoryHistoryListGet";
            try
            {
                // Each key is a RespiratorySymptom property name and each value is the text paired
                // with it ("Cought", "Sputam", "Wheezing", "PainChest"). Only these four
                // properties get a pairing. Any other property is left to whatever default
                // matching clConnObj applies.
                Dictionary<string, string> columnMapping = new Dictionary<string, string>
                 { { "IsCoughPresent", "Cought" },
                    { "IsSputumPresent", "Sputam" },
                    { "IsWheezing", "Wheezing" },
                    { "IsPainInChest", "PainChest" }
                };
                // The pairing is registered for RespiratorySymptom on clConnObj before the query
                // runs, because the query that reads the rows comes right after. Moving this call
                // below the query would register it only after those rows have already been read.
                clConnObj.customMapper<RespiratorySymptom>(columnMapping);
                // ToList materialises all rows into the list that is returned below. When the
                // procedure yields no rows, the list is empty.
                RespiratoryList = (await clConnObj.ExecuteSQLAsync<RespiratorySymptom>(strpName, System.Data.CommandType.StoredProcedure,
                    new[] {
                        clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.Int, Id.ToString())
                    })).ToList();
            }
            catch (Exception ex)
            {
                // Logged and swallowed. The method goes on to return whatever RespiratoryList held
                // at that point, which is the initial empty list.
                Log.Error(ex, ex.Message);
            }
            if (RespiratoryList.Count < 0)
            {
                return null;
            }
            else
            {
                return RespiratoryList;
            }
        }
        /// <summary>
        /// Saves one Respiratory examination through sExamination.pRespiratoryAdd and returns the
        /// procedure's scalar as a long. A thrown exception gives 0, as in
        /// CreateRespiratorySymptom.
        /// </summary>
        public async Task<long> CreateRespiratory(Respiratory respiratory)
        {
            long StatusCode = 0;
            string strpName = "sExamination.pRespiratoryAdd";
            try
            {
                // Ids and lookup values go in as their ToString text. The three remark fields are
                // passed as the strings themselves. No field here has a null check, unlike the two
                // duration fields in CreateRespiratorySymptom.
                var result = await clConnObj.ExecuteSQLScalarAsync(strpName, System.Data.CommandType.StoredProcedure,
                    new[] {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, respiratory.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, respiratory.Id.ToString()),
                        clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, respiratory.SourceId.ToString()),
                        clConnObj.GetSqlParam("@rRespiratoryRateId", SqlDbType.Int, respiratory.RespiratoryRateId.ToString()),
                        clConnObj.GetSqlParam("@rBreathingTypeId", SqlDbType.Int, respiratory.BreathingTypeId.ToString()),
                        clConnObj.GetSqlParam("@rChestShapeId", SqlDbType.Int, respiratory.ChestShapeId.ToString()),
                        clConnObj.GetSqlParam("@rChestShapeOtherRemark", SqlDbType.NVarChar, respiratory.ChestShapeOtherRemark),
                        clConnObj.GetSqlParam("@rChestMovementId", SqlDbType.Int, respiratory.ChestMovementId.ToString()),
                        clConnObj.GetSqlParam("@rChestMovementAsymmetricalRemark", SqlDbType.NVarChar, respiratory.ChestMovementAsymmetricalRemark),
                        clConnObj.GetSqlParam("@rTracheaId", SqlDbType.Int, respiratory.TracheaId.ToString()),
                        clConnObj.GetSqlParam("@rPercussionId", SqlDbType.Int, respiratory.PercussionId.ToString()),
                        clConnObj.GetSqlParam("@rBreathSoundId", SqlDbType.Int, respiratory.BreathSoundId.ToString()),
                        clConnObj.GetSqlParam("@rAddedSoundId", SqlDbType.Int, respiratory.AddedSoundId.ToString()),
                        clConnObj.GetSqlParam("@rAddedsoundOtherRemark", SqlDbType.NVarChar, respiratory.AddedsoundOtherRemark),
                    });
                // The same scalar-to-long conversion as the other Create methods: a null scalar
                // gives 0, and an unconvertible value throws into the catch, which also leaves 0.
                StatusCode = Convert.ToInt64(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// Loads the Respiratory record for a SourceId from sExamination.pRespiratoryGet. It
        /// returns null both when no row matches and when the call throws, because the variable
        /// starts as null.
        /// </summary>
        public async Task<Respiratory?> GetRespiratory(long SourceId)
        {
            Respiratory? RespiratoryData = null;
            string strpName = "sExamination.pRespiratoryGet";
            try
            {
                // SourceId is tagged as SqlDbType.Int here, while GetGITract and GetEar tag the
                // same kind of key as BigInt. Only the first row is kept.
                RespiratoryData = (await clConnObj.ExecuteSQLAsync<Respiratory>(strpName, System.Data.CommandType.StoredProcedure,
                    new[] {
                        clConnObj.GetSqlParam("@rSourceId", SqlDbType.Int, SourceId.ToString())
                    })).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return RespiratoryData;
        }

        /// <summary>
        /// Saves one GITract record through sExamination.pGITractAdd and returns the scalar as a
        /// long, or 0 after a logged exception. This is the longest parameter list in the file.
        /// Each presence flag goes in as its bool text, and several flags are followed by their own
        /// remark string.
        /// </summary>
        public async Task<long> CreateGITract(GITract gITract)
        {
            long StatusCode = 0;
            string strpName = "sExamination.pGITractAdd";
            try
            {
                // The order of the parameters has no effect on a stored procedure call, because
                // each one is bound by its @r name. What matters is that every name matches a
                // parameter of pGITractAdd. The hernia section sends a flag for each hernia site,
                // plus HerniaInguinalTypeId and a free-text HerniaPresentOtherRemark.
                var result = await clConnObj.ExecuteSQLScalarAsync(strpName, System.Data.CommandType.StoredProcedure,
                    new[] {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, gITract.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, gITract.Id.ToString()),
                        clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, gITract.SourceId.ToString()),
                        clConnObj.GetSqlParam("@rIsDysphagiaPresent", SqlDbType.Bit, gITract.IsDysphagiaPresent.ToString()),
                        clConnObj.GetSqlParam("@rIsIndigestionPresent", SqlDbType.Bit, gITract.IsIndigestionPresent.ToString()),
                        clConnObj.GetSqlParam("@rIsFlatulencePresent", SqlDbType.Bit, gITract.IsFlatulencePresent.ToString()),
                        clConnObj.GetSqlParam("@rIsHiccupPresent", SqlDbType.Bit, gITract.IsHiccupPresent.ToString()),
                        clConnObj.GetSqlParam("@rIsVomitingPresent", SqlDbType.Bit, gITract.IsVomitingPresent.ToString()),
                        clConnObj.GetSqlParam("@rIsConstipationPresent", SqlDbType.Bit, gITract.IsConstipationPresent.ToString()),
                        clConnObj.GetSqlParam("@rIsDiarroheaPresent", SqlDbType.Bit, gITract.IsDiarroheaPresent.ToString()),
                        clConnObj.GetSqlParam("@rIsHeamatimesisPresent", SqlDbType.Bit, gITract.IsHeamatimesisPresent.ToString()),
                        clConnObj.GetSqlParam("@rIsAbdominalpainPresent", SqlDbType.Bit, gITract.IsAbdominalpainPresent.ToString()),
                        clConnObj.GetSqlParam("@rIsRectalBleedingPresent", SqlDbType.Bit, gITract.IsRectalBleedingPresent.ToString()),
                        clConnObj.GetSqlParam("@rIsAbdomenAbnormal", SqlDbType.Bit, gITract.IsAbdomenAbnormal.ToString()),
                        clConnObj.GetSqlParam("@rAbdomenAbnormalRemark", SqlDbType.NVarChar, gITract.AbdomenAbnormalRemark),
                        clConnObj.GetSqlParam("@rIsLiverPalpable", SqlDbType.Bit, gITract.IsLiverPalpable.ToString()),
                        clConnObj.GetSqlParam("@rIsAscitisPresent", SqlDbType.Bit, gITract.IsAscitisPresent.ToString()),
                        clConnObj.GetSqlParam("@rIsHerniaPresent", SqlDbType.Bit, gITract.IsHerniaPresent.ToString()),
                        clConnObj.GetSqlParam("@rIsUmbilical", SqlDbType.Bit, gITract.IsUmbilical.ToString()),
                        clConnObj.GetSqlParam("@rIsInscisional", SqlDbType.Bit, gITract.IsInscisional.ToString()),
                        clConnObj.GetSqlParam("@rIsInguinal", SqlDbType.Bit, gITract.IsInguinal.ToString()),
                        clConnObj.GetSqlParam("@rHerniaInguinalTypeId", SqlDbType.Int, gITract.HerniaInguinalTypeId.ToString()),
                        clConnObj.GetSqlParam("@rIsFemoral", SqlDbType.Bit, gITract.IsFemoral.ToString()),
                        clConnObj.GetSqlParam("@rHerniaPresentOtherRemark", SqlDbType.NVarChar, gITract.HerniaPresentOtherRemark),
                        clConnObj.GetSqlParam("@rIsHydrocelePresent", SqlDbType.Bit, gITract.IsHydrocelePresent.ToString()),
                        clConnObj.GetSqlParam("@rHydrocelePresentRemark", SqlDbType.NVarChar, gITract.HydrocelePresentRemark),
                        clConnObj.GetSqlParam("@rIsPilesPresent", SqlDbType.Bit, gITract.IsPilesPresent.ToString()),
                        clConnObj.GetSqlParam("@rPilesPresentRemark", SqlDbType.NVarChar, gITract.PilesPresentRemark),
                        clConnObj.GetSqlParam("@rIsFissurePresent", SqlDbType.Bit, gITract.IsFissurePresent.ToString()),
                        clConnObj.GetSqlParam("@rFissurePresentRemark", SqlDbType.NVarChar, gITract.FissurePresentRemark),
                        clConnObj.GetSqlParam("@rIsFistulaPresent", SqlDbType.Bit, gITract.IsFistulaPresent.ToString()),
                        clConnObj.GetSqlParam("@rFistulaPresentRemark", SqlDbType.NVarChar, gITract.FistulaPresentRemark),
                        clConnObj.GetSqlParam("@rIsSinusPresent", SqlDbType.Bit, gITract.IsSinusPresent.ToString()),
                        clConnObj.GetSqlParam("@rSinusPresentRemark", SqlDbType.NVarChar, gITract.SinusPresentRemark),
                    });
                // A non-numeric or DBNull scalar throws here and is caught below, so the method
                // returns 0 in that case too.
                StatusCode = Convert.ToInt64(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// Loads the GI tract record for a SourceId from sExamination.pGITractGet. It returns null
        /// when no row matches or when an exception is logged.
        /// </summary>
        public async Task<GITract?> GetGITract(long SourceId)
        {
            GITract? GITractData = null;
            string strpName = "sExamination.pGITractGet";
            try
            {
                // SourceId is tagged as BigInt, so it matches the long type of the argument.
                // FirstOrDefault keeps only the first row.
                GITractData = (await clConnObj.ExecuteSQLAsync<GITract>(strpName, System.Data.CommandType.StoredProcedure,
                    new[] {
                        clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, SourceId.ToString())
                    })).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return GITractData;
        }
        /// <summary>
        /// Saves one Ear record through sExamination.pEarAdd. Each ear record also carries a
        /// SideId, so one SourceId can have one record per side. The method returns the scalar as a
        /// long, or 0 after a logged exception.
        /// </summary>
        public async Task<long> CreateEar(Ear ear)
        {
            long StatusCode = 0;
            string strpName = "sExamination.pEarAdd";
            try
            {
                // SideId is sent next to SourceId, and GetEar uses the same two values to read the
                // record back. OtherRemark is the only remark passed through ToString(); the other
                // remark strings are passed as they are.
                var result = await clConnObj.ExecuteSQLScalarAsync(strpName, System.Data.CommandType.StoredProcedure,
                    new[] {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ear.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, ear.Id.ToString()),
                        clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, ear.SourceId.ToString()),
                        clConnObj.GetSqlParam("@rSideId", SqlDbType.Int, ear.SideId.ToString()),
                        clConnObj.GetSqlParam("@rIsEarAbnormal", SqlDbType.Bit, ear.IsEarAbnormal.ToString()),
                        clConnObj.GetSqlParam("@rIsEarache", SqlDbType.Bit, ear.IsEarache.ToString()),
                        clConnObj.GetSqlParam("@rIsWax", SqlDbType.Bit, ear.IsWax.ToString()),
                        clConnObj.GetSqlParam("@rIsOtitisExterna", SqlDbType.Bit, ear.IsOtitisExterna.ToString()),
                        clConnObj.GetSqlParam("@rIsFurunculosis", SqlDbType.Bit, ear.IsFurunculosis.ToString()),
                        clConnObj.GetSqlParam("@rIsOtitisMedia", SqlDbType.Bit, ear.IsOtitisMedia.ToString()),
                        clConnObj.GetSqlParam("@rIsCSOM", SqlDbType.Bit, ear.IsCSOM.ToString()),
                        clConnObj.GetSqlParam("@rIsNeoplasia", SqlDbType.Bit, ear.IsNeoplasia.ToString()),
                        clConnObj.GetSqlParam("@rOtherRemark", SqlDbType.NVarChar, ear.OtherRemark.ToString()),
                        clConnObj.GetSqlParam("@rIsTympanicMembraneAbnormal", SqlDbType.Bit, ear.IsTympanicMembraneAbnormal.ToString()),
                        clConnObj.GetSqlParam("@rTympanicMembraneAbnormalRemark", SqlDbType.NVarChar, ear.TympanicMembraneAbnormalRemark),
                        clConnObj.GetSqlParam("@rIsTinnitusAbnormal", SqlDbType.Bit, ear.IsTinnitusAbnormal.ToString()),
                        clConnObj.GetSqlParam("@rTinnitusAbnormalRemark", SqlDbType.NVarChar, ear.TinnitusAbnormalRemark),
                        clConnObj.GetSqlParam("@rIsVertigoAbnormal", SqlDbType.Bit, ear.IsVertigoAbnormal.ToString()),
                        clConnObj.GetSqlParam("@rVertigoAbnormalRemark", SqlDbType.NVarChar, ear.VertigoAbnormalRemark),

                    });
                StatusCode = Convert.ToInt64(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// Loads the Ear record for one SourceId and SideId pair from sExamination.pEarGet. It
        /// returns null when no row matches or when the call throws.
        /// </summary>
        public async Task<Ear?> GetEar(long SourceId, int SideId)
        {
            Ear? EarData = null;
            string strpName = "sExamination.pEarGet";
            try
            {
                // Both keys are tagged as BigInt, even though SideId is an int argument. Only the
                // first matching row is returned.
                EarData = (await clConnObj.ExecuteSQLAsync<Ear>(strpName, System.Data.CommandType.StoredProcedure,
                    new[] {
                        clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, SourceId.ToString()),
                        clConnObj.GetSqlParam("@rSideId", SqlDbType.BigInt, SideId.ToString())

                    })).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EarData;
        }

        /// <summary>
        /// Saves a HearingQuestionnaire through sExamination.pHearingQuestionnaireAdd. The twelve
        /// answers are sent as Answer1Id to Answer12Id. The method returns the scalar as a long, or
        /// 0 after a logged exception.
        /// </summary>
        public async Task<long> CreateHearingQuestionnaire(HearingQuestionnaire hearingQuestionnaire)
        {
            long StatusCode = 0;
            string strpName = "sExamination.pHearingQuestionnaireAdd";
            try
            {
                // Each AnswerNId property goes into the @rAnswerNId parameter with the same
                // number. Adding a question therefore means adding a property, a parameter here
                // and a matching procedure parameter.
                var result = await clConnObj.ExecuteSQLScalarAsync(strpName, System.Data.CommandType.StoredProcedure,
                    new[] {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, hearingQuestionnaire.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, hearingQuestionnaire.Id.ToString()),
                        clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, hearingQuestionnaire.SourceId.ToString()),
                        clConnObj.GetSqlParam("@rAnswer1Id", SqlDbType.Int, hearingQuestionnaire.Answer1Id.ToString()),
                        clConnObj.GetSqlParam("@rAnswer2Id", SqlDbType.Int, hearingQuestionnaire.Answer2Id.ToString()),
                        clConnObj.GetSqlParam("@rAnswer3Id", SqlDbType.Int, hearingQuestionnaire.Answer3Id.ToString()),
                        clConnObj.GetSqlParam("@rAnswer4Id", SqlDbType.Int, hearingQuestionnaire.Answer4Id.ToString()),
                        clConnObj.GetSqlParam("@rAnswer5Id", SqlDbType.Int, hearingQuestionnaire.Answer5Id.ToString()),
                        clConnObj.GetSqlParam("@rAnswer6Id", SqlDbType.Int, hearingQuestionnaire.Answer6Id.ToString()),
                        clConnObj.GetSqlParam("@rAnswer7Id", SqlDbType.Int, hearingQuestionnaire.Answer7Id.ToString()),
                        clConnObj.GetSqlParam("@rAnswer8Id", SqlDbType.Int, hearingQuestionnaire.Answer8Id.ToString()),
                        clConnObj.GetSqlParam("@rAnswer9Id", SqlDbType.Int, hearingQuestionnaire.Answer9Id.ToString()),
                        clConnObj.GetSqlParam("@rAnswer10Id", SqlDbType.Int, hearingQuestionnaire.Answer10Id.ToString()),
                        clConnObj.GetSqlParam("@rAnswer11Id", SqlDbType.Int, hearingQuestionnaire.Answer11Id.ToString()),
                        clConnObj.GetSqlParam("@rAnswer12Id", SqlDbType.Int, hearingQuestionnaire.Answer12Id.ToString()),

                    });
                StatusCode = Convert.ToInt64(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// Loads the questionnaire for a SourceId from sExamination.pHearingQuestionnaireGet and
        /// maps the first row to a HearingQuestionnaire. It returns null when there is no row or an
        /// exception was logged.
        /// </summary>
        public async Task<HearingQuestionnaire?> GetHearingQuestionnaire(long SourceId)
        {
            HearingQuestionnaire? HearingQuestionnaireData = null;
            string strpName = "sExamination.pHearingQuestionnaireGet";
            try
            {
                // SourceId is tagged as Int here, while GetHearingQuestionnaireDS sends the same
                // key to the same procedure tagged as BigInt.
                HearingQuestionnaireData = (await clConnObj.ExecuteSQLAsync<HearingQuestionnaire>(strpName, System.Data.CommandType.StoredProcedure,
                    new[] {
                        clConnObj.GetSqlParam("@rSourceId", SqlDbType.Int, SourceId.ToString())
                    })).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return HearingQuestionnaireData;
        }
        /// <summary>
        /// Calls the same sExamination.pHearingQuestionnaireGet procedure as
        /// GetHearingQuestionnaire, but returns the raw DataSet from getDataSetAsync instead of a
        /// mapped object. Callers can therefore read every result set and column the procedure
        /// returns.
        /// </summary>
        public async Task<DataSet?> GetHearingQuestionnaireDS(long SourceId)
        {
            // Starts as an empty DataSet, so a logged exception returns an empty DataSet rather
            // than null.
            DataSet HearingQuestionnaireData = new DataSet();
            string strpName = "sExamination.pHearingQuestionnaireGet";
            try
            {
                // The assignment replaces the empty DataSet only when getDataSetAsync completes
                // without throwing.
                HearingQuestionnaireData = await clConnObj.getDataSetAsync(strpName, System.Data.CommandType.StoredProcedure,
                    new[] {
                        clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, SourceId.ToString())
                    });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return HearingQuestionnaireData;
        }

        /// <summary>
        /// Saves one HearingExamination through sExamination.pHearingExaminationAdd. The record is
        /// keyed by SourceId and SideId, like Ear. The method returns the scalar as a long, or 0
        /// after a logged exception.
        /// </summary>
        public async Task<long> CreateHearingExamination(HearingExamination hearingExamination)
        {
            long StatusCode = 0;
            string strpName = "sExamination.pHearingExaminationAdd";
            try
            {
                // SideId appears before SourceId here, unlike the other Create methods. Because
                // each parameter is bound by name, this order does not change the call. The test
                // results are lookup ids, and only IsHearingAssesmentRequire is sent as a Bit.
                var result = await clConnObj.ExecuteSQLScalarAsync(strpName, System.Data.CommandType.StoredProcedure,
                    new[] {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, hearingExamination.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, hearingExamination.Id.ToString()),
                        clConnObj.GetSqlParam("@rSideId", SqlDbType.BigInt, hearingExamination.SideId.ToString()),
                        clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, hearingExamination.SourceId.ToString()),
                        clConnObj.GetSqlParam("@rFingerTestId", SqlDbType.Int, hearingExamination.FingerTestId.ToString()),
                        clConnObj.GetSqlParam("@rWatchTestId", SqlDbType.Int, hearingExamination.WatchTestId.ToString()),
                        clConnObj.GetSqlParam("@rSpeechTestId", SqlDbType.Int, hearingExamination.SpeechTestId.ToString()),
                        clConnObj.GetSqlParam("@rRineTestId", SqlDbType.Int, hearingExamination.RineTestId.ToString()),
                        clConnObj.GetSqlParam("@rWeberTestId", SqlDbType.Int, hearingExamination.WeberTestId.ToString()),
                        clConnObj.GetSqlParam("@rLaterlisedToId", SqlDbType.Int, hearingExamination.LaterlisedToId.ToString()),
                        clConnObj.GetSqlParam("@rABCTestId", SqlDbType.Int, hearingExamination.ABCTestId.ToString()),
                        clConnObj.GetSqlParam("@rSchwabachTestId", SqlDbType.Int, hearingExamination.SchwabachTestId.ToString()),
                        clConnObj.GetSqlParam("@rIsHearingAssesmentRequire", SqlDbType.Bit, hearingExamination.IsHearingAssesmentRequire.ToString()),
                    });
                StatusCode = Convert.ToInt64(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// Loads the HearingExamination for one SourceId and SideId pair from
        /// sExamination.pHearingExaminationGet. It keeps only the first row, and returns null on no
        /// match or after a logged exception.
        /// </summary>
        public async Task<HearingExamination?> GetHearingExamination(long SourceId, int SideId)
        {
            HearingExamination? HearingExaminationData = null;
            string strpName = "sExamination.pHearingExaminationGet";
            try
            {
                // SourceId goes in as BigInt and SideId as Int, which differs from GetEar, where
                // both keys are tagged BigInt.
                HearingExaminationData = (await clConnObj.ExecuteSQLAsync<HearingExamination>(strpName, System.Data.CommandType.StoredProcedure,
                    new[] {
                        clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, SourceId.ToString()),
                        clConnObj.GetSqlParam("@rSideId", SqlDbType.Int, SideId.ToString())

                    })).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return HearingExaminationData;
        }
        public async Task<DataSet?> GetHearingExaminationDB(long ExaminationId, int Flag)
        {
            DataSet HearingExaminationData = new DataSet();
            string strpName = "sExamination.pHearingExaminationGet";
            try
            {
                HearingExaminationData = await clConnObj.getDataSetAsync(strpName, System.Data.CommandType.StoredProcedure,
                    new[] {
                        clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, ExaminationId.ToString()),
                        clConnObj.GetSqlParam("@rSideId", SqlDbType.Int, Flag.ToString())
                    });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // This is the DataSet from getDataSetAsync, or the empty DataSet created above when
            // the call threw and the exception was logged.
            return HearingExaminationData;
        }
    }
}
