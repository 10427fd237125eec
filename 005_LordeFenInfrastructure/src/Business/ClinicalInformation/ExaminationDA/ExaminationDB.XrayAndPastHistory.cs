/*
 * Data-access methods of the partial ExaminationDB class for diagnosis setup records, chest X-ray
 * ILO readings, participant past history and the disease list offered for that history. Each
 * method packs fields of a business object into named SqlParameters, runs one stored procedure in
 * the sExamination schema through the shared clConnObj, and then either converts the single scalar
 * or maps the returned rows to objects. Every method catches any exception and logs it with
 * Serilog instead of throwing; save and remove methods then return 0 (CreatePastHistory returns
 * -1), single fetches return null and list fetches return an empty list. CreatePastHistory is the
 * one multi-step path: it saves the header first and then hands the returned id to
 * CreatePastHistoryDetaile, which inserts one detail row per item. GetPastHistoryDetails and
 * GetPastHistory each register a column-to-property mapping for Disease on clConnObj just before
 * their query.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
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
        /// Create and Edit diagnosis setup data
        /// </summary>
        /// <param name="diagnosisSetup"></param>
        /// <returns>if greater than 0 than data is saved successfully</returns>
        public async Task<long> CreateDiagnosisSetup(DiagnosisSetup diagnosisSetup)
        {
            // StatusCode stays 0 if the call or the conversion throws, so a caller gets 0 both for
            // a failed save and for a procedure that itself returned 0.
            long StatusCode = 0;
            // The string is a procedure name rather than SQL text, because the call below passes
            // CommandType.StoredProcedure.
            string _DiagnosisAdd = "sExamination.pDiagnosisSetupAdd";

            try
            {
                // Every value reaches GetSqlParam as a string: the numeric ids and the IsObsolete
                // flag go through ToString(), and the SqlDbType gives each parameter its database
                // type. The text fields are passed as they stand, so a null property reaches
                // GetSqlParam as null.
                var Result = await clConnObj.ExecuteSQLScalarAsync(_DiagnosisAdd, CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rId",SqlDbType.Int,diagnosisSetup.Id.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,diagnosisSetup.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rGroupId",SqlDbType.Int,diagnosisSetup.GroupId.ToString()),
                        clConnObj.GetSqlParam("@rF1",SqlDbType.NVarChar,diagnosisSetup.F1),
                        clConnObj.GetSqlParam("@rC1",SqlDbType.NVarChar,diagnosisSetup.C1),
                        clConnObj.GetSqlParam("@rV1",SqlDbType.NVarChar,diagnosisSetup.V1),
                        clConnObj.GetSqlParam("@rAndOr",SqlDbType.NVarChar,diagnosisSetup.AndOr),
                        clConnObj.GetSqlParam("@rF2",SqlDbType.NVarChar,diagnosisSetup.F2),
                        clConnObj.GetSqlParam("@rC2",SqlDbType.NVarChar,diagnosisSetup.C2),
                        clConnObj.GetSqlParam("@rV2",SqlDbType.NVarChar,diagnosisSetup.V2),
                        clConnObj.GetSqlParam("@rDiagnosisRemark",SqlDbType.NVarChar,diagnosisSetup.DiagnosisRemark ),
                        clConnObj.GetSqlParam("@rRecommendationEnglish",SqlDbType.NVarChar,diagnosisSetup.RecommendationEnglish),
                        clConnObj.GetSqlParam("@rRecommendationLocal",SqlDbType.NVarChar,diagnosisSetup.RecommendationLocal),
                        clConnObj.GetSqlParam("@rRecommendationNational",SqlDbType.NVarChar,diagnosisSetup.RecommendationNational),
                        clConnObj.GetSqlParam("@rAttachRecommendation",SqlDbType.NVarChar,diagnosisSetup.AttachRecommendation),
                        clConnObj.GetSqlParam("@rAttachDiagnosis",SqlDbType.NVarChar,diagnosisSetup.AttachDiagnosis),
                        clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,diagnosisSetup.IsObsolete.ToString()),
                     });
                // Convert.ToInt64 turns a null scalar into 0. A value that cannot be converted
                // throws and lands in the catch, which also leaves 0.
                StatusCode = Convert.ToInt64(Result);
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the caller only sees the 0 status.
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }

        /// <summary>
        /// Fetch a diagnosis setup
        /// </summary>
        /// <param name="SourceId"></param>
        /// <returns>diagnosis setup data</returns>
        public async Task<DiagnosisSetup> GetDiagnosisSetup(long SourceId)
        {
            // Stays null when the procedure returns no row or the call fails, and callers must
            // check for this.
            DiagnosisSetup DiagnosisSetupData = null;
            string _GetDiagnosisSetup = "sExamination.pDiagnosisSetupGet";

            try
            {
                // The argument is the only filter sent, and it goes in as the BigInt @rId.
                var result = await clConnObj.ExecuteSQLAsync<DiagnosisSetup>(_GetDiagnosisSetup, CommandType.StoredProcedure,
                     new SqlParameter[]
                     {
                        clConnObj.GetSqlParam("@rId",SqlDbType.BigInt,SourceId.ToString())
                     });
                // FirstOrDefault keeps only the first mapped row and drops any further rows.
                DiagnosisSetupData = result.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // null here means either that no row was found or that an error was logged. The caller
            // cannot tell which.
            return DiagnosisSetupData;
        }


        /// <summary>
        /// Create an Xray ILO reading
        /// </summary>
        /// <param name="XRayILOObject"></param>
        /// <returns>if greater than 0 than data is saved successfully</returns>
        public async Task<long> CreateXrayILO(XRayILO XRayILOObject)
        {
            // Only a result above 0 means the reading was stored. A thrown exception leaves this
            // at 0.
            long StatusCode = 0;
            string _XRayILOAdd = "sExamination.pXRayILOAdd";

            try
            {
                // The whole reading goes to the procedure as one flat parameter set. Ids and
                // counts are Int or BigInt, the two dates are DateTime, each yes/no property is
                // Bit, and the text details, including suR1 to suR10 and suL1 to suL10, are
                // NVarChar. The dates pass through DateTime.ToString(), which formats them with
                // the current culture. SourceId is sent here as @rSourceId, while GetXRayILOList
                // sends the same property as @rExaminationId.
                var Result = await clConnObj.ExecuteSQLScalarAsync(_XRayILOAdd,
                                   CommandType.StoredProcedure,
                                   new SqlParameter[]
                                   {
                         clConnObj.GetSqlParam ("@rId", SqlDbType.BigInt, XRayILOObject.Id.ToString()),
                         clConnObj.GetSqlParam ("@rOrgId",SqlDbType.Int, XRayILOObject.OrgId.ToString()),
                         clConnObj.GetSqlParam ("@rSourceId", SqlDbType.BigInt, XRayILOObject.SourceId.ToString()),
                         clConnObj.GetSqlParam ("@rReadingDate", SqlDbType.DateTime, XRayILOObject.ReadingDate.ToString()),
                         clConnObj.GetSqlParam ("@rXrayDate", SqlDbType.DateTime, XRayILOObject.XrayDate.ToString()),
                         clConnObj.GetSqlParam ("@rReadCount", SqlDbType.Int, XRayILOObject.ReadCount.ToString()),
                         clConnObj.GetSqlParam ("@rXrayNo", SqlDbType.Int, XRayILOObject.XrayNo.ToString()),
                         clConnObj.GetSqlParam ("@rReaderDoctorEmployeeId", SqlDbType.NVarChar, XRayILOObject.ReaderDoctorEmployeeId),
                         clConnObj.GetSqlParam ("@rGrade",SqlDbType.NVarChar, XRayILOObject.Grade),
                         clConnObj.GetSqlParam ("@rGradeRemark", SqlDbType.NVarChar, XRayILOObject.GradeRemark),
                         clConnObj.GetSqlParam ("@rParanchymaId",SqlDbType.Int, XRayILOObject.ParanchymaId.ToString()),
                         clConnObj.GetSqlParam ("@rPleuraId", SqlDbType.Int, XRayILOObject.PleuraId.ToString()),
                         clConnObj.GetSqlParam ("@rShapeSize1",SqlDbType.NVarChar, XRayILOObject.ShapeSize1),
                         clConnObj.GetSqlParam ("@rShapeSize2", SqlDbType.NVarChar, XRayILOObject.ShapeSize2),
                         clConnObj.GetSqlParam ("@rProfusion1",SqlDbType.NVarChar, XRayILOObject.Profusion1),
                         clConnObj.GetSqlParam ("@rProfusion2", SqlDbType.NVarChar, XRayILOObject.Profusion2),
                         clConnObj.GetSqlParam ("@rIsLargeOpacities",SqlDbType.Bit, XRayILOObject.IsLargeOpacities.ToString()),
                         clConnObj.GetSqlParam ("@rLargeOpacitiesDetail", SqlDbType.NVarChar, XRayILOObject.LargeOpacitiesDetail),
                         clConnObj.GetSqlParam ("@rIsZoneL1",SqlDbType.Bit, XRayILOObject.IsZoneL1.ToString()),
                         clConnObj.GetSqlParam ("@rISzoneL2", SqlDbType.Bit, XRayILOObject.ISzoneL2.ToString()),
                         clConnObj.GetSqlParam ("@rIsZoneL3",SqlDbType.Bit, XRayILOObject.IsZoneL3.ToString()),
                         clConnObj.GetSqlParam ("@rIsZoneR1", SqlDbType.Bit, XRayILOObject.IsZoneR1.ToString()),
                         clConnObj.GetSqlParam ("@rIsZoneR2",SqlDbType.Bit, XRayILOObject.IsZoneR2.ToString()),
                         clConnObj.GetSqlParam ("@rIsZoneR3", SqlDbType.Bit, XRayILOObject.IsZoneR3.ToString()),
                         clConnObj.GetSqlParam ("@rIsChestWall",SqlDbType.Bit, XRayILOObject.IsChestWall.ToString()),
                         clConnObj.GetSqlParam ("@rIsCwDiffuse", SqlDbType.Bit, XRayILOObject.IsCwDiffuse.ToString()),
                         clConnObj.GetSqlParam ("@rIsCwDiffuseFaceOnLeft",SqlDbType.Bit, XRayILOObject.IsCwDiffuseFaceOnLeft.ToString()),
                         clConnObj.GetSqlParam ("@rIsCwDiffuseFaceOnRight", SqlDbType.Bit, XRayILOObject.IsCwDiffuseFaceOnRight.ToString()),
                         clConnObj.GetSqlParam ("@rCwDiffuseWidthLeft",SqlDbType.NVarChar, XRayILOObject.CwDiffuseWidthLeft),
                         clConnObj.GetSqlParam ("@rCwDiffuseWidthRight", SqlDbType.NVarChar, XRayILOObject.CwDiffuseWidthRight),
                         clConnObj.GetSqlParam ("@rCwDiffuseExtentLeft",SqlDbType.NVarChar, XRayILOObject.CwDiffuseExtentLeft),
                         clConnObj.GetSqlParam ("@rCwDiffuseExtentRight", SqlDbType.NVarChar, XRayILOObject.CwDiffuseExtentRight),
                         clConnObj.GetSqlParam ("@rIsCwPlaques", SqlDbType.Bit, XRayILOObject.IsCwPlaques.ToString()),
                         clConnObj.GetSqlParam ("@rIsCwPlaquesFaceOnLeft", SqlDbType.Bit, XRayILOObject.IsCwPlaquesFaceOnLeft.ToString()),
                         clConnObj.GetSqlParam ("@rIsCwPlaquesFaceOnRight", SqlDbType.Bit, XRayILOObject.IsCwPlaquesFaceOnRight.ToString()),
                         clConnObj.GetSqlParam ("@rcwPlaquesExtentLeft", SqlDbType.NVarChar, XRayILOObject.cwPlaquesExtentLeft),
                         clConnObj.GetSqlParam ("@rCwPlaquesExtentRight", SqlDbType.NVarChar, XRayILOObject.CwPlaquesExtentRight),
                         clConnObj.GetSqlParam ("@rCwPlaquesWidthL", SqlDbType.NVarChar,XRayILOObject.CwPlaquesWidthL),
                         clConnObj.GetSqlParam ("@rCwPlaquesWidthR", SqlDbType.NVarChar, XRayILOObject.CwPlaquesWidthR),
                         clConnObj.GetSqlParam ("@rIsDiaphragm",SqlDbType.Bit, XRayILOObject.IsDiaphragm.ToString()),
                         clConnObj.GetSqlParam ("@rIsDiaphragmLeft",SqlDbType.Bit, XRayILOObject.IsDiaphragmLeft.ToString()),
                         clConnObj.GetSqlParam ("@rIsDiaphragmRight", SqlDbType.Bit, XRayILOObject.IsDiaphragmRight.ToString()),
                         clConnObj.GetSqlParam ("@rIsCostoAngles",		SqlDbType.Bit  , XRayILOObject.IsCostoAngles.ToString()),
                         clConnObj.GetSqlParam ("@rIsCostoAnglesLeft",	SqlDbType.Bit  , XRayILOObject.IsCostoAnglesLeft.ToString()),
                         clConnObj.GetSqlParam ("@rIscostoAnglesRight", SqlDbType.Bit  , XRayILOObject.IscostoAnglesRight.ToString()),
                         clConnObj.GetSqlParam ("@rIsPc",SqlDbType.Bit, XRayILOObject.IsPc.ToString()),
                         clConnObj.GetSqlParam ("@rIsPcChestWallLeft",SqlDbType.Bit, XRayILOObject.IsPcChestWallLeft.ToString()),
                         clConnObj.GetSqlParam ("@rIsPcChestWallRight",SqlDbType.Bit, XRayILOObject.IsPcChestWallRight.ToString()),
                         clConnObj.GetSqlParam ("@rIsPcDiaphragmRight", SqlDbType.Bit, XRayILOObject.IsPcDiaphragmRight.ToString()),
                         clConnObj.GetSqlParam ("@rIsPcDiaphragmLeft",SqlDbType.Bit, XRayILOObject.IsPcDiaphragmLeft.ToString()),
                         clConnObj.GetSqlParam ("@rIsPcOtherRight",SqlDbType.Bit   , XRayILOObject.IsPcOtherRight.ToString()),
                         clConnObj.GetSqlParam ("@rIsPcOtherLeft", SqlDbType.Bit   , XRayILOObject.IsPcOtherLeft.ToString()),
                         clConnObj.GetSqlParam ("@rIsSymbolUsed",SqlDbType.Bit, XRayILOObject.IsSymbolUsed.ToString()),
                         clConnObj.GetSqlParam ("@rsuR1",SqlDbType.NVarChar, XRayILOObject.suR1),
                         clConnObj.GetSqlParam ("@rsuR2", SqlDbType.NVarChar, XRayILOObject.suR2),
                         clConnObj.GetSqlParam ("@rsuR3",SqlDbType.NVarChar, XRayILOObject.suR3),
                         clConnObj.GetSqlParam ("@rsuR4", SqlDbType.NVarChar, XRayILOObject.suR4),
                         clConnObj.GetSqlParam ("@rsuR5",SqlDbType.NVarChar, XRayILOObject.suR5),
                         clConnObj.GetSqlParam ("@rsuR6", SqlDbType.NVarChar, XRayILOObject.suR6),
                         clConnObj.GetSqlParam ("@rsuR7",SqlDbType.NVarChar, XRayILOObject.suR7),
                         clConnObj.GetSqlParam ("@rsuR8",SqlDbType.NVarChar, XRayILOObject.suR8),
                         clConnObj.GetSqlParam ("@rsuR9",SqlDbType.NVarChar, XRayILOObject.suR9),
                         clConnObj.GetSqlParam ("@rsuR10", SqlDbType.NVarChar, XRayILOObject.suR10),
                         clConnObj.GetSqlParam ("@rsuL1",SqlDbType.NVarChar, XRayILOObject.suL1),
                         clConnObj.GetSqlParam ("@rsuL2", SqlDbType.NVarChar, XRayILOObject.suL2),
                         clConnObj.GetSqlParam ("@rsuL3",SqlDbType.NVarChar, XRayILOObject.suL3),
                         clConnObj.GetSqlParam ("@rsuL4",SqlDbType.NVarChar, XRayILOObject.suL4),
                         clConnObj.GetSqlParam ("@rsuL5", SqlDbType.NVarChar, XRayILOObject.suL5),
                         clConnObj.GetSqlParam ("@rsuL6",SqlDbType.NVarChar, XRayILOObject.suL6),
                         clConnObj.GetSqlParam ("@rsuL7",SqlDbType.NVarChar, XRayILOObject.suL7),
                         clConnObj.GetSqlParam ("@rsuL8", SqlDbType.NVarChar, XRayILOObject.suL8),
                         clConnObj.GetSqlParam ("@rsuL9",SqlDbType.NVarChar, XRayILOObject.suL9),
                         clConnObj.GetSqlParam ("@rsuL10", SqlDbType.NVarChar, XRayILOObject.suL10),
                         clConnObj.GetSqlParam ("@rIsRemark", SqlDbType.Bit, XRayILOObject.IsRemark.ToString()),
                         clConnObj.GetSqlParam ("@rRemark",SqlDbType.NVarChar, XRayILOObject.Remark),
                         clConnObj.GetSqlParam ("@rStoreLocationId", SqlDbType.Int, XRayILOObject.StoreLocationId.ToString()),



                                   });
                // Same conversion as in CreateDiagnosisSetup: a null scalar gives 0, and an
                // unconvertible scalar throws into the catch.
                StatusCode = Convert.ToInt64(Result);
            }
            catch (Exception ex)
            {
                // Logged only. The method still returns normally with StatusCode at 0.
                Log.Error(ex, ex.Message);
            }
            // The returned long is the procedure's scalar as it came back. This method attaches no
            // meaning to it beyond "above 0".
            return StatusCode;
        }
        /// <summary>
        /// Fetch the ILO reading count of an examination
        /// </summary>
        /// <param name="examinationId"></param>
        /// <returns>ILO reading count data</returns>
        public async Task<XRayILO> GetXRayILOReadCount(long examinationId)
        {
            // The count comes back packed in a whole XRayILO object. This variable stays null when
            // nothing is found.
            XRayILO XRayILOData = null;
            // The square brackets are T-SQL identifier quoting, so the procedure name resolves as
            // it would without them.
            string _GetXRayILOReadCount = "sExamination.[pXrayILOReadCountGet]";

            try
            {
                // The examination id is the only parameter. The caller reads the count from the
                // returned XRayILO, the same type whose ReadCount CreateXrayILO sends as
                // @rReadCount.
                var result = await clConnObj.ExecuteSQLAsync<XRayILO>(_GetXRayILOReadCount, CommandType.StoredProcedure,
                     new SqlParameter[]
                     {
                         clConnObj.GetSqlParam("@rExaminationId",SqlDbType.BigInt,examinationId.ToString()),
                     });
                // Only the first row is used. With no rows the result is null.
                XRayILOData = result.FirstOrDefault();
            }
            catch (Exception ex)
            {
                // After this is logged, the method returns null, the same value as for "no row
                // found".
                Log.Error(ex, ex.Message);
            }

            // Callers must null-check before reading the count.
            return XRayILOData;
        }
        /// <summary>
        /// Fetch List of ILO readings
        /// </summary>
        /// <param name="XrayIloDataObject"></param>
        /// <returns>List of ILO readings</returns>
        public async Task<List<XRayILO>> GetXRayILOList(XRayILO XrayIloDataObject)
        {
            // Starts as an empty list so that a failed call returns an empty list rather than
            // null.
            List<XRayILO> ListObject = new List<XRayILO>();
            // Both the schema and the procedure name are bracket-quoted. This has no effect on
            // which procedure runs.
            string _GetXRayILOList = "[sExamination].[pXrayILOListGet]";

            try
            {
                // The XRayILO argument serves as a filter object. OrgId, SourceId (sent as
                // @rExaminationId), both dates and ReaderDoctorEmployeeId (sent as @rReader) are
                // passed. How unset values narrow the result is up to the procedure. The dates are
                // formatted with ToString(), as in CreateXrayILO.
                var result = await clConnObj.ExecuteSQLAsync<XRayILO>(_GetXRayILOList, CommandType.StoredProcedure,
                     new SqlParameter[]
                     {
                         clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,XrayIloDataObject.OrgId.ToString()),
                         clConnObj.GetSqlParam("@rExaminationId",SqlDbType.BigInt,XrayIloDataObject.SourceId.ToString()),
                         clConnObj.GetSqlParam("@rXrayDate",SqlDbType.DateTime,XrayIloDataObject.XrayDate.ToString()),
                         clConnObj.GetSqlParam("@rReadingDate",SqlDbType.DateTime,XrayIloDataObject.ReadingDate.ToString()),
                         clConnObj.GetSqlParam("@rReader",SqlDbType.NVarChar,XrayIloDataObject.ReaderDoctorEmployeeId ),
                     });
                // ToList materialises the mapped rows and replaces the empty starting list.
                ListObject = result.ToList();
            }
            catch (Exception ex)
            {
                // The empty starting list is returned after this log.
                Log.Error(ex, ex.Message);
            }

            // An empty list comes back both when no reading matches and when the call failed.
            return ListObject;
        }

        /// <summary>
        /// Removes one ILO reading, identified by its id, through pXRayILORemove. It returns the
        /// procedure's scalar as a long, or 0 when the call throws or the scalar is null, so 0
        /// alone does not separate a failure from a procedure result of 0.
        /// </summary>
        public async Task<long> RemoveXrayILOData(long XrayILoId)
        {
            // Starts at 0, which is also the value returned on any exception.
            long StatusCode = 0;
            string _RemoveXrayILOData = "[sExamination].[pXRayILORemove]";

            try
            {
                // The id is the only parameter, and it is sent as BigInt, matching the @rId that
                // CreateXrayILO sends for the same record.
                var Result = await clConnObj.ExecuteSQLScalarAsync(_RemoveXrayILOData,
                                   CommandType.StoredProcedure,
                                   new SqlParameter[]
                                   {
                         clConnObj.GetSqlParam ("@rId", SqlDbType.BigInt, XrayILoId.ToString())
                                   });

                // Convert.ToInt64 gives 0 for a null scalar.
                StatusCode = Convert.ToInt64(Result);
            }
            catch (Exception ex)
            {
                // Logged without rethrowing, so the caller only sees the 0 status.
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// Create a Past History
        /// </summary>
        /// <param name="PastHistoryData"></param>
        /// <param name="PasthistoryList"></param>
        /// <returns>if greater than 0 than data is saved successfully</returns>
        public async Task<long> CreatePastHistory(Disease PastHistoryData, List<Disease> PasthistoryList)
        {
            // Holds the header save result. A value above 0 is also used as the header's id for
            // the detail rows.
            long Result = 0;
            // 0 means the detail step failed. It is set to 1 whenever no detail insert is needed,
            // so the final check then depends on Result alone.
            long StatusHistoryDetail = 0;
            // Header procedure. The detail rows use a separate procedure, called from
            // CreatePastHistoryDetaile.
            string _PastHistoryAdd = "sExamination.pPastHistoryAdd";

            try
            {
                // Remark and SurgeryRemark use ?. so a null value is passed on as null instead of
                // throwing. Note that IsObsolete is sent as Int for the header, while the detail
                // rows send it as Bit.
                var result = await clConnObj.ExecuteSQLScalarAsync(_PastHistoryAdd, CommandType.StoredProcedure,
                     new SqlParameter[]
                     {
                         clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,PastHistoryData.OrgId.ToString()),
                         clConnObj.GetSqlParam("@rId",SqlDbType.BigInt,PastHistoryData.Id.ToString()),
                         clConnObj.GetSqlParam("@rParticipantSourceTypeId",SqlDbType.BigInt,PastHistoryData.ParticipantSourceTypeId.ToString()),
                         clConnObj.GetSqlParam("@rParticipantSourceId",SqlDbType.BigInt,PastHistoryData.ParticipantSourceId.ToString()),
                          clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Int,PastHistoryData.IsObsolete.ToString()),
                           clConnObj.GetSqlParam("@rRemark",SqlDbType.NVarChar,PastHistoryData.Remark?.ToString()),
                            clConnObj.GetSqlParam("@rSurgeryRemark",SqlDbType.NVarChar,PastHistoryData.SurgeryRemark?.ToString()),
                             clConnObj.GetSqlParam("@rIsSurgerydone",SqlDbType.Bit,PastHistoryData.IsSurgerydone.ToString()),
                              clConnObj.GetSqlParam("@rRelationId",SqlDbType.Int,PastHistoryData.RelationId.ToString()),
                              clConnObj.GetSqlParam("@rIsGetForPersonalDetail", SqlDbType.Bit, PastHistoryData.IsGetForPersonalDetail.ToString())
                     });

                // Result now decides the rest of the method. A value of 0 or below skips the
                // detail insert entirely.
                Result = Convert.ToInt64(result);

                // When the header was saved and the list is non-null but empty, there are no
                // details to write and the detail step is treated as successful.
                if (Result > 0 && PasthistoryList != null )
                {
                    // CreatePastHistoryDetaile catches its own exceptions, so a failure there
                    // arrives as a 0 status and not through the catch below.
                    if (PasthistoryList.Count > 0)
                    {
                        // The new header id is passed in and used as @rHistoryId for every
                        // detail row.
                        StatusHistoryDetail = await CreatePastHistoryDetaile(PasthistoryList, Result);

                    }
                    else
                    {
                        // With no detail items, the header save alone counts as success.
                        StatusHistoryDetail = 1;
                    }
                }
                else
                {
                    // Reached when the header save returned 0 or less, or when the list is null.
                    // With a saved header and a null list, the method still reports success.
                    StatusHistoryDetail = 1;
                }


            }
            catch (Exception ex)
            {
                // An exception from the header call leaves Result at 0, so the check below returns
                // -1.
                Log.Error(ex, ex.Message);
            }

            // Both parts must succeed. For example, header id 57 with detail status 3 returns 57.
            // Header id 57 with detail status 0 returns -1 even though the header row is already
            // stored. A header result of 0 returns -1 whatever the detail status.
            if (Result > 0 && StatusHistoryDetail > 0)
            {
                // On success the caller receives the header id, not a plain flag.
                return Result;
            }
            else
            {
                // Failure here is -1, unlike the other save methods in this class, which return 0.
                return -1;
            }
        }
        /// <summary>
        /// Create a Past history Detail
        /// </summary>
        /// <param name="PastHistoryList"></param>
        /// <param name="HistoryId"></param>
        /// <returns>if greater than 0 than data is saved successfully</returns>
        public async Task<long> CreatePastHistoryDetaile(List<Disease> PastHistoryList, long HistoryId)
        {
            // Each detail call overwrites Result, so it ends as the scalar of the last row only.
            // For example, if three rows return 5, 0 and 7, the method returns 7 and the 0 is
            // hidden. For an empty list the loop never runs and 0 is returned.
            long Result = 0;
            // This procedure is run once per item in the list.
            string _PastHistoryDetailAdd = "sExamination.pPastHistoryDetailAdd";

            try
            {
                // Each insert is awaited before the next one starts, so the rows are written in
                // list order. A null list makes the foreach throw, and the catch then returns 0.
                foreach (Disease pastHistoryData in PastHistoryList)
                {
                    // Duration and DurationId are nullable. When one has no value, its parameter
                    // is built from DBNull.Value's string form instead of the number. The @rRemark
                    // value comes from DieseaseRemark, not from Remark, and RelationId and
                    // IsGetForPersonalDetail are taken from each item rather than from the header.
                    var DataResult = await clConnObj.ExecuteSQLScalarAsync(_PastHistoryDetailAdd, CommandType.StoredProcedure,
                                       new SqlParameter[]
                                       {
                             clConnObj.GetSqlParam ("@rOrgId",SqlDbType.Int, pastHistoryData.OrgId.ToString()),
                             clConnObj.GetSqlParam ("@rHistoryId",SqlDbType.BigInt,HistoryId.ToString()),
                             clConnObj.GetSqlParam ("@rHistoryDetailId",SqlDbType.BigInt, pastHistoryData.DetailId.ToString()),
                             pastHistoryData.Duration.HasValue     ? clConnObj.GetSqlParam("@rDuration", SqlDbType.Int, pastHistoryData.Duration.ToString()) : clConnObj.GetSqlParam("@rDuration", SqlDbType.Int, DBNull.Value.ToString()),
                             pastHistoryData.DurationId.HasValue   ? clConnObj.GetSqlParam("@rDurationUnitId", SqlDbType.Int, pastHistoryData.DurationId.ToString()) : clConnObj.GetSqlParam("@rDurationUnitId", SqlDbType.Int, DBNull.Value.ToString()),
                             clConnObj.GetSqlParam ("@rRemark",SqlDbType.NVarChar,pastHistoryData.DieseaseRemark),
                             clConnObj.GetSqlParam ("@rRelationshipId",SqlDbType.Int,pastHistoryData.RelationId.ToString()),
                             clConnObj.GetSqlParam ("@rDiseaseId",SqlDbType.Int,pastHistoryData.DiseaseId.ToString()),
                             clConnObj.GetSqlParam ("@rIsObsolete", SqlDbType.Bit, pastHistoryData.IsObsolete.ToString()),
                             clConnObj.GetSqlParam("@rIsGetForPersonalDetail", SqlDbType.Bit, pastHistoryData.IsGetForPersonalDetail.ToString())
                                       });
                    Result = Convert.ToInt64(DataResult);
                }
            }
            catch (Exception ex)
            {
                // An exception stops the loop partway, leaving rows already inserted for earlier
                // items in place; the method then returns 0.
                Log.Error(ex, ex.Message);
                Result = 0;
            }

            return Result;
        }
        /// <summary>
        /// FecTH A PAST HISTORY DETAIL
        /// </summary>
        /// <param name="PastHistoryData"></param>
        /// <returns>List of past history details</returns>
        public async Task<List<Disease>> GetPastHistoryDetails(Disease PastHistoryData)
        {
            // Reads the detail rows that belong to one past-history header.
            string _PastHistoryDetaileGet = "sExamination.pPastHistoryDetaileGet";
            // Stays empty if the call fails, so a failure looks the same as a header with no
            // details.
            List<Disease> PastHistoryList = new List<Disease>();

            try
            {
                // Each entry pairs a result column name with the Disease property that receives
                // it. For example, the HistoryDetailId column fills DetailId, the property that
                // CreatePastHistoryDetaile sends back as @rHistoryDetailId, and DurationUnitId
                // fills DurationId.
                var mapColumn = new Dictionary<string, string> {

                    { "HistoryId", "Id" },
                    { "HistoryDetailId", "DetailId" },
                    { "DurationUnitId", "DurationId" },
                    { "DurationUnit", "Unit" },
                    { "Relation", "RelationalName" },
                    { "Disease", "DiseaseType" }
                };

                // The mapping is registered on the shared clConnObj immediately before the query.
                // GetPastHistory registers a different, one-entry mapping for the same Disease
                // type just before its own query.
                clConnObj.customMapper<Disease>(mapColumn);

                // The header's Id is sent as @rHistoryId, together with OrgId, RelationId and
                // IsGetForPersonalDetail. The last two are the same pair that the save methods
                // send.
                var result = await clConnObj.ExecuteSQLAsync<Disease>(_PastHistoryDetaileGet, CommandType.StoredProcedure,
                     new SqlParameter[]
                     {
                         clConnObj.GetSqlParam("@rHistoryId",SqlDbType.BigInt,PastHistoryData.Id.ToString()),
                         clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,PastHistoryData.OrgId.ToString()),
                         clConnObj.GetSqlParam("@rRelationId",SqlDbType.Int,PastHistoryData.RelationId.ToString()),
                         clConnObj.GetSqlParam("@rIsGetForPersonalDetail", SqlDbType.Bit, PastHistoryData.IsGetForPersonalDetail.ToString())
                     });

                // ToList replaces the empty starting list with the mapped rows.
                PastHistoryList = result.ToList();
            }
            catch (Exception ex)
            {
                // The empty starting list is returned after this log.
                Log.Error(ex, ex.Message);
            }

            return PastHistoryList;
        }
        /// <summary>
        /// Fetch History of  a Participate
        /// </summary>
        /// <param name="PastHistoryDataObject"></param>
        /// <returns>past history data</returns>
        public async Task<Disease> GetPastHistory(Disease PastHistoryDataObject)
        {
            // Reads the past-history header of one participant.
            string _PastHistoryGet = "sExamination.pPastHistoryGet";
            // Stays null when the participant has no header row or when the call fails.
            Disease PastHistoryData = null;
            try
            {
                // Only the HistoryId column needs renaming. It fills Id, which
                // GetPastHistoryDetails then sends as @rHistoryId to load the details.
                var mapColumn = new Dictionary<string, string> {
                    { "HistoryId", "Id" },
                };

                // Registered just before the query, because GetPastHistoryDetails registers a
                // larger mapping for Disease on the same clConnObj.
                clConnObj.customMapper<Disease>(mapColumn);

                // The lookup is by participant and not by history id. ParticipantSourceId is sent
                // as @rParticipantId, together with the source type (as Int) and OrgId.
                var result = await clConnObj.ExecuteSQLAsync<Disease>(_PastHistoryGet, CommandType.StoredProcedure,
                     new SqlParameter[]
                     {
                         clConnObj.GetSqlParam("@rParticipantId",SqlDbType.BigInt,PastHistoryDataObject.ParticipantSourceId.ToString()),
                         clConnObj.GetSqlParam("@rParticipantSourceTypeId",SqlDbType.Int,PastHistoryDataObject.ParticipantSourceTypeId.ToString()),
                         clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,PastHistoryDataObject.OrgId.ToString())
                     });
                // Only the first row is kept. With no rows, null is returned.
                PastHistoryData = result.FirstOrDefault();
            }
            catch (Exception ex)
            {
                // Logged only. The method then returns null, as it does when nothing is found.
                Log.Error(ex, ex.Message);
            }
            // Callers must handle null before using the header's Id.
            return PastHistoryData;
        }

        /// <summary>
        /// Fetch List of Disease for participate past History
        /// </summary>
        /// <param name="DiseaseMasterObject"></param>
        /// <returns>List of Disease</returns>
        public async Task<List<DiseaseMaster>> GetDiseaseListForPastHistory(DiseaseMaster DiseaseMasterObject, string CurrentAlphabet)
        {
            // Starts empty, so a failed call returns an empty list and not null.
            List<DiseaseMaster> DiseaseMasterList = new List<DiseaseMaster>();
            // Fetches the disease choices shown for building a participant's past history.
            string _DiseaseListForPastHistoryGet = "sExamination.pDiseasePatientHistoryGet";

            try
            {
                // IsCommon is sent as Int. CurrentAlphabet is passed as the given string, so a
                // null value reaches GetSqlParam unchanged, and what it filters on is decided by
                // the procedure.
                var result = await clConnObj.ExecuteSQLAsync<DiseaseMaster>(_DiseaseListForPastHistoryGet, CommandType.StoredProcedure,
                     new SqlParameter[]
                     {
                         clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,DiseaseMasterObject.OrgId.ToString()),
                         clConnObj.GetSqlParam("@rIsCommon",SqlDbType.Int,DiseaseMasterObject.IsCommon.ToString()),
                         clConnObj.GetSqlParam("@rRelationId",SqlDbType.Int,DiseaseMasterObject.RelationId.ToString()),
                         clConnObj.GetSqlParam("@rCurrentAlphabet",SqlDbType.NVarChar,CurrentAlphabet),
                     });

                // ToList replaces the empty starting list with the mapped rows.
                DiseaseMasterList = result.ToList();
            }
            catch (Exception ex)
            {
                // The empty starting list is returned after this log.
                Log.Error(ex, ex.Message);
            }

            // Empty both for "no diseases match" and for a logged failure.
            return DiseaseMasterList;
        }
    }
}
