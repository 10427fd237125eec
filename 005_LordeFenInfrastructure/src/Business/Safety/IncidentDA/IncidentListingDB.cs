/*
 * Reads and writes incident listings, accident records and accident follow-ups by running stored
 * procedures synchronously through clConn, with one IncidentListing type carrying both the filters
 * for reads and the values for writes. Reads send chosen IncidentListing properties as parameters
 * and return the mapped rows; the two listing reads first pass customMapper a name map whose
 * target is the TreatmentType property. GetIncidentList then trims its rows in memory by the
 * IsCustomLog flag when a positive Id was asked for. Writes turn the procedure's scalar reply into
 * a long with Convert.ToInt64, and every method logs a failure through Serilog and rethrows it.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.IncidentBE;
using LordeFen.Core.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace LordeFen.Infrastructure.Business.Safety.IncidentDA
{
    /// <summary>
    /// Keeps only the connection options between calls; every method builds its own procedure name,
    /// parameter array and clConn objects, so calls do not depend on each other's order.
    /// </summary>
    public class IncidentListingDB
    {
        /// <summary>
        /// Connection options received at construction; each clConn built by clConnObj is made from
        /// this value.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;
        public IncidentListingDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each read of this property returns a newly constructed clConn, so separate uses within
        /// one method do not share an instance.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Returns the follow-up rows for the given object's Id and AcidentLogId; the list produced
        /// by ExecuteSQL replaces the empty list created first, so that empty list is returned only
        /// if ExecuteSQL gives back an empty result.
        /// </summary>
        public List<IncidentListing> GetFollowUpList(IncidentListing FollowUpListListObject)
        {
            List<IncidentListing> IncidentListingGet = new List<IncidentListing>();

            string _storedProc = "[sExamination].[pAccidentLogFollowUpGet]";
            try
            {
                IncidentListingGet = (clConnObj.ExecuteSQL<IncidentListing>(_storedProc, new Microsoft.Data.SqlClient.SqlParameter[] { clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, FollowUpListListObject.Id.ToString()),
                                                                                                        clConnObj.GetSqlParam("@rAcidentLogId", System.Data.SqlDbType.BigInt, FollowUpListListObject.AcidentLogId.ToString()),
            }));
            }
            catch (Exception ex)
            {
                // Logging and then throw; keeps the original exception and stack trace for the
                // caller, so this method never returns a partial list.
                Serilog.Log.Error(ex, ex.Message);
                throw;

            }            

            return IncidentListingGet;
        }

        /// <summary>
        /// Removes follow-ups by sending only the object's AcidentLogId; its Id is not passed, so
        /// setting Id alone has no effect on which rows the procedure targets.
        /// </summary>
        public long DeleteFollowUpRecord(IncidentListing FollowUpDeleteObject)
        {
            long method_result = 0;

             string _storedProc = "[sExamination].[pIncidentLogFollowUpRemove]";
            try
            {
                // Convert.ToInt64 turns a null reply into 0 rather than throwing, unlike the
                // long.Parse calls in FormAccidentWithoutInjuryDB, so a caller reading 0 cannot
                // tell a null reply from a procedure that reported zero.
                method_result =Convert.ToInt64(clConnObj.ExecuteSQLScalar(_storedProc,
                                                                                            new Microsoft.Data.SqlClient.SqlParameter[]
                                                                    { clConnObj.GetSqlParam("@rAcidentLogId", System.Data.SqlDbType.BigInt, FollowUpDeleteObject.AcidentLogId.ToString()),
            }));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;

            }

            return method_result;
        }

        /// <summary>
        /// Sends a follow-up's ids, organisation, time, date, doctor, address, phone, findings,
        /// treatment, patient condition, time to resume, remark and both the creating and updating
        /// user ids to the add procedure, and returns its scalar reply as a long.
        /// </summary>
        public long CreateAccidentFollowUp(IncidentListing FollowUpData)
        {
            long method_result = 0;

            string _storedProc = "[sExamination].[pAccidentLogFollowupAdd]";
            try
            {
                // FollowUpDate is formatted as "yyyy-MM-dd" with no empty-date check, so a default
                // DateTime is sent as "0001-01-01" rather than null; FollowUpTime is sent as free
                // VarChar text.
                method_result = Convert.ToInt64(clConnObj.ExecuteSQLScalar(_storedProc,
                                                                                            new Microsoft.Data.SqlClient.SqlParameter[]
                                                                    { clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, FollowUpData.Id.ToString()),
                                                                    clConnObj.GetSqlParam("@rAcidentLogId", System.Data.SqlDbType.BigInt, FollowUpData.AcidentLogId.ToString()),
                                                                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, FollowUpData.OrgId.ToString()),
                                                                    clConnObj.GetSqlParam("@rFollowUpTime", System.Data.SqlDbType.VarChar, FollowUpData.FollowUpTime),
                                                                    clConnObj.GetSqlParam("@rFollowUpDate", System.Data.SqlDbType.DateTime, FollowUpData.FollowUpDate.ToString("yyyy-MM-dd")),
                                                                    clConnObj.GetSqlParam("@rConsultingDoctor", System.Data.SqlDbType.VarChar, FollowUpData.ConsultingDoctor),
                                                                    clConnObj.GetSqlParam("@rAddress", System.Data.SqlDbType.VarChar, FollowUpData.Address),
                                                                    clConnObj.GetSqlParam("@rMobileNo", System.Data.SqlDbType.VarChar, FollowUpData.MobileNo),
                                                                    clConnObj.GetSqlParam("@rPresentFindings", System.Data.SqlDbType.VarChar, FollowUpData.PresentFindings),
                                                                    clConnObj.GetSqlParam("@rLineOfTreatment", System.Data.SqlDbType.VarChar, FollowUpData.LineOfTreatment),
                                                                    clConnObj.GetSqlParam("@rPatientConditionId", System.Data.SqlDbType.Int, FollowUpData.PatientConditionId.ToString()),
                                                                    clConnObj.GetSqlParam("@rTimeToResume", System.Data.SqlDbType.VarChar, FollowUpData.TimeToResume),
                                                                    clConnObj.GetSqlParam("@rRemark", System.Data.SqlDbType.VarChar, FollowUpData.Remark),
                                                                    clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, FollowUpData.CreatedUserId.ToString()),
                                                                    clConnObj.GetSqlParam("@rUpdatedUserID", System.Data.SqlDbType.BigInt, FollowUpData.UpdatedUserId.ToString()),
            }));

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;

            }

            return method_result;
        }
        /// <summary>
        /// Lists incident log rows for editing, filtered by Id, source, incident type, employee
        /// code, date range and both store location ids, and returns the mapped rows.
        /// </summary>
        public List<IncidentListing> GetIncidentListEdit(IncidentListing IncidentLogListObject)
        {
            List<IncidentListing> IncidentListingGet = new List<IncidentListing>();

            string _storedProc = "sIncident.pIncidentLogGet";
            try
            {
                // The map's key is "TreatmenttTypeId", spelled as it stands, while GetIncidentList
                // uses "TreatmentTypeId"; the two maps are separate, so changing one key does not
                // affect the other method.
                var customMap = new Dictionary<string, string>
                {
                    { "TreatmenttTypeId", nameof(IncidentListing.TreatmentType) }

                };
                clConnObj.customMapper<IncidentListing>(customMap);
                // Both dates are always formatted as "yyyy-MM-dd" with no empty-date check, so an
                // unset FromDate reaches the procedure as "0001-01-01", unlike in GetIncidentList,
                // where it becomes null.
                IncidentListingGet = (clConnObj.ExecuteSQL<IncidentListing>(_storedProc, new Microsoft.Data.SqlClient.SqlParameter[]
                                                                    { clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, IncidentLogListObject.Id.ToString()),
                                                                      clConnObj.GetSqlParam("@rSourceId", System.Data.SqlDbType.BigInt, IncidentLogListObject.SourceId.ToString()),
                                                                      clConnObj.GetSqlParam("@rIncidentTypeId", System.Data.SqlDbType.Int, IncidentLogListObject.IncidentTypeId.ToString()),
                                                                       clConnObj.GetSqlParam("@rEmployeeCode", System.Data.SqlDbType.VarChar, IncidentLogListObject.EmployeeCode),
                                                                       clConnObj.GetSqlParam("@rIncidentFromDate", System.Data.SqlDbType.DateTime, IncidentLogListObject.FromDate.ToString("yyyy-MM-dd")),
                                                                       clConnObj.GetSqlParam("@rIncidentToDate", System.Data.SqlDbType.DateTime, IncidentLogListObject.ToDate.ToString("yyyy-MM-dd")),
                                                                       clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, IncidentLogListObject.StoreLocationId.ToString()),
                                                                       clConnObj.GetSqlParam("@rEmployeeStoreLocationId", System.Data.SqlDbType.Int, IncidentLogListObject.EmployeeStoreLocationId.ToString()),
            }));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }                

            return IncidentListingGet;
        }
        /// <summary>
        /// Returns incident listing rows matching the object's filters; isCustomLog defaults to
        /// false and is used only after the query, and only when the object's Id is positive.
        /// </summary>
        public List<IncidentListing> GetIncidentList(IncidentListing IncidentListObject, bool isCustomLog = false)
        {
            List<IncidentListing> IncidentListingGet = new List<IncidentListing>();

            string _storedProc = "sIncident.pIncidentListingGet";
            try
            {
                // Name map handed to customMapper before the query, with "TreatmentTypeId" as key
                // and the TreatmentType property name as value.
                var customMap = new Dictionary<string, string>
                {
                    { "TreatmentTypeId", nameof(IncidentListing.TreatmentType) }

                };

                clConnObj.customMapper<IncidentListing>(customMap);
                // Each date is compared as text: when FromDate formats as "0001-01-01", whatever
                // its time part, null is sent instead, so a default DateTime leaves that bound
                // empty, while 2024-03-05 is sent as "2024-03-05". PendingFitness goes as bool
                // text such as "True".
                IncidentListingGet = (clConnObj.ExecuteSQL<IncidentListing>(_storedProc, new Microsoft.Data.SqlClient.SqlParameter[]
                                                                    { clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, IncidentListObject.Id.ToString()),
                                                                      clConnObj.GetSqlParam("@rIncidentTypeId", System.Data.SqlDbType.Int, IncidentListObject.IncidentTypeId.ToString()),
                                                                      clConnObj.GetSqlParam("@rEmployeeCode", System.Data.SqlDbType.VarChar, IncidentListObject.EmployeeCode),
                                                                       clConnObj.GetSqlParam("@rIncidentTime", System.Data.SqlDbType.VarChar, IncidentListObject.IncidentTime),
                                                                       clConnObj.GetSqlParam("@rIncidentFromDate", System.Data.SqlDbType.DateTime,IncidentListObject.FromDate.ToString("yyyy-MM-dd")== "0001-01-01"?null: IncidentListObject.FromDate.ToString("yyyy-MM-dd")),
                                                                       clConnObj.GetSqlParam("@rIncidentToDate", System.Data.SqlDbType.DateTime, IncidentListObject.ToDate.ToString("yyyy-MM-dd") == "0001-01-01" ? null : IncidentListObject.ToDate.ToString("yyyy-MM-dd")),
                                                                       clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, IncidentListObject.StoreLocationId.ToString()),
                                                                       clConnObj.GetSqlParam("@rPendingFitness", System.Data.SqlDbType.Bit, IncidentListObject.PendingFitness.ToString()),
                                                                      clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, IncidentListObject.OrgId.ToString()),
                                                                      clConnObj.GetSqlParam("@rEmployeeStoreLocationId", System.Data.SqlDbType.Int, IncidentListObject.EmployeeStoreLocationId.ToString())
            }));
                // The filter applies only for a positive Id: with Id 7 and isCustomLog false,
                // every row whose IsCustomLog is true is dropped; with Id 0 all rows are returned
                // whatever isCustomLog holds.
                if (IncidentListObject.Id > 0)
                {
                    IncidentListingGet = IncidentListingGet.Where(x => x.IsCustomLog == isCustomLog).ToList();
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }             

            return IncidentListingGet;
        }

        /// <summary>
        /// Adds an accident log through the sExamination-schema procedure, sending incident and
        /// reporting time and date, place, remarks, transport, PPE flags, cause, a single
        /// BodyPartId, body side, incident type, legal point, shift, further action, source, store,
        /// organisation, treatment type and activity text, and returns the scalar reply as a long.
        /// </summary>
        public long CreateAccidentLog(IncidentListing AccidentData)
        {
            long method_result = 0;

            string _storedProc = "[sExamination].[pAccidentLogAdd]";
            try
            {
                // IncidentDate and ReportingDate are formatted as "yyyy-MM-dd" without an
                // empty-date check, so defaults are sent as "0001-01-01"; the times travel
                // separately as text, so only the date part of each DateTime reaches the
                // procedure.
                method_result = Convert.ToInt64(clConnObj.ExecuteSQLScalar(_storedProc,
                                                                                             new Microsoft.Data.SqlClient.SqlParameter[]
                                                                     {      clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, AccidentData.Id.ToString()),
                                                                             clConnObj.GetSqlParam("@rExaminationId", System.Data.SqlDbType.BigInt, AccidentData.ExaminationId.ToString()),
                                                                             clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.BigInt, AccidentData.EmployeeId.ToString()),
                                                                             clConnObj.GetSqlParam("@rIncidentTime", System.Data.SqlDbType.VarChar, AccidentData.IncidentTime),
                                                                             clConnObj.GetSqlParam("@rIncidentDate", System.Data.SqlDbType.DateTime, AccidentData.IncidentDate.ToString("yyyy-MM-dd")),
                                                                             clConnObj.GetSqlParam("@rReportingTime", System.Data.SqlDbType.VarChar, AccidentData.ReportingTime),
                                                                             clConnObj.GetSqlParam("@rReportingDate", System.Data.SqlDbType.DateTime, AccidentData.ReportingDate.ToString("yyyy-MM-dd")),
                                                                             clConnObj.GetSqlParam("@rPlaceofIncident", System.Data.SqlDbType.VarChar, AccidentData.PlaceofIncident),
                                                                             clConnObj.GetSqlParam("@rIncidentRemark", System.Data.SqlDbType.VarChar, AccidentData.IncidentRemark),
                                                                             clConnObj.GetSqlParam("@rNatureAndExtant", System.Data.SqlDbType.VarChar, AccidentData.NatureAndExtant),
                                                                             clConnObj.GetSqlParam("@rTreatmentRemark", System.Data.SqlDbType.VarChar, AccidentData.TreatmentRemark),
                                                                              clConnObj.GetSqlParam("@rTransportationToOhcId", System.Data.SqlDbType.Int, AccidentData.TransportationToOhcId.ToString()),
                                                                              clConnObj.GetSqlParam("@rTransportationFromOhcId", System.Data.SqlDbType.Int, AccidentData.TransportationFromOhcId.ToString()),
                                                                             clConnObj.GetSqlParam("@rIsPPEUsed", System.Data.SqlDbType.Bit, AccidentData.IsPPEUsed.ToString()),
                                                                             clConnObj.GetSqlParam("@rIsAvoidedByPPE", System.Data.SqlDbType.Bit, AccidentData.IsAvoidedByPPE.ToString()),
                                                                             clConnObj.GetSqlParam("@rCauseId", System.Data.SqlDbType.Int, AccidentData.CauseId.ToString()),
                                                                             clConnObj.GetSqlParam("@rBodyPartId", System.Data.SqlDbType.Int, AccidentData.BodyPartId.ToString()),
                                                                             clConnObj.GetSqlParam("@rBodySideId", System.Data.SqlDbType.Int, AccidentData.BodySideId.ToString()),
                                                                             clConnObj.GetSqlParam("@rIncidentTypeId", System.Data.SqlDbType.Int, AccidentData.IncidentTypeId.ToString()),
                                                                             clConnObj.GetSqlParam("@rLegalPointId", System.Data.SqlDbType.Int, AccidentData.LegalPointId.ToString()),
                                                                             clConnObj.GetSqlParam("@rShiftId", System.Data.SqlDbType.Int, AccidentData.ShiftId.ToString()),
                                                                             clConnObj.GetSqlParam("@rFurtherActionId", System.Data.SqlDbType.Int, AccidentData.FurtherActionId.ToString()),
                                                                             clConnObj.GetSqlParam("@rSourceId", System.Data.SqlDbType.BigInt, AccidentData.SourceId.ToString()),
                                                                             clConnObj.GetSqlParam("@rSourceTypeId", System.Data.SqlDbType.Int, AccidentData.SourceTypeId.ToString()),
                                                                             clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, AccidentData.StoreLocationId.ToString()),
                                                                             clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, AccidentData.OrgId.ToString()),
                                                                             clConnObj.GetSqlParam("@rTreatmentType", System.Data.SqlDbType.Int, AccidentData.TreatmentType.ToString()),
                                                                             clConnObj.GetSqlParam("@rActWAcc", System.Data.SqlDbType.VarChar, AccidentData.ActivityWAccident),
            }));

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }

            return method_result;
        }
        public long CreateAccident(IncidentListing AccidentData)
        {
            long method_result = 0;

            string _storedProc = "sIncident.pAccidentAdd";
            try
            {
                // BodyPartIds is sent as whatever its ToString returns, so its text form must be
                // what the procedure expects; TreatmentType is likewise sent as text under an Int
                // parameter type.
                method_result = Convert.ToInt64(clConnObj.ExecuteSQLScalar(_storedProc,
                                                                                             new Microsoft.Data.SqlClient.SqlParameter[]
                                                                     {      clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, AccidentData.Id.ToString()),
                                                                             clConnObj.GetSqlParam("@rExaminationId", System.Data.SqlDbType.BigInt, AccidentData.ExaminationId.ToString()),
                                                                             clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.BigInt, AccidentData.EmployeeId.ToString()),
                                                                             clConnObj.GetSqlParam("@rIncidentTime", System.Data.SqlDbType.VarChar, AccidentData.IncidentTime),
                                                                             clConnObj.GetSqlParam("@rIncidentDate", System.Data.SqlDbType.DateTime, AccidentData.IncidentDate.ToString("yyyy-MM-dd")),
                                                                             clConnObj.GetSqlParam("@rReportingTime", System.Data.SqlDbType.VarChar, AccidentData.ReportingTime),
                                                                             clConnObj.GetSqlParam("@rReportingDate", System.Data.SqlDbType.DateTime, AccidentData.ReportingDate.ToString("yyyy-MM-dd")),
                                                                             clConnObj.GetSqlParam("@rPlaceofIncident", System.Data.SqlDbType.VarChar, AccidentData.PlaceofIncident),
                                                                             clConnObj.GetSqlParam("@rIncidentRemark", System.Data.SqlDbType.VarChar, AccidentData.IncidentRemark),
                                                                             clConnObj.GetSqlParam("@rNatureAndExtant", System.Data.SqlDbType.VarChar, AccidentData.NatureAndExtant),
                                                                             clConnObj.GetSqlParam("@rTreatmentRemark", System.Data.SqlDbType.VarChar, AccidentData.TreatmentRemark),
                                                                              clConnObj.GetSqlParam("@rTransportationToOhcId", System.Data.SqlDbType.Int, AccidentData.TransportationToOhcId.ToString()),
                                                                              clConnObj.GetSqlParam("@rTransportationFromOhcId", System.Data.SqlDbType.Int, AccidentData.TransportationFromOhcId.ToString()),
                                                                             clConnObj.GetSqlParam("@rIsPPEUsed", System.Data.SqlDbType.Bit, AccidentData.IsPPEUsed.ToString()),
                                                                             clConnObj.GetSqlParam("@rIsAvoidedByPPE", System.Data.SqlDbType.Bit, AccidentData.IsAvoidedByPPE.ToString()),
                                                                             clConnObj.GetSqlParam("@rCauseId", System.Data.SqlDbType.Int, AccidentData.CauseId.ToString()),
                                                                             clConnObj.GetSqlParam("@rBodyPartIds", System.Data.SqlDbType.NVarChar, AccidentData.BodyPartIds.ToString()),
                                                                             clConnObj.GetSqlParam("@rBodySideId", System.Data.SqlDbType.Int, AccidentData.BodySideId.ToString()),
                                                                             clConnObj.GetSqlParam("@rIncidentTypeId", System.Data.SqlDbType.Int, AccidentData.IncidentTypeId.ToString()),
                                                                             clConnObj.GetSqlParam("@rLegalPointId", System.Data.SqlDbType.Int, AccidentData.LegalPointId.ToString()),
                                                                             clConnObj.GetSqlParam("@rShiftId", System.Data.SqlDbType.Int, AccidentData.ShiftId.ToString()),
                                                                             clConnObj.GetSqlParam("@rFurtherActionId", System.Data.SqlDbType.Int, AccidentData.FurtherActionId.ToString()),
                                                                             clConnObj.GetSqlParam("@rSourceId", System.Data.SqlDbType.BigInt, AccidentData.SourceId.ToString()),
                                                                             clConnObj.GetSqlParam("@rSourceTypeId", System.Data.SqlDbType.Int, AccidentData.SourceTypeId.ToString()),
                                                                             clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, AccidentData.StoreLocationId.ToString()),
                                                                             clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, AccidentData.OrgId.ToString()),
                                                                             clConnObj.GetSqlParam("@rTreatmentType", System.Data.SqlDbType.Int, AccidentData.TreatmentType.ToString()),
                                                                             clConnObj.GetSqlParam("@rParticipantSoruceTypeId", System.Data.SqlDbType.Int, AccidentData.ParticipantSourceTypeId.ToString()),
                                                                             clConnObj.GetSqlParam("@rEmployeeCompanyId", System.Data.SqlDbType.Int, AccidentData.EmployeeCompanyId.ToString()),
                                                                             clConnObj.GetSqlParam("@rActWAcc", System.Data.SqlDbType.VarChar, AccidentData.ActivityWAccident),
            }));

            }
            catch (Exception ex)
            {
                // The failure is logged and rethrown unchanged, so method_result's initial 0 is
                // never returned after an error; a 0 result means the procedure itself replied
                // with 0 or null.
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }

            return method_result;
        }

        public long CreateIncidentListAccident(IncidentListing IncidentListData)
        {
            long method_result = 0;

            string _storedProc = "sIncident.pIncidentListingAccidentAdd";
            try
            {
                // Only three values are sent; every other IncidentListing property, user ids
                // included, is left out of this call.
                method_result = Convert.ToInt64(clConnObj.ExecuteSQLScalar(_storedProc,
                                                                                             new Microsoft.Data.SqlClient.SqlParameter[]
                                                                     {      clConnObj.GetSqlParam("@rSourceTypeId", System.Data.SqlDbType.Int, IncidentListData.SourceTypeId.ToString()),
                                                                             clConnObj.GetSqlParam("@rAccidentLogId", System.Data.SqlDbType.BigInt, IncidentListData.Id.ToString()),
                                                                             clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, IncidentListData.OrgId.ToString())
            }));

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }   

            return method_result;
        }
        public long CreateIncidentListCustomIncident(IncidentListing IncidentListData)
        {
            long method_result = 0;

            string _storedProc = "[sIncident].[pIncidentListingCustomIncidentAdd]";
            try
            {
                // @rUserId is declared as Int while CreatedUserId goes as its text form, so the
                // value must fit the Int range the parameter declares.
                method_result = Convert.ToInt64(clConnObj.ExecuteSQLScalar(_storedProc,
                                                                                             new Microsoft.Data.SqlClient.SqlParameter[]
                                                                     {      clConnObj.GetSqlParam("@rSourceTypeId", System.Data.SqlDbType.Int, IncidentListData.SourceTypeId.ToString()),
                                                                             clConnObj.GetSqlParam("@rCustomIncidentId", System.Data.SqlDbType.BigInt, IncidentListData.Id.ToString()),
                                                                             clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, IncidentListData.OrgId.ToString()),
                                                                             clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.Int, IncidentListData.CreatedUserId.ToString()),
            }));

            }
            catch (Exception ex)
            {
                // The error is logged with its own message and rethrown, so callers see the
                // procedure's failure and never get a 0 result for it.
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }               

            return method_result;
        }
    }
}
