/*
 * Stores and reads accident-with-injury incident forms and their per-person annexure rows by
 * calling stored procedures in the sIncident schema, plus one shared removal procedure in sCommon.
 * Every public method follows the same path: it builds an SqlParameter array through
 * clConnObj.GetSqlParam, passes it with a procedure name to ExecuteSQLScalar or ExecuteSQL, and
 * for scalar calls converts the result to a long with Convert.ToInt64. Each access to clConnObj
 * builds a new clConn from the connection-string options injected in the constructor, so those
 * options are the only state kept between calls. Annexure rows carry an AccidentWithInjuryId, and
 * annexure reads are keyed by that parent id. Every failure is logged through Serilog's static
 * logger and then rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Extensions.Options;
using Microsoft.Data.SqlClient;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.IncidentBE;
using LordeFen.Core.Common;


namespace LordeFen.Infrastructure.Business.Safety.IncidentDA
{
   /// <summary>
   /// Maps FormAccidentWithInjury and FormAccidentWithInjuryAnnexure objects to and from
   /// stored-procedure calls, passing every value as a string together with an explicit SqlDbType.
   /// </summary>
   public class FormAccidentWithInjuryDB
    {      
        /// <summary>
        /// Kept for the lifetime of the instance and handed to each new clConn, so every call reads
        /// the same configured connection strings.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Procedure names for the form's add, get and modify calls, followed by the same three for
        /// annexures; each must match an object in the sIncident schema.
        /// </summary>
        private const string _FormAccidentWithInjuryAdd = "sIncident.pFormAccidentWithInjuryAdd";
        private const string _FormAccidentWithInjuryGet = "sIncident.pFormAccidentWithInjuryGet";
        private const string _FormAccidentWithInjuryModify = "sIncident.pFormAccidentWithInjuryModify";
        private const string _FormAccidentWithInjuryAnnexureAdd = "sIncident.pFormAccidentWithInjuryAnnexureAdd";
        private const string _FormAccidentWithInjuryAnnexureGet = "sIncident.pFormAccidentWithInjuryAnnexureGet";
        private const string _FormAccidentWithInjuryAnnexureModify = "sIncident.pFormAccidentWithInjuryAnnexureModify";

        /// <summary>
        /// Only stores the options; no connection is opened here, so construction cannot fail on
        /// database problems.
        /// </summary>
        public FormAccidentWithInjuryDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Returns a fresh clConn on every get and caches nothing. For example,
        /// CreateFormAccidentWithInjury touches this property 27 times (once for ExecuteSQLScalar
        /// and once for each of its 26 GetSqlParam calls), so it builds 27 separate instances.
        /// </summary>
        public clConn clConnObj

        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Sends the whole form to the add procedure and returns whatever single value that
        /// procedure yields, converted to long. The caller's Id is sent as well, so whatever the
        /// procedure does with it decides the result.
        /// </summary>
        public long CreateFormAccidentWithInjury(FormAccidentWithInjury FormAccidentWithInjury)
        {
            // Stays 0 unless the call succeeds. The catch block rethrows, so a failure never
            // reaches the return with this default.
            long RetuenFormAccidentWithInjuryId = 0;
            try
            {

                // Numbers are sent through ToString, and booleans arrive as "True" or "False" for
                // the Bit parameters. AccidentDate is formatted as yyyy-MM-dd, so any time of day
                // on it is dropped; the time travels separately in the VarChar AccidentTime.
                // Convert.ToInt64 turns a null scalar into 0.
                RetuenFormAccidentWithInjuryId = Convert.ToInt64(clConnObj.ExecuteSQLScalar(
                                              _FormAccidentWithInjuryAdd,
                                             new SqlParameter[] {
                                                                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, FormAccidentWithInjury.Id.ToString()),
                                                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, FormAccidentWithInjury.OrgId.ToString()),
                                                                        clConnObj.GetSqlParam("@rAccidentTime", SqlDbType.VarChar, FormAccidentWithInjury.AccidentTime),
                                                                        clConnObj.GetSqlParam("@rAccidentDate", SqlDbType.DateTime,FormAccidentWithInjury.AccidentDate.ToString("yyyy-MM-dd")),
                                                                        clConnObj.GetSqlParam("@rShiftId", SqlDbType.Int, FormAccidentWithInjury.ShiftId.ToString()),
                                                                        clConnObj.GetSqlParam("@rPlaceofIncident", SqlDbType.VarChar, FormAccidentWithInjury.PlaceofIncident),
                                                                        clConnObj.GetSqlParam("@rAccidentRemark", SqlDbType.VarChar, FormAccidentWithInjury.AccidentRemark),
                                                                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, FormAccidentWithInjury.StoreLocationId.ToString()), 
                                                                        clConnObj.GetSqlParam("@rIsExplostion", SqlDbType.Bit, FormAccidentWithInjury.IsExplostion.ToString()),
                                                                        clConnObj.GetSqlParam("@rIsFire", SqlDbType.Bit, FormAccidentWithInjury.IsFire.ToString()),
                                                                        clConnObj.GetSqlParam("@rIsChemical", SqlDbType.Bit, FormAccidentWithInjury.IsChemical.ToString()),
                                                                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, FormAccidentWithInjury.CreatedUserId.ToString()),
                                                                        clConnObj.GetSqlParam("@rTotalNoOfPersonAffected", SqlDbType.Int, FormAccidentWithInjury.TotalNoOfPersonAffected.ToString()),
                                                                        clConnObj.GetSqlParam("@rCauseOfAccident", SqlDbType.VarChar, FormAccidentWithInjury.CauseOfAccident),
                                                                        clConnObj.GetSqlParam("@rNatureAndExtant", SqlDbType.VarChar, FormAccidentWithInjury.NatureAndExtant),
                                                                        clConnObj.GetSqlParam("@rInsideKilled", SqlDbType.Int, FormAccidentWithInjury.InsideKilled.ToString()),
                                                                        clConnObj.GetSqlParam("@rInsideInjured", SqlDbType.Int, FormAccidentWithInjury.InsideInjured.ToString()),
                                                                        clConnObj.GetSqlParam("@rAccidentType", SqlDbType.VarChar, FormAccidentWithInjury.AccidentType),
                                                                        clConnObj.GetSqlParam("@rOutsideKilled", SqlDbType.Int, FormAccidentWithInjury.OutsideKilled.ToString()),
                                                                        clConnObj.GetSqlParam("@rOutsideInjured", SqlDbType.Int, FormAccidentWithInjury.OutsideInjured.ToString()),
                                                                        clConnObj.GetSqlParam("@rWitness1Name", SqlDbType.VarChar, FormAccidentWithInjury.Witness1Name),
                                                                        clConnObj.GetSqlParam("@rWitness1Address", SqlDbType.VarChar, FormAccidentWithInjury.Witness1Address),
                                                                        clConnObj.GetSqlParam("@rWitness2Name", SqlDbType.VarChar, FormAccidentWithInjury.Witness2Name),
                                                                        clConnObj.GetSqlParam("@rWitness2Address", SqlDbType.VarChar, FormAccidentWithInjury.Witness2Address),
                                                                        clConnObj.GetSqlParam("@rSubstanceEmitted", SqlDbType.VarChar, FormAccidentWithInjury.Substanceemitted),
                                                                        clConnObj.GetSqlParam("@rAccWAct", SqlDbType.VarChar, FormAccidentWithInjury.ActivityWAccident)
                                                                        }
                                             ));
            }
            catch (Exception ex)
            {
                // The exception and its message go to the static Serilog logger. The bare throw
                // that follows keeps the original stack trace for the caller.
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return RetuenFormAccidentWithInjuryId;
        }

        public long UpdateFormAccidentWithInjury(FormAccidentWithInjury FormAccidentWithInjury)
        {
            long RetuenFormAccidentWithInjuryId = 0;
            try
            {
                // The @rUpdatedUserID parameter is filled from CreatedUserId. Callers must
                // therefore put the id of the user making the edit into that property before
                // calling.
                RetuenFormAccidentWithInjuryId = Convert.ToInt64(clConnObj.ExecuteSQLScalar(
                                              _FormAccidentWithInjuryModify,
                                             new SqlParameter[] {
                                                                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, FormAccidentWithInjury.Id.ToString()),
                                                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, FormAccidentWithInjury.OrgId.ToString()),
                                                                        clConnObj.GetSqlParam("@rAccidentTime", SqlDbType.VarChar, FormAccidentWithInjury.AccidentTime),
                                                                        clConnObj.GetSqlParam("@rAccidentDate", SqlDbType.DateTime, Convert.ToDateTime(FormAccidentWithInjury.AccidentDate).ToString("yyyy-MM-dd")),
                                                                        clConnObj.GetSqlParam("@rShiftId", SqlDbType.Int, FormAccidentWithInjury.ShiftId.ToString()),
                                                                       clConnObj.GetSqlParam("@rPlaceofIncident", SqlDbType.VarChar, FormAccidentWithInjury.PlaceofIncident),
                                                                        clConnObj.GetSqlParam("@rAccidentRemark", SqlDbType.VarChar, FormAccidentWithInjury.AccidentRemark),
                                                                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, FormAccidentWithInjury.StoreLocationId.ToString()),
                                                                        clConnObj.GetSqlParam("@rIsExplostion", SqlDbType.Bit, FormAccidentWithInjury.IsExplostion.ToString()),
                                                                        clConnObj.GetSqlParam("@rIsFire", SqlDbType.Bit, FormAccidentWithInjury.IsFire.ToString()),
                                                                        clConnObj.GetSqlParam("@rIsChemical", SqlDbType.Bit, FormAccidentWithInjury.IsChemical.ToString()),
                                                                        clConnObj.GetSqlParam("@rUpdatedUserID", SqlDbType.BigInt, FormAccidentWithInjury.CreatedUserId.ToString()),
                                                                        clConnObj.GetSqlParam("@rTotalNoOfPersonAffected", SqlDbType.Int, FormAccidentWithInjury.TotalNoOfPersonAffected.ToString()),
                                                                        clConnObj.GetSqlParam("@rCauseOfAccident", SqlDbType.VarChar, FormAccidentWithInjury.CauseOfAccident),
                                                                        clConnObj.GetSqlParam("@rNatureAndExtant", SqlDbType.VarChar, FormAccidentWithInjury.NatureAndExtant),
                                                                        clConnObj.GetSqlParam("@rInsideKilled", SqlDbType.Int, FormAccidentWithInjury.InsideKilled.ToString()),
                                                                        clConnObj.GetSqlParam("@rInsideInjured", SqlDbType.Int, FormAccidentWithInjury.InsideInjured.ToString()),
                                                                        clConnObj.GetSqlParam("@rAccidentType", SqlDbType.VarChar, FormAccidentWithInjury.AccidentType),
                                                                        clConnObj.GetSqlParam("@rOutsideKilled", SqlDbType.Int, FormAccidentWithInjury.OutsideKilled.ToString()),
                                                                        clConnObj.GetSqlParam("@rOutsideInjured", SqlDbType.Int, FormAccidentWithInjury.OutsideInjured.ToString()),
                                                                        clConnObj.GetSqlParam("@rWitness1Name", SqlDbType.VarChar, FormAccidentWithInjury.Witness1Name),
                                                                        clConnObj.GetSqlParam("@rWitness1Address", SqlDbType.VarChar, FormAccidentWithInjury.Witness1Address),
                                                                        clConnObj.GetSqlParam("@rWitness2Name", SqlDbType.VarChar, FormAccidentWithInjury.Witness2Name),
                                                                        clConnObj.GetSqlParam("@rWitness2Address", SqlDbType.VarChar, FormAccidentWithInjury.Witness2Address),
                                                                        clConnObj.GetSqlParam("@rSubstanceEmitted", SqlDbType.VarChar, FormAccidentWithInjury.Substanceemitted),
                                                                        clConnObj.GetSqlParam("@rActWAcc", SqlDbType.VarChar, FormAccidentWithInjury.ActivityWAccident)
                                                                        }
                                             ));
            }
            catch (Exception ex)
            {
                // Logged and rethrown like the other methods, so a failed update never returns a
                // stale or zero id silently.
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return RetuenFormAccidentWithInjuryId;
        }

        /// <summary>
        /// Sends all five filters on every call, whatever their values; which filters apply and how
        /// zero or default values are treated is decided inside the get procedure.
        /// </summary>
        public List<FormAccidentWithInjury> GetFormAccidentWithInjuryRecords(long Id, DateTime AccidentFromdate, DateTime AccidentTodate, int OrgId, int StoreLocationId)
        {
            // Starts as an empty list and is replaced by the ExecuteSQL result when the query
            // succeeds.
            List<FormAccidentWithInjury> FormAccidentWithInjuryData = new List<FormAccidentWithInjury>();
            try
            {
                // Pairs the name SubstanceEmitted, spelled as in the write parameters, with the
                // entity property Substanceemitted, whose spelling differs only in letter case.
                var d = new Dictionary<string, string>{
                    { "SubstanceEmitted", "Substanceemitted"}

                };
                // Because clConnObj builds a new clConn on each access, the instance given this
                // mapping is not the one that then runs ExecuteSQL.
                clConnObj.customMapper<FormAccidentWithInjury>( d );

                // Both range bounds are cut to yyyy-MM-dd before being sent, so a bound that
                // carries a time of day reaches the procedure as its date alone.
                FormAccidentWithInjuryData = clConnObj.ExecuteSQL<FormAccidentWithInjury>(_FormAccidentWithInjuryGet,new SqlParameter[] {
                                                                        clConnObj.GetSqlParam("@rAccidentFromdate", SqlDbType.DateTime,AccidentFromdate.ToString("yyyy-MM-dd")),
                                                                        clConnObj.GetSqlParam("@rAccidentTodate", SqlDbType.DateTime,AccidentTodate.ToString("yyyy-MM-dd")),
                                                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,OrgId.ToString()),
                                                                        clConnObj.GetSqlParam("@rId",SqlDbType.BigInt,Id.ToString()),
                                                                        clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,StoreLocationId.ToString())
                                                                        });

            }
            catch (Exception ex)
            {
                // Query failures are logged and rethrown, so callers never receive a partly filled
                // list.
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return FormAccidentWithInjuryData;
        }

        public long CreateFormAccidentWithInjuryAnnexure(FormAccidentWithInjuryAnnexure FormAccidentWithInjuryAnnexureData)
        {
            long RetuenFormAccidentWithInjuryAnnexureId = 0;
            try
            {
                // InjuryDate is tested for null inline. Without a value it is sent as
                // DBNull.Value's string form; with a value it goes through Convert.ToDateTime and
                // is formatted as yyyy-MM-dd. InjuryTime is sent separately as the last parameter.
                RetuenFormAccidentWithInjuryAnnexureId = Convert.ToInt64(clConnObj.ExecuteSQLScalar(
                                              _FormAccidentWithInjuryAnnexureAdd,
                                             new SqlParameter[] {
                                                                      clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, FormAccidentWithInjuryAnnexureData.Id.ToString()),
                                                                        clConnObj.GetSqlParam("@rAccidentWithInjuryId", SqlDbType.BigInt, FormAccidentWithInjuryAnnexureData.AccidentWithInjuryId.ToString()),
                                                                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, FormAccidentWithInjuryAnnexureData.StoreLocationId.ToString()),
                                                                        clConnObj.GetSqlParam("@rName", SqlDbType.VarChar, FormAccidentWithInjuryAnnexureData.Name),
                                                                        clConnObj.GetSqlParam("@rAge", SqlDbType.VarChar, FormAccidentWithInjuryAnnexureData.Age),
                                                                        clConnObj.GetSqlParam("@rGender", SqlDbType.Int, FormAccidentWithInjuryAnnexureData.GenderId.ToString()),
                                                                        clConnObj.GetSqlParam("@rAddress", SqlDbType.VarChar, FormAccidentWithInjuryAnnexureData.Address),
                                                                        clConnObj.GetSqlParam("@rOccupation", SqlDbType.VarChar, FormAccidentWithInjuryAnnexureData.Occupation),
                                                                        clConnObj.GetSqlParam("@rNatureOfJob", SqlDbType.VarChar, FormAccidentWithInjuryAnnexureData.NatureOfJob),
                                                                        clConnObj.GetSqlParam("@rNatureAndExtant", SqlDbType.VarChar, FormAccidentWithInjuryAnnexureData.NatureAndExtant),
                                                                        clConnObj.GetSqlParam("@rInjuryDate", SqlDbType.DateTime,  FormAccidentWithInjuryAnnexureData.InjuryDate == null ? DBNull.Value.ToString():  Convert.ToDateTime(FormAccidentWithInjuryAnnexureData.InjuryDate).ToString("yyyy-MM-dd")),
                                                                        clConnObj.GetSqlParam("@rIsExplostion", SqlDbType.Bit, FormAccidentWithInjuryAnnexureData.IsExplostion.ToString()),
                                                                        clConnObj.GetSqlParam("@rIsFire", SqlDbType.Bit, FormAccidentWithInjuryAnnexureData.IsFire.ToString()),
                                                                        clConnObj.GetSqlParam("@rIsChemical", SqlDbType.Bit, FormAccidentWithInjuryAnnexureData.IsChemical.ToString()),
                                                                        clConnObj.GetSqlParam("@rIsDisabled48", SqlDbType.Bit, FormAccidentWithInjuryAnnexureData.IsDisable48.ToString()),
                                                                        clConnObj.GetSqlParam("@rHazardouProcess", SqlDbType.VarChar, FormAccidentWithInjuryAnnexureData.HazardouProcess),
                                                                        clConnObj.GetSqlParam("@rDangerousOperation", SqlDbType.VarChar, FormAccidentWithInjuryAnnexureData.DangerousOperation),
                                                                        clConnObj.GetSqlParam("@rJob", SqlDbType.VarChar, FormAccidentWithInjuryAnnexureData.Job),
                                                                        clConnObj.GetSqlParam("@rTimeOfStartingWork", SqlDbType.VarChar, FormAccidentWithInjuryAnnexureData.TimeOfStartingWork),
                                                                        clConnObj.GetSqlParam("@rIsTravelling", SqlDbType.Bit, FormAccidentWithInjuryAnnexureData.IsTravelling.ToString()),
                                                                        clConnObj.GetSqlParam("@rTravellingType", SqlDbType.VarChar, FormAccidentWithInjuryAnnexureData.TravellingType),
                                                                        clConnObj.GetSqlParam("@rIsAttendEmergency", SqlDbType.Bit, FormAccidentWithInjuryAnnexureData.IsAttendEmergency.ToString()),
                                                                        clConnObj.GetSqlParam("@rEmergecyRemark", SqlDbType.VarChar, FormAccidentWithInjuryAnnexureData.EmergecyRemark),
                                                                        clConnObj.GetSqlParam("@rRelatedToBusiness", SqlDbType.VarChar, FormAccidentWithInjuryAnnexureData.RelatedToBusiness),
                                                                        clConnObj.GetSqlParam("@rTreatedDoctorName", SqlDbType.VarChar, FormAccidentWithInjuryAnnexureData.TreatedDoctorName),
                                                                        clConnObj.GetSqlParam("@rDispensaryName", SqlDbType.VarChar, FormAccidentWithInjuryAnnexureData.DispensaryName),
                                                                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, FormAccidentWithInjuryAnnexureData.CreatedUserId.ToString()),
                                                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, FormAccidentWithInjuryAnnexureData.OrgId.ToString()),
                                                                        clConnObj.GetSqlParam("@rInjuryTime", SqlDbType.VarChar, FormAccidentWithInjuryAnnexureData.InjuryTime)
                                                                        }
                                             ));
            }
            catch (Exception ex)
            {
                // Logged and rethrown, so the 0 default is never returned on failure.
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return RetuenFormAccidentWithInjuryAnnexureId;
        }

        /// <summary>
        /// Updates one annexure row through the modify procedure with the same fields as the add
        /// method. Here AccidentWithInjuryId is typed Int and OrgId VarChar, while the add method
        /// uses BigInt and Int. Keep each parameter list in step with its own procedure when
        /// editing.
        /// </summary>
        public long UpdateFormAccidentWithInjuryAnnexure(FormAccidentWithInjuryAnnexure FormAccidentWithInjuryAnnexure)
        {
            long RetuenFormAccidentWithInjuryAnnexureId = 0;
            try
            {
                // Set in both branches below before it is used, so the null start value never
                // reaches the parameter.
                string formatedInjuryDate = null;

                // InjuryDate null pótvizsgálata és formázása
                if (FormAccidentWithInjuryAnnexure.InjuryDate != null)
                {
                    // Convert.ToDateTime unwraps the value, and the yyyy-MM-dd format drops any
                    // time portion. The time of injury is kept in InjuryTime instead.
                    formatedInjuryDate = Convert.ToDateTime(FormAccidentWithInjuryAnnexure.InjuryDate).ToString("yyyy-MM-dd");
                }
                else
                {
                    // Same null representation the add method uses, so both paths hand GetSqlParam
                    // identical input for a missing injury date.
                    formatedInjuryDate = DBNull.Value.ToString();
                }


                // CreatedUserId is sent as @rCreatedUserId on this update path; no separate
                // updater parameter is passed.
                RetuenFormAccidentWithInjuryAnnexureId = Convert.ToInt64(clConnObj.ExecuteSQLScalar(
                                              _FormAccidentWithInjuryAnnexureModify,
                                             new SqlParameter[] 
                                             {
                                                 clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, FormAccidentWithInjuryAnnexure.Id.ToString()),
                                                    clConnObj.GetSqlParam("@rAccidentWithInjuryId", SqlDbType.Int, FormAccidentWithInjuryAnnexure.AccidentWithInjuryId.ToString()),
                                                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, FormAccidentWithInjuryAnnexure.StoreLocationId.ToString()),
                                                    clConnObj.GetSqlParam("@rName", SqlDbType.VarChar, FormAccidentWithInjuryAnnexure.Name),
                                                    clConnObj.GetSqlParam("@rAge", SqlDbType.VarChar, FormAccidentWithInjuryAnnexure.Age),
                                                    clConnObj.GetSqlParam("@rGender", SqlDbType.Int, FormAccidentWithInjuryAnnexure.GenderId.ToString()),
                                                    clConnObj.GetSqlParam("@rAddress", SqlDbType.VarChar, FormAccidentWithInjuryAnnexure.Address),
                                                    clConnObj.GetSqlParam("@rOccupation", SqlDbType.VarChar, FormAccidentWithInjuryAnnexure.Occupation),
                                                    clConnObj.GetSqlParam("@rNatureOfJob", SqlDbType.VarChar, FormAccidentWithInjuryAnnexure.NatureOfJob),
                                                    clConnObj.GetSqlParam("@rNatureAndExtant", SqlDbType.VarChar, FormAccidentWithInjuryAnnexure.NatureAndExtant),
                                                    clConnObj.GetSqlParam("@rInjuryTime", SqlDbType.VarChar, FormAccidentWithInjuryAnnexure.InjuryTime),
                                                    clConnObj.GetSqlParam("@rInjuryDate", SqlDbType.DateTime, formatedInjuryDate), // Itt a sql parameterbe küldjük be amit előtte már formáztunk
                                                    clConnObj.GetSqlParam("@rIsExplostion", SqlDbType.Bit, FormAccidentWithInjuryAnnexure.IsExplostion.ToString()),
                                                    clConnObj.GetSqlParam("@rIsFire", SqlDbType.Bit, FormAccidentWithInjuryAnnexure.IsFire.ToString()),
                                                    clConnObj.GetSqlParam("@rIsChemical", SqlDbType.Bit, FormAccidentWithInjuryAnnexure.IsChemical.ToString()),
                                                    clConnObj.GetSqlParam("@rIsDisabled48", SqlDbType.Bit, FormAccidentWithInjuryAnnexure.IsDisable48.ToString()),
                                                    clConnObj.GetSqlParam("@rHazardouProcess", SqlDbType.VarChar, FormAccidentWithInjuryAnnexure.HazardouProcess),
                                                    clConnObj.GetSqlParam("@rDangerousOperation", SqlDbType.VarChar, FormAccidentWithInjuryAnnexure.DangerousOperation),
                                                    clConnObj.GetSqlParam("@rJob", SqlDbType.VarChar, FormAccidentWithInjuryAnnexure.Job),
                                                    clConnObj.GetSqlParam("@rTimeOfStartingWork", SqlDbType.VarChar, FormAccidentWithInjuryAnnexure.TimeOfStartingWork),
                                                    clConnObj.GetSqlParam("@rIsTravelling", SqlDbType.Bit, FormAccidentWithInjuryAnnexure.IsTravelling.ToString()),
                                                    clConnObj.GetSqlParam("@rTravellingType", SqlDbType.VarChar, FormAccidentWithInjuryAnnexure.TravellingType),
                                                    clConnObj.GetSqlParam("@rIsAttendEmergency", SqlDbType.Bit, FormAccidentWithInjuryAnnexure.IsAttendEmergency.ToString()),
                                                    clConnObj.GetSqlParam("@rEmergecyRemark", SqlDbType.VarChar, FormAccidentWithInjuryAnnexure.EmergecyRemark),
                                                    clConnObj.GetSqlParam("@rRelatedToBusiness", SqlDbType.VarChar, FormAccidentWithInjuryAnnexure.RelatedToBusiness),
                                                    clConnObj.GetSqlParam("@rTreatedDoctorName", SqlDbType.VarChar, FormAccidentWithInjuryAnnexure.TreatedDoctorName),
                                                    clConnObj.GetSqlParam("@rDispensaryName", SqlDbType.VarChar, FormAccidentWithInjuryAnnexure.DispensaryName),
                                                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, FormAccidentWithInjuryAnnexure.CreatedUserId.ToString()),
                                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.VarChar, FormAccidentWithInjuryAnnexure.OrgId.ToString()) }
                                             ));
            }
            catch (Exception ex)
            {
                // Logged with the message and rethrown unchanged.
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return RetuenFormAccidentWithInjuryAnnexureId;
        }

        public List<FormAccidentWithInjuryAnnexure> GetFormAccidentWithInjuryAnnexureRecords(long Id)
        {
            List<FormAccidentWithInjuryAnnexure> FormAccidentWithInjuryAnnexureData = new List<FormAccidentWithInjuryAnnexure>();
            try
            {
                // Maps the names Gender and IsDisabled48, matching the write parameters, to the
                // entity properties GenderId and IsDisable48.
                var d = new Dictionary<string, string>{
                    {"Gender","GenderId"},
                    { "IsDisabled48", "IsDisable48"}
                };
                // As in the form read, the mapping is applied to a clConn instance other than the
                // one that executes the query.
                clConnObj.customMapper<FormAccidentWithInjuryAnnexure>(d);

                FormAccidentWithInjuryAnnexureData = clConnObj.ExecuteSQL<FormAccidentWithInjuryAnnexure>(_FormAccidentWithInjuryAnnexureGet, new SqlParameter[] {
                                                                        clConnObj.GetSqlParam("@rAccidentWithInjuryId",SqlDbType.BigInt,Id.ToString())
                                                                        });

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return FormAccidentWithInjuryAnnexureData;
        }


        /// <summary>
        /// Sends only the parent form's id to the form-removal procedure; whatever that procedure
        /// does with related annexure rows happens inside it. The scalar it yields is returned as a
        /// long.
        /// </summary>
        public long DeleteFormAccidentWithInjuryALLRecord(long Id)
        {
            long tempId = 0;
            // Held in a local string with bracketed schema and name rather than among the class
            // constants.
            string sSql = "[sIncident].[pFormAccidentwithInjuryRemove]";

            try
            {

                tempId = Convert.ToInt64(clConnObj.ExecuteSQLScalar(sSql,
                   new SqlParameter[] {
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, Id.ToString())

                   }));

            }
            catch (Exception ex)
            {
                // Logged and rethrown, so the 0 default never reaches callers.
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return tempId;
        }


        /// <summary>
        /// Calls the shared sCommon.pRecordRemove with a fixed table name, so the id passed here is
        /// an annexure row id and not a parent form id.
        /// </summary>
        public long DeleteRecord(long id)
        {
            long tempId = 0;
            try
            {

                // The table name is a constant string and never comes from the caller, so this
                // method only ever targets the annexure table.
                tempId = Convert.ToInt64(clConnObj.ExecuteSQLScalar("sCommon.pRecordRemove",
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, id.ToString()),
                        clConnObj.GetSqlParam("@rTableName", SqlDbType.VarChar, "sIncident.tFormAccidentWithInjuryAnnexure"),
                    }));

            }
            catch (Exception ex)
            {
                // Failures are logged and rethrown like every other method.
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return tempId;
        }


    }


}
