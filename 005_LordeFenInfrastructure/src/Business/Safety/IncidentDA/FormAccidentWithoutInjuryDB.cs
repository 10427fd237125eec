/*
 * Saves, changes, lists and removes accident-without-injury form records by running stored
 * procedures through clConn with parameters built from a FormAccidentWithoutInjury or from filter
 * arguments. The create and modify calls send the same thirteen values in the same order and turn
 * the procedure's single scalar reply into a long with long.Parse. The read call turns empty dates
 * into nulls before sending them, and returns the mapped rows as a list. The delete call goes
 * through a shared removal procedure and names this form's table explicitly. Every method logs a
 * failure through Serilog and rethrows it, and nothing is kept between calls except the connection
 * options.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.IncidentBE;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;

    namespace LordeFen.Infrastructure.Business.Safety.IncidentDA
{
    /// <summary>
    /// Holds no per-call state, so one instance can serve any number of calls one after another;
    /// each method builds its own parameter array and clConn objects.
    /// </summary>
    public class FormAccidentWithoutInjuryDB
    {
        /// <summary>
        /// Connection options received from configuration; every clConn this class creates is built
        /// from this value, so it must be set before any method runs.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Stored procedure names for the add, get and modify calls, kept as constants so the
        /// create and update methods differ only in the procedure they name and in one parameter
        /// name.
        /// </summary>
        const String _FormAccidentWithoutInjuryAdd = "sIncident.pFormAccidentWithoutInjuryAdd";
        const String _FormAccidentWithoutInjuryGet = "sIncident.pFormAccidentWithoutInjuryGet";
        const String _FormAccidentWithoutInjuryModify = "sIncident.pFormAccidentWithoutInjuryModify";

        /// <summary>
        /// Every read of this property constructs a new clConn from the stored options, so the
        /// create call, which reads it once for the query and once per parameter, builds fourteen
        /// separate instances.
        /// </summary>
        public clConn clConnObj { get { return new clConn(strConnectionString); } }
        public FormAccidentWithoutInjuryDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Sends the form's Id, organisation, time, date, shift, place, remark, store location,
        /// three incident flags, creating user and activity text to the add procedure, and returns
        /// the long that procedure reports. Flags go as bool text, so IsFire true arrives as
        /// "True"; AccidentTime goes as plain VarChar text, while AccidentDate is first turned into
        /// text by Common.ConvertDateToString.
        /// </summary>
        public async Task<long> CreateFormAccidentWithoutInjury(FormAccidentWithoutInjury FormAccidentWithoutInjury)
        {
            long response = 0;
            try
            {
                // long.Parse requires the scalar reply to be whole-number text: a reply of "42"
                // becomes 42L, while a null or non-numeric reply throws here and is handled by the
                // catch below.
                response = long.Parse(await clConnObj.ExecuteSQLScalarAsync(_FormAccidentWithoutInjuryAdd, System.Data.CommandType.StoredProcedure, new Microsoft.Data.SqlClient.SqlParameter[] { clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, FormAccidentWithoutInjury.Id.ToString())
                                                                                                        ,clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, FormAccidentWithoutInjury.OrgId.ToString())
                                                                                                        ,clConnObj.GetSqlParam("@rAccidentTime", System.Data.SqlDbType.VarChar, FormAccidentWithoutInjury.AccidentTime)
                                                                                                        ,clConnObj.GetSqlParam("@rAccidentDate", System.Data.SqlDbType.DateTime, Common.ConvertDateToString(FormAccidentWithoutInjury.AccidentDate))
                                                                                                        ,clConnObj.GetSqlParam("@rShiftId", System.Data.SqlDbType.Int, FormAccidentWithoutInjury.ShiftId.ToString())
                                                                                                        ,clConnObj.GetSqlParam("@rPlaceofIncident", System.Data.SqlDbType.VarChar, FormAccidentWithoutInjury.PlaceofIncident)
                                                                                                        ,clConnObj.GetSqlParam("@rAccidentRemark", System.Data.SqlDbType.VarChar, FormAccidentWithoutInjury.AccidentRemark)
                                                                                                        ,clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, FormAccidentWithoutInjury.StoreLocationId.ToString())
                                                                                                        ,clConnObj.GetSqlParam("@rIsExplostion", System.Data.SqlDbType.Bit, FormAccidentWithoutInjury.IsExplostion.ToString())
                                                                                                        ,clConnObj.GetSqlParam("@rIsFire", System.Data.SqlDbType.Bit, FormAccidentWithoutInjury.IsFire.ToString())
                                                                                                        ,clConnObj.GetSqlParam("@rIsChemical", System.Data.SqlDbType.Bit, FormAccidentWithoutInjury.IsChemical.ToString())
                                                                                                        ,clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, FormAccidentWithoutInjury.CreatedUserId.ToString())
                                                                                                        ,clConnObj.GetSqlParam("@rActWAcc", System.Data.SqlDbType.VarChar, FormAccidentWithoutInjury.ActivityWAccident)
            }));


            }
            catch (Exception ex)
            {
                // The exception is logged with its own message, then rethrown with throw; so
                // callers keep the original stack trace; response is never returned after a
                // failure.
                Log.Error(ex, ex.Message);
                throw;
            }
            return response;
        }

        public async Task<long> UpdateFormAccidentWithoutInjury(FormAccidentWithoutInjury FormAccidentWithoutInjury)
        {
            long response = 0;
            try
            {
                response = long.Parse(await clConnObj.ExecuteSQLScalarAsync(_FormAccidentWithoutInjuryModify, System.Data.CommandType.StoredProcedure, new Microsoft.Data.SqlClient.SqlParameter[] { clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, FormAccidentWithoutInjury.Id.ToString())
                                                                                                        ,clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, FormAccidentWithoutInjury.OrgId.ToString())
                                                                                                        ,clConnObj.GetSqlParam("@rAccidentTime", System.Data.SqlDbType.VarChar, FormAccidentWithoutInjury.AccidentTime)
                                                                                                        ,clConnObj.GetSqlParam("@rAccidentDate", System.Data.SqlDbType.DateTime, Common.ConvertDateToString(FormAccidentWithoutInjury.AccidentDate))
                                                                                                        ,clConnObj.GetSqlParam("@rShiftId", System.Data.SqlDbType.Int, FormAccidentWithoutInjury.ShiftId.ToString())
                                                                                                        ,clConnObj.GetSqlParam("@rPlaceofIncident", System.Data.SqlDbType.VarChar, FormAccidentWithoutInjury.PlaceofIncident)
                                                                                                        ,clConnObj.GetSqlParam("@rAccidentRemark", System.Data.SqlDbType.VarChar, FormAccidentWithoutInjury.AccidentRemark)
                                                                                                        ,clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, FormAccidentWithoutInjury.StoreLocationId.ToString())
                                                                                                        ,clConnObj.GetSqlParam("@rIsExplostion", System.Data.SqlDbType.Bit, FormAccidentWithoutInjury.IsExplostion.ToString())
                                                                                                        ,clConnObj.GetSqlParam("@rIsFire", System.Data.SqlDbType.Bit, FormAccidentWithoutInjury.IsFire.ToString())
                                                                                                        ,clConnObj.GetSqlParam("@rIsChemical", System.Data.SqlDbType.Bit, FormAccidentWithoutInjury.IsChemical.ToString())
                                                                                                        ,clConnObj.GetSqlParam("@rUpdatedUserID", System.Data.SqlDbType.BigInt, FormAccidentWithoutInjury.CreatedUserId.ToString())
                                                                                                        ,clConnObj.GetSqlParam("@rActWAcc", System.Data.SqlDbType.VarChar, FormAccidentWithoutInjury.ActivityWAccident)
            }));


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return response;
        }

        /// <summary>
        /// Lists forms matching the given Id, accident date range, organisation and store location,
        /// and returns them as a new List; if the query throws, nothing is returned and the error
        /// is logged and rethrown.
        /// </summary>
        public async Task<List<FormAccidentWithoutInjury>> GetFormAccidentWithoutInjuryRecords(long Id, DateTime AccidentFromdate,DateTime AccidentTodate, int OrgId,int StoreLocationId)
        {
            List<FormAccidentWithoutInjury> FormAccidentWithoutInjuryLists = new List<FormAccidentWithoutInjury>();
            try
            {
                // Each date is compared to DateTime.MinValue as a whole value, time included, and
                // only an exact match is sent as null: a default DateTime becomes null, but
                // 0001-01-01 08:00 is not equal and is passed through
                // Common.ConvertDateToStringNull instead.
                FormAccidentWithoutInjuryLists = (await clConnObj.ExecuteSQLAsync <FormAccidentWithoutInjury>(_FormAccidentWithoutInjuryGet, System.Data.CommandType.StoredProcedure, new Microsoft.Data.SqlClient.SqlParameter[] {
                    clConnObj.GetSqlParam("@rAccidentFromdate", System.Data.SqlDbType.DateTime, AccidentFromdate == DateTime.MinValue ? null : Common.ConvertDateToStringNull(AccidentFromdate))
                    ,clConnObj.GetSqlParam("@rAccidentTodate", System.Data.SqlDbType.DateTime, AccidentTodate== DateTime.MinValue ? null : Common.ConvertDateToStringNull(AccidentTodate))
                    ,clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, OrgId.ToString())
                    ,clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, Id.ToString())
                    ,clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, StoreLocationId.ToString())
                })).ToList();


            }
            catch (Exception ex)
            {
                Log.Error(ex,ex.Message);
                throw;
            }
            return FormAccidentWithoutInjuryLists;
        }

        /// <summary>
        /// Removes one record through the shared sCommon.pRecordRemove procedure, passing the id
        /// and the fixed table name sIncident.tFormAccidentWithoutInjury, and returns the scalar
        /// reply parsed with long.Parse, which throws on a null or non-numeric reply.
        /// </summary>
        public async Task<long> DeleteRecord(long id)
        {
            long response = 0;
            try
            {
                response = long.Parse(await clConnObj.ExecuteSQLScalarAsync("sCommon.pRecordRemove", System.Data.CommandType.StoredProcedure, new Microsoft.Data.SqlClient.SqlParameter[] { clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, id.ToString()), clConnObj.GetSqlParam("@rTableName",System.Data.SqlDbType.VarChar,"sIncident.tFormAccidentWithoutInjury") }));


            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                throw;
            }
            return response;
        }
    }
}
