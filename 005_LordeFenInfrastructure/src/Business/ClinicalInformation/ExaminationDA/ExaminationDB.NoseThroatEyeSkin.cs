/*
 * Saves and reads back clinical examination sections (nose, throat, eye, skin, locomotor system
 * and central nervous findings) through paired stored procedures in the sExamination schema. Each
 * Create method flattens one section object into named parameters and runs its "Add" procedure
 * with ExecuteSQLScalarAsync on the clConnObj field. It then converts the single returned value to
 * a long. Each Get method runs the matching "Get" procedure keyed by SourceId, and by SideId as
 * well for the eye, and keeps only the first mapped row. Every method catches every exception,
 * logs it with Serilog and returns 0 or null, so no exception reaches the caller. CreateEye sends
 * a property under a different parameter name, and GetEye registers a name mapping on clConnObj
 * before querying so the value lands back on that same property.
 */
using Microsoft.Data.SqlClient;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public partial class ExaminationDB
    {
        #region Nose Region

        /// <summary>
        /// Sends every nose field to sExamination.pNoseAdd and returns the procedure's scalar as a
        /// long. Ids and flags are passed as their ToString text (true becomes "True", an OrgId of
        /// 12 becomes "12"), and the SqlDbType beside each one states the database type. Remark
        /// strings are passed as they are, so a null remark reaches GetSqlParam as null.
        /// </summary>
        public async Task<long> CreateNose(Nose nose)
        {
            // Stays 0 unless both the call and the conversion succeed, so 0 is what the caller
            // gets on any failure as well as on a genuine 0 result.
            long StatusCode = 0;
            string Lvar_sProcedure = "sExamination.pNoseAdd";

            try
            {
                // The @r names are the contract with the procedure. A C# property on the right can
                // be renamed freely, but changing a name here changes which procedure parameter
                // receives the value.
                var ResultCode = await clConnObj.ExecuteSQLScalarAsync(Lvar_sProcedure, CommandType.StoredProcedure, 
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, nose.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, nose.Id.ToString()),
                    clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, nose.SourceId.ToString()),
                    clConnObj.GetSqlParam("@rIsNoseAbnormal", SqlDbType.Bit, nose.IsNoseAbnormal.ToString()),
                    clConnObj.GetSqlParam("@rNoseAbnormalTypeId", SqlDbType.Int, nose.NoseAbnormalTypeId.ToString()),
                    clConnObj.GetSqlParam("@rIsNasalSeptumAbnormal", SqlDbType.Bit, nose.IsNasalSeptumAbnormal.ToString()),
                    clConnObj.GetSqlParam("@rNasalSeptumAbnormalRemark", SqlDbType.NVarChar, nose.NasalSeptumAbnormalRemark),
                    clConnObj.GetSqlParam("@rIsInferiorTurbinate", SqlDbType.Bit, nose.IsInferiorTurbinate.ToString()),
                    clConnObj.GetSqlParam("@rInferiorTurbinateRemark", SqlDbType.NVarChar, nose.InferiorTurbinateRemark),
                    clConnObj.GetSqlParam("@rIsMiddleTurbinate", SqlDbType.Bit, nose.IsMiddleTurbinate.ToString()),
                    clConnObj.GetSqlParam("@rMiddleTurbinateRemark", SqlDbType.NVarChar, nose.MiddleTurbinateRemark),
                    clConnObj.GetSqlParam("@rIsPostNasalSpace", SqlDbType.Bit, nose.IsPostNasalSpace.ToString()),
                    clConnObj.GetSqlParam("@rPostNasalSpaceRemark", SqlDbType.NVarChar, nose.PostNasalSpaceRemark)
                    );
                // Convert.ToInt64 turns a null result into 0 and a numeric value such as 57 into
                // 57L. A DBNull or non-numeric result throws instead, which lands in the catch and
                // leaves StatusCode at 0.
                StatusCode = Convert.ToInt64(ResultCode);
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so callers cannot tell a database
                // error from a procedure that legitimately returned 0.
                Serilog.Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// Reads the nose section for one SourceId from sExamination.pNoseGet, letting
        /// ExecuteSQLAsync&lt;Nose&gt; map each result row to a Nose.
        /// </summary>
        public async Task<Nose?> GetNose(long SourceId)
        {
            // Null is returned both when no row matches and when the query throws. Callers must
            // treat null as "nothing available" without knowing which of the two happened.
            Nose NoseData = null;
            string Lvar_sProcedure = "sExamination.pNoseGet";
            try
            {
                var NoseDataList = await clConnObj.ExecuteSQLAsync<Nose>(Lvar_sProcedure, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, SourceId.ToString()));

                // Only the first row is kept and any later rows are discarded. An empty list gives
                // null. If the list itself came back null, FirstOrDefault would throw
                // ArgumentNullException, and the catch would turn that into a null result too.
                NoseData = NoseDataList.FirstOrDefault();
            }
            catch (Exception Ex)
            {
                // Logged and swallowed just like the create path, so the method always completes
                // normally.
                Serilog.Log.Error(Ex, Ex.Message);
            }

            return NoseData;
        }

        #endregion
        #region "Throat"
        /// <summary>
        /// Writes the throat section through sExamination.pThroatAdd, following the same conversion
        /// and error handling as CreateNose. Each remark (lump in neck, teeth) is sent whatever its
        /// paired flag holds. The code does not clear a remark when the flag is false, so any
        /// filtering of that kind is left to the procedure.
        /// </summary>
        public async Task<long> CreateThroat(Throat throat)
        {
            long StatusCode = 0;
            string Lvar_sProcedure = "sExamination.pThroatAdd";

            try
            {
                var ResultCode = await clConnObj.ExecuteSQLScalarAsync(Lvar_sProcedure, CommandType.StoredProcedure, 
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, throat.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, throat.Id.ToString()),
                    clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, throat.SourceId.ToString()),
                    clConnObj.GetSqlParam("@rIsPain", SqlDbType.Bit, throat.IsPain.ToString()),
                    clConnObj.GetSqlParam("@rIsDisphagia", SqlDbType.Bit, throat.IsDisphagia.ToString()),
                    clConnObj.GetSqlParam("@rIsDisphonia", SqlDbType.Bit, throat.IsDisphonia.ToString()),
                    clConnObj.GetSqlParam("@rIsLumpInNeckPresent", SqlDbType.Bit, throat.IsLumpInNeckPresent.ToString()),
                    clConnObj.GetSqlParam("@rLumpInNeckPresentRemark", SqlDbType.NVarChar, throat.LumpInNeckPresentRemark),
                    clConnObj.GetSqlParam("@rIsTeethAbnormal", SqlDbType.Bit, throat.IsTeethAbnormal.ToString()),
                    clConnObj.GetSqlParam("@rTeethAbnormalRemark", SqlDbType.NVarChar, throat.TeethAbnormalRemark)

                    );
                // Same conversion as the other create methods: a null result becomes 0, and a
                // result that cannot convert throws into the catch.
                StatusCode = Convert.ToInt64(ResultCode);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }

        /// <summary>
        /// Reads the throat section for a SourceId from sExamination.pThroatGet and returns the
        /// first mapped row, or null when there is no row or the query fails.
        /// </summary>
        public async Task<Throat?> GetThroat(long SourceId)
        {
            Throat ThroatData = null;
            string Lvar_sProcedure = "sExamination.pThroatGet";
            try
            {
                var ThroatDataList = await clConnObj.ExecuteSQLAsync<Throat>(Lvar_sProcedure, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, SourceId.ToString()));

                // An empty result gives null here. Additional rows for the same SourceId are
                // silently ignored.
                ThroatData = ThroatDataList.FirstOrDefault();
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }

            return ThroatData;
        }
        #endregion

        #region "Eye"
        /// <summary>
        /// Writes one eye record through sExamination.pEyeAdd. SideId travels with the record and
        /// is also the second key GetEye filters on, so a read only finds what was written under
        /// the same SourceId and SideId pair.
        /// </summary>
        public async Task<long> CreateEye(Eye eye)
        {
            long StatusCode = 0;
            string Lvar_sProcedure = "sExamination.pEyeAdd";
            try
            {
                // The property IsRightEyeAbnormal is sent under the parameter name
                // @rIsEyeAbnormal. GetEye pairs the name IsEyeAbnormal with that same property, so
                // renaming either end means changing both. Each pupil and visual flag is followed
                // by its remark, and remarks are passed as raw strings while flags are passed as
                // ToString text.
                var ResultCode = await clConnObj.ExecuteSQLScalarAsync(Lvar_sProcedure, CommandType.StoredProcedure, 
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, eye.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, eye.Id.ToString()),
                    clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, eye.SourceId.ToString()),
                    clConnObj.GetSqlParam("@rSideId", SqlDbType.Int, eye.SideId.ToString()),
                    clConnObj.GetSqlParam("@rIsEyeAbnormal", SqlDbType.Bit, eye.IsRightEyeAbnormal.ToString()),
                    clConnObj.GetSqlParam("@rIsVisuaFieldAbnormal", SqlDbType.Bit, eye.IsVisuaFieldAbnormal.ToString()),
                    clConnObj.GetSqlParam("@rVisuaFieldAbnormalRemark", SqlDbType.NVarChar, eye.VisuaFieldAbnormalRemark),
                    clConnObj.GetSqlParam("@rIsVisuaLocalizationAbnormal", SqlDbType.Bit, eye.IsVisuaLocalizationAbnormal.ToString()),
                    clConnObj.GetSqlParam("@rVisuaLocalizationAbnormalRemark", SqlDbType.NVarChar, eye.VisuaLocalizationAbnormalRemark),
                    clConnObj.GetSqlParam("@rIsVisualRecognitionAbnormal", SqlDbType.Bit, eye.IsVisualRecognitionAbnormal.ToString()),
                    clConnObj.GetSqlParam("@rVisualRecognitionAbnormalRemark", SqlDbType.NVarChar, eye.VisualRecognitionAbnormalRemark),
                    clConnObj.GetSqlParam("@rIsMotionPerceptionAbnormal", SqlDbType.Bit, eye.IsMotionPerceptionAbnormal.ToString()),
                    clConnObj.GetSqlParam("@rMotionPerceptionAbnormalRemark", SqlDbType.NVarChar,eye.MotionPerceptionAbnormalRemark),
                    clConnObj.GetSqlParam("@rIsCataractPresent", SqlDbType.Bit, eye.IsCataractPresent.ToString()),
                    clConnObj.GetSqlParam("@rIsCataractOperated", SqlDbType.Bit, eye.IsCataractOperated.ToString()),
                    clConnObj.GetSqlParam("@rIsPupilSizeAbnormal", SqlDbType.Bit, eye.IsPupilSizeAbnormal.ToString()),
                    clConnObj.GetSqlParam("@rPupilSizeAbnormalRemark", SqlDbType.NVarChar, eye.PupilSizeAbnormalRemark),
                    clConnObj.GetSqlParam("@rIsPupilShapeAbnormal", SqlDbType.Bit, eye.IsPupilShapeAbnormal.ToString()),
                    clConnObj.GetSqlParam("@rPupilShapeAbnormalRemark", SqlDbType.NVarChar, eye.PupilShapeAbnormalRemark),
                    clConnObj.GetSqlParam("@rIsPupilMobilityAbnormal", SqlDbType.Bit, eye.IsPupilMobilityAbnormal.ToString()),
                    clConnObj.GetSqlParam("@rPupilMobilityAbnormalRemark", SqlDbType.NVarChar, eye.PupilMobilityAbnormalRemark),
                    clConnObj.GetSqlParam("@rIsPupilLightReflexAbsent", SqlDbType.Bit, eye.IsPupilLightReflexAbsent.ToString()),
                    clConnObj.GetSqlParam("@rPupilLightReflexAbsentRemark", SqlDbType.NVarChar, eye.PupilLightReflexAbsentRemark),
                    clConnObj.GetSqlParam("@rIsPupilSwingingLightTestPositive", SqlDbType.Bit, eye.IsPupilSwingingLightTestPositive.ToString()),
                    clConnObj.GetSqlParam("@rPupilSwingingLightTestPositiveRemark", SqlDbType.NVarChar, eye.PupilSwingingLightTestPositiveRemark),
                    clConnObj.GetSqlParam("@rIsPupilAccommodationReactionAbsent", SqlDbType.Bit, eye.IsPupilAccommodationReactionAbsent.ToString()),
                    clConnObj.GetSqlParam("@rPupilAccommodationReactionAbsentRemark", SqlDbType.NVarChar, eye.PupilAccommodationReactionAbsentRemark)

                    );
                // A null result converts to 0, and a conversion failure is caught below, so
                // StatusCode keeps its initial 0.
                StatusCode = Convert.ToInt64(ResultCode);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Returns 0 on every failure path, matching the other create methods.
            return StatusCode;
        }

        /// <summary>
        /// Reads one eye record from sExamination.pEyeGet. Unlike the other getters, it filters by
        /// both SourceId and SideId.
        /// </summary>
        public async Task<Eye?> GetEye(long SourceId, int SideId)
        {
            // Stays null if no row matches or if mapping setup or the query throws.
            Eye EyetData = null;
            string Lvar_sProcedure = "sExamination.pEyeGet";
            try
            {
                // The key is the name the read side uses, IsEyeAbnormal, and the value is the Eye
                // property IsRightEyeAbnormal. This mirrors the parameter naming in CreateEye, so
                // the flag written there can come back on the same property.
                Dictionary<string, string> customMapping =
                 new Dictionary<string, string>()
                 {
                        {"IsEyeAbnormal", "IsRightEyeAbnormal"}
                 };

                // The mapping is rebuilt and registered on clConnObj on every call, and always
                // before ExecuteSQLAsync<Eye> runs, so it is in place when this call's rows are
                // mapped to Eye.
                clConnObj.customMapper<Eye>(customMapping);

                // Both parameters go to the procedure. A SideId that was never written for this
                // SourceId yields an empty list and therefore a null result.
                var EyeDataList = await clConnObj.ExecuteSQLAsync<Eye>(Lvar_sProcedure, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, SourceId.ToString()),
                clConnObj.GetSqlParam("@rSideId", SqlDbType.Int, SideId.ToString())
                );

                // Keeps the first matching eye row. With both keys supplied, any further rows are
                // dropped without notice.
                EyetData = EyeDataList.FirstOrDefault();
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }

            return EyetData;
        }

        #endregion


        #region "Skin"
        /// <summary>
        /// Writes the skin section through sExamination.pSkinAdd. Most conditions are bare flags.
        /// Tenia also carries a TeniaId, and the "other" case carries both a flag (IsOtherRemark,
        /// sent as Bit) and the free text OtherRemark. All values are sent regardless of how the
        /// flags are set.
        /// </summary>
        public async Task<long> CreateSkin(Skin skin)
        {
            long StatusCode = 0;
            string Lvar_sProcedure = "sExamination.pSkinAdd";
            try
            {
                var ResultCode = await clConnObj.ExecuteSQLScalarAsync(Lvar_sProcedure, CommandType.StoredProcedure, 
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, skin.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, skin.Id.ToString()),
                    clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, skin.SourceId.ToString()),
                    clConnObj.GetSqlParam("@rIsSkinAbnormal", SqlDbType.Bit, skin.IsSkinAbnormal.ToString()),
                    clConnObj.GetSqlParam("@rIsDermatitis", SqlDbType.Bit, skin.IsDermatitis.ToString()),
                    clConnObj.GetSqlParam("@rIsTenia", SqlDbType.Bit, skin.IsTenia.ToString()),
                    clConnObj.GetSqlParam("@rTeniaId", SqlDbType.Int, skin.TeniaId.ToString()),
                    clConnObj.GetSqlParam("@rIsVitiligo", SqlDbType.Bit, skin.IsVitiligo.ToString()),
                    clConnObj.GetSqlParam("@rIsUrticaria", SqlDbType.Bit, skin.IsUrticaria.ToString()),
                    clConnObj.GetSqlParam("@rIsPsoriasis", SqlDbType.Bit, skin.IsPsoriasis.ToString()),
                    clConnObj.GetSqlParam("@rIsOtherRemark", SqlDbType.Bit, skin.IsOtherRemark.ToString()),
                    clConnObj.GetSqlParam("@rOtherRemark", SqlDbType.NVarChar,skin.OtherRemark)
                    );
                // A null scalar becomes 0, and anything that cannot convert throws into the catch
                // and leaves 0.
                StatusCode = Convert.ToInt64(ResultCode);
            }
            catch (Exception ex)
            {
                // Logged and swallowed, so CreateSkin reports failure only through its 0 return
                // value.
                Serilog.Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        #endregion
        /// <summary>
        /// Reads the skin section for a SourceId from sExamination.pSkinGet and returns the first
        /// mapped Skin, or null when nothing matches or the call fails.
        /// </summary>
        public async Task<Skin?> GetSkin(long SourceId)
        {
            Skin SkinData = null;
            string Lvar_sProcedure = "sExamination.pSkinGet";
            try
            {
                var SkinDataList = await clConnObj.ExecuteSQLAsync<Skin>(Lvar_sProcedure, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, SourceId.ToString()));

                // Empty results give null, and extra rows are discarded.
                SkinData = SkinDataList.FirstOrDefault();
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }

            return SkinData;
        }

        #region "LocomotorSystem" 
        /// <summary>
        /// Writes the locomotor examination through sExamination.pLocomotorSystemAdd. The parameter
        /// has the same name as its type, so inside the body LocomotorSystem.X reads the argument's
        /// property rather than a static member. The muscle findings are followed by ten reflex
        /// strength ids, from plantar through palatal, each sent as ToString text under the
        /// SqlDbType written beside it.
        /// </summary>
        public async Task<long> CreateLocomotorSystem(LocomotorSystem LocomotorSystem)
        {
            long StatusCode = 0;
            string Lvar_sProcedure = "sExamination.pLocomotorSystemAdd";
            try
            {
                var ResultCode = await clConnObj.ExecuteSQLScalarAsync(Lvar_sProcedure, CommandType.StoredProcedure, 
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LocomotorSystem.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, LocomotorSystem.Id.ToString()),
                    clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, LocomotorSystem.SourceId.ToString()),
                    clConnObj.GetSqlParam("@rIsPainPresent", SqlDbType.Bit, LocomotorSystem.IsPainPresent.ToString()),
                    clConnObj.GetSqlParam("@rIsDressingCanNotDo", SqlDbType.Bit, LocomotorSystem.IsDressingCanNotDo.ToString()),
                    clConnObj.GetSqlParam("@rIsWalkingPainfull", SqlDbType.Bit, LocomotorSystem.IsWalkingPainfull.ToString()),
                    clConnObj.GetSqlParam("@rIsGateAbnormal", SqlDbType.Bit, LocomotorSystem.IsGateAbnormal.ToString()),
                    clConnObj.GetSqlParam("@rGateAbnormalRemark", SqlDbType.NVarChar, LocomotorSystem.GateAbnormalRemark),
                    clConnObj.GetSqlParam("@rIsPostureAbnormal", SqlDbType.Bit, LocomotorSystem.IsPostureAbnormal.ToString()),
                    clConnObj.GetSqlParam("@rPostureAbnormalRemark", SqlDbType.NVarChar, LocomotorSystem.PostureAbnormalRemark),
                    clConnObj.GetSqlParam("@rIsMobilityAbnormal", SqlDbType.Bit, LocomotorSystem.IsMobilityAbnormal.ToString()),
                    clConnObj.GetSqlParam("@rMobilityAbnormalRemark", SqlDbType.NVarChar, LocomotorSystem.MobilityAbnormalRemark),
                    clConnObj.GetSqlParam("@rIsDeformityAbnormal", SqlDbType.Bit, LocomotorSystem.IsDeformityAbnormal.ToString()),
                    clConnObj.GetSqlParam("@rDeformityAbnormalRemark", SqlDbType.NVarChar, LocomotorSystem.DeformityAbnormalRemark),
                    clConnObj.GetSqlParam("@rIsBonesAbnormal", SqlDbType.Bit, LocomotorSystem.IsBonesAbnormal.ToString()),
                    clConnObj.GetSqlParam("@rBonesAbnormalRemark", SqlDbType.NVarChar, LocomotorSystem.BonesAbnormalRemark),
                    clConnObj.GetSqlParam("@rIsJointsAbnormal", SqlDbType.Bit, LocomotorSystem.IsJointsAbnormal.ToString()),
                    clConnObj.GetSqlParam("@rJointsAbnormalRemark", SqlDbType.NVarChar, LocomotorSystem.JointsAbnormalRemark),
                    clConnObj.GetSqlParam("@rMuscleStrengthId", SqlDbType.Int, LocomotorSystem.MuscleStrengthId.ToString()),
                    clConnObj.GetSqlParam("@rIsMuscleBulkAbnormal", SqlDbType.Bit, LocomotorSystem.IsMuscleBulkAbnormal.ToString()),
                    clConnObj.GetSqlParam("@rMuscleBulkAbnormalRemark", SqlDbType.NVarChar, LocomotorSystem.MuscleBulkAbnormalRemark),
                    clConnObj.GetSqlParam("@rIsMuscleToneAbnormal", SqlDbType.Bit, LocomotorSystem.IsMuscleToneAbnormal.ToString()),
                    clConnObj.GetSqlParam("@rMuscleToneAbnormalRemark", SqlDbType.NVarChar, LocomotorSystem.MuscleToneAbnormalRemark),
                    clConnObj.GetSqlParam("@rIsMuscleInvoluntaryMovementsPresent", SqlDbType.Bit, LocomotorSystem.IsMuscleInvoluntaryMovementsPresent.ToString()),
                    clConnObj.GetSqlParam("@rMuscleInvoluntaryMovementsPresentRemark", SqlDbType.NVarChar, LocomotorSystem.MuscleInvoluntaryMovementsPresentRemark),
                    //Reflexes
                    clConnObj.GetSqlParam("@rPlantorReflexesStrenghtId", SqlDbType.Int, LocomotorSystem.PlantorReflexesStrenghtId.ToString()),
                    clConnObj.GetSqlParam("@rAnkleReflexesStrenghtId", SqlDbType.BigInt, LocomotorSystem.AnkleReflexesStrenghtId.ToString()),
                    clConnObj.GetSqlParam("@rKneeReflexesStrenghtId", SqlDbType.Int, LocomotorSystem.KneeReflexesStrenghtId.ToString()),
                    clConnObj.GetSqlParam("@rSupinatorReflexesStrenghtId", SqlDbType.Int, LocomotorSystem.SupinatorReflexesStrenghtId.ToString()),
                    clConnObj.GetSqlParam("@rBicepReflexesStrenghtId", SqlDbType.Int, LocomotorSystem.BicepReflexesStrenghtId.ToString()),
                    clConnObj.GetSqlParam("@rTricepReflexesStrenghtId", SqlDbType.Int, LocomotorSystem.TricepReflexesStrenghtId.ToString()),
                    clConnObj.GetSqlParam("@rJawReflexesStrenghtId", SqlDbType.NVarChar, LocomotorSystem.JawReflexesStrenghtId.ToString()),
                    clConnObj.GetSqlParam("@rSuperficialAbdominalReflexesStrenghtId", SqlDbType.Int, LocomotorSystem.SuperficialAbdominalReflexesStrenghtId.ToString()),
                    clConnObj.GetSqlParam("@rCornealReflexesStrenghtId", SqlDbType.Int, LocomotorSystem.CornealReflexesStrenghtId.ToString()),
                    clConnObj.GetSqlParam("@rPalatalReflexesStrenghtId", SqlDbType.Int, LocomotorSystem.PalatalReflexesStrenghtId.ToString())
                  );
                // Same conversion as the other create methods: a null result gives 0, and a result
                // that cannot convert throws into the catch.
                StatusCode = Convert.ToInt64(ResultCode);
            }
            catch (Exception ex)
            {
                // Any failure, including conversion of any of the many parameters inside
                // GetSqlParam, is logged here and leaves the return value at 0.
                Serilog.Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// Reads the locomotor section for a SourceId from sExamination.pLocomotorSystemGet,
        /// mapping rows through ExecuteSQLAsync&lt;LocomotorSystem&gt;.
        /// </summary>
        public async Task<LocomotorSystem?> GetLocomotorSystem(long SourceId)
        {
            LocomotorSystem LocomotorSystemData = null;
            string Lvar_sProcedure = "sExamination.pLocomotorSystemGet";
            try
            {
                var LocomotorSystemDataList = await clConnObj.ExecuteSQLAsync<LocomotorSystem>(Lvar_sProcedure, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, SourceId.ToString()));

                // Returns the first row or null. No other filtering is applied to the list.
                LocomotorSystemData = LocomotorSystemDataList.FirstOrDefault();
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }

            return LocomotorSystemData;
        }
        #endregion

        #region "Nerve central"

        /// <summary>
        /// Writes the central nervous findings through sExamination.pNerveCentralAdd. Eight flag
        /// and remark pairs (appearance through discrimination) are followed by the position sense
        /// and vibration flags, which have no remarks, and a pain type id. As elsewhere, flags are
        /// sent as their ToString text with the SqlDbType written beside each.
        /// </summary>
        public async Task<long> CreateNerveCentral(NerveCentral nerveCentral)
        {
            long StatusCode = 0;
            string Lvar_sProcedure = "sExamination.pNerveCentralAdd";

            try
            {
                var ResultCode = await clConnObj.ExecuteSQLScalarAsync(Lvar_sProcedure, CommandType.StoredProcedure, 
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, nerveCentral.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, nerveCentral.Id.ToString()),
                    clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, nerveCentral.SourceId.ToString()),
                    clConnObj.GetSqlParam("@rIsAppearanceAbnormal", SqlDbType.Bit, nerveCentral.IsAppearanceAbnormal.ToString()),
                    clConnObj.GetSqlParam("@rAppearanceAbnormalRemark", SqlDbType.NVarChar, nerveCentral.AppearanceAbnormalRemark),
                    clConnObj.GetSqlParam("@rIsBehaviourAbnormal", SqlDbType.Bit, nerveCentral.IsBehaviourAbnormal.ToString()),
                    clConnObj.GetSqlParam("@rBehaviourAbnormalRemark", SqlDbType.NVarChar, nerveCentral.BehaviourAbnormalRemark),
                    clConnObj.GetSqlParam("@rIsEmotionalStatusAbnormal", SqlDbType.Bit, nerveCentral.IsEmotionalStatusAbnormal.ToString()),
                    clConnObj.GetSqlParam("@rEmotionalStatusAbnormalRemark", SqlDbType.NVarChar, nerveCentral.EmotionalStatusAbnormalRemark),
                    clConnObj.GetSqlParam("@rIsOrientationAbnormal", SqlDbType.Bit, nerveCentral.IsOrientationAbnormal.ToString()),
                    clConnObj.GetSqlParam("@rOrientationAbnormalRemark", SqlDbType.NVarChar, nerveCentral.OrientationAbnormalRemark),
                    clConnObj.GetSqlParam("@rIsMemoryStatusAbnormal", SqlDbType.Bit, nerveCentral.IsMemoryStatusAbnormal.ToString()),
                    clConnObj.GetSqlParam("@rMemoryStatusAbnormalRemark", SqlDbType.NVarChar, nerveCentral.MemoryStatusAbnormalRemark),
                    clConnObj.GetSqlParam("@rIsConsciousLevelAbnormal", SqlDbType.Bit, nerveCentral.IsConsciousLevelAbnormal.ToString()),
                    clConnObj.GetSqlParam("@rConsciousLevelAbnormalRemark", SqlDbType.NVarChar, nerveCentral.ConsciousLevelAbnormalRemark),
                    clConnObj.GetSqlParam("@rIsLocalisationAbnormal", SqlDbType.Bit, nerveCentral.IsLocalisationAbnormal.ToString()),
                    clConnObj.GetSqlParam("@rLocalisationAbnormalRemark", SqlDbType.NVarChar, nerveCentral.LocalisationAbnormalRemark),
                    clConnObj.GetSqlParam("@rIsDiscriminationAbnormal", SqlDbType.Bit, nerveCentral.IsDiscriminationAbnormal.ToString()),
                    clConnObj.GetSqlParam("@rDiscriminationAbnormalRemark", SqlDbType.NVarChar, nerveCentral.DiscriminationAbnormalRemark),
                    clConnObj.GetSqlParam("@rIsPositionSenseAbnormal", SqlDbType.Bit, nerveCentral.IsPositionSenseAbnormal.ToString()),
                    clConnObj.GetSqlParam("@rIsVibrationAbnormal", SqlDbType.NVarChar, nerveCentral.IsVibrationAbnormal.ToString()),
                    clConnObj.GetSqlParam("@rSensorySystemPainTypeId", SqlDbType.Int, nerveCentral.SensorySystemPainTypeId.ToString())
                    );
                // A null scalar maps to 0, and a value that cannot convert raises an exception
                // into the catch below.
                StatusCode = Convert.ToInt64(ResultCode);
            }
            catch (Exception ex)
            {
                // Logged without rethrowing, so callers only see the 0 returned below.
                Serilog.Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }

        /// <summary>
        /// Reads the central nervous section for a SourceId from sExamination.pNerveCentralGet and
        /// returns the first mapped NerveCentral, or null when there is no row or the call fails.
        /// </summary>
        public async Task<NerveCentral?> GetNerveCentral(long SourceId)
        {
            NerveCentral NerveCentralData = null;
            string Lvar_sProcedure = "sExamination.pNerveCentralGet";
            try
            {
                var NerveCentralDataList = await clConnObj.ExecuteSQLAsync<NerveCentral>(Lvar_sProcedure, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, SourceId.ToString()));

                // Keeps the first row only. An empty list gives null, which callers cannot tell
                // apart from a logged failure.
                NerveCentralData = NerveCentralDataList.FirstOrDefault();
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }

            return NerveCentralData;
        }
        #endregion

    }
}
