/*
 * Runs SQL Server stored procedures in the sTravel schema through clConn to save, list, fetch and
 * delete travel advisories, along with their vaccine and medication rows, their document records
 * and the country and location pick lists. Each public method builds parameters and awaits a
 * stored procedure, then converts the scalar, rows or output value it gets back. On an exception
 * it logs with Serilog and returns a fallback such as 0, -1, null, an empty list or a
 * failure-message tuple, so callers see no exception. Some methods take the organisation and user
 * ids from SecuritySession.UserProfile and others from the argument object. DeleteTravelAdvisory
 * deletes the documents, vaccines and medications only after the parent delete returns a positive
 * code. The vaccine and medication saves send whole collections as table-valued parameters and
 * read an output @Result.
 */
#nullable disable

using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.TravelManagement;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Support.TravalManagement
{
    public class TravelAdvisoryDA
    {
        /// <summary>
        /// The connection options passed to the constructor; every clConn and Core.Helper built by
        /// the properties below is created from this same value.
        /// </summary>
        private IOptions<ConnectionStrings> _strConnectionString;
        /// <summary>
        /// Procedure names for the advisory itself; each is run with CommandType.StoredProcedure,
        /// so the schema-qualified text must name a procedure exactly.
        /// </summary>
        private const string _pAddOrUpdateTravelAdvisory = "[sTravel].[pAddOrUpdateTravelAdvisory]";
        private const string _pListTravelAdvisory = "[sTravel].[pListTravelAdvisory]";
        private const string _pGetTravelAdvisoryDetail = "[sTravel].[pGetTravelAdvisoryDetail]";
        private const string _pDeleteTravelAdvisory = "[sTravel].[pDeleteTravelAdvisory]";

        /// <summary>
        /// Procedure names for the vaccine and medication child rows and the country and location
        /// lists; the document procedures are written inline in their methods instead.
        /// </summary>
        private const string _pAddOrUpdateTravelAdvisoryVaccine = "[sTravel].[pAddOrUpdateTravelAdvisoryVaccine]";
        private const string _pAddOrUpdateTravelAdvisoryMedication = "[sTravel].[pAddOrUpdateTravelAdvisoryMedication]";
        private const string _pListTravelAdvisoryVaccine = "[sTravel].[pListTravelAdvisoryVaccine]";
        private const string _pListTravelAdvisoryMedication = "[sTravel].[pListTravelAdvisoryMedication]";
        private const string _pDeleteTravelAdvisoryVaccine = "[sTravel].[pDeleteTravelAdvisoryVaccine]";
        private const string _pDeleteTravelAdvisoryMedication = "[sTravel].[pDeleteTravelAdvisoryMedication]";
        private const string _pListTravelAdvisoryCountry = "[sTravel].[pListTravelAdvisoryCountry]";
        private const string _pListTravelAdvisoryLocation = "[sTravel].[pListTravelAdvisoryLocation]";

        /// <summary>
        /// Stores the options only; no clConn or helper is created until a method reads clConnObj
        /// or helperObj.
        /// </summary>
        public TravelAdvisoryDA(IOptions<ConnectionStrings> strConnectionString)
        {
            this._strConnectionString = strConnectionString;
        }

        /// <summary>
        /// Each read builds a new clConn, so a method such as AddOrUpdateTravelAdvisory creates one
        /// instance for the call and another for every GetSqlParam; none is kept in a field.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(_strConnectionString); }
        }

        /// <summary>
        /// Also rebuilt on each read; only ListTravelAdvisoryDocuments uses it, to read the
        /// organisation's upload configuration.
        /// </summary>
        private Core.Helper helperObj
        {
            get { return new Core.Helper(_strConnectionString); }
        }

        /// <summary>
        /// Saves an advisory by sending all its fields and returns the procedure's scalar as an
        /// int. On any exception the result stays at 0, so 0 covers both a procedure result of 0
        /// and a failed call.
        /// </summary>
        public async Task<int> AddOrUpdateTravelAdvisory(TravelAdvisory travelAdvisory)
        {
            int Result = 0;
            try
            {

                // The @rOrgId and @rUserId values are the session's, taken from
                // SecuritySession.UserProfile rather than from the travelAdvisory argument.
                var obj = await clConnObj.ExecuteSQLScalarAsync(_pAddOrUpdateTravelAdvisory, CommandType.StoredProcedure,
                    new[]
                    {
                         clConnObj.GetSqlParam("@rId",SqlDbType.Int,travelAdvisory.Id.ToString()),
                         clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt,SecuritySession.UserProfile.OrgId.ToString()),
                         clConnObj.GetSqlParam("@rTitle",SqlDbType.NVarChar,travelAdvisory.Title),
                         clConnObj.GetSqlParam("@rCountryId",SqlDbType.Int,travelAdvisory.CountryId.ToString()),
                         clConnObj.GetSqlParam("@rLocation",SqlDbType.NVarChar,travelAdvisory.Location.ToString()),
                         clConnObj.GetSqlParam("@rCity",SqlDbType.NVarChar,travelAdvisory.City),
                         clConnObj.GetSqlParam("@rHealthRisk",SqlDbType.NVarChar,travelAdvisory.HealthRisk),
                         clConnObj.GetSqlParam("@rEntryRequirement",SqlDbType.NVarChar,travelAdvisory.EntryRequirement),
                         clConnObj.GetSqlParam("@rTravelRestriction",SqlDbType.NVarChar,travelAdvisory.TravelRestriction),
                         clConnObj.GetSqlParam("@rHealthAlert",SqlDbType.NVarChar,travelAdvisory.HealthAlert),
                         clConnObj.GetSqlParam("@rRiskLevel",SqlDbType.Int,travelAdvisory.RiskLevel.ToString()),
                         clConnObj.GetSqlParam("@rEmergencyContactName",SqlDbType.NVarChar,travelAdvisory.EmergencyContactName),
                         clConnObj.GetSqlParam("@rEmergencyContact",SqlDbType.NVarChar,travelAdvisory.EmergencyContact),
                         clConnObj.GetSqlParam("@rEmergencyAddress",SqlDbType.NVarChar,travelAdvisory.EmergencyAddress),
                         clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,travelAdvisory.IsObsolete.ToString()),
                         clConnObj.GetSqlParam("@rUserId",SqlDbType.BigInt,SecuritySession.UserProfile.UserId.ToString()),
                    });

                // Convert.ToInt32 gives 0 for a null scalar and throws for DBNull; the catch below
                // turns that throw into the same 0 result.
                Result = Convert.ToInt32(obj);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// Filters advisories by country, location, risk level and vaccine within the session's
        /// organisation. Returns null, not an empty list, when an exception is caught, so callers
        /// must handle null.
        /// </summary>
        public async Task<List<TravelAdvisoryView>> ListTravelAdvisory(TravelAdvisoryViewSearch travelAdvisoryViewSearch)
        {
            List<TravelAdvisoryView> travelAdvisoryViews = null;
            try
            {
                var obj = await clConnObj.ExecuteSQLAsync<TravelAdvisoryView>(_pListTravelAdvisory, CommandType.StoredProcedure,
                    new[]
                    {
                        clConnObj.GetSqlParam("@rCountryId",SqlDbType.Int,travelAdvisoryViewSearch.CountryId.ToString()),
                        clConnObj.GetSqlParam("@rLocation",SqlDbType.NVarChar,travelAdvisoryViewSearch.Location.ToString()),
                        clConnObj.GetSqlParam("@rRiskLevelId",SqlDbType.Int,travelAdvisoryViewSearch.RiskLevelId.ToString()),
                        clConnObj.GetSqlParam("@rVaccineId",SqlDbType.Int,travelAdvisoryViewSearch.VaccineId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt,SecuritySession.UserProfile.OrgId.ToString())
                    });
                travelAdvisoryViews = obj.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return travelAdvisoryViews;
        }

        /// <summary>
        /// Fetches one advisory by Id, participant source and source type, scoped by the OrgId on
        /// the search object rather than the session. FirstOrDefault keeps only the first row, and
        /// null comes back when no row is returned or the call fails.
        /// </summary>
        public async Task<TravelAdvisory> GetTravelAdvisoryDetail(TravelAdvisoryCommonSearch travelAdvisoryCommonSearch)
        {
            TravelAdvisory travelAdvisory = null;
            try
            {
                var obj = await clConnObj.ExecuteSQLAsync<TravelAdvisory>(_pGetTravelAdvisoryDetail, CommandType.StoredProcedure,
                    new[]
                    {
                        clConnObj.GetSqlParam("@rId",SqlDbType.Int,travelAdvisoryCommonSearch.Id.ToString()),
                        clConnObj.GetSqlParam("@rParticipantSourceId",SqlDbType.Int,travelAdvisoryCommonSearch.ParticipantSourceId.ToString()),
                        clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int,travelAdvisoryCommonSearch.ParticipantSourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt,travelAdvisoryCommonSearch.OrgId.ToString())
                    });
                travelAdvisory = obj.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return travelAdvisory;
        }

        /// <summary>
        /// Deletes an advisory and returns only the parent delete's code. The follow-up deletes log
        /// and absorb their own exceptions, so a failure in them does not change the value
        /// returned.
        /// </summary>
        public async Task<int> DeleteTravelAdvisory(TravelAdvisoryCommonSearch travelAdvisoryCommonSearch)
        {
            int ReturnCode = 0;
            try
            {

                var obj = await clConnObj.ExecuteSQLScalarAsync(_pDeleteTravelAdvisory, CommandType.StoredProcedure,
                    new[]
                    {
                        clConnObj.GetSqlParam("@rId",SqlDbType.Int,travelAdvisoryCommonSearch.Id.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt,travelAdvisoryCommonSearch.OrgId.ToString())
                    });

                ReturnCode = Convert.ToInt32(obj);
                // A code of 0 or below, for example 0 after a caught exception, skips the
                // follow-up deletes, so the documents and child rows are left as they were.
                if(ReturnCode > 0)
                {
                    var delTrAdvDocs = await DeleteTravelAdvisoryAllDocument(travelAdvisoryCommonSearch.Id);

                    // The key for the child procedures carries Id 0 together with the advisory's
                    // Id, so the vaccine and medication procedures receive the advisory rather
                    // than one specific child row.
                    TravelAdvisoryCommonDelete travelAdvisoryCommonDelete = new TravelAdvisoryCommonDelete();
                    travelAdvisoryCommonDelete.Id = 0;
                    travelAdvisoryCommonDelete.TravelAdvisoryId = travelAdvisoryCommonSearch.Id;
                    travelAdvisoryCommonDelete.OrgId = travelAdvisoryCommonSearch.OrgId;

                    // Passes type 1 where callers that omit the argument send 0. The vaccine
                    // delete completes before the medication delete starts, and both finish before
                    // the method returns.
                    var delTrAdvVac = await DeleteTravelAdvisoryVaccine(travelAdvisoryCommonDelete,1);
                    var delTrAdvMed = await DeleteTravelAdvisoryMedication(travelAdvisoryCommonDelete,1);



                }



            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ReturnCode;
        }



        public async Task<System.Data.DataSet> ListTravelAdvisoryDocuments(int travelAdvisoryId,int OrgId)
        {
            try
            {
                // Path.Combine with a single element returns that element unchanged, so
                // fileDirectory is the raw configuration text. A null value makes Path.Combine
                // throw ArgumentNullException, and the method then returns null.
                string fileDirectory = Path.Combine(new[] { helperObj.GetUserConfigurationValueDirect(OrgId, 0, "Utility.UploadConfiguration", 0) });
                string valConfigId;
                // The comparison is exact and case-sensitive: "Local Drive" gives "1", "Different
                // Drive" gives "2", and anything else gives "3", so "local drive" in lower case
                // also gives "3".
                if (fileDirectory == "Local Drive")
                {
                    valConfigId = "1";
                }
                else if (fileDirectory == "Different Drive")
                {
                    valConfigId = "2";
                }
                else
                {
                    valConfigId = "3";
                }

                // OrgId is cast to Int16 to match the SmallInt parameter, while the advisory id
                // and config id are sent as strings.
                return await clConnObj.getDataSetAsync("[sTravel].[pListTravelAdvisoryDocuments]", CommandType.StoredProcedure,
                       new[]{
                        clConnObj.GetSqlParam("@rTravelAdvisoryId",SqlDbType.Int,travelAdvisoryId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt,(Int16)OrgId),
                        clConnObj.GetSqlParam("@rConfigId",SqlDbType.Int,valConfigId.ToString())
                       });



            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Deletes one document record and maps the procedure's scalar to a code and message pair.
        /// For example, 5 gives (5, "Success"), -101 gives (-101, "No record found!!!") and 0 gives
        /// (0, "Error in Deleting"). If the call throws, the code stays 0 and the message becomes
        /// the request-failure text.
        /// </summary>
        public async Task<Tuple<int, string>> DeleteTravelAdvisoryDocument(int Id, int TravelAdvisoryId)
        {

            int statusCode = 0;
            string Status = string.Empty;

            try
            {
                object objResult = await clConnObj.ExecuteSQLScalarAsync("[sTravel].[pDeleteTravelAdvisoryDocument]", CommandType.StoredProcedure,
                    new[]{
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int,Id),
                        clConnObj.GetSqlParam("@rTravalAdvisoryId",SqlDbType.Int,TravelAdvisoryId.ToString())
                    });

                // A null scalar becomes 0 and falls to the "Error in Deleting" branch. A DBNull
                // scalar makes Convert.ToInt32 throw, so it is reported as a request failure
                // instead.
                statusCode = Convert.ToInt32(objResult);

                if (statusCode > 0)
                {
                    Status = "Success";
                }
                else if (statusCode == -101)
                {
                    Status = "No record found!!!";
                }
                else
                {
                    Status = "Error in Deleting";
                }
            }
            catch (Exception ex)
            {
                Status = "Request failure, please contact to system administrator.";
                Serilog.Log.Error(ex, ex.Message);
            }
            return new Tuple<int, string>(statusCode, Status);
        }

        /// <summary>
        /// Same code-to-message mapping as DeleteTravelAdvisoryDocument, but it clears every
        /// document record of one advisory. DeleteTravelAdvisory calls it first in its cascade and
        /// does not act on the tuple.
        /// </summary>
        public async Task<Tuple<int, string>> DeleteTravelAdvisoryAllDocument(int TravelAdvisoryId)
        {

            int statusCode = 0;
            string Status = string.Empty;

            try
            {
                object objResult = await clConnObj.ExecuteSQLScalarAsync("[sTravel].[pDeleteTravelAdvisoryAllDocuments]", CommandType.StoredProcedure,
                    new[]{                        
                        clConnObj.GetSqlParam("@rTravelAdvisoryId",SqlDbType.Int,TravelAdvisoryId.ToString())
                    });

                statusCode = Convert.ToInt32(objResult);

                if (statusCode > 0)
                {
                    Status = "Success";
                }
                else if (statusCode == -101)
                {
                    Status = "No record found!!!";
                }
                else
                {
                    Status = "Error in Deleting";
                }
            }
            catch (Exception ex)
            {
                Status = "Request failure, please contact to system administrator.";
                Serilog.Log.Error(ex, ex.Message);
            }
            return new Tuple<int, string>(statusCode, Status);
        }

        public async Task<int> AddOrUpdateTravelAdvisoryVaccines(List<TravelAdvisoryVaccine> travelAdvisoryVaccines)
        {
            try
            {
                var parameters = new List<SqlParameter>();
                // The ?? sends DBNull when the id is null. A SqlParameter whose Value is null
                // would not be sent at all, so this makes the procedure receive SQL NULL instead.
                parameters.Add(new SqlParameter("@rTravelAdvisoryId", travelAdvisoryVaccines[0].TravalAdvisoryId ?? (object)DBNull.Value));
                parameters.Add(new SqlParameter("@rUserId", travelAdvisoryVaccines[0].UserId ?? (object)DBNull.Value));
                // Output parameter the procedure writes. It is read back from this same object
                // after the call, which relies on the helper attaching these SqlParameter
                // instances to its command.
                parameters.Add(new SqlParameter
                {
                    ParameterName = "@Result",
                    SqlDbType = System.Data.SqlDbType.Int,
                    Direction = System.Data.ParameterDirection.Output
                });

                // SqlClient matches DataTable columns to the table type's columns by position, so
                // the Id, VaccineId, VaccineTypeId order must match
                // [sTravel].[udt_TravelAdvisoryVaccine].
                var dtTavelAdvisoryVaccine = new DataTable();

                dtTavelAdvisoryVaccine.Columns.Add("Id", typeof(int));
                dtTavelAdvisoryVaccine.Columns.Add("VaccineId", typeof(int));
                dtTavelAdvisoryVaccine.Columns.Add("VaccineTypeId", typeof(Int16));

                // Adds one row per item in list order. With three items the table parameter
                // carries three rows, while @rTravelAdvisoryId and @rUserId stay single values
                // taken from item 0.
                foreach (var item in travelAdvisoryVaccines)
                {
                    dtTavelAdvisoryVaccine.Rows.Add(item.Id, item.VaccineId, item.VaccineTypeId);
                }

                // SqlDbType.Structured with a TypeName sends the DataTable as a table-valued
                // parameter of that user-defined table type.
                var tavelAdvisoryVaccineList = new SqlParameter("@rVaccineList", System.Data.SqlDbType.Structured)
                {
                    TypeName = "[sTravel].[udt_TravelAdvisoryVaccine]",
                    Value = dtTavelAdvisoryVaccine
                };

                parameters.Add(tavelAdvisoryVaccineList);

                await clConnObj.ExecuteNonQueryStoredProcedureAsync(_pAddOrUpdateTravelAdvisoryVaccine, parameters);
                // If the procedure leaves @Result unset, its Value is DBNull and Convert.ToInt32
                // throws. The catch then returns -1, the same value as any other failure.
                return Convert.ToInt32(parameters.First(p => p.ParameterName == "@Result").Value);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return -1;
            }
        }


        public async Task<int> AddOrUpdateTravelAdvisoryMedications(List<TravelAdvisoryMedication> travelAdvisoryVaccines)
        {
            try
            {
                var parameters = new List<SqlParameter>();
                parameters.Add(new SqlParameter("@rTravelAdvisoryId", travelAdvisoryVaccines[0].TravalAdvisoryId ?? (object)DBNull.Value));
                parameters.Add(new SqlParameter("@rUserId", travelAdvisoryVaccines[0].UserId ?? (object)DBNull.Value));
                parameters.Add(new SqlParameter
                {
                    ParameterName = "@Result",
                    SqlDbType = System.Data.SqlDbType.Int,
                    Direction = System.Data.ParameterDirection.Output
                });

                // Columns are matched to [sTravel].[udt_TravelAdvisoryMedication] by position, so
                // the Id, MedicineName, StartBeforeTravel, Duration, MedicationTypeId order must
                // stay in step with that type.
                var dtTavelAdvisoryMedication = new DataTable();

                dtTavelAdvisoryMedication.Columns.Add("Id", typeof(int));
                dtTavelAdvisoryMedication.Columns.Add("MedicineName", typeof(string));
                dtTavelAdvisoryMedication.Columns.Add("StartBeforeTravel", typeof(string));
                dtTavelAdvisoryMedication.Columns.Add("Duration", typeof(string));
                dtTavelAdvisoryMedication.Columns.Add("MedicationTypeId", typeof(Int16));

                foreach (var item in travelAdvisoryVaccines)
                {
                    dtTavelAdvisoryMedication.Rows.Add(item.Id, item.MedicineName, item.StartBeforeTravel, item.Duration,item.MedicationTypeId);
                }

                var tavelAdvisoryMedicationList = new SqlParameter("@rMedicationList", System.Data.SqlDbType.Structured)
                {
                    TypeName = "[sTravel].[udt_TravelAdvisoryMedication]",
                    Value = dtTavelAdvisoryMedication
                };

                parameters.Add(tavelAdvisoryMedicationList);

                await clConnObj.ExecuteNonQueryStoredProcedureAsync(_pAddOrUpdateTravelAdvisoryMedication, parameters);
                return Convert.ToInt32(parameters.First(p => p.ParameterName == "@Result").Value);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return -1;
            }
        }

        /// <summary>
        /// Lists the vaccine rows of the advisory whose Id is on the search object, scoped to the
        /// session's organisation rather than an OrgId on the argument; returns null when the call
        /// fails.
        /// </summary>
        public async Task<List<TravelAdvisoryVaccine>> ListTravelAdvisoryVaccine(TravelAdvisoryCommonSearch travelAdvisoryCommonSearch)
        {
            List<TravelAdvisoryVaccine> travelAdvisoryVaccines = null;
            try
            {
                var obj = await clConnObj.ExecuteSQLAsync<TravelAdvisoryVaccine>(_pListTravelAdvisoryVaccine, CommandType.StoredProcedure,
                    new[]
                    {
                        clConnObj.GetSqlParam("@rTravelAdvisoryId",SqlDbType.Int,travelAdvisoryCommonSearch.Id.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt,SecuritySession.UserProfile.OrgId.ToString())
                    });
                travelAdvisoryVaccines = obj.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return travelAdvisoryVaccines;
        }

        /// <summary>
        /// Same as ListTravelAdvisoryVaccine but for medication rows, with the same session-based
        /// organisation scope and null on failure.
        /// </summary>
        public async Task<List<TravelAdvisoryMedication>> ListTravelAdvisoryMedication(TravelAdvisoryCommonSearch travelAdvisoryCommonSearch)
        {
            List<TravelAdvisoryMedication> travelAdvisoryMedications = null;
            try
            {
                var obj = await clConnObj.ExecuteSQLAsync<TravelAdvisoryMedication>(_pListTravelAdvisoryMedication, CommandType.StoredProcedure,
                    new[]
                    {
                        clConnObj.GetSqlParam("@rTravelAdvisoryId",SqlDbType.Int,travelAdvisoryCommonSearch.Id.ToString()), 
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt,SecuritySession.UserProfile.OrgId.ToString())
                    });
                travelAdvisoryMedications = obj.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return travelAdvisoryMedications;
        }

        /// <summary>
        /// Sends the org, advisory id, child Id and type to the delete procedure and returns its
        /// scalar as an int, or 0 after a logged exception. DeleteTravelAdvisory calls it with Id 0
        /// and type 1; callers that omit type send 0.
        /// </summary>
        public async Task<int> DeleteTravelAdvisoryVaccine(TravelAdvisoryCommonDelete travelAdvisoryCommonDelete,Int16 type=0)
        {
            int ReturnCode = 0;
            try
            {

                var obj = await clConnObj.ExecuteSQLScalarAsync(_pDeleteTravelAdvisoryVaccine, CommandType.StoredProcedure,
                    new[]
                    {
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,travelAdvisoryCommonDelete.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rTravelAdvisoryId",SqlDbType.Int,travelAdvisoryCommonDelete.TravelAdvisoryId.ToString()),
                        clConnObj.GetSqlParam("@rId",SqlDbType.Int,travelAdvisoryCommonDelete.Id.ToString()),
                        clConnObj.GetSqlParam("@rType",SqlDbType.SmallInt,type.ToString())
                    });

                ReturnCode = Convert.ToInt32(obj);


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ReturnCode;
        }

        /// <summary>
        /// Medication counterpart of DeleteTravelAdvisoryVaccine, with the same parameters, the
        /// same 0 result on failure and the same Id 0, type 1 call from DeleteTravelAdvisory.
        /// </summary>
        public async Task<int> DeleteTravelAdvisoryMedication(TravelAdvisoryCommonDelete travelAdvisoryCommonDelete, Int16 type = 0)
        {
            int ReturnCode = 0;
            try
            {

                var obj = await clConnObj.ExecuteSQLScalarAsync(_pDeleteTravelAdvisoryMedication, CommandType.StoredProcedure,
                    new[]
                    {
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,travelAdvisoryCommonDelete.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rTravelAdvisoryId",SqlDbType.Int,travelAdvisoryCommonDelete.TravelAdvisoryId.ToString()),
                        clConnObj.GetSqlParam("@rId",SqlDbType.Int,travelAdvisoryCommonDelete.Id.ToString()),
                        clConnObj.GetSqlParam("@rType",SqlDbType.SmallInt,type.ToString())
                    });

                ReturnCode = Convert.ToInt32(obj);


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ReturnCode;
        }

        /// <summary>
        /// Builds the country pick list for the organisation on the search object. The list starts
        /// empty and is only replaced on success, so a failure returns an empty list, unlike the
        /// advisory lists, which return null.
        /// </summary>
        public async Task<List<SelectListItem>> ListTravelAdvisoryCountry(TravelAdvisoryViewSearch travelAdvisoryViewSearch)
        {
            List<SelectListItem> selectLocation = new List<SelectListItem>();
            try
            {
                var obj = await clConnObj.ExecuteSQLAsync<SelectListItem>(_pListTravelAdvisoryCountry, CommandType.StoredProcedure,
                     new[]
                     {
                         clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt,travelAdvisoryViewSearch.OrgId.ToString())
                     }
                     );
                selectLocation = obj.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return selectLocation;
        }

        /// <summary>
        /// Location pick list for one country within the organisation given on the search object.
        /// Like the country list, it returns an empty list rather than null when the call fails.
        /// </summary>
        public async Task<List<SelectListItem>> ListTravelAdvisoryLocation(TravelAdvisoryViewSearch travelAdvisoryViewSearch)
        {
            List<SelectListItem> selectLocation = new List<SelectListItem>();
            try
            {
                var obj = await clConnObj.ExecuteSQLAsync<SelectListItem>(_pListTravelAdvisoryLocation, CommandType.StoredProcedure,
                     new[]
                     {
                           clConnObj.GetSqlParam("@rCountryId",SqlDbType.Int,travelAdvisoryViewSearch.CountryId.ToString()),
                         clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt,travelAdvisoryViewSearch.OrgId.ToString())
                     }
                     );
                selectLocation = obj.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return selectLocation;
        }

    }
}
