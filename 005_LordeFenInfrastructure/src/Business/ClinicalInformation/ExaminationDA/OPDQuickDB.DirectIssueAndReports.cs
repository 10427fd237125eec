/*
 * Loads disease lookups, validates and saves direct-issue prescriptions, reads report format
 * groups, fetches document lists, records incident logs and sends alerts, and gathers a selected
 * dependent's details for an OPD screen. Every database call goes through clConnObj, and
 * SecuritySession.UserProfile supplies the org, location, store location and user ids, so a
 * signed-in profile must exist. Configuration flags come from ConfigurationHelper and are parsed
 * on each call. DirectIssueClicked runs ValidateQuantity before it builds and saves anything,
 * IncidentLogAdd saves the log before the follow-up date and mail steps, and SendDetails creates
 * the circular before it sends notifications that carry the new circular id. Several methods
 * return a list of string-keyed tuples, and the caller picks each value by its key.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Primitives;
using Microsoft.Identity.Client;
using LordeFen.Core.Business.CommunicationBE;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Communication.CommunicationDA;
using LordeFen.Infrastructure.Business.MaterialManagement.PharmacyDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using RestSharp;
using Serilog;
using System;
using System.Buffers.Text;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public partial class OPDQuickDB
    {
        /// <summary>
        /// Runs the three disease lookups one after another, each awaited before the next starts,
        /// and tags every result with the key of the control it fills. Any failure is logged and
        /// rethrown, so the caller gets all three results or an exception, never a partial list.
        /// </summary>
        public async Task<List<Tuple<string, object>>> DiseaseDropDownChanged(int diseaseId, string diseaseName)
        {
            var returnData = new List<Tuple<string, object>>();
            try
            {

                returnData.Add(new Tuple<string,object> ("drpGetDisease",await GetDisease(diseaseId)));
                returnData.Add(new Tuple<string, object>("drpGetDiseasePrescriptionDetaile", await GetDiseasePrescriptionDetaile(diseaseId)));
                returnData.Add(new Tuple<string, object>("drpGetDiseaseTestDetail", await GetDiseaseTestDetail(diseaseId))); 
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return returnData;
        } 
        /// <summary>
        /// Returns the organisation's diseases that are not obsolete, sorted by Title. The OrgId
        /// comes from the session profile and is sent as a parameter, not spliced into the SQL
        /// text.
        /// </summary>
        public async Task<DataSet> GetDiseaselist()
        {
            DataSet ds = new DataSet();
            try
            {
                string SQL;
                SQL = "Select Id,Title,DiseaseSystemId from sExamination.tDiseaseMaster where IsObsolete = 0 AND OrgId = @rOrgId Order by Title";
                ds = await clConnObj.getDataSetAsync(SQL, CommandType.Text, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()));

            }
            catch(Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw; 
            }
            return ds;
        }
        private async Task<DataSet> GetDiseaseTestDetail(int diseaseId)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sExamination].[pDiseaseTestDetailGet]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rDiseaseId", SqlDbType.Int, 4, diseaseId.ToString()), clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, 4, SecuritySession.UserProfile.LocationId.ToString()), clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, 8, SecuritySession.UserProfile.UserSourceId.ToString())); 
            }
            catch(Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw; 
            }
            return ds;
        }
        /// <summary>
        /// Checks run in this order: quantity validation, doctor selected, at least one line, every
        /// line allowed for direct issue. Only then is a header built and saved with the lines.
        /// Item1 of the result is a key the caller can branch on. If ValidateQuantity returns
        /// false, the whole block is skipped and the method returns the generic "Error on loading
        /// page" tuple, not the validation message. The same tuple comes back when the save returns
        /// zero or less, or when any exception is caught, because this catch logs but does not
        /// rethrow.
        /// </summary>
        public async Task<Tuple<string,object>> DirectIssueClicked( OPDQuick oPDQuick, List<Prescription> prescriptions, Examination Examination)
        {
            try
            {
                // ValidateQuantity rethrows its own exceptions, such as an unparsable
                // configuration flag. Here they land in the catch below and turn into the generic
                // error tuple.
                var validateQuantity = await ValidateQuantity(prescriptions);
                if (validateQuantity.Item2)
                { 
                    // The doctor check only runs after every line has passed validation. An empty
                    // list passes validation and then reaches the "Select Medicine" branch.
                    if (oPDQuick.DoctorDropDownID <= 0)
                    {
                        return new Tuple<string, object>("errDrpDoctor", "Select Doctor"); 
                    }
                    if(prescriptions.Count > 0)
                    {
                        // The first line not flagged IsAllowDirectIssue ends the method with that
                        // item's name, and nothing is saved. Later lines are not checked.
                        foreach(Prescription prescription in prescriptions)
                        {
                            if (!prescription.IsAllowDirectIssue)
                            {
                                 
                                return new Tuple<string, object>("errStockitemName", prescription.StockitemName + " Is Not Mark For Direct Issue"); 
                            }
                        }
                        // The header takes org and store location from the session, the doctor and
                        // remark from the screen, and the participant from the examination. The
                        // prescription lines themselves are passed separately to the save call.
                        Prescription prescriptionDirectIssue = null;
                        prescriptionDirectIssue = new Prescription();
                        prescriptionDirectIssue.OrgId = SecuritySession.UserProfile.OrgId;
                        prescriptionDirectIssue.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                        prescriptionDirectIssue.DoctorId = oPDQuick.DoctorDropDownID;
                        prescriptionDirectIssue.Remark = oPDQuick.PrescriptionRemark;
                        prescriptionDirectIssue.ParticipantSourceId = Examination.ParticipantSourceId;
                        prescriptionDirectIssue.ParticipantSourceTypeId = Examination.ParticipantSourceTypeId;
                        prescriptionDirectIssue.IsObsolete = false;
                        prescriptionDirectIssue.DirectIssuedDate = DateTime.Now;
                        // The allowed issue count comes from the "Prescription.DirectIssueCount"
                        // setting on each call. A missing or non-numeric value makes int.Parse
                        // throw, which ends in the generic error tuple. The issued count always
                        // starts at 0.
                        prescriptionDirectIssue.DirectIssueCount = int.Parse(ConfigurationHelper.GetUserConfigurationValue("Prescription.DirectIssueCount"));
                        prescriptionDirectIssue.DirectIssuedCount = 0;
                        prescriptionDirectIssue.CreatedUserId = SecuritySession.UserProfile.UserId;

                        // Only a positive return value from CreatePrescriptionDirectData counts as
                        // a successful save. Zero or a negative value falls through to the generic
                        // error tuple.
                        var result = await _PrescriptionExaminationDB.CreatePrescriptionDirectData(prescriptionDirectIssue, prescriptions);
                        if (result > 0)
                        {
                            return new Tuple<string, object>("DirectIssueSaved", "Direct Issue Save SuccessFully"); 
                            
                        }
                    }
                    else
                    { 
                        return new Tuple<string, object>("errSelectMedicine", "Select Medicine"); 
                        
                    }
                }
                

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message); 
             
            }
            // This is reached when validation fails, when the save returns zero or less, or after
            // a caught exception. In each case the caller cannot tell these apart from Item1.
            return new Tuple<string, object>("Error on loading page", "Error on loading page");

        }
        /// <summary>
        /// Loads the direct-issue header first and then its detail lines for the same prescription.
        /// Each result is keyed by the name of the method that produced it, and failures are logged
        /// and rethrown.
        /// </summary>
        public async Task<List<Tuple<string, object>>> GetDirectIssueBtnClicked(Prescription PrescriptionData)
        {
            var returnData = new List<Tuple<string, object>>();
            try
            {
                
                var resultData = await _PrescriptionExaminationDB.GetPrescriptionDirectData(PrescriptionData);
                returnData.Add(new Tuple<string, object>("GetPrescriptionDirectData", resultData));
                var resultDataList = await _PrescriptionExaminationDB.GetPrescriptionDirectDetails(PrescriptionData);
                returnData.Add(new Tuple<string, object>("GetPrescriptionDirectDetails", resultDataList));
                 
            }
            catch (Exception ex) {
                Log.Error(ex, ex.Message);
                throw; 
            }
            return returnData;
        }
        /// <summary>
        /// Checks the lines in list order and returns (message, false) at the first line that
        /// fails. It returns ("", true) only when every line passes, which includes an empty list.
        /// Both flags are parsed once, before the loop. bool.Parse accepts only "True" or "False"
        /// in any letter case, and anything else throws; that exception is logged and rethrown like
        /// any database error.
        /// </summary>
        private async Task<Tuple<object,bool>> ValidateQuantity(List<Prescription> Prescriptions)
        {
            try
            {
                bool IsAutoDispense = bool.Parse(ConfigurationHelper.GetUserConfigurationValue("Examination.IsAutoDispense"));
                bool IsEnableDispenseInPrescription = bool.Parse(ConfigurationHelper.GetUserConfigurationValue("OPD.IsEnableDispenseInPrescription"));
                foreach (Prescription prescription in Prescriptions)
                {
                  
                    // A total of zero or less is rejected before any database call is made for
                    // that line.
                    if (prescription.Total <= 0)
                    {
                        return new Tuple<object, bool>("Add Quantity in Prescription", false);
                    }
                    // A zero dispensed quantity is refused only when both flags are on and the
                    // item is neither batch-tracked nor marked not-in-store. For example, with
                    // IsAutoDispense true and IsEnableDispenseInPrescription false, a zero
                    // dispense passes this check.
                    if (prescription.DispensedQuantity == 0 && IsAutoDispense && IsEnableDispenseInPrescription && prescription.IsBatchWiseTracking == false && prescription.IsNotInStore == false)
                    {
                        return new Tuple<object, bool>("Dispense Quantity Cannot be Zero For " +prescription.StockitemName, false);
                    }

                    // pCheckBothQty gets the line total and the session's store location, and its
                    // scalar result is read as an integer. A result of 0 rejects the line. A null
                    // or non-integer scalar makes the parse throw, and the exception is rethrown.
                    object Result = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pCheckBothQty]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, 4, prescription.StockitemId.ToString()), clConnObj.GetSqlParam("@rQty", SqlDbType.Float, prescription.Total.ToString()), clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()));

                    if (int.Parse(Result.ToString()) == 0)
                    {
                        return new Tuple<object, bool>("Prescribed quantity is not equal to available quantity.", false);
                    }
                    // Duration is checked after the quantity procedure, so a line that fails both
                    // checks reports the quantity message.
                    if (prescription.Duration <= 0)
                    {
                        return new Tuple<object, bool>("Add days in Prescription", false);
                    }
                    // Available stock is read for the session's store location and org. Only the
                    // last check uses it.
                    decimal stock = await _DrugDispenseAllDB.GetAvailableQuantity(prescription.StockitemId, SecuritySession.UserProfile.StoreLocationId, SecuritySession.UserProfile.OrgId, 0);
                    // These two checks apply only to lines with PrescriptionID of zero or less
                    // that are in store and under auto dispense. Batch-tracked items are refused
                    // outright. Other items are refused when stock is below Total: with stock 5, a
                    // total of 6 fails and a total of 5 passes.
                    if (prescription.PrescriptionID <= 0 && prescription.IsNotInStore == false && IsAutoDispense == true && prescription.IsBatchWiseTracking == true)
                    {
                        return new Tuple<object, bool>(prescription.StockitemName + " : Batch wise item cannot be auto dispense", false);
                    }
                    if (prescription.PrescriptionID <= 0 && prescription.IsNotInStore == false && stock < prescription.Total && IsAutoDispense == true && prescription.IsBatchWiseTracking == false)
                    {
                        return new Tuple<object, bool>("No quantity available to dispense For " + prescription.StockitemName, false);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return new Tuple<object, bool>("", true); 
        }
        public async Task<DataSet> BindSpecificationList(Dictionary<string, string> keyValuePairs)
        {
            DataSet ds = new DataSet();
            try
            {
                int testid = Convert.ToInt32(keyValuePairs["testid"]);
                long SourceId = Convert.ToInt64(keyValuePairs["ExaminationId"]); 
                ds = await clConnObj.getDataSetAsync("[sOrderEntry].[pBindSpecificationByTestId]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rTestId", SqlDbType.Int, 4, testid.ToString()), clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, SourceId.ToString())); 
            }
            catch(Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw; 
            }
            return ds;
        }
        public async Task<DataSet> CheckAvailQty(Dictionary<string, string> keyValuePairs)
        {
            DataSet ds = new DataSet();
            try
            {
                int stockid = Convert.ToInt32(keyValuePairs["StockId"]);
                string newvalue = keyValuePairs["NewVal"];
                ds = await clConnObj.getDataSetAsync("[sExamination].[pCheckBothQty_New]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, 4, stockid.ToString()), clConnObj.GetSqlParam("@rQty", SqlDbType.Float, newvalue), clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, 4, SecuritySession.UserProfile.StoreLocationId.ToString()), clConnObj.GetSqlParam("@rItemwise", SqlDbType.Bit, 1, bool.Parse(ConfigurationHelper.GetUserConfigurationValue("Examination.OPDIssueInWholeUnitItemwise")).ToString())); 
            }
            catch(Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw; 
            }
            return ds;
        }
        /// <summary>
        /// Reads ReportFormatGroupId for the given report row, with ISNULL turning a null group
        /// into 0. If no row matches, Rows[0] throws. If the value does not fit a short,
        /// short.Parse throws. Both exceptions are logged and swallowed, so 0 can mean "no group"
        /// or "lookup failed".
        /// </summary>
        public  async Task<short> GetReportId(int id)
        {
            short ReportFormatGroupId = 0;
            try
            {
                string sqlcommandtext;
                sqlcommandtext = "select ISNULL(ReportFormatGroupId,0) as ReportFormatGroupId from sCommon.tReport where Id = @rId";

                DataSet ReportformatGroup =await clConnObj.getDataSetAsync(sqlcommandtext, CommandType.Text, clConnObj.GetSqlParam("@rId", SqlDbType.Int, id.ToString()));
                ReportFormatGroupId = short.Parse(ReportformatGroup.Tables[0].Rows[0]["ReportFormatGroupId"].ToString());
            }
            catch(Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReportFormatGroupId;  
        }
        /// <summary>
        /// Works the same way as GetReportId, but for the fixed report Id 10128. It returns 0 when
        /// the row is missing or unreadable.
        /// </summary>
        public async Task<short> GetShowReportId()
        {
            short ReportFormatGroupId = 0;
            try
            {
                string sqlcommandtext;
                sqlcommandtext = "select ISNULL(ReportFormatGroupId,0) as ReportFormatGroupId from sCommon.tReport where Id = @rReportId";

                DataSet ReportformatGroup = await clConnObj.getDataSetAsync(sqlcommandtext, CommandType.Text, clConnObj.GetSqlParam("@rReportId", SqlDbType.Int, 10128));
                ReportFormatGroupId = short.Parse(ReportformatGroup.Tables[0].Rows[0]["ReportFormatGroupId"].ToString());
            }
            catch(Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReportFormatGroupId; 
        }
        /// <summary>
        /// Works the same way as GetReportId, but for the fixed report Id 10126. Errors are logged
        /// and produce 0.
        /// </summary>
        public async Task<short> GetViewReportId()
        {
            short ReportFormatGroupId = 0;
            try
            {
                string sqlcommandtext;
                sqlcommandtext = "select ISNULL(ReportFormatGroupId,0) as ReportFormatGroupId from sCommon.tReport where Id = @rReportId";

                DataSet ReportformatGroup = await clConnObj.getDataSetAsync(sqlcommandtext, CommandType.Text, clConnObj.GetSqlParam("@rReportId", SqlDbType.Int, 10126));
                ReportFormatGroupId = short.Parse(ReportformatGroup.Tables[0].Rows[0]["ReportFormatGroupId"].ToString());
            }
            catch(Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReportFormatGroupId; 
        }
        /// <summary>
        /// Works the same way as GetReportId, but for the fixed report Id 10220. Errors are logged
        /// and produce 0.
        /// </summary>
        public async Task<short> GetReferalCertificateId()
        {
            short ReportFormatGroupId = 0;
            try
            {
                string sqlcommandtext;
                sqlcommandtext = "select ISNULL(ReportFormatGroupId,0) as ReportFormatGroupId from sCommon.tReport where Id = @rReportId";

                DataSet ReportformatGroup = await clConnObj.getDataSetAsync(sqlcommandtext, CommandType.Text, clConnObj.GetSqlParam("@rReportId", SqlDbType.Int, 10220));
                ReportFormatGroupId = short.Parse(ReportformatGroup.Tables[0].Rows[0]["ReportFormatGroupId"].ToString());
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReportFormatGroupId; 
        }
        /// <summary>
        /// Works the same way as GetReportId, but for the fixed report Id 10223. Errors are logged
        /// and produce 0.
        /// </summary>
        public async Task<short> GetReportfittnessId()
        {
            short ReportFormatGroupId = 0;
            try
            {
                string sqlcommandtext;
                sqlcommandtext = "select ISNULL(ReportFormatGroupId,0) as ReportFormatGroupId from sCommon.tReport where Id = @rReportId";

                DataSet ReportformatGroup = await clConnObj.getDataSetAsync(sqlcommandtext, CommandType.Text, clConnObj.GetSqlParam("@rReportId", SqlDbType.Int, 10223));
                ReportFormatGroupId = short.Parse(ReportformatGroup.Tables[0].Rows[0]["ReportFormatGroupId"].ToString());
            }
            catch(Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReportFormatGroupId; 
        }
        /// <summary>
        /// Works the same way as GetReportId, but for the fixed report Id 10224. Errors are logged
        /// and produce 0.
        /// </summary>
        public async Task<short> GetReportIdMedicalCertificate()
        {
            short ReportFormatGroupId = 0;
            try
            {
                string sqlcommandtext;
                sqlcommandtext = "select ISNULL(ReportFormatGroupId,0) as ReportFormatGroupId from sCommon.tReport where Id = @rReportId";

                DataSet ReportformatGroup = await clConnObj.getDataSetAsync(sqlcommandtext, CommandType.Text, clConnObj.GetSqlParam("@rReportId", SqlDbType.Int, 10224));
                ReportFormatGroupId = short.Parse(ReportformatGroup.Tables[0].Rows[0]["ReportFormatGroupId"].ToString());
            }
            catch(Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReportFormatGroupId; 
        }
        /// <summary>
        /// Works the same way as GetReportId, but for the fixed report Id 20487. Errors are logged
        /// and produce 0.
        /// </summary>
        public async Task<short> GetReportIdActivityCertificate()
        {
            short ReportFormatGroupId = 0;
            try
            {
                string sqlcommandtext;
                sqlcommandtext = "select ISNULL(ReportFormatGroupId,0) as ReportFormatGroupId from sCommon.tReport where Id = @rReportId";

                DataSet ReportformatGroup = await clConnObj.getDataSetAsync(sqlcommandtext, CommandType.Text, clConnObj.GetSqlParam("@rReportId", SqlDbType.Int, 20487));
                ReportFormatGroupId = short.Parse(ReportformatGroup.Tables[0].Rows[0]["ReportFormatGroupId"].ToString());
            }
            catch(Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReportFormatGroupId;  
        }
        /// <summary>
        /// Picks a stored procedure from UploadConfiguration using exact, case-sensitive string
        /// comparison. Null and "Local Drive" use the same procedure, "Different Drive" uses the
        /// "outside" procedure, and any other value, including an empty string or a different
        /// letter case, uses the Azure procedure. All branches send the same parameter set. There
        /// is no try/catch, so database errors reach the caller without being logged here. By
        /// default Id is 0, ShowAllDocumentType is 1 and LocationId is 0.
        /// </summary>
        public async Task<DataSet> GetDocuments(int etyp, int setup, string code, string sourcetype, int cOrgId, string  UploadConfiguration, long Id = 0, short ShowAllDocumentType = 1, int LocationId = 0)
        {
            // Writes the current time and the code at Error level on every call, before the branch
            // is chosen.
            Log.Error("Date:" + System.DateTime.Now.ToString() + "Code:" + code);
            DataSet ds;
            // Both permission flags are fixed to true and sent as bit parameters, so callers
            // cannot narrow them through this method.
            Boolean readpermission = true;
            Boolean deletepermission = true;
            if (UploadConfiguration == null)
            {
                ds = await clConnObj.getDataSetAsync("[dbo].[prc_getDocuments_newopdNg_new]", CommandType.StoredProcedure
                     , clConnObj.GetSqlParam("@id", SqlDbType.BigInt, Id.ToString())
                     , clConnObj.GetSqlParam("@maintypeid", SqlDbType.Int, 4, etyp.ToString())
                     , clConnObj.GetSqlParam("@setupid", SqlDbType.Int, 4, setup.ToString())
                     , clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, code)
                     , clConnObj.GetSqlParam("@ShowAllDocumentType", SqlDbType.Int, ShowAllDocumentType)
                     , clConnObj.GetSqlParam("@sourcetypeid", SqlDbType.VarChar, sourcetype)
                     , clConnObj.GetSqlParam("@readpermission", SqlDbType.Bit, 1, readpermission.ToString())
                     , clConnObj.GetSqlParam("@deletepermission", SqlDbType.Bit, 1, deletepermission.ToString())
                   , clConnObj.GetSqlParam("@LocationId", SqlDbType.Int, 4, LocationId.ToString())
                  , clConnObj.GetSqlParam("@orgid", SqlDbType.Int, 4, cOrgId.ToString()));



            }
            else if (UploadConfiguration == "Local Drive")
            {


                ds = await clConnObj.getDataSetAsync("[dbo].[prc_getDocuments_newopdNg_new]", CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@id", SqlDbType.BigInt, Id.ToString())
                    , clConnObj.GetSqlParam("@maintypeid", SqlDbType.Int, etyp.ToString())
                    , clConnObj.GetSqlParam("@setupid", SqlDbType.Int, setup.ToString())
                    , clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, code)
                    , clConnObj.GetSqlParam("@ShowAllDocumentType", SqlDbType.Int, ShowAllDocumentType)
                    , clConnObj.GetSqlParam("@sourcetypeid", SqlDbType.VarChar, sourcetype)
                    , clConnObj.GetSqlParam("@readpermission", SqlDbType.Bit, 1, readpermission.ToString())
                    , clConnObj.GetSqlParam("@deletepermission", SqlDbType.Bit, 1, deletepermission.ToString())
                 , clConnObj.GetSqlParam("@LocationId", SqlDbType.Int, 4, LocationId.ToString())
                   , clConnObj.GetSqlParam("@orgid", SqlDbType.Int, 4, cOrgId.ToString()));

            }
            else if (UploadConfiguration == "Different Drive")
            {

                ds = await clConnObj.getDataSetAsync("[dbo].[prc_getDocumentsoutside_newopdNg_new]", CommandType.StoredProcedure
                     , clConnObj.GetSqlParam("@id", SqlDbType.BigInt, Id.ToString())
                     , clConnObj.GetSqlParam("@maintypeid", SqlDbType.Int, 4, etyp.ToString())
                     , clConnObj.GetSqlParam("@setupid", SqlDbType.Int, 4, setup.ToString())
                     , clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, code)
                     , clConnObj.GetSqlParam("@ShowAllDocumentType", SqlDbType.Int, ShowAllDocumentType)
                     , clConnObj.GetSqlParam("@sourcetypeid", SqlDbType.VarChar, sourcetype)
                     , clConnObj.GetSqlParam("@readpermission", SqlDbType.Bit, 1, readpermission.ToString())
                     , clConnObj.GetSqlParam("@deletepermission", SqlDbType.Bit, 1, deletepermission.ToString())
                    , clConnObj.GetSqlParam("@LocationId", SqlDbType.Int, 4, LocationId.ToString())
                  , clConnObj.GetSqlParam("@orgid", SqlDbType.Int, 4, cOrgId.ToString()));

            }
            else
            {

                // Reached for every UploadConfiguration value other than null, "Local Drive" and
                // "Different Drive".
                ds = await clConnObj.getDataSetAsync("[dbo].[prc_getDocumentAzure_newopdNg_new]", CommandType.StoredProcedure
                     , clConnObj.GetSqlParam("@id", SqlDbType.BigInt, Id.ToString())
                     , clConnObj.GetSqlParam("@maintypeid", SqlDbType.Int, 4, etyp.ToString())
                     , clConnObj.GetSqlParam("@setupid", SqlDbType.Int, 4, setup.ToString())
                     , clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, code)
                     , clConnObj.GetSqlParam("@ShowAllDocumentType", SqlDbType.Int, ShowAllDocumentType)
                     , clConnObj.GetSqlParam("@sourcetypeid", SqlDbType.VarChar, sourcetype)
                     , clConnObj.GetSqlParam("@readpermission", SqlDbType.Bit, 1, readpermission.ToString())
                     , clConnObj.GetSqlParam("@deletepermission", SqlDbType.Bit, 1, deletepermission.ToString())
                    , clConnObj.GetSqlParam("@LocationId", SqlDbType.Int, 4, LocationId.ToString())
                  , clConnObj.GetSqlParam("@orgid", SqlDbType.Int, 4, cOrgId.ToString()));
            }
            return ds;

        }
        public async Task<long> IncidentLogAdd(AccidentLog accidentLog)
        {
            long statuscode = 0;
            DataSet ds = new DataSet();
            try
            {
                if (accidentLog.IsCustomLog)
                {
                    statuscode = await _ExaminationCommonDB.CreateCustomIncident(accidentLog);
                    return statuscode;
                }
                else
                {
                    statuscode = await _ExaminationCommonDB.CreateAccidentLog(accidentLog);
                }
                // The "fdate" entry is read only after the log is saved, so a missing key throws
                // while the new record already exists. An empty string or the literal "undefined"
                // skips the follow-up update.
                string fdate = accidentLog.KeyValuePairs["fdate"].ToString();
                var ExaminationId = Convert.ToInt64(accidentLog.ExaminationId);
                if (fdate != "" && fdate != "undefined")
                {
                    await clConnObj.ExecuteDMLSQLAsync("[sExamination].[pUpdateFollowupdate]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, statuscode.ToString()), clConnObj.GetSqlParam("@rDate", SqlDbType.VarChar, 200, fdate));
                }

                // Loads employee details for the examination. These rows are what rMail receives.
                ds = await clConnObj.getDataSetAsync("[sExamination].[pInjuryReferEmployeeDetail]", CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, ExaminationId.ToString()));

                if (ds != null && ds.Tables.Count > 0)
                {
                    // Mail is sent only when the detail query returned at least one table and the
                    // incident is not a default one.
                    if (!accidentLog.IsDefaultIncident)
                    {
                        // Mail failures are logged and swallowed so that a saved log still returns
                        // its id.
                        try
                        {
                            await rMail(ds, ExaminationId);

                        }
                        catch (Exception ex)
                        {
                            Log.Error(ex, ex.Message);
                        }

                    }

                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message); 
                throw;

            }
            return statuscode;
        }

        /// <summary>
        /// Collects a dependent's details, adding each value only when it is present, so any key
        /// may be missing from the result and the caller must check for it. If Examination is null
        /// it is replaced with an empty one, and the later lookups then read its default ids. Any
        /// failure is logged and rethrown, and lookups already gathered are discarded.
        /// </summary>
        public async Task<List< Tuple<string, object >>>btnDependentClicked(OPDQuick oPDQuick)
        { 
            List<Tuple<string, object>> returnData = new List<Tuple<string, object>>();
         
            try
            {
                if(oPDQuick.Examination == null)
                {
                    oPDQuick.Examination = new Examination();
                }
                  
                string sql = "";
                int ParticipantSourceTypeId = 0;

                object genId;
                // The selected text is cut at the first '-' and trimmed, so "SELF - Name" counts
                // as SELF. That branch uses prc_GetBloodGroupId with source type 95, and all other
                // text uses prc_GetDependentBloodGroupId with 1001. DependentDropDownTextSelected
                // must not be null, because Split would throw.
                if (oPDQuick.DependentDropDownTextSelected.Split('-')[0].Trim() == "SELF")
                {

                    sql = "prc_GetBloodGroupId";
                    ParticipantSourceTypeId = 95;
                    genId = await clConnObj.ExecuteSQLScalarAsync(sql, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, oPDQuick.DependentDropDownIdSelected.ToString()));

                }
                else
                {

                    sql = "prc_GetDependentBloodGroupId";

                    ParticipantSourceTypeId = 1001;
                    genId = await clConnObj.ExecuteSQLScalarAsync(sql, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, oPDQuick.DependentDropDownIdSelected.ToString()));



                }



                if (genId != null)
                {
                    // A stored group of 0 is returned as the string "-1". A non-numeric scalar
                    // makes int.Parse throw.
                    var bloodGroupId = int.Parse(genId.ToString()) == 0 ? "-1" : genId.ToString();
                    returnData.Add(new Tuple<string, object>("BloodGroupDropDownID", bloodGroupId ));
                }

                
                var LastExaminRecord = await GetLastRecord(oPDQuick.Examination);
                if (LastExaminRecord != null)
                {
                    returnData.Add(new Tuple<string, object>("GetLastRecord", LastExaminRecord));
                }

                var Height = await OPDHeight(oPDQuick.Examination.ParticipantSourceId);
                if (!string.IsNullOrEmpty(Height))
                {
                    returnData.Add(new Tuple<string, object>("Height", Height));

                    
                }
                 
                // Age and Gender use the source type chosen above, which can differ from
                // Examination.ParticipantSourceTypeId used by the lifestyle query below.
                var Age = await GetAge(oPDQuick.DependentDropDownIdSelected, ParticipantSourceTypeId);

                if (!string.IsNullOrEmpty(Age))
                {
                    returnData.Add(new Tuple<string, object>( "Age", Age));
                }
                     
                var Gender = await GetGender(oPDQuick.DependentDropDownIdSelected, ParticipantSourceTypeId);
                if (!string.IsNullOrEmpty(Gender))
                {
                    returnData.Add(new Tuple<string , object>("Gender", Gender));
                }
                 
                var PromptData = await GetPromptAlert(oPDQuick);

                if (PromptData != null)
                {
                    returnData.Add(new Tuple<string, object>("PromptData", PromptData));
                }
                 
                 
                // 95 and 1001 both fit in a short, so Convert.ToInt16 cannot overflow for either
                // branch.
                var EmployeePrescriptionDetail = await GetEmployeePrescriptionDetail(Convert.ToInt16(ParticipantSourceTypeId), oPDQuick.DependentDropDownIdSelected);

                if (EmployeePrescriptionDetail != null && EmployeePrescriptionDetail.Count > 0)
                {
                    returnData.Add(new Tuple<string, object>("EmployeePrescriptionDetail", EmployeePrescriptionDetail));
                }

                // This query uses the examination's own participant ids, not the dropdown id or
                // the type chosen above. A null scalar becomes an empty string and is left out of
                // the result.
                var spanLifestyleDiseasesResult =await clConnObj.ExecuteSQLScalarAsync("[sHrm].[pGetLifeStyleDiseasesOfEmployee]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, oPDQuick.Examination.ParticipantSourceId.ToString()), clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, oPDQuick.Examination.ParticipantSourceTypeId.ToString()));
                string spanLifestyleDiseases = Convert.ToString(spanLifestyleDiseasesResult);
                if (!string.IsNullOrEmpty(spanLifestyleDiseases))
                {
                    returnData.Add(new Tuple<string, object>("spanLifestyleDiseases", spanLifestyleDiseases));
                }

                var DS =await AppointmentSelectStatus(oPDQuick);

                // Any non-empty first cell in the first row of the appointment status result is
                // passed back as an error message under its key.
                if (DS != null && DS.Tables.Count > 0 && DS.Tables[0].Rows.Count > 0 && !string.IsNullOrEmpty(Convert.ToString(DS.Tables[0].Rows[0][0])))
                {
                    returnData.Add(new Tuple<string, object>("DependentHadDoneOPDTodayError", Convert.ToString(DS.Tables[0].Rows[0][0])));

                }

            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;

            }
            return returnData;

        }

        /// <summary>
        /// Builds one circular, records one recipient per row of the first table, saves the
        /// circular and then sends a mobile notification to the same recipients with the new
        /// circular id. It proceeds only when CheckDsIsNull returns true. EventId 29 sets the title
        /// "Fitness Alert", and every other id sets "Injury Alert". Errors are logged as text and
        /// rethrown.
        /// </summary>
        public async Task SendDetails(DataSet DS, string NotificationBody, short EventId, int OrgId, long UserId)
        {
            try
            {
                if (LordeFen.Core.Common.Common.CheckDsIsNull(DS) == true)
                {


                    long statusCode = 0;
                    Circular circular = new Circular();
                    List<Circular> SourceList = new List<Circular>();
                    circular.CircularId = 0;

                    if (EventId == 29)
                    {
                        circular.Title = "Fitness Alert";
                    }
                    else
                    {
                        circular.Title = "Injury Alert";
                    }
                    // NotificationBody must not be null, because calling ToString on it would
                    // throw.
                    circular.Remark = NotificationBody.ToString();
                    circular.StartDate = DateTime.Now;

                    circular.CreatedUserId = UserId;
                    circular.OrgId = OrgId;
                    for (int i = 0; i < DS.Tables[0].Rows.Count; i++)
                    {
                        Circular circular1 = new Circular();
                        // statusCode is still 0 at this point because CreateCircular has not run
                        // yet, so every recipient entry carries CircularId 0.
                        circular1.CircularId = statusCode;
                        // Each row must have a numeric EmployeeId, because long.Parse throws on
                        // anything else. Every recipient gets SourceTypeId 95.
                        circular1.SourceId = long.Parse(DS.Tables[0].Rows[i]["EmployeeId"].ToString());
                        circular1.SourceTypeId = 95;
                        circular1.IsDeleted = false;
                        SourceList.Add(circular1);
                    }
                    // The id returned by CreateCircular is what the notification below receives.
                    // Sending before this call would pass 0.
                    statusCode = await _CircularDB.CreateCircular(circular, SourceList);

                    if (EventId == 29)
                    {
                        await SendMobileNotification(SourceList, "Fitness Alert", NotificationBody.ToString(), statusCode, string.Empty, EventId);
                    }
                    else
                    {
                        await SendMobileNotification(SourceList, "Injury Alert", NotificationBody.ToString(), statusCode, string.Empty, EventId);
                    }

                }
            }
            catch(Exception ex)
            {
                Log.Error(ex.ToString());
                throw;
            }

        }

    }
}
