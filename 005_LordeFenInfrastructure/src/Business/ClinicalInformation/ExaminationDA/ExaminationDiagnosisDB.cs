/*
 * Data access for occupational examination records, covering pulmonary and audiometry results,
 * their lookup lists, per-user default column trackers and test analysis counts, plus plain
 * decimal formulas that derive percentages and grades from entered values. Each database method
 * builds SqlParameter values as strings through clConn.GetSqlParam and runs a stored procedure or
 * an inline parameterized query. Most methods log failures through Serilog and return an empty
 * list, empty DataSet, empty string or zero, so callers get a usable default.
 * UpdatePulmonaryDetail calls CreatePulmonary for each record and then may send a second result
 * update, so the save must finish before that update. The only state shared between methods is the
 * injected connection options.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Primitives;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.ClinicalInformationBE.OccupationalBE;
using Examination = LordeFen.Core.Business.ClinicalInformationBE.OccupationalBE.Examination;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    /// <summary>
    /// Holds no per-request data except the connection options, so one instance can serve several
    /// calls; the user and organisation for tracker methods are read from SessionHelper at call
    /// time.
    /// </summary>
    public class ExaminationDiagnosisDB
    {
        /// <summary>
        /// Connection string options passed to every clConn this class creates; set once in the
        /// constructor and never replaced.
        /// </summary>
        readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;
        public ExaminationDiagnosisDB(Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Builds a new clConn from the stored options on every read, so each GetSqlParam,
        /// customMapper and Execute call in a method works on its own instance and no connection
        /// object is kept between calls.
        /// </summary>
        private Core.Common.clConn clConnObj
        {
            get
            {
                Core.Common.clConn _clConn = new Core.Common.clConn(strConnectionString);
                return _clConn;
            }
        }

        /// <summary>
        /// Fetches predicted pulmonary reference rows for one age, height and gender from the
        /// pPulmonaryPreditingGet procedure and returns an empty list if the call fails.
        /// </summary>
        public async Task<List<PulmonaryPredicting>> GetPulmonaryPredicting(int Age,int Hieght,int GenderId)
        {
            List<PulmonaryPredicting> PulmonaryPredictingList = new List<PulmonaryPredicting>();
            string sSheetHeader = "[sExamination].[pPulmonaryPreditingGet]";
            try
            {
                // All three values go in as BigInt parameters built from their string forms, so an
                // int such as 45 is sent as "45"; the parameter order here does not need to match
                // the procedure, because the names are used.
                PulmonaryPredictingList = (await clConnObj.ExecuteSQLAsync<PulmonaryPredicting>(sSheetHeader, CommandType.StoredProcedure, new SqlParameter[]{
                       clConnObj.GetSqlParam("@rAge", SqlDbType.BigInt,Age.ToString()),
                       clConnObj.GetSqlParam("@rGenderId", SqlDbType.BigInt,GenderId.ToString()),
                       clConnObj.GetSqlParam("@rHieght", SqlDbType.BigInt,Hieght.ToString())
                       })).ToList();
               
            }
            catch (Exception ex)
            {
                // The error is only logged, so the list created above is returned empty and the
                // caller cannot tell a failure from a search with no matches.
                Serilog.Log.Error(ex, ex.Message);
            }
            return PulmonaryPredictingList;
        }
        /// <summary>
        /// Saves each pulmonary record in order and, for records marked both manual and done with
        /// no usable observed values, also stores the entered result text and intensity; returns
        /// the id from the last save.
        /// </summary>
        public async Task<long> UpdatePulmonaryDetail(List<Pulmonary> PulmonaryDataList)
        {
            // Threshold for treating an observed FVC or FEV1 as present; a value of 1 or more in
            // either one skips the manual result update.
            int MinValue = 1;
            long ReturnCode = 0;
            try
            {
                foreach (Pulmonary PulmonaryData in PulmonaryDataList)
                {
                    // CreatePulmonary yields the saved row id, or 0 if its own call failed, and
                    // that value becomes the pulmonary id for the result update below.
                    ReturnCode = await CreatePulmonary(PulmonaryData);
                    // IsDoneManually and IsDone are compared with true, so a null in either one
                    // also skips the result update.
                    if (PulmonaryData.IsDoneManually == true && PulmonaryData.IsDone == true)
                    {
                        // Lifted comparisons on nullable decimals are false for null, so a null
                        // counts as below the threshold: FVCObserved 0.5 and FEV1Observed null
                        // give false OR false, negated to true, and the update runs; FVCObserved
                        // 2.1 makes the OR true and skips it.
                        if (!(PulmonaryData.FVCObserved >= MinValue || PulmonaryData.FEV1Observed >= MinValue))
                            clConnObj.ExecuteNonQuerySQL("sExamination.pUpdatePulmonaryResult", new SqlParameter[]{
                                          clConnObj.GetSqlParam("@rPulmonaryID", System.Data.SqlDbType.BigInt,ReturnCode.ToString()),
                                          clConnObj.GetSqlParam("@rPulmonaryres", System.Data.SqlDbType.VarChar,500,PulmonaryData.PulmonaryResult),
                                          clConnObj.GetSqlParam("@rPulmonaryintensity", System.Data.SqlDbType.VarChar,500,PulmonaryData.PulmonaryIntensity),
                                          clConnObj.GetSqlParam("@rIsDoneManually", System.Data.SqlDbType.Bit,PulmonaryData.IsDoneManually.ToString())
                                    });
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Holds the id of the last record processed; an empty list returns 0, and an exception
            // stops the loop, leaving the id of the last record saved before it.
            return ReturnCode;
        }

        /// <summary>
        /// Lists pulmonary records for the update screen, filtered by organisation, location, type,
        /// setup, department, status, date range, participant code or name and paging values taken
        /// from the search object.
        /// </summary>
        public async Task<List<Pulmonary>> GetPulmonaryUpdateDetail(Examination ExamiantionData)
        {
            List<Pulmonary> PulmonaryList = new List<Pulmonary>();
            string sSheetHeader = "[sExamination].[pPulmonaryUpdateGet]";
            try
            {
                // Pairs the ExaminationId column of the result with the SourceId property of
                // Pulmonary, the same SourceId that CreatePulmonary later sends back as
                // @rSourceId.
                Dictionary<string, string> _customMapper = new Dictionary<string, string>() {

                        {"ExaminationId","SourceId"}

                        };
                clConnObj.customMapper<Pulmonary>(_customMapper);
                // A null Fromdate or Todate is sent as 1900/01/01 in yyyy/MM/dd form instead of a
                // null parameter, null code and name become empty strings, and the page size value
                // is read from the Test property of the search object.
                var _queryset = await clConnObj.ExecuteSQLAsync<Pulmonary>(sSheetHeader, CommandType.StoredProcedure, new SqlParameter[]{
                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,ExamiantionData.OrgId.ToString()),
                       clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,ExamiantionData.StoreLocationId.ToString()),
                       clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int,ExamiantionData.MainTypeId.ToString()),
                       clConnObj.GetSqlParam("@rSetupId", SqlDbType.BigInt,ExamiantionData.SetupId.ToString()),
                       clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int,ExamiantionData.DepartmentId.ToString()),
                       clConnObj.GetSqlParam("@rTestStatusId", SqlDbType.Int,ExamiantionData.TestStatusId.ToString()),
                       ExamiantionData.Fromdate !=null ? clConnObj.GetSqlParam("@rFromdate", SqlDbType.Date, Convert.ToDateTime(ExamiantionData.Fromdate).ToString("yyyy/MM/dd")) : clConnObj.GetSqlParam("@rFromdate", SqlDbType.Date,Convert.ToDateTime("1900/01/01").ToString("yyyy/MM/dd")),
                       ExamiantionData.Todate !=null ? clConnObj.GetSqlParam("@rTodate", System.Data.SqlDbType.Date, Convert.ToDateTime(ExamiantionData.Todate).ToString("yyyy/MM/dd")) : clConnObj.GetSqlParam("@rTodate", System.Data.SqlDbType.Date, Convert.ToDateTime("1900/01/01").ToString("yyyy/MM/dd")),
                       clConnObj.GetSqlParam("@rParticipantCode", System.Data.SqlDbType.NVarChar,ExamiantionData.ParticipantCode??""),
                       clConnObj.GetSqlParam("@rName", System.Data.SqlDbType.NVarChar,ExamiantionData.ParticipantName??""),
                       clConnObj.GetSqlParam("@PageNumber", System.Data.SqlDbType.BigInt,ExamiantionData.PageNumber.ToString()),
                       clConnObj.GetSqlParam("@FromValue", SqlDbType.BigInt,ExamiantionData.FromValue.ToString()),
                       clConnObj.GetSqlParam("@ToValue", SqlDbType.BigInt,ExamiantionData.ToValue.ToString()),
                       clConnObj.GetSqlParam("@PageSize", SqlDbType.BigInt,ExamiantionData.Test.ToString()),
                       clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int,ExamiantionData.EmployeeStoreLocationId.ToString())
                       });
                PulmonaryList = _queryset.ToList();


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return PulmonaryList;

        }

        /// <summary>
        /// Inserts or updates one pulmonary record through pPulmonaryAdd and returns the id that
        /// the procedure yields as a scalar, or 0 when the call throws.
        /// </summary>
        public async Task<long> CreatePulmonary(Pulmonary Pulmonary)
        {
            long StatusCode = 0;
            try
            {
                String _PulmonaryAdd = "sExamination.pPulmonaryAdd";
                // Each nullable measurement is sent as a null parameter value when unset and as
                // its string form otherwise, so 3.25 goes in as "3.25"; Reason is sent as an empty
                // string when null or empty, while Remark is passed as it is.
                string pulmonctyid =  await clConnObj.ExecuteSQLScalarAsync(_PulmonaryAdd, CommandType.StoredProcedure, new SqlParameter[]{
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, Pulmonary.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, Pulmonary.Id.ToString()),
                        clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt,Pulmonary.SourceId.ToString()),
                        clConnObj.GetSqlParam("@rSourceTypeId", System.Data.SqlDbType.Int,Pulmonary.SourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rFVCPredicted", System.Data.SqlDbType.Decimal,(Pulmonary.FVCPredicted == null)?(null):Pulmonary.FVCPredicted.ToString()),
                        clConnObj.GetSqlParam("@rFVCObserved", SqlDbType.Decimal,(Pulmonary.FVCObserved == null)?(null):Pulmonary.FVCObserved.ToString()),
                        clConnObj.GetSqlParam("@rPerOfPredictedFVC", System.Data.SqlDbType.Decimal,(Pulmonary.PerOfPredictedFVC == null)?(null):Pulmonary.PerOfPredictedFVC.ToString()),
                        clConnObj.GetSqlParam("@rFEV1Predicted", SqlDbType.Decimal, (Pulmonary.FEV1Predicted == null)?(null):Pulmonary.FEV1Predicted.ToString()),
                        clConnObj.GetSqlParam("@rFEV1Observed", SqlDbType.Decimal,(Pulmonary.FEV1Observed == null)?(null):Pulmonary.FEV1Observed.ToString()),
                        clConnObj.GetSqlParam("@rPerOfFEV1", System.Data.SqlDbType.Decimal, (Pulmonary.PerOfFEV1 == null)?(null):Pulmonary.PerOfFEV1.ToString()),
                        clConnObj.GetSqlParam("@rFEV5Predicted", System.Data.SqlDbType.Decimal, (Pulmonary.FEV5Predicted == null)?(null):Pulmonary.FEV5Predicted.ToString()),
                        clConnObj.GetSqlParam("@rFEV5Observed", System.Data.SqlDbType.Decimal,(Pulmonary.FEV5Observed == null)?(null):Pulmonary.FEV5Observed.ToString()),
                        clConnObj.GetSqlParam("@rPerOfFEV5", System.Data.SqlDbType.Decimal, (Pulmonary.PerOfFEV5 == null)?(null):Pulmonary.PerOfFEV5.ToString()),
                        clConnObj.GetSqlParam("@rFEV3Observed", SqlDbType.Decimal,(Pulmonary.FEV3Observed == null)?(null):Pulmonary.FEV3Observed.ToString()),
                        clConnObj.GetSqlParam("@rFEV3Predicted", System.Data.SqlDbType.Decimal, (Pulmonary.FEV3Predicted == null)?(null):Pulmonary.FEV3Predicted.ToString()),
                        clConnObj.GetSqlParam("@rPerOfFEV3", System.Data.SqlDbType.Decimal,(Pulmonary.PerOfFEV3 == null)?(null):Pulmonary.PerOfFEV3.ToString()),
                        clConnObj.GetSqlParam("@rPEFRObserved", System.Data.SqlDbType.Decimal,(Pulmonary.PEFRObserved == null)?(null):Pulmonary.PEFRObserved.ToString()),
                        clConnObj.GetSqlParam("@rPEFRPredicted", System.Data.SqlDbType.Decimal,(Pulmonary.PEFRPredicted == null)?(null):Pulmonary.PEFRPredicted.ToString()),
                        clConnObj.GetSqlParam("@rPerPEFR", System.Data.SqlDbType.Decimal,(Pulmonary.PerPEFR == null)?(null):Pulmonary.PerPEFR.ToString()),
                        clConnObj.GetSqlParam("@rFEF2575Observed", System.Data.SqlDbType.Decimal, (Pulmonary.FEF2575Observed == null)?(null):Pulmonary.FEF2575Observed.ToString()),
                        clConnObj.GetSqlParam("@rFEF2575Predicted", System.Data.SqlDbType.Decimal, (Pulmonary.FEF2575Predicted == null)?(null):Pulmonary.FEF2575Predicted.ToString()),
                        clConnObj.GetSqlParam("@rPerOfFEF2575", System.Data.SqlDbType.Decimal,(Pulmonary.PerOfFEF2575 == null)?(null):Pulmonary.PerOfFEF2575.ToString()),
                        clConnObj.GetSqlParam("@rFEF212Observed", System.Data.SqlDbType.Decimal,(Pulmonary.FEF212Observed == null)?(null):Pulmonary.FEF212Observed.ToString()),
                        clConnObj.GetSqlParam("@rFEF212Predicted", System.Data.SqlDbType.Decimal,(Pulmonary.FEF212Predicted == null)?(null):Pulmonary.FEF212Predicted.ToString()),
                        clConnObj.GetSqlParam("@rPerOfFEF212", System.Data.SqlDbType.Decimal, (Pulmonary.PerOfFEF212 == null)?(null):Pulmonary.PerOfFEF212.ToString()),
                        clConnObj.GetSqlParam("@rFEF25Observed", System.Data.SqlDbType.Decimal, (Pulmonary.FEF25Observed == null)?(null):Pulmonary.FEF25Observed.ToString()),
                        clConnObj.GetSqlParam("@rFEF25Predicted", System.Data.SqlDbType.Decimal,(Pulmonary.FEF25Predicted == null)?(null):Pulmonary.FEF25Predicted.ToString()),
                        clConnObj.GetSqlParam("@rPerOfFEF25", System.Data.SqlDbType.Decimal, (Pulmonary.PerOfFEF25 == null)?(null):Pulmonary.PerOfFEF25.ToString()),
                        clConnObj.GetSqlParam("@rFEF50Observed", System.Data.SqlDbType.Decimal,(Pulmonary.FEF50Observed == null)?(null):Pulmonary.FEF50Observed.ToString()),
                        clConnObj.GetSqlParam("@rFEF50Predicted", System.Data.SqlDbType.Decimal,(Pulmonary.FEF50Predicted == null)?(null):Pulmonary.FEF50Predicted.ToString()),
                        clConnObj.GetSqlParam("@rPerOfFEF50", System.Data.SqlDbType.Decimal, (Pulmonary.PerOfFEF50 == null)?(null):Pulmonary.PerOfFEF50.ToString()),
                        clConnObj.GetSqlParam("@rFEF75Observed", System.Data.SqlDbType.Decimal, (Pulmonary.FEF75Observed == null)?(null):Pulmonary.FEF75Observed.ToString()),
                        clConnObj.GetSqlParam("@rFEF75Predicted", System.Data.SqlDbType.Decimal,(Pulmonary.FEF75Predicted == null)?(null):Pulmonary.FEF75Predicted.ToString()),
                        clConnObj.GetSqlParam("@rPerOfFEF75", System.Data.SqlDbType.Decimal, (Pulmonary.PerOfFEF75 == null)?(null):Pulmonary.PerOfFEF75.ToString()),
                        clConnObj.GetSqlParam("@rPerOfFEV1ByFVC", System.Data.SqlDbType.Decimal,(Pulmonary.PerOfFEV1ByFVC == null)?(null):Pulmonary.PerOfFEV1ByFVC.ToString()),
                        clConnObj.GetSqlParam("@rFEV6Predicted", System.Data.SqlDbType.Decimal,(Pulmonary.FEV6Predicted == null)?(null):Pulmonary.FEV6Predicted.ToString()),
                        clConnObj.GetSqlParam("@rFEV6Observed", System.Data.SqlDbType.Decimal, (Pulmonary.FEV6Observed == null)?(null):Pulmonary.FEV6Observed.ToString()),
                        clConnObj.GetSqlParam("@rPerOfFEV6", System.Data.SqlDbType.Decimal, (Pulmonary.PerOfFEV6 == null)?(null):Pulmonary.PerOfFEV6.ToString()),
                        clConnObj.GetSqlParam("@rFEV1FEV6Observed", System.Data.SqlDbType.Decimal,(Pulmonary.FEV1FEV6Observed == null)?(null):Pulmonary.FEV1FEV6Observed.ToString()),
                        clConnObj.GetSqlParam("@rPerOfFEV1FEV6", System.Data.SqlDbType.Decimal,(Pulmonary.PerOfFEV1FEV6 == null)?(null):Pulmonary.PerOfFEV1FEV6.ToString()),
                        clConnObj.GetSqlParam("@rMVVObserved", System.Data.SqlDbType.Decimal, (Pulmonary.MVVObserved == null)?(null):Pulmonary.MVVObserved.ToString()),
                        clConnObj.GetSqlParam("@rMVVPredicted", System.Data.SqlDbType.Decimal, (Pulmonary.MVVPredicted == null)?(null):Pulmonary.MVVPredicted.ToString()),
                        clConnObj.GetSqlParam("@rPerOfMVV", System.Data.SqlDbType.Decimal,(Pulmonary.PerOfMVV == null)?(null):Pulmonary.PerOfMVV.ToString()),
                        clConnObj.GetSqlParam("@rSVCObserved", System.Data.SqlDbType.Decimal,(Pulmonary.SVCObserved == null)?(null):Pulmonary.SVCObserved.ToString()),
                        clConnObj.GetSqlParam("@rSVCPredicted", System.Data.SqlDbType.Decimal,(Pulmonary.SVCPredicted == null)?(null):Pulmonary.SVCPredicted.ToString()),
                        clConnObj.GetSqlParam("@rPerOfSVC", System.Data.SqlDbType.Decimal, (Pulmonary.PerOfSVC == null)?(null):Pulmonary.PerOfSVC.ToString()),
                        clConnObj.GetSqlParam("@rBronchoFEV1Observed", System.Data.SqlDbType.Decimal, (Pulmonary.BronchoFEV1Observed == null)?(null):Pulmonary.BronchoFEV1Observed.ToString()),
                        clConnObj.GetSqlParam("@rBronchoFVCObserved", System.Data.SqlDbType.Decimal,(Pulmonary.BronchoFVCObserved == null)?(null):Pulmonary.BronchoFVCObserved.ToString()),
                        clConnObj.GetSqlParam("@rBronchoPEFRObserved", System.Data.SqlDbType.Decimal,(Pulmonary.BronchoPEFRObserved == null)?(null):Pulmonary.BronchoPEFRObserved.ToString()),
                        clConnObj.GetSqlParam("@rPerOfBronchoFEV1", System.Data.SqlDbType.Decimal, (Pulmonary.PerOfBronchoFEV1 == null)?(null):Pulmonary.PerOfBronchoFEV1.ToString()),
                        clConnObj.GetSqlParam("@rPerOfBronchoFVC", System.Data.SqlDbType.Decimal, (Pulmonary.PerOfBronchoFVC == null)?(null):Pulmonary.PerOfBronchoFVC.ToString()),
                        clConnObj.GetSqlParam("@rPerOfBronchoPEFR", System.Data.SqlDbType.Decimal,(Pulmonary.PerOfBronchoPEFR == null)?(null):Pulmonary.PerOfBronchoPEFR.ToString()),
                        clConnObj.GetSqlParam("@rPerOfFEV1ByFEV5", System.Data.SqlDbType.Decimal,(Pulmonary.PerOfFEV1ByFEV5 == null)?(null):Pulmonary.PerOfFEV1ByFEV5.ToString()),
                        clConnObj.GetSqlParam("@rFev1ByFVCObserved", System.Data.SqlDbType.Decimal, (Pulmonary.Fev1ByFVCObserved == null)?(null):Pulmonary.Fev1ByFVCObserved.ToString()),
                        clConnObj.GetSqlParam("@rReversibilityTestId", System.Data.SqlDbType.Int, (Pulmonary.ReversibilityTestId == null)?(null):Pulmonary.ReversibilityTestId.ToString()),
                        clConnObj.GetSqlParam("@rReason", System.Data.SqlDbType.NVarChar,(string.IsNullOrEmpty(Pulmonary.Reason)) ? ("") : (Pulmonary.Reason)),
                        clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int,Pulmonary.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rRemark", System.Data.SqlDbType.NVarChar, Pulmonary.Remark),
                        clConnObj.GetSqlParam("@rIsDone", System.Data.SqlDbType.Bit, Pulmonary.IsDone.ToString())
                });
                // Convert.ToInt64 on a null string gives 0, so a procedure that returns no scalar
                // also leads to a status of 0; a non-numeric scalar throws and is logged, also
                // leaving 0.
                StatusCode = Convert.ToInt64(pulmonctyid);
                 
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// Loads the Id and Title pairs that are not marked obsolete from tPositiveNegativeMaster
        /// for the reversibility test drop-down, in the order the table returns them.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> LoadReversibilityTestDropDown()
        {
            List<CommonIDTitle<int, string>> commonIDTitle = new List<CommonIDTitle<int, string>>();
            try
            {
                // The obsolete flag is passed as a parameter set to false rather than written into
                // the text, so this query only ever returns rows whose IsObsolete is false.
                String sStateQuery = "select Id,Title from sExamination.tPositiveNegativeMaster where IsObsolete = @rIsObsolete";
                var DropDownList = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(sStateQuery, CommandType.Text, new SqlParameter[]{
                     clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit,false.ToString())
                 });

                commonIDTitle = DropDownList.ToList();
            }
            catch (Exception ex)
            {
               Serilog.Log.Error(ex, ex.Message);
            }
            return commonIDTitle;
        }

        /// <summary>
        /// Reads the saved DiagnosisTrackerIds value for the signed-in user and the given screen;
        /// the DataSet holds at most one row, and stays empty when the call fails.
        /// </summary>
        public async Task<DataSet> LoadDiagnosisTrackerIds(int ScreenId)
        {
            DataSet ds = new DataSet();
            try
            {
                // The user id is not a method argument but comes from
                // SessionHelper.SecuritySession, so this call needs a signed-in session profile to
                // exist.
                String sSheetHeader = "Select Top 1 DiagnosisTrackerIds From tSetDefaultUserWiseSearch where Userid = @rUserId AND ScreenId = @rScreenId";
                ds = await clConnObj.getDataSetAsync(sSheetHeader, CommandType.Text, new SqlParameter[]
                     {
                            clConnObj.GetSqlParam("@rScreenId", System.Data.SqlDbType.Int,ScreenId.ToString()),
                             clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt,SessionHelper.SecuritySession.UserProfile.UserId.ToString())

                     });
            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Stores the chosen column ids as the signed-in user's default tracker for the pulmonary
        /// update screen and returns the Result text that the procedure reports.
        /// </summary>
        public async Task<string> SetDefaultTracker(int[] ColumnSelectionCheckBoxList)
        {
            string result = string.Empty;
            try
            {
                string SelectedId;
                // Turns the selected checkbox ids into the single string that
                // pSetDefaultTracker_NEW takes as @rColumns, a VarChar of size -1 so no length
                // limit applies.
                SelectedId = ControllHelper.GetStringFromCheckBoxList(ColumnSelectionCheckBoxList);
                // The screen id is fixed to the pulmonary update entry of
                // ClinicalInformationScreenId, so this method cannot set trackers for any other
                // screen.
                int ScreenId = (int)ClinicalInformationScreenId.Examination.PulmonaryUpdate;
                DataSet ds;
                 ds = await clConnObj.getDataSetAsync("[sCommon].[pSetDefaultTracker_NEW]", CommandType.StoredProcedure, new SqlParameter[]{
                          clConnObj.GetSqlParam("@rColumns", SqlDbType.VarChar,-1,SelectedId),
                          clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt,4,SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                          clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,4,SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                          clConnObj.GetSqlParam("@rScreenId", SqlDbType.Int,4,ScreenId.ToString())
                          });
                // Reads the Result column of the first row of the first table; a missing table,
                // row or column throws inside the try, so the method then returns an empty string.
                result = ds.Tables[0].Rows[0]["Result"].ToString();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Returns observed as a percent of predicted, e.g. observed 3.2 and predicted 4.0 give 3.2
        /// × 100 / 4.0 = 80; the result is null unless both values are present and above zero.
        /// </summary>
        public decimal? CalculatePredicted(decimal? ObservedValue, decimal? PredictesValue)
        {
            int Hundred = 100;
            decimal? ReturnValue = null;
            // A null fails both the null test and the lifted greater-than test, so the division
            // only runs with two positive values and can never divide by zero.
            if (ObservedValue != null && ObservedValue > 0 && PredictesValue != null && PredictesValue > 0 && ObservedValue != null && ObservedValue > 0 && PredictesValue != null && PredictesValue > 0)
            {
                ReturnValue = ((ObservedValue * Hundred) / (PredictesValue));
            }
            return ReturnValue;
        }

        /// <summary>
        /// Derives a ratio from four values: the FEV1 percent scaled by predicted FVC, and observed
        /// FEV1 as a percent of observed FVC, then expresses the second as a percent of the first;
        /// null if any input is null or zero.
        /// </summary>
        public decimal? CalculateFEV1FVC(decimal? Fev1ObservedValue, decimal? FvcobservedValue, decimal? Fvcpredictedvalue, decimal? PerOfFEV1value)
        {
            int Hundred = 100;
            decimal? ReturnValue = null;
            if ((PerOfFEV1value != null && Fvcpredictedvalue != null && Fev1ObservedValue != null && FvcobservedValue != null) && (PerOfFEV1value != 0 && Fvcpredictedvalue != 0 && Fev1ObservedValue != 0 && FvcobservedValue != 0))
            {
                // With PerOfFEV1 80 and FVC predicted 4, dec1 is 80 × 100 / 4 = 2000; with FEV1
                // observed 3 and FVC observed 4, dec2 is 3 × 100 / 4 = 75.
                decimal? dec1 = (((PerOfFEV1value * Hundred)) / Fvcpredictedvalue);
                decimal? dec2 = (((Fev1ObservedValue * Hundred)) / (FvcobservedValue));
                // Guards the final division against a zero dec1; negative inputs are not rejected
                // above, so dec1 and dec2 may be negative here.
                if ((dec1 != 0) && (dec2 != 0))
                {
                    // Continuing the example, 75 × 100 / 2000 = 3.75 is returned.
                    ReturnValue = ((dec2 * Hundred) / (dec1));
                }
            }
            return ReturnValue;
        }

        /// <summary>
        /// Gives the percent change from observed to broncho value, e.g. broncho 3.3 and observed
        /// 3.0 give (0.3 × 100) / 3.0 = 10; a drop gives a negative result.
        /// </summary>
        public decimal? CalculateBronchotest(decimal? BronchoValue, decimal? observerdValue)
        {
            int v = 100;
            decimal? ReturnValue = null;
            // Both must be above zero; a null makes the lifted comparison false, so the result
            // stays null and the later division cannot hit zero.
            if (BronchoValue > 0 && observerdValue > 0)
            {
                decimal? temp = BronchoValue - observerdValue;
                temp = (temp) * v;
                ReturnValue = (temp) / (observerdValue);
            }
            return ReturnValue;
        }
        /// <summary>
        /// Divides observed FEV1 by the fixed factor 1.8, e.g. 2.7 gives 1.5; zero returns null.
        /// </summary>
        public decimal? CalculateFev5(decimal? Fev1observerdValue)
        {
            decimal? ReturnValue = null;
            // For a nullable decimal, null != 0 is true, so a null input enters this branch and
            // the lifted division returns null anyway; negative values are divided as well.
            if (Fev1observerdValue != 0)
            {
                decimal v = (decimal)1.8;
                ReturnValue = (Fev1observerdValue) / (v);
            }
            return ReturnValue;
        }
        /// <summary>
        /// Multiplies observed FEV1 by 35, e.g. 3 gives 105; zero returns null, and a null input
        /// gives null through the lifted multiplication.
        /// </summary>
        public decimal? CalculateMvvPredicted(decimal? Fev1observerdValue)
        {
            int v = 35;
            decimal? ReturnValue = null;
            if (Fev1observerdValue != 0)
            {
                ReturnValue = (Fev1observerdValue) * (v);
            }
            return ReturnValue;
        }

        /// <summary>
        /// Expresses observed FEV1 as a percent of observed FEV5, e.g. 2.7 and 1.5 give 2.7 × 100 /
        /// 1.5 = 180.
        /// </summary>
        public decimal? CalculateFEV1FEV5(decimal? Fev1ObserverdValue, decimal? Fev5ObserverdValue)
        {
            int v = 100;
            decimal? ReturnValue = null;
            // Only zero is excluded; a null in either value passes this test but makes the lifted
            // result null, and a zero FEV5 never reaches the division.
            if (Fev1ObserverdValue != 0 && Fev5ObserverdValue != 0)
            {
                ReturnValue = ((Fev1ObserverdValue * v) / (Fev5ObserverdValue));
            }
            return ReturnValue;
        }

        /// <summary>
        /// Loads the examination settings for one organisation through pExaminationSettings and
        /// returns the first result table converted to JSON text by clConn.DataTableToJSON.
        /// </summary>
        public async Task<string> LoadSettings(int OrgId)
        {
            DataSet ExaminationListObject = new DataSet();
            string jsonData = string.Empty;
            String _ExaminationSettings = "sExamination.pExaminationSettings";
            try
            {

                ExaminationListObject = await clConnObj.getDataSetAsync(_ExaminationSettings, CommandType.StoredProcedure, new SqlParameter[]{
                           clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString())

               });
            }
            catch (Exception ex)
            {
                {
                    Serilog.Log.Error(ex, ex.Message);
                }
            }
            // This conversion sits outside the try: if the procedure call failed, the DataSet
            // created above has no tables, so indexing Tables[0] throws to the caller instead of
            // being logged.
            return clConnObj.DataTableToJSON(ExaminationListObject.Tables[0]);
        }
        /// <summary>
        /// Saves each audiometry record through pAudiometryUpdate and returns the id yielded for
        /// the last one, or 0 for an empty list.
        /// </summary>
        public async Task<long> UpdateAudiotery(List<Auditory> AuditoryList)
        {
            long StatusCode = 0;
            String _AuditoryDetailAdd = "[sExamination].[pAudiometryUpdate]";
            try
            {
                foreach (Auditory Auditory in AuditoryList)
                {
                    // One call per record carries both ears: the LAC values hold the left
                    // thresholds from 250 to 8000, the RAC values the right ones, each as
                    // SmallInt, together with the result, remark and done flags and the OSHA
                    // result text for each side.
                    var AudiometryId = await clConnObj.ExecuteSQLScalarAsync(_AuditoryDetailAdd, CommandType.StoredProcedure, new SqlParameter[]{
                                  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Auditory.OrgId.ToString()),
                                  clConnObj.GetSqlParam("@rAudiometryId", SqlDbType.BigInt, Auditory.Id.ToString()),
                                  clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, Auditory.SourceId.ToString()),
                                  clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.BigInt, Auditory.SourceTypeId.ToString()),
                                  clConnObj.GetSqlParam("@rLAC250", SqlDbType.SmallInt, Auditory.LAC250.ToString()),
                                  clConnObj.GetSqlParam("@rLAC500", SqlDbType.SmallInt, Auditory.LAC500.ToString()),
                                  clConnObj.GetSqlParam("@rLAC1000", SqlDbType.SmallInt, Auditory.LAC1000.ToString()),
                                  clConnObj.GetSqlParam("@rLAC2000", SqlDbType.SmallInt, Auditory.LAC2000.ToString()),
                                  clConnObj.GetSqlParam("@rLAC3000", SqlDbType.SmallInt, Auditory.LAC3000.ToString()),
                                  clConnObj.GetSqlParam("@rLAC4000", SqlDbType.SmallInt, Auditory.LAC4000.ToString()),
                                  clConnObj.GetSqlParam("@rLAC6000", SqlDbType.SmallInt, Auditory.LAC6000.ToString()),
                                  clConnObj.GetSqlParam("@rLAC8000", SqlDbType.SmallInt, Auditory.LAC8000.ToString()),
                                  clConnObj.GetSqlParam("@rAudiomentryAcResultLeftId", SqlDbType.SmallInt, Auditory.AudiomentryAcResultLeftId.ToString()),
                                  clConnObj.GetSqlParam("@rAudiometryResultRemarkLeftId", SqlDbType.SmallInt, Auditory.AudiometryResultRemarkLeftId.ToString()),
                                  clConnObj.GetSqlParam("@rRAC250", SqlDbType.SmallInt, Auditory.RAC250.ToString()),
                                  clConnObj.GetSqlParam("@rRAC500", SqlDbType.SmallInt, Auditory.RAC500.ToString()),
                                  clConnObj.GetSqlParam("@rRAC1000", SqlDbType.SmallInt, Auditory.RAC1000.ToString()),
                                  clConnObj.GetSqlParam("@rRAC2000", SqlDbType.SmallInt, Auditory.RAC2000.ToString()),
                                  clConnObj.GetSqlParam("@rRAC3000", SqlDbType.SmallInt, Auditory.RAC3000.ToString()),
                                  clConnObj.GetSqlParam("@rRAC4000", SqlDbType.SmallInt, Auditory.RAC4000.ToString()),
                                  clConnObj.GetSqlParam("@rRAC6000", SqlDbType.SmallInt, Auditory.RAC6000.ToString()),
                                  clConnObj.GetSqlParam("@rRAC8000", SqlDbType.SmallInt, Auditory.RAC8000.ToString()),
                                  clConnObj.GetSqlParam("@rAudiomentryAcResultRightId", SqlDbType.SmallInt, Auditory.AudiomentryAcResultRightId.ToString()),
                                  clConnObj.GetSqlParam("@rAudiometryResultRemarkRightId", SqlDbType.SmallInt, Auditory.AudiometryResultRemarkRightId.ToString()),
                                  clConnObj.GetSqlParam("@rIsDoneLeft", SqlDbType.Bit, Auditory.IsDoneLeft.ToString()),
                                  clConnObj.GetSqlParam("@rIsDoneRight", SqlDbType.Bit, Auditory.IsDoneRight.ToString()),
                                  clConnObj.GetSqlParam("@rOshaAcLeftResult", System.Data.SqlDbType.NVarChar, Auditory.LeftAcOshaResult.ToString()),
                                  clConnObj.GetSqlParam("@rOshaAcRightResult", System.Data.SqlDbType.NVarChar, Auditory.RightAcOshaResult.ToString())



                                });

                    // Overwritten on each pass, so only the last id survives; an exception ends
                    // the loop and keeps the id of the last record saved before it.
                    StatusCode = Convert.ToInt64(AudiometryId);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// Maps a threshold value to a grade from 0 to 7 by dividing it by 3 when confValue is
        /// exactly "3" and by 5 for any other value, then placing the quotient in fixed bands; a
        /// null value returns 0.
        /// </summary>
        public int CalculateAcBcResult(decimal? AcBcValue, string confValue)
        {
            int Normal = 3;
            int mild = 15;
            int Moderate = 25;
            int ModerateSevere = 40;
            int Severe = 55;
            int ServereProfound = 70;
            int Profound = 90;
            int Divident = 5;
            int result = 0;
            if (AcBcValue != null)
            {

                // Only the exact string "3" picks the divisor of 3; null, "5" or any other text
                // uses the divisor of 5 in the else branch.
                if (confValue == "3")
                {
                    // A quotient of exactly zero, which only an input of 0 produces, gives grade
                    // 0.
                    if (((decimal)AcBcValue / Normal) == 0)
                    {
                        result = 0;
                    }
                    else
                    {
                        // Bands are upper-inclusive: (0,15] is 1, (15,25] is 2, (25,40] is 3,
                        // (40,55] is 4, (55,70] is 5 and (70,90] is 6; for example 60 / 3 = 20
                        // gives grade 2.
                        if (((decimal)AcBcValue / Normal) > 0 && ((decimal)AcBcValue / Normal) <= mild)
                        {
                            result = 1;
                        }
                        else

                        if (((decimal)AcBcValue / Normal) > mild && ((decimal)AcBcValue / Normal) <= Moderate)
                        {
                            result = 2;
                        }
                        else
                        if (((decimal)AcBcValue / Normal) > Moderate && ((decimal)AcBcValue / Normal) <= ModerateSevere)
                        {
                            result = 3;
                        }
                        else
                        if (((decimal)AcBcValue / Normal) > ModerateSevere && ((decimal)AcBcValue / Normal) <= Severe)
                        {
                            result = 4;
                        }
                        else
                        if (((decimal)AcBcValue / Normal) > Severe && ((decimal)AcBcValue / Normal) <= ServereProfound)
                        {
                            result = 5;
                        }
                        else
                        if (((decimal)AcBcValue / Normal) > ServereProfound && ((decimal)AcBcValue / Normal) <= Profound)
                        {
                            result = 6;
                        }
                        else
                        {
                            // Reached for quotients above 90 and also for negative ones, since a
                            // negative quotient fails every band test above it, so -3 / 3 = -1
                            // gives grade 7.
                            result = 7;
                        }
                    }
                }
                else
                {
                    // Same bands as the branch above but with the divisor 5, so an input of 60
                    // gives 12 and grade 1 here, where the divisor of 3 gave grade 2.
                    if (((decimal)AcBcValue / Divident) == 0)
                    {
                        result = 0;
                    }
                    else
                    {
                        if (((decimal)AcBcValue / Divident) > 0 && ((decimal)AcBcValue / Divident) <= mild)
                        {
                            result = 1;
                        }
                        else
                        if (((decimal)AcBcValue / Divident) > mild && ((decimal)AcBcValue / Divident) <= Moderate)
                        {
                            result = 2;
                        }
                        else
                        if (((decimal)AcBcValue / Divident) > Moderate && ((decimal)AcBcValue / Divident) <= ModerateSevere)
                        {
                            result = 3;
                        }
                        else
                        if (((decimal)AcBcValue / Divident) > ModerateSevere && ((decimal)AcBcValue / Divident) <= Severe)
                        {
                            result = 4;
                        }
                        else
                        if (((decimal)AcBcValue / Divident) > Severe && ((decimal)AcBcValue / Divident) <= ServereProfound)
                        {
                            result = 5;
                        }
                        else
                        if (((decimal)AcBcValue / Divident) > ServereProfound && ((decimal)AcBcValue / Divident) <= Profound)
                        {
                            result = 6;
                        }
                        else
                        {
                            result = 7;
                        }
                    }

                }
            }
            // Stays 0 when AcBcValue is null, which makes a missing value look the same as a zero
            // reading.
            return result;
        }
        /// <summary>
        /// Returns the audiometry remark options that are not marked obsolete, sorted by Title;
        /// unlike most list methods here, a failure returns null, so callers must check for it.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> GetAudioMetryRemarkMaster()
        {
            string SqlQuery = "select Id,Title from sExamination.tAudioMetryRemarkMaster where IsObsolete = @rIsObsolete order by Title";
            try
            {
                var _queryset = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(SqlQuery, CommandType.Text, new SqlParameter[]{
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,"false")});
                List<CommonIDTitle<int, string>> RaiseModeList = _queryset.ToList();
                return RaiseModeList;
            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
            }
            return null;
        }
        /// <summary>
        /// Returns the audiometry result options that are not marked obsolete, sorted by Title; a
        /// failure returns null rather than an empty list.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> GetAudiometryResultMaster()
        {
            string SqlQuery = "select Id,Title from sExamination.tAudiometryResultMaster where IsObsolete = @rIsObsolete order by Title";
            try
            {
                var _queryset = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(SqlQuery, CommandType.Text, new SqlParameter[]{
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,"false")});

                List<CommonIDTitle<int, string>> AudiometryResultList = _queryset.ToList();
                return AudiometryResultList;
            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
            }
            return null;
        }
        /// <summary>
        /// Lists audiometry records for the update screen using the same kinds of filters and
        /// paging values as the pulmonary lookup.
        /// </summary>
        public async Task<List<Auditory>> GetAuditoryUpdateDetail(Examination ExamiantionData)
        {
            List<Auditory> AuditoryList = new List<Auditory>();
            string sSheetHeader = "[sExamination].[pAudiometryUpdateGet]";
            try
            {
                // Pairs each result column name with its Auditory property: L250 to L8000 with
                // LAC250 to LAC8000, R250 to R8000 with RAC250 to RAC8000, ExaminationId with
                // SourceId, AudiometryId with Id and StatusId with ExaminationStatusId, matching
                // the names UpdateAudiotery sends back.
                Dictionary<string, string> _customMapper = new Dictionary<string, string>() {
                            {"L250","LAC250"},
                            {"L500","LAC500"},
                            {"L1000","LAC1000"},
                            {"L2000","LAC2000"},
                            {"L3000","LAC3000"},
                            {"L4000","LAC4000"},
                            {"L6000","LAC6000"},
                            {"L8000","LAC8000"},

                            {"AudiometryAcResultLeftId","AudiomentryAcResultLeftId"},

                            {"R250","RAC250"},
                            {"R500","RAC500"},
                            {"R1000","RAC1000"},
                            {"R2000","RAC2000"},
                            {"R3000","RAC3000"},
                            {"R4000","RAC4000"},
                            {"R6000","RAC6000"},
                            {"R8000","RAC8000"},
                            {"AudiometryAcResultRightId","AudiomentryAcResultRightId"},
                            {"ExaminationId","SourceId"},
                            {"AudiometryId","Id"},
                            {"StatusId","ExaminationStatusId"},
                        };
                clConnObj.customMapper<Auditory>(_customMapper);
                // This lookup sends SetupGroupId as @rSetupId, where the pulmonary lookup sends
                // SetupId; its dates go through Common.ConvertDateToString, and its page size is
                // the Test value converted to Int32.
                var _queryset = await clConnObj.ExecuteSQLAsync<Auditory>(sSheetHeader, CommandType.StoredProcedure, new SqlParameter[]{
                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,ExamiantionData.OrgId.ToString()),
                       clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,ExamiantionData.StoreLocationId.ToString()),
                       clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int,ExamiantionData.MainTypeId.ToString()),
                       clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int,ExamiantionData.SetupGroupId.ToString()),
                       clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int,ExamiantionData.DepartmentId.ToString()),
                       clConnObj.GetSqlParam("@rTestStatusId", SqlDbType.Int,ExamiantionData.TestStatusId.ToString()),
                       clConnObj.GetSqlParam("@rFromdate", System.Data.SqlDbType.Date,Common.ConvertDateToString(ExamiantionData.FromDate)),
                       clConnObj.GetSqlParam("@rToDate", System.Data.SqlDbType.Date,Common.ConvertDateToString(ExamiantionData.ToDate)),
                       clConnObj.GetSqlParam("@rParticipantCode", System.Data.SqlDbType.NVarChar,ExamiantionData.ParticipantCode==null ? "" : ExamiantionData.ParticipantCode.ToString()),
                       clConnObj.GetSqlParam("@rName", System.Data.SqlDbType.NVarChar,ExamiantionData.ParticipantName==null ? "" : ExamiantionData.ParticipantName.ToString()),
                       clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int,ExamiantionData.EmployeeStoreLocationId.ToString()),
                       clConnObj.GetSqlParam("@PageNumber", SqlDbType.Int,ExamiantionData.PageNumber.ToString()),
                       clConnObj.GetSqlParam("@FromValue", SqlDbType.BigInt,ExamiantionData.FromValue.ToString()),
                       clConnObj.GetSqlParam("@ToValue", SqlDbType.BigInt,ExamiantionData.ToValue.ToString()),
                       clConnObj.GetSqlParam("@PageSize", SqlDbType.Int,Convert.ToInt32(ExamiantionData.Test))
                       });
                AuditoryList = _queryset.ToList();


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return AuditoryList;

        }

        /// <summary>
        /// Loads the three search panel lists in one round trip: status entries, doctors linked to
        /// the store location, and tests of the organisation, each filtered by the given obsolete
        /// flag where the table has one.
        /// </summary>
        public async Task<SearchPanelDropDownLists> GetSearchPanelDropDownLists(int StoreLocationId, bool IsObsolate, int OrgId)
        {
            SearchPanelDropDownLists SearchPanelDropDownList = new SearchPanelDropDownLists();
            try
            {
                // ExecuteQueryMultipleAsync receives these map items in order, and the results are
                // read below as Object1 for statuses, Object2 for doctors and Object3 for tests,
                // so they must stay in the same order as the SELECT statements.
                List<MapItem> map = new List<MapItem>()
                {
                    new MapItem(typeof(CommonIDTitle<int, string>), "ToList", "Object1"),
                    new MapItem(typeof(EmployeeList), "ToList", "Object2"),
                    new MapItem(typeof(CommonIDTitle<int, string>), "ToList", "Object3")

                };

                // Only the status rows with Id 1 or 4 are offered.
                string query = "select Id,Title from sExamination.tStatusMaster where Id in (1,4) and IsObsolete = @rIsObsolete Order by Title";
                // Builds each doctor name from prefix, first, middle and last name; with no prefix
                // the prefix part is left out, and a null middle name becomes an empty string,
                // leaving two spaces between first and last name.
                query += " select d.EmployeeId,ISNULL(CASE  WHEN ISNULL(e.EmployeePrefix, '') = ''THEN e.FirstName + ' ' + ISNULL(e.MiddleName, '') + ' ' + e.LastName    ELSE e.EmployeePrefix + ' ' + e.FirstName + ' ' + ISNULL(e.MiddleName, '') + ' ' + e.LastName END,'') AS Name from sCwb.tDoctorMaster d inner join sHrm.tEmployeeMaster e on d.EmployeeId = e.Id inner join sCwb.tDoctorStoreLocation S on d.EmployeeId = S.EmployeeId where S.SubLocationId = @rStoreLocationId";
                query += " select Id,Title from sOrderEntry.tTestMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId Order by Title";

                // The three parameters are shared by every statement in the batch, so @rIsObsolete
                // filters both the status and the test lists.
                dynamic Query_Results = await clConnObj.ExecuteQueryMultipleAsync(query, CommandType.Text, map, new SqlParameter[]
                {
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolate.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString())

                });

                SearchPanelDropDownList.StatusList = new List<CommonIDTitle<int, string>>();
                // The results are dynamic, so Id and Title are read by name at run time; a missing
                // column fails here rather than at compile time.
                foreach (var index in Query_Results.Object1)
                {
                    SearchPanelDropDownList.StatusList.Add(new CommonIDTitle<int, string>()
                    {
                        Id = index.Id,
                        Title = index.Title,
                    }); ;
                }

                SearchPanelDropDownList.Employees = new List<EmployeeList>();
                // Copies each doctor row into an EmployeeList entry with EmployeeId and Name.
                foreach (var index in Query_Results.Object2)
                {
                    SearchPanelDropDownList.Employees.Add(new EmployeeList()
                    {
                        EmployeeId = index.EmployeeId,
                        Name = index.Name
                    });
                }
                SearchPanelDropDownList.TestList = new List<CommonIDTitle<int, string>>();
                // Copies each test row into the TestList.
                foreach (var index in Query_Results.Object3)
                {
                    SearchPanelDropDownList.TestList.Add(new CommonIDTitle<int, string>()
                    {
                        Id = index.Id,
                        Title = index.Title,
                    });
                }

                return SearchPanelDropDownList;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Unlike the other methods in this class, the exception is logged and then
                // rethrown, so the caller gets the failure instead of empty lists.
                throw;
            }
        }

        /// <summary>
        /// Gets per-test counts for the analysis view through pTestAnalysisGet, filtered by
        /// department, setup, dates, participant, locations, target group, organisation and flag.
        /// </summary>
        public async Task<List<Examination>> GetTestAnalysisCount(Examination examinationSearchObject)
        {
            List<Examination> ExaminationListObject = new List<Examination>();

            String _usp_DashBoardTotalCount = "[sExamination].[pTestAnalysisGet]";
            try
            {
                // Pairs TestName with Test, DONE with EmployeeDone and NOTDONE with
                // EmployeeNotDone, so each returned Examination carries a test name and its done
                // and not-done counts.
                Dictionary<string, string> _customMapper = new Dictionary<string, string>() {

                        {"TestName","Test"},
                        {"DONE","EmployeeDone"},
                        {"NOTDONE","EmployeeNotDone"},

                        };
                clConnObj.customMapper<Examination>(_customMapper);
                // Null participant code and name are sent as empty strings, and the dates pass
                // through Common.ConvertDateToString; the Flag value is passed on as it is for the
                // procedure to use.
                var _queryset = await clConnObj.ExecuteSQLAsync<Examination>(_usp_DashBoardTotalCount, CommandType.StoredProcedure, new SqlParameter[]{
                       clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int,examinationSearchObject.DepartmentId.ToString()),
                       clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int,examinationSearchObject.SetupId.ToString()),
                       clConnObj.GetSqlParam("@rFromdate", System.Data.SqlDbType.Date,Common.ConvertDateToString(examinationSearchObject.FromDate)),
                       clConnObj.GetSqlParam("@rTodate", System.Data.SqlDbType.Date,Common.ConvertDateToString(examinationSearchObject.Todate)),
                       clConnObj.GetSqlParam("@rParticipantCode", System.Data.SqlDbType.NVarChar,examinationSearchObject.ParticipantCode==null ? "" : examinationSearchObject.ParticipantCode),
                       clConnObj.GetSqlParam("@rName", System.Data.SqlDbType.NVarChar,examinationSearchObject.ParticipantName==null ? "" : examinationSearchObject.ParticipantName),
                       clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,examinationSearchObject.StoreLocationId.ToString()),
                       clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int,examinationSearchObject.EmployeeStoreLocationId.ToString()),
                       clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int,examinationSearchObject.TargetGroupId.ToString()),
                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,examinationSearchObject.OrgId.ToString()),
                       clConnObj.GetSqlParam("@rFlag", System.Data.SqlDbType.Int,examinationSearchObject.Flag.ToString()),


                    });
                ExaminationListObject = _queryset.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ExaminationListObject;
        }

        /// <summary>
        /// Gets the detail rows behind the analysis counts for export through
        /// pTestAnalysisExportDetailGet, with the same filters as GetTestAnalysisCount plus a
        /// TestId and without the organisation id.
        /// </summary>
        public async Task<List<Examination>> GetExportTestAnalysisCountDetail(Examination examinationSearchObject)
        {
            List<Examination> ExaminationListObject = new List<Examination>();

            String _usp_TestAnalysisDetail = "[sExamination].[pTestAnalysisExportDetailGet]";
            try
            {

                // Pairs EmployeeCode with ParticipantCode and EmployeeName with ParticipantName,
                // so the export rows reuse the participant fields of Examination.
                Dictionary<string, string> _customMapper = new Dictionary<string, string>() {

                        {"EmployeeCode","ParticipantCode"},
                        {"EmployeeName","ParticipantName"}

                        };
                clConnObj.customMapper<Examination>(_customMapper);
                var _queryset = await clConnObj.ExecuteSQLAsync<Examination>(_usp_TestAnalysisDetail, CommandType.StoredProcedure, new SqlParameter[]{
                       clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int,examinationSearchObject.DepartmentId.ToString()),
                       clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int,examinationSearchObject.SetupId.ToString()),
                       clConnObj.GetSqlParam("@rFromdate", System.Data.SqlDbType.Date,Common.ConvertDateToString(examinationSearchObject.FromDate)),
                       clConnObj.GetSqlParam("@rTodate", System.Data.SqlDbType.Date,Common.ConvertDateToString(examinationSearchObject.Todate)),
                       clConnObj.GetSqlParam("@rParticipantCode", System.Data.SqlDbType.NVarChar,examinationSearchObject.ParticipantCode==null ? "" : examinationSearchObject.ParticipantCode),
                       clConnObj.GetSqlParam("@rName", System.Data.SqlDbType.NVarChar,examinationSearchObject.ParticipantName==null ? "" : examinationSearchObject.ParticipantName),
                       clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,examinationSearchObject.StoreLocationId.ToString()),
                       clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int,examinationSearchObject.EmployeeStoreLocationId.ToString()),
                       clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int,examinationSearchObject.TargetGroupId.ToString()),
                       clConnObj.GetSqlParam("@rTestId", SqlDbType.Int,examinationSearchObject.TestId.ToString()),
                       clConnObj.GetSqlParam("@rFlag", System.Data.SqlDbType.Int,examinationSearchObject.Flag.ToString()),


                    });
                ExaminationListObject = _queryset.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ExaminationListObject;
        }

        /// <summary>
        /// Returns the raw DataSet of test counts per target group for one setup, location and test
        /// within a date range, or an empty DataSet if the call fails.
        /// </summary>
        public async Task<DataSet> GetTargetGroupWiseTestCount(int SetupId, int StoreLocationId, int Testid, DateTime Fromdate, DateTime Todate)
        {
            DataSet ExaminationListObject = new DataSet();

            String _usp_DashBoardTotalCount = "[sExamination].[pGetTargetGroupWiseTestCount]";
            try
            {
                // An unset DateTime, which equals DateTime.MinValue, is replaced by 1 January 1900
                // in both bounds; any other date is kept as it is.
                DateTime FromDate = Fromdate == DateTime.MinValue ? Convert.ToDateTime("01/01/1900") : Convert.ToDateTime(Fromdate);
                DateTime ToDate = Todate == DateTime.MinValue ? Convert.ToDateTime("01/01/1900") : Convert.ToDateTime(Todate);
                // Unlike the other methods, these dates are formatted as dd-MM-yyyy strings before
                // being sent as Date parameters.
                ExaminationListObject = await clConnObj.getDataSetAsync(_usp_DashBoardTotalCount, CommandType.StoredProcedure, new SqlParameter[]{
                       clConnObj.GetSqlParam("@rSetupId", System.Data.SqlDbType.Int,SetupId.ToString()),
                       clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int,StoreLocationId.ToString()),
                       clConnObj.GetSqlParam("@rTestId", System.Data.SqlDbType.Int,Testid.ToString()),
                       clConnObj.GetSqlParam("@rFromdate", System.Data.SqlDbType.Date,FromDate.ToString("dd-MM-yyyy")),
                       clConnObj.GetSqlParam("@rTodate", System.Data.SqlDbType.Date,ToDate.ToString("dd-MM-yyyy")),
                    });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Empty when the procedure call failed, since the exception is only logged.
            return ExaminationListObject;
        }
    }
}
