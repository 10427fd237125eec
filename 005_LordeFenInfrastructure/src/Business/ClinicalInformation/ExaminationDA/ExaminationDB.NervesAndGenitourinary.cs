/*
 * Stores and reads examination sections through pairs of stored procedures in the sExamination
 * schema: cranial and autonomic nerve findings, urinary symptoms, per-side kidney findings, male
 * and female genital organ findings, endocrine signs and diagnosis text. Each Create method turns
 * one business object into named, typed parameters, runs its procedure through clConnObj's scalar
 * call and converts the single returned value to a long. Each Get method sends a SourceId, plus a
 * SideId for the cranial and kidney sections, and keeps only the first row that clConnObj maps
 * into the object type. No method here calls another; the only state they share is the clConnObj
 * field of the partial class. Every method catches any exception, logs it through Serilog and
 * returns 0 or null instead of throwing.
 */
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using System.Data;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public partial class ExaminationDB
    {
        /// <summary>
        /// Create NerveCentralCranial
        /// </summary>
        /// <param name="nerveCentralCranial"></param>
        public async Task<long> CreateNerveCentralCranial(NerveCentralCranial nerveCentralCranial)
        {
            // Starts at 0 and is only overwritten after both the call and the conversion succeed.
            // Any failure therefore returns 0; otherwise the caller gets whatever number the
            // procedure returns as its scalar.
            long StatusCode = 0;
            // With CommandType.StoredProcedure this string is treated as a schema-qualified
            // procedure name, not as SQL text, so it must name an existing procedure exactly.
            const string Query = "sExamination.pNerveCentralCranialAdd";
            // The try wraps both the database round trip and the Convert.ToInt64 step, so a
            // connection error and an unconvertible result end the same way.
            try
            {
                // Every value is passed as text together with its SQL type. bool.ToString() gives
                // "True" or "False" for the Bit parameters, and the ids become decimal digits, so
                // an OrgId of 3 is sent as "3" typed Int. The fourteen nerves follow in fixed
                // pairs, each Is…Abnormal flag directly followed by its remark. Remark strings are
                // passed unchanged, so a null remark reaches GetSqlParam as null. Each name given
                // here has to match a parameter declared by the procedure.
                var responseResult = await clConnObj.ExecuteSQLScalarAsync(Query, CommandType.StoredProcedure,
                                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, nerveCentralCranial.OrgId.ToString()),
                                         clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, nerveCentralCranial.Id.ToString()),
                                         clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, nerveCentralCranial.SourceId.ToString()),
                                         clConnObj.GetSqlParam("@rSideId", SqlDbType.Int, nerveCentralCranial.SideId.ToString()),
                                         clConnObj.GetSqlParam("@rIsOlfactoryAbnormal", SqlDbType.Bit, nerveCentralCranial.IsOlfactoryAbnormal.ToString()),
                                         clConnObj.GetSqlParam("@rOlfactoryAbnormalRemark", SqlDbType.NVarChar, nerveCentralCranial.OlfactoryAbnormalRemark),
                                         clConnObj.GetSqlParam("@rIsOpticAbnormal", SqlDbType.Bit, nerveCentralCranial.IsOpticAbnormal.ToString()),
                                         clConnObj.GetSqlParam("@rOpticAbnormalRemark", SqlDbType.NVarChar, nerveCentralCranial.OpticAbnormalRemark),
                                         clConnObj.GetSqlParam("@rIsOcculumotorAbnormal", SqlDbType.Bit, nerveCentralCranial.IsOcculumotorAbnormal.ToString()),
                                         clConnObj.GetSqlParam("@rOcculumotorAbnormalRemark", SqlDbType.NVarChar, nerveCentralCranial.OcculumotorAbnormalRemark),
                                         clConnObj.GetSqlParam("@rIsTrochlearAbnormal", SqlDbType.Bit, nerveCentralCranial.IsTrochlearAbnormal.ToString()),
                                         clConnObj.GetSqlParam("@rTrochlearAbnormalRemark", SqlDbType.NVarChar, nerveCentralCranial.TrochlearAbnormalRemark),
                                         clConnObj.GetSqlParam("@rIsAbducentAbnormal", SqlDbType.Bit, nerveCentralCranial.IsAbducentAbnormal.ToString()),
                                         clConnObj.GetSqlParam("@rAbducentAbnormalRemark", SqlDbType.NVarChar, nerveCentralCranial.AbducentAbnormalRemark),
                                         clConnObj.GetSqlParam("@rIsOpthalmicTrigeminalAbnormal", SqlDbType.Bit, nerveCentralCranial.IsOpthalmicTrigeminalAbnormal.ToString()),
                                         clConnObj.GetSqlParam("@rOpthalmicTrigeminalAbnormalRemark", SqlDbType.NVarChar, nerveCentralCranial.OpthalmicTrigeminalAbnormalRemark),
                                         clConnObj.GetSqlParam("@rIsMaxillaryTrigeminalAbnormal", SqlDbType.Bit, nerveCentralCranial.IsMaxillaryTrigeminalAbnormal.ToString()),
                                         clConnObj.GetSqlParam("@rMaxillaryTrigeminalAbnormalRemark", SqlDbType.NVarChar, nerveCentralCranial.MaxillaryTrigeminalAbnormalRemark),
                                         clConnObj.GetSqlParam("@rIsMandibularTrigeminalAbnormal", SqlDbType.Bit, nerveCentralCranial.IsMandibularTrigeminalAbnormal.ToString()),
                                         clConnObj.GetSqlParam("@rMandibularTrigeminalAbnormalRemark", SqlDbType.NVarChar, nerveCentralCranial.MandibularTrigeminalAbnormalRemark),
                                         clConnObj.GetSqlParam("@rIsFacialAbnormal", SqlDbType.Bit, nerveCentralCranial.IsFacialAbnormal.ToString()),
                                         clConnObj.GetSqlParam("@rFacialAbnormalRemark", SqlDbType.NVarChar, nerveCentralCranial.FacialAbnormalRemark),
                                         clConnObj.GetSqlParam("@rIsVestibuloCochlearAbnormal", SqlDbType.Bit, nerveCentralCranial.IsVestibuloCochlearAbnormal.ToString()),
                                         clConnObj.GetSqlParam("@rVestibuloCochlearAbnormalRemark", SqlDbType.NVarChar, nerveCentralCranial.VestibuloCochlearAbnormalRemark),
                                         clConnObj.GetSqlParam("@rIsGlossopharangealAbnormal", SqlDbType.Bit, nerveCentralCranial.IsGlossopharangealAbnormal.ToString()),
                                         clConnObj.GetSqlParam("@rGlossopharangealAbnormalRemark", SqlDbType.NVarChar, nerveCentralCranial.GlossopharangealAbnormalRemark),
                                         clConnObj.GetSqlParam("@rIsVagusAbnormal", SqlDbType.Bit, nerveCentralCranial.IsVagusAbnormal.ToString()),
                                         clConnObj.GetSqlParam("@rVagusAbnormalRemark", SqlDbType.NVarChar, nerveCentralCranial.VagusAbnormalRemark),
                                         clConnObj.GetSqlParam("@rIsAccessoryAbnormal", SqlDbType.Bit, nerveCentralCranial.IsAccessoryAbnormal.ToString()),
                                         clConnObj.GetSqlParam("@rAccessoryAbnormalRemark", SqlDbType.NVarChar, nerveCentralCranial.AccessoryAbnormalRemark),
                                         clConnObj.GetSqlParam("@rIsHypoglossalAbnormal", SqlDbType.Bit, nerveCentralCranial.IsHypoglossalAbnormal.ToString()),
                                         clConnObj.GetSqlParam("@rHypoglossalAbnormalRemark", SqlDbType.NVarChar, nerveCentralCranial.HypoglossalAbnormalRemark));
                // Convert.ToInt64 accepts any numeric scalar type: an int 7 becomes 7L and a
                // decimal 42 becomes 42L. A null reference becomes 0. A DBNull value throws
                // InvalidCastException, which the catch below turns into a 0 result.
                StatusCode = Convert.ToInt64(responseResult);
            }
            catch (Exception ex)
            {
                // The exception and its message are logged and then swallowed. A failed call
                // cannot be told apart from a procedure that really returned 0.
                Serilog.Log.Error(ex, ex.Message);
            }
            // Callers that need to detect failure can only test for 0 here, because no exception
            // escapes this method.
            return StatusCode;
        }

        /// <summary>
        /// Get NerveCentralCranial
        /// </summary>
        /// <param name="SourceId"></param>
        /// <param name="SideId"></param>
        public async Task<NerveCentralCranial> GetNerveCentralCranial(long SourceId, int SideId)
        {
            // Declared nullable although the method's return type is not. It comes back null when
            // the procedure yields no row or when the call throws.
            NerveCentralCranial? NerveCentralCranialData = null;
            // Read counterpart of the cranial add procedure; both take the same SourceId and
            // SideId pair.
            const string Query = "sExamination.pNerveCentralCranialGet";
            // Covers the call and the row selection, so mapping errors raised inside
            // ExecuteSQLAsync are also caught here.
            try
            {
                // The ?. keeps a null collection from ExecuteSQLAsync from throwing and simply
                // leaves the result null. FirstOrDefault keeps only the first mapped row, so if
                // two rows come back for one SourceId and SideId, the second is dropped. SideId
                // goes out typed Int, as it does in the create call.
                NerveCentralCranialData = (await clConnObj.ExecuteSQLAsync<NerveCentralCranial>(Query, CommandType.StoredProcedure,
                                                    clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, SourceId.ToString()),
                                                    clConnObj.GetSqlParam("@rSideId", SqlDbType.Int, SideId.ToString())))?.FirstOrDefault();
            }
            catch (Exception ex)
            {
                // Logged and swallowed like the write path, so a null result can mean either "no
                // row" or "call failed".
                Serilog.Log.Error(ex, ex.Message);
            }
            // Returns null in both the empty case and the failure case; callers must check for
            // null before reading fields.
            return NerveCentralCranialData;
        }

        /// <summary>
        /// Create Nerve Autonomus
        /// </summary>
        /// <param name="nerveAutonomus"></param>
        public async Task<long> CreateNerveAutonomus(NerveAutonomus nerveAutonomus)
        {
            // Holds the scalar result; stays 0 if anything in the try throws.
            long StatusCode = 0;
            // Procedure name for the autonomic nerve section.
            const string Query = "sExamination.pNerveAutonomusAdd";
            try
            {
                // Only OrgId, Id and SourceId come before the findings here; no SideId is sent.
                // Four flag-and-remark pairs follow: orthostatic hypotension, deep breath, hand
                // grip and Valsalva, each flag as "True" or "False" text typed Bit.
                var responseResult = await clConnObj.ExecuteSQLScalarAsync(Query, CommandType.StoredProcedure,
                                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, nerveAutonomus.OrgId.ToString()),
                                         clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, nerveAutonomus.Id.ToString()),
                                         clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, nerveAutonomus.SourceId.ToString()),
                                         clConnObj.GetSqlParam("@rIsOrthostaticHypoTensionAbnormal", SqlDbType.Bit, nerveAutonomus.IsOrthostaticHypoTensionAbnormal.ToString()),
                                         clConnObj.GetSqlParam("@rOrthostaticHypoTensionAbnormalRemark", SqlDbType.NVarChar, nerveAutonomus.OrthostaticHypoTensionAbnormalRemark),
                                         clConnObj.GetSqlParam("@rIsDeepBreathAbnormal", SqlDbType.Bit, nerveAutonomus.IsDeepBreathAbnormal.ToString()),
                                         clConnObj.GetSqlParam("@rDeepBreathAbnormalRemark", SqlDbType.NVarChar, nerveAutonomus.DeepBreathAbnormalRemark),
                                         clConnObj.GetSqlParam("@rIsHandGripAbnormal", SqlDbType.Bit, nerveAutonomus.IsHandGripAbnormal.ToString()),
                                         clConnObj.GetSqlParam("@rHandGripAbnormalRemark", SqlDbType.NVarChar, nerveAutonomus.HandGripAbnormalRemark),
                                         clConnObj.GetSqlParam("@rIsValsalvaAbnormal", SqlDbType.Bit, nerveAutonomus.IsValsalvaAbnormal.ToString()),
                                         clConnObj.GetSqlParam("@rValsalvaAbnormalRemark", SqlDbType.NVarChar, nerveAutonomus.ValsalvaAbnormalRemark));
                // The same conversion as the cranial method: a null scalar gives 0, and a DBNull
                // scalar throws and is caught below.
                StatusCode = Convert.ToInt64(responseResult);
            }
            catch (Exception ex)
            {
                // Swallowed after logging; the 0 already in StatusCode is what the caller
                // receives.
                Serilog.Log.Error(ex, ex.Message);
            }
            // 0 here means either failure or a procedure result of 0.
            return StatusCode;
        }

        /// <summary>
        /// Get Nerve Autonomus
        /// </summary>
        /// <param name="SourceId"></param>
        public async Task<NerveAutonomus> GetNerveAutonomus(long SourceId)
        {
            // Stays null unless a row is mapped.
            NerveAutonomus? NerveAutonomusData = null;
            const string Query = "sExamination.pNerveAutonomusGet";
            try
            {
                // Looked up by SourceId alone, in line with the create call that sends no side.
                // Only the first returned row is kept.
                NerveAutonomusData = (await clConnObj.ExecuteSQLAsync<NerveAutonomus>(Query, CommandType.StoredProcedure,
                                                   clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, SourceId.ToString())))?.FirstOrDefault();
            }
            catch (Exception ex)
            {
                // Errors end as a logged null return.
                Serilog.Log.Error(ex, ex.Message);
            }
            // Null when no row matched or when the call failed.
            return NerveAutonomusData;
        }

        /// <summary>
        /// Create GenitorUrinary
        /// </summary>
        /// <param name="genitorUrinary"></param>
        public async Task<long> CreateGenitorUrinary(GenitorUrinary genitorUrinary)
        {
            // Reset to 0 so that a thrown exception leaves a defined result.
            long StatusCode = 0;
            const string Query = "sExamination.pGenitorUrinaryAdd";
            try
            {
                // All nine symptom fields, from hematuria to urethral discharge, are plain Bit
                // presence flags with no per-symptom remark. Free text goes only through
                // OtherRemark, the last parameter, which is passed unchanged and may be null.
                var responseResult = await clConnObj.ExecuteSQLScalarAsync(Query, CommandType.StoredProcedure,
                                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, genitorUrinary.OrgId.ToString()),
                                         clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, genitorUrinary.Id.ToString()),
                                         clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, genitorUrinary.SourceId.ToString()),
                                         clConnObj.GetSqlParam("@rIsHematuriaPresent", SqlDbType.Bit, genitorUrinary.IsHematuriaPresent.ToString()),
                                         clConnObj.GetSqlParam("@rIsOliguriaPresent", SqlDbType.Bit, genitorUrinary.IsOliguriaPresent.ToString()),
                                         clConnObj.GetSqlParam("@rIsPolyureaPresent", SqlDbType.Bit, genitorUrinary.IsPolyureaPresent.ToString()),
                                         clConnObj.GetSqlParam("@rIsFrequencyPresent", SqlDbType.Bit, genitorUrinary.IsFrequencyPresent.ToString()),
                                         clConnObj.GetSqlParam("@rIsNocturiaPresent", SqlDbType.Bit, genitorUrinary.IsNocturiaPresent.ToString()),
                                         clConnObj.GetSqlParam("@rIsDysuriaPresent", SqlDbType.Bit, genitorUrinary.IsDysuriaPresent.ToString()),
                                         clConnObj.GetSqlParam("@rIsSlowStreamPresent", SqlDbType.Bit, genitorUrinary.IsSlowStreamPresent.ToString()),
                                         clConnObj.GetSqlParam("@rIsDribblingPresent", SqlDbType.Bit, genitorUrinary.IsDribblingPresent.ToString()),
                                         clConnObj.GetSqlParam("@rIsUrethralDischargePresent", SqlDbType.Bit, genitorUrinary.IsUrethralDischargePresent.ToString()),
                                         clConnObj.GetSqlParam("@rOtherRemark", SqlDbType.NVarChar, genitorUrinary.OtherRemark));
                // Converts the returned scalar; a null scalar gives 0 without throwing.
                StatusCode = Convert.ToInt64(responseResult);
            }
            catch (Exception ex)
            {
                // Logged and swallowed; the method still returns normally.
                Serilog.Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }

        /// <summary>
        /// Get GenitorUrinary
        /// </summary>
        /// <param name="SourceId"></param>
        /// <returns></returns>
        public async Task<GenitorUrinary> GetGenitorUrinary(long SourceId)
        {
            // Null until a row is found.
            GenitorUrinary? GenitorUrinaryData = null;
            const string Query = "sExamination.pGenitorUrinaryGet";
            try
            {
                // Queried by SourceId only; the first row wins and any further rows are ignored.
                GenitorUrinaryData = (await clConnObj.ExecuteSQLAsync<GenitorUrinary>(Query, CommandType.StoredProcedure,
                                                   clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, SourceId.ToString())))?.FirstOrDefault();
            }
            catch (Exception ex)
            {
                // A failure leaves the result null, the same as a missing record.
                Serilog.Log.Error(ex, ex.Message);
            }
            return GenitorUrinaryData;
        }

        /// <summary>
        /// Create GenitorUrinaryKidney
        /// </summary>
        /// <param name="genitorUrinaryKidney"></param>
        public async Task<long> CreateGenitorUrinaryKidney(GenitorUrinaryKidney genitorUrinaryKidney)
        {
            // Set to 0 in advance so that every failure path returns 0.
            long StatusCode = 0;
            const string Query = "sExamination.pGenitorUrinaryKidneyAdd";
            try
            {
                // SideId is typed SmallInt for this procedure, so it is sent as a 16-bit value
                // (range -32768 to 32767). The four kidney and bladder findings that follow are
                // bare Bit flags with no remarks.
                var responseResult = await clConnObj.ExecuteSQLScalarAsync(Query, CommandType.StoredProcedure,
                                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, genitorUrinaryKidney.OrgId.ToString()),
                                         clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, genitorUrinaryKidney.Id.ToString()),
                                         clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, genitorUrinaryKidney.SourceId.ToString()),
                                         clConnObj.GetSqlParam("@rSideId", SqlDbType.SmallInt, genitorUrinaryKidney.SideId.ToString()),
                                         clConnObj.GetSqlParam("@rIsTendernessPresent", SqlDbType.Bit, genitorUrinaryKidney.IsTendernessPresent.ToString()),
                                         clConnObj.GetSqlParam("@rIsRadiatingPainPresent", SqlDbType.Bit, genitorUrinaryKidney.IsRadiatingPainPresent.ToString()),
                                         clConnObj.GetSqlParam("@rIsPalpableMassPresent", SqlDbType.Bit, genitorUrinaryKidney.IsPalpableMassPresent.ToString()),
                                         clConnObj.GetSqlParam("@rIsBladderDistended", SqlDbType.Bit, genitorUrinaryKidney.IsBladderDistended.ToString()));
                // A null scalar gives 0, and a numeric scalar such as 5 gives 5L.
                StatusCode = Convert.ToInt64(responseResult);
            }
            catch (Exception ex)
            {
                // Swallowed after logging, so callers only see the 0.
                Serilog.Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }

        /// <summary>
        /// Get Genitor Urinary Kidney
        /// </summary>
        /// <param name="SourceId"></param>
        /// <param name="SideId"></param>
        /// <returns></returns>
        public async Task<GenitorUrinaryKidney> GetGenitorUrinaryKidney(long SourceId, int SideId)
        {
            // Remains null when no row or an error.
            GenitorUrinaryKidney? GenitorUrinaryKidneyData = null;
            const string Query = "sExamination.pGenitorUrinaryKidneyGet";
            try
            {
                // Both SourceId and SideId narrow the lookup; here SideId is typed Int. Only the
                // first mapped row is returned.
                GenitorUrinaryKidneyData = (await clConnObj.ExecuteSQLAsync<GenitorUrinaryKidney>(Query, CommandType.StoredProcedure,
                                                  clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, SourceId.ToString()),
                                                  clConnObj.GetSqlParam("@rSideId", SqlDbType.Int, SideId.ToString())))?.FirstOrDefault();
            }
            catch (Exception ex)
            {
                // Logged; the null already in the variable becomes the result.
                Serilog.Log.Error(ex, ex.Message);
            }
            return GenitorUrinaryKidneyData;
        }

        /// <summary>
        /// Create GenitalOrganMale
        /// </summary>
        /// <param name="genitalOrganMale"></param>
        public async Task<long> CreateGenitalOrganMale(GenitalOrganMale genitalOrganMale)
        {
            // Default result when the call or the conversion fails.
            long StatusCode = 0;
            const string Query = "sExamination.pGenitalOrganMaleAdd";
            try
            {
                // Three organ findings: scrotum, penis and prostate. Each is a Bit flag followed
                // by its NVarChar remark, in the same pattern as the nerve sections.
                var responseResult = await clConnObj.ExecuteSQLScalarAsync(Query, CommandType.StoredProcedure,
                                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, genitalOrganMale.OrgId.ToString()),
                                         clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, genitalOrganMale.Id.ToString()),
                                         clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, genitalOrganMale.SourceId.ToString()),
                                         clConnObj.GetSqlParam("@rIsScrotumAbnormal", SqlDbType.Bit, genitalOrganMale.IsScrotumAbnormal.ToString()),
                                         clConnObj.GetSqlParam("@rScrotumAbnormalRemark", SqlDbType.NVarChar, genitalOrganMale.ScrotumAbnormalRemark),
                                         clConnObj.GetSqlParam("@rIsPenisAbnormal", SqlDbType.Bit, genitalOrganMale.IsPenisAbnormal.ToString()),
                                         clConnObj.GetSqlParam("@rPenisAbnormalRemark", SqlDbType.NVarChar, genitalOrganMale.PenisAbnormalRemark),
                                         clConnObj.GetSqlParam("@rIsProstateAbnormal", SqlDbType.Bit, genitalOrganMale.IsProstateAbnormal.ToString()),
                                         clConnObj.GetSqlParam("@rProstateAbnormalRemark", SqlDbType.NVarChar, genitalOrganMale.ProstateAbnormalRemark));
                // The scalar is converted to long; a null scalar maps to 0.
                StatusCode = Convert.ToInt64(responseResult);
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown.
                Serilog.Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }

        /// <summary>
        /// Get Genital Organ Male
        /// </summary>
        /// <param name="SourceId"></param>
        /// <returns></returns>
        public async Task<GenitalOrganMale> GetGenitalOrganMale(long SourceId)
        {
            // Null until a row is mapped.
            GenitalOrganMale? GenitalOrganMaleData = null;
            const string Query = "sExamination.pGenitalOrganMaleGet";
            try
            {
                // Queried by SourceId only. The ?. and FirstOrDefault together turn both an empty
                // result and a null collection into a null return.
                GenitalOrganMaleData = (await clConnObj.ExecuteSQLAsync<GenitalOrganMale>(Query, CommandType.StoredProcedure,
                                                   clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, SourceId.ToString())))?.FirstOrDefault();
            }
            catch (Exception ex)
            {
                // A null return here may hide an error; only the log records it.
                Serilog.Log.Error(ex, ex.Message);
            }
            return GenitalOrganMaleData;
        }

        /// <summary>
        /// Create GenitalOrganFemale
        /// </summary>
        /// <param name="genitalOrganFemale"></param>
        public async Task<long> CreateGenitalOrganFemale(GenitalOrganFemale genitalOrganFemale)
        {
            // Stays 0 unless the scalar converts.
            long StatusCode = 0;
            const string Query = "sExamination.pGenitalOrganFemaleAdd";
            try
            {
                // Four flag-and-remark pairs follow the three identifiers: vagina, cervix, uterus
                // and ovary. The flags go out as "True" or "False" typed Bit, and the remarks are
                // passed unchanged.
                var responseResult = await clConnObj.ExecuteSQLScalarAsync(Query, CommandType.StoredProcedure,
                                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, genitalOrganFemale.OrgId.ToString()),
                                         clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, genitalOrganFemale.Id.ToString()),
                                         clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, genitalOrganFemale.SourceId.ToString()),
                                         clConnObj.GetSqlParam("@rIsVaginaAbnormal", SqlDbType.Bit, genitalOrganFemale.IsVaginaAbnormal.ToString()),
                                         clConnObj.GetSqlParam("@rVaginaAbnormalRemark", SqlDbType.NVarChar, genitalOrganFemale.VaginaAbnormalRemark),
                                         clConnObj.GetSqlParam("@rIsCervixAbnormal", SqlDbType.Bit, genitalOrganFemale.IsCervixAbnormal.ToString()),
                                         clConnObj.GetSqlParam("@rCervixAbnormalRemar", SqlDbType.NVarChar, genitalOrganFemale.CervixAbnormalRemark),
                                         clConnObj.GetSqlParam("@rIsUterusAbnormal", SqlDbType.Bit, genitalOrganFemale.IsUterusAbnormal.ToString()),
                                         clConnObj.GetSqlParam("@rUterusAbnormalRemark", SqlDbType.NVarChar, genitalOrganFemale.UterusAbnormalRemark),
                                         clConnObj.GetSqlParam("@rIsOvaryAbnormal", SqlDbType.Bit, genitalOrganFemale.IsOvaryAbnormal.ToString()),
                                         clConnObj.GetSqlParam("@rOvaryAbnormalRemark", SqlDbType.NVarChar, genitalOrganFemale.OvaryAbnormalRemark));
                // Converts the scalar; a DBNull scalar throws and lands in the catch.
                StatusCode = Convert.ToInt64(responseResult);
            }
            catch (Exception ex)
            {
                // Logged and swallowed, leaving 0 as the result.
                Serilog.Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }

        /// <summary>
        /// Get Genital Organ Female
        /// </summary>
        /// <param name="SourceId"></param>
        /// <returns></returns>
        public async Task<GenitalOrganFemale> GetGenitalOrganFemale(long SourceId)
        {
            // Null unless the procedure returns at least one row.
            GenitalOrganFemale? GenGenitalOrganFemaleData = null;
            const string Query = "sExamination.pGenitalOrganFemaleGet";
            try
            {
                // Only the first row for the SourceId is mapped into the result; the ?. covers a
                // null collection.
                GenGenitalOrganFemaleData = (await clConnObj.ExecuteSQLAsync<GenitalOrganFemale>(Query, CommandType.StoredProcedure,
                                                   clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, SourceId.ToString())))?.FirstOrDefault();
            }
            catch (Exception ex)
            {
                // Errors and empty results both end as null.
                Serilog.Log.Error(ex, ex.Message);
            }
            return GenGenitalOrganFemaleData;
        }

        /// <summary>
        /// Create Endocrine
        /// </summary>
        /// <param name="endocrine"></param>
        public async Task<long> CreateEndocrine(Endocrine endocrine)
        {
            // Default 0 for any failure.
            long StatusCode = 0;
            const string Query = "sExamination.pEndocrineAdd";
            try
            {
                // Mixes four Bit flags with two Int ids, HairGrowthId and IntoleranceId. The ids
                // are sent as their decimal text, so 2 becomes "2" typed Int. No range check is
                // done on them before the call.
                var responseResult = await clConnObj.ExecuteSQLScalarAsync(Query, CommandType.StoredProcedure,
                                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, endocrine.OrgId.ToString()),
                                         clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, endocrine.Id.ToString()),
                                         clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, endocrine.SourceId.ToString()),
                                         clConnObj.GetSqlParam("@rIsPolydypsia", SqlDbType.Bit, endocrine.IsPolydypsia.ToString()),
                                         clConnObj.GetSqlParam("@rIsPolyuria", SqlDbType.Bit, endocrine.IsPolyuria.ToString()),
                                         clConnObj.GetSqlParam("@rIsWightLoss", SqlDbType.Bit, endocrine.IsWightLoss.ToString()),
                                         clConnObj.GetSqlParam("@rIsFineDistalTremor", SqlDbType.Bit, endocrine.IsFineDistalTremor.ToString()),
                                         clConnObj.GetSqlParam("@rHairGrowthId", SqlDbType.Int, endocrine.HairGrowthId.ToString()),
                                         clConnObj.GetSqlParam("@rIntoleranceId", SqlDbType.Int, endocrine.IntoleranceId.ToString()));
                // The scalar becomes a long, with a null scalar giving 0.
                StatusCode = Convert.ToInt64(responseResult);
            }
            catch (Exception ex)
            {
                // Logged; the caller receives 0 and no exception.
                Serilog.Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }

        /// <summary>
        /// Get Endocrine
        /// </summary>
        /// <param name="SourceId"></param>
        /// <returns></returns>
        public async Task<Endocrine> GetEndocrine(long SourceId)
        {
            // Stays null when nothing is found or the call fails.
            Endocrine? EndocrineData = null;
            const string Query = "sExamination.pEndocrineGet";
            try
            {
                // Fetched by SourceId; the first row is kept.
                EndocrineData = (await clConnObj.ExecuteSQLAsync<Endocrine>(Query, CommandType.StoredProcedure,
                                                   clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, SourceId.ToString())))?.FirstOrDefault();
            }
            catch (Exception ex)
            {
                // Failure ends in a null return after logging.
                Serilog.Log.Error(ex, ex.Message);
            }
            return EndocrineData;
        }

        /// <summary>
        /// Create Diagnosis
        /// </summary>
        /// <param name="diagnosis"></param>
        public async Task<long> CreateDiagnosis(Diagnosis diagnosis)
        {
            // 0 is the result unless the conversion succeeds.
            long StatusCode = 0;
            const string Query = "sExamination.pDiagnosisAdd";
            try
            {
                // The four text fields use ?.ToString(). On a string this returns the same text
                // and leaves null as null, so a missing remark or recommendation reaches
                // GetSqlParam as null instead of throwing NullReferenceException. The three
                // recommendation fields are sent as separate NVarChar parameters.
                var responseResult = await clConnObj.ExecuteSQLScalarAsync(Query, CommandType.StoredProcedure,
                                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, diagnosis.OrgId.ToString()),
                                         clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, diagnosis.Id.ToString()),
                                         clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, diagnosis.SourceId.ToString()),
                                         clConnObj.GetSqlParam("@rDiagnosisRemark", SqlDbType.NVarChar, diagnosis.DiagnosisRemark?.ToString()),
                                         clConnObj.GetSqlParam("@rRecommendationEnglish", SqlDbType.NVarChar, diagnosis.RecommendationEnglish?.ToString()),
                                         clConnObj.GetSqlParam("@rRecommendationNational", SqlDbType.NVarChar, diagnosis.RecommendationNational?.ToString()),
                                         clConnObj.GetSqlParam("@rRecommendationLocal", SqlDbType.NVarChar, diagnosis.RecommendationLocal?.ToString()));
                // As in the other Create methods, a null scalar gives 0 and a numeric scalar
                // becomes its long value.
                StatusCode = Convert.ToInt64(responseResult);
            }
            catch (Exception ex)
            {
                // Logged and swallowed; StatusCode keeps its 0.
                Serilog.Log.Error(ex, ex.Message);
            }
            // 0 covers both failure and a procedure result of 0.
            return StatusCode;
        }

        /// <summary>
        /// Get Diagnosis
        /// </summary>
        /// <param name="SourceId"></param>
        /// <returns></returns>
        public async Task<Diagnosis> GetDiagnosis(long SourceId)
        {
            // Null until a diagnosis row is mapped.
            Diagnosis? DiagnosisData = null;
            const string Query = "sExamination.pDiagnosisGet";
            try
            {
                // Looked up by SourceId alone; only the first returned row is used.
                DiagnosisData = (await clConnObj.ExecuteSQLAsync<Diagnosis>(Query, CommandType.StoredProcedure,
                                                   clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, SourceId.ToString())))?.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Null when no row matched or the call failed; callers must check for it before use.
            return DiagnosisData;
        }
    }
}
