/*
 * Reads and saves visiting-doctor appointment schedules and fills three dropdown lists: doctors,
 * setup entries and a dependent's first name. Every public method sends its parameters to clConn
 * as strings, runs a stored procedure or a text query, and wraps the rows in a list object that
 * carries StatusCode and StatusMessage. Each method catches any exception, logs it with Serilog
 * and returns a status instead of throwing: 1 for success, 3 when no rows came back, -1 on
 * failure, and -100 when a save procedure rejects the input. Apart from the connection-string
 * options, no state is kept between calls, so the methods can be called in any order.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using static LordeFen.Core.Business.ClinicalInformationBE.FreezeEmployeeList;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core;
using System.Dynamic;
using Serilog;
using LordeFen.Core.Business.FrontOfficeBE;
using System.Data;
using LordeFen.Infrastructure.Web.PageController;

namespace LordeFen.Infrastructure.Business.Hrm.EmployeeDA
{
    public class VisitingDoctorAppointmentSchedulingsDB
    {
        /// <summary>
        /// The connection-string options given to every clConn built here, and also to the
        /// CommonMasterDDL used for the setup list.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Each access builds a new clConn from the stored options, so no connection object is
        /// shared between calls or between the statements of one method.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Only the connection strings are kept; the object needs nothing else before its methods
        /// can run.
        /// </summary>
        public VisitingDoctorAppointmentSchedulingsDB(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSettingProperties)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Returns the appointments that match the filter in the given entity, using the list
        /// procedure; the result object always holds a list, which is empty on failure or when
        /// nothing matches.
        /// </summary>
        public async Task<VisitingDoctorAppointmentSchedulingList> GetAppointmentSchedulingList(VisitingDoctorAppointmentSchedulingEntitys visitingDoctorAppointmentSchedulingEntity)
        {
            VisitingDoctorAppointmentSchedulingList VisitingDoctorAppointmentSchedulingListObject = new VisitingDoctorAppointmentSchedulingList();
            List<VisitingDoctorAppointmentSchedulingEntitys> VisitingDoctorAppointmentSchedulingList = new List<VisitingDoctorAppointmentSchedulingEntitys>();

            try
            {
                // Name pairs handed to customMapper for the entity type; the second name in each
                // pair is an entity property (DoctorId, EmployeeName, Code) that the parameters
                // below also read.
                var maps = new Dictionary<string, string>()
                {
                    {"VisitingDoctorId", "DoctorId"},
                    {"PatientName", "EmployeeName"},
                    {"EmployeeCode","Code"}
                };
                clConnObj.customMapper<VisitingDoctorAppointmentSchedulingEntitys>(maps);
                // Dates are sent as "yyyy-MM-dd" text, so any time of day on FromDate or ToDate is
                // dropped; for example, 15:30 on the start day filters from that day's start. A
                // null Code or EmployeeName is sent as an empty string rather than as a database
                // null.
                VisitingDoctorAppointmentSchedulingList = (await clConnObj.ExecuteSQLAsync<VisitingDoctorAppointmentSchedulingEntitys>("sAppointment.pVisitDoctorAppointmentAppointmentListGet", CommandType.StoredProcedure,
             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, visitingDoctorAppointmentSchedulingEntity.OrgId.ToString()),
             clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, visitingDoctorAppointmentSchedulingEntity.Id.ToString()),
            clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, visitingDoctorAppointmentSchedulingEntity.FromDate.ToString("yyyy-MM-dd")),
            clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, visitingDoctorAppointmentSchedulingEntity.ToDate.ToString("yyyy-MM-dd")),
             clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, visitingDoctorAppointmentSchedulingEntity.Code ?? ""),
             clConnObj.GetSqlParam("@rPatientName", SqlDbType.NVarChar, visitingDoctorAppointmentSchedulingEntity.EmployeeName ?? ""),
             clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, visitingDoctorAppointmentSchedulingEntity.StoreLocationId.ToString()),
             clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, visitingDoctorAppointmentSchedulingEntity.LocationId.ToString()),
            clConnObj.GetSqlParam("@rDoctorId", SqlDbType.BigInt, visitingDoctorAppointmentSchedulingEntity.DoctorId.ToString()),
            clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, visitingDoctorAppointmentSchedulingEntity.EmployeeStoreLocationId.ToString()),
            clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, visitingDoctorAppointmentSchedulingEntity.SetupId.ToString()))).ToList();

                // Success is set before the row count is known; the empty-list check below may
                // replace it with 3.
                VisitingDoctorAppointmentSchedulingListObject.StatusCode = 1;
                VisitingDoctorAppointmentSchedulingListObject.StatusMessage = "Success";
                VisitingDoctorAppointmentSchedulingListObject.VisitingDoctorAppointmentSchedulingListOut = VisitingDoctorAppointmentSchedulingList;
            }
            catch (Exception ex)
            {
                // The caller only gets a generic message; the exception detail goes to the log
                // alone.
                Log.Error(ex, ex.Message);
                VisitingDoctorAppointmentSchedulingListObject.StatusCode = -1;
                VisitingDoctorAppointmentSchedulingListObject.StatusMessage = "Request failure, please contact to system administrator.";
                return VisitingDoctorAppointmentSchedulingListObject;
            }
            // An empty result still returns the empty list, with StatusCode 3 and no error, so
            // callers must check the code and not only the list.
            if (VisitingDoctorAppointmentSchedulingList.Count <= 0)
            {
                VisitingDoctorAppointmentSchedulingListObject.StatusCode = 3;
                VisitingDoctorAppointmentSchedulingListObject.StatusMessage = "No Record Found";
                return VisitingDoctorAppointmentSchedulingListObject;
            }
            return VisitingDoctorAppointmentSchedulingListObject;
        }


        /// <summary>
        /// Inserts when Id is 0 and modifies otherwise; the single value the procedure returns
        /// becomes statusCode and decides the message. No rows are read back, so the list in the
        /// result is always empty.
        /// </summary>
        public async Task<VisitingDoctorAppointmentSchedulingList> CreateOrUpdateAppointmentScheduling(VisitingDoctorAppointmentScheduling visitingDoctorAppointmentSchedulingEntity)
        {
            // Stays 0 unless the procedure returns a value; Convert.ToInt64 also turns a null
            // scalar into 0, which matches none of the branches below.
            long statusCode = 0;
            VisitingDoctorAppointmentSchedulingList VisitingDoctorAppointmentSchedulingListObject = new VisitingDoctorAppointmentSchedulingList();
            List<VisitingDoctorAppointmentSchedulingEntitys> VisitingDoctorAppointmentSchedulingList = new List<VisitingDoctorAppointmentSchedulingEntitys>();
            try
            {
                // Create Visiting Doctor Appointment Scheduling
                if (visitingDoctorAppointmentSchedulingEntity.Id == 0)
                {
                    // AppointmentDate.Value throws when the date is null, and the catch then
                    // returns -1 with that exception's message. FromTime and ToTime are sent as
                    // full date-and-time text although the parameter type is Time. The insert also
                    // sends OrgId, CreatedUserId and the refer-source fields, which the modify
                    // call leaves out.
                    statusCode = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync("sAppointment.pVistingDoctorAppointmentSchedulingAdd", CommandType.StoredProcedure,
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, visitingDoctorAppointmentSchedulingEntity.OrgId.ToString()),
                 clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, visitingDoctorAppointmentSchedulingEntity.Id.ToString()),
                clConnObj.GetSqlParam("@rPatientSourceId", SqlDbType.BigInt, visitingDoctorAppointmentSchedulingEntity.PatientSourceId.ToString()),
                clConnObj.GetSqlParam("@rPatientSourceTypeId", SqlDbType.Int, visitingDoctorAppointmentSchedulingEntity.PatientSourceTypeId.ToString()),
                clConnObj.GetSqlParam("@rAppointmentDate", SqlDbType.DateTime, visitingDoctorAppointmentSchedulingEntity.AppointmentDate.Value.ToString("yyyy/MM/dd")),
                clConnObj.GetSqlParam("@rFromTime", SqlDbType.Time, visitingDoctorAppointmentSchedulingEntity.FromTime.ToString("yyyy/MM/dd HH:mm:ss")),
                clConnObj.GetSqlParam("@rToTime", SqlDbType.Time, visitingDoctorAppointmentSchedulingEntity.ToTime.ToString("yyyy/MM/dd HH:mm:ss")),
                 clConnObj.GetSqlParam("@rIsRegister", SqlDbType.Bit, visitingDoctorAppointmentSchedulingEntity.IsRegister.ToString()),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, visitingDoctorAppointmentSchedulingEntity.IsObsolete.ToString()),
                  clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, visitingDoctorAppointmentSchedulingEntity.CreatedUserId.ToString()),
                   clConnObj.GetSqlParam("@rReferSourceId", SqlDbType.BigInt, visitingDoctorAppointmentSchedulingEntity.ReferSourceId.ToString()),
                     clConnObj.GetSqlParam("@rReferSourceTypeId", SqlDbType.BigInt, visitingDoctorAppointmentSchedulingEntity.ReferSourceTypeId.ToString()),
                     clConnObj.GetSqlParam("@rOtherName", SqlDbType.NVarChar, visitingDoctorAppointmentSchedulingEntity.OtherName?.ToString() ?? ""),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, visitingDoctorAppointmentSchedulingEntity.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rDoctorId", SqlDbType.BigInt, visitingDoctorAppointmentSchedulingEntity.DoctorId.ToString()),
                     clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, visitingDoctorAppointmentSchedulingEntity.SetupId.ToString())));
                }
                // Update Visiting Doctor Appointment Scheduling
                else
                {
                    // The modify call also sends AppointmentNumber, and it lists OtherName last;
                    // the procedure is told the parameter names, so their order in the call is not
                    // what links them.
                    statusCode = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync("sAppointment.pVisitDoctorAppointmentSchedulingModify", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, visitingDoctorAppointmentSchedulingEntity.Id.ToString()),
                clConnObj.GetSqlParam("@rPatientSourceId", SqlDbType.BigInt, visitingDoctorAppointmentSchedulingEntity.PatientSourceId.ToString()),
                clConnObj.GetSqlParam("@rPatientSourceTypeId", SqlDbType.Int, visitingDoctorAppointmentSchedulingEntity.PatientSourceTypeId.ToString()),
                clConnObj.GetSqlParam("@rAppointmentNumber", SqlDbType.NVarChar, visitingDoctorAppointmentSchedulingEntity.AppointmentNumber.ToString()),
                clConnObj.GetSqlParam("@rAppointmentDate", SqlDbType.DateTime, visitingDoctorAppointmentSchedulingEntity.AppointmentDate.Value.ToString("yyyy/MM/dd")),
                clConnObj.GetSqlParam("@rFromTime", SqlDbType.Time, visitingDoctorAppointmentSchedulingEntity.FromTime.ToString("yyyy/MM/dd HH:mm:ss")),
                clConnObj.GetSqlParam("@rToTime", SqlDbType.Time, visitingDoctorAppointmentSchedulingEntity.ToTime.ToString("yyyy/MM/dd HH:mm:ss")),
                clConnObj.GetSqlParam("@rIsRegister", SqlDbType.Bit, visitingDoctorAppointmentSchedulingEntity.IsRegister.ToString()),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, visitingDoctorAppointmentSchedulingEntity.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, visitingDoctorAppointmentSchedulingEntity.StoreLocationId.ToString()),
                     clConnObj.GetSqlParam("@rDoctorId", SqlDbType.Int, visitingDoctorAppointmentSchedulingEntity.DoctorId.ToString()),
                         clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, visitingDoctorAppointmentSchedulingEntity.SetupId.ToString()),
                         clConnObj.GetSqlParam("@rOtherName", SqlDbType.NVarChar, visitingDoctorAppointmentSchedulingEntity.OtherName?.ToString() ?? "")
                ));
                }
            }
            catch (Exception ex)
            {
                // Unlike the list and dropdown methods, this catch passes the raw exception
                // message back to the caller.
                Log.Error(ex, ex.Message);
                VisitingDoctorAppointmentSchedulingListObject.StatusCode = -1;
                VisitingDoctorAppointmentSchedulingListObject.StatusMessage = ex.Message;
                return VisitingDoctorAppointmentSchedulingListObject;
            }

            // Any positive return value counts as success; the message depends on Id. A negative
            // Id still runs the modify call, but neither branch below matches it, so the object is
            // returned without a status set here.
            if (statusCode > 0)
            {
                if (visitingDoctorAppointmentSchedulingEntity.Id == 0)
                {
                    VisitingDoctorAppointmentSchedulingListObject.StatusCode = 1;
                    VisitingDoctorAppointmentSchedulingListObject.StatusMessage = "Created Successfully";
                    VisitingDoctorAppointmentSchedulingListObject.VisitingDoctorAppointmentSchedulingListOut = VisitingDoctorAppointmentSchedulingList;
                }
                else if (visitingDoctorAppointmentSchedulingEntity.Id > 0)
                {
                    VisitingDoctorAppointmentSchedulingListObject.StatusCode = 1;
                    VisitingDoctorAppointmentSchedulingListObject.StatusMessage = "Updated Successfully";
                    VisitingDoctorAppointmentSchedulingListObject.VisitingDoctorAppointmentSchedulingListOut = VisitingDoctorAppointmentSchedulingList;

                }
            }
            else
            {
                // The procedures' codes -101, -100 and -300 all map to StatusCode -100, so callers
                // can tell them apart only by StatusMessage. A return of 0 or any other negative
                // value falls through to the final return with no status set.
                if (statusCode == -101)
                {
                    VisitingDoctorAppointmentSchedulingListObject.StatusCode = -100;
                    VisitingDoctorAppointmentSchedulingListObject.StatusMessage = "Appointment Already Exists";
                    return VisitingDoctorAppointmentSchedulingListObject;
                }
                else if (statusCode == -100)
                {
                    VisitingDoctorAppointmentSchedulingListObject.StatusCode = -100;
                    VisitingDoctorAppointmentSchedulingListObject.StatusMessage = "Name Already Exists";
                    return VisitingDoctorAppointmentSchedulingListObject;
                }
                else if (statusCode == -300)
                {
                    VisitingDoctorAppointmentSchedulingListObject.StatusCode = -100;
                    VisitingDoctorAppointmentSchedulingListObject.StatusMessage = "Prefix is not Set";
                    return VisitingDoctorAppointmentSchedulingListObject;
                }
            }
            return VisitingDoctorAppointmentSchedulingListObject;
        }

        /// <summary>
        /// Builds the doctor dropdown from a view, filtered by IsObsolete and StoreLocationId, and
        /// maps each row to an ItemMaster with Id and Title.
        /// </summary>
        public async Task<ItemMasterList> DoctorDropDownList(VisitingDoctorAppointmentSchedulingEntitys visitingDoctorAppointmentSchedulingEntity)
        {
            ItemMasterList itemMasterList = new ItemMasterList();
            var ItemMasterListObject = new List<ItemMaster>();
            ItemMaster doctorListObj = null;
            try
            {

                var query = "select Id,Name from sCwb.vVisitingDoctorMaster where IsObsolete = @rIsObsolete and StoreLocationId = @rStoreLocationId";
                // The filter values go in as parameters, not into the query text. The OrgId
                // parameter is supplied along with them.
                var ds = await clConnObj.getDataSetAsync(query, CommandType.Text, clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, visitingDoctorAppointmentSchedulingEntity.StoreLocationId.ToString()), clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, visitingDoctorAppointmentSchedulingEntity.IsObsolete.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, visitingDoctorAppointmentSchedulingEntity.OrgId.ToString()));
                // The loop itself is synchronous; Task.Run only moves it to a thread-pool thread
                // while this method awaits it.
                await Task.Run(() =>
                {
                    // Only the first table of the data set is read. Int32.Parse throws on an Id
                    // outside the int range or on a null Id, and the catch turns that into -1.
                    foreach (DataRow drDetail in ds.Tables[0].Rows)
                    {
                        doctorListObj = new ItemMaster();
                        doctorListObj.Id = Int32.Parse(drDetail["Id"].ToString());
                        doctorListObj.Title = drDetail["Name"].ToString();
                        ItemMasterListObject.Add(doctorListObj);
                    }
                });
                itemMasterList.StatusCode = 1;
                itemMasterList.StatusMessage = "Success";
                itemMasterList.ItemMasterListOut = ItemMasterListObject;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                itemMasterList.StatusCode = -1;
                itemMasterList.StatusMessage = "Request failure, please contact to system administrator.";
                return itemMasterList;
            }
            // An empty view result returns StatusCode 3 with the empty list attached.
            if (ItemMasterListObject.Count <= 0)
            {
                itemMasterList.StatusCode = 3;
                itemMasterList.StatusMessage = "No Record Found";
                return itemMasterList;
            }
            return itemMasterList;
        }




        /// <summary>
        /// Builds the setup dropdown by handing a SetupMaster filter to
        /// CommonMasterDDL.GetSetupMaster and mapping its Id and Title columns.
        /// </summary>
        public async Task<ItemMasterList> LoadSetupDropDownList(VisitingDoctorAppointmentSchedulingEntitys visitingDoctorAppointmentSchedulingEntity)
        {
            ItemMasterList itemMasterList = new ItemMasterList();
            var ItemMasterListObject = new List<ItemMaster>();
            ItemMaster LocationListObj = null;
            try
            {

                SetupMaster setupMasteObj = new SetupMaster();

                setupMasteObj.OrgId = visitingDoctorAppointmentSchedulingEntity.OrgId;
                setupMasteObj.StoreLocationId = visitingDoctorAppointmentSchedulingEntity.StoreLocationId;
                // Convert.ToInt32 turns a null MainTypeId into 0, while text that is not a number
                // throws FormatException, which the catch turns into -1.
                setupMasteObj.MainTypeId = Convert.ToInt32(visitingDoctorAppointmentSchedulingEntity.MainTypeId);
                // Built with the same connection options, so it queries the same database as the
                // rest of this class.
                CommonMasterDDL commonMasterDDLOBJ = new CommonMasterDDL(strConnectionString);
                var ds = await commonMasterDDLOBJ.GetSetupMaster(setupMasteObj);
                await Task.Run(() =>
                {
                    // Expects at least one table with Id and Title columns; a missing table or
                    // column throws and ends as StatusCode -1.
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        LocationListObj = new ItemMaster();
                        LocationListObj.Id = Int32.Parse(dr["Id"].ToString());
                        LocationListObj.Title = dr["Title"].ToString();
                        ItemMasterListObject.Add(LocationListObj);
                    }
                });
                itemMasterList.StatusCode = 1;
                itemMasterList.StatusMessage = "Success";
                itemMasterList.ItemMasterListOut = ItemMasterListObject;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                itemMasterList.StatusCode = -1;
                itemMasterList.StatusMessage = "Request failure, please contact to system administrator.";
                return itemMasterList;
            }
            if (ItemMasterListObject.Count <= 0)
            {
                itemMasterList.StatusCode = 3;
                itemMasterList.StatusMessage = "No Record Found";
                return itemMasterList;
            }
            return itemMasterList;
        }

        /// <summary>
        /// Looks up rows in the benefiter master whose Id equals DependentId and offers each one's
        /// FirstName as a dropdown entry.
        /// </summary>
        public async Task<ItemMasterList> DependentDropDownList(VisitingDoctorAppointmentSchedulingEntitys visitingDoctorAppointmentSchedulingEntity)
        {
            ItemMasterList itemMasterList = new ItemMasterList();
            var ItemMasterListObject = new List<ItemMaster>();
            ItemMaster LocationListObj = null;
            try
            {

                var query = "SELECT Id,FirstName FROM sHrm.tCsrBenefiterMaster WHERE Id = @rDependentId";
                // DependentId is sent as BigInt, matching the Int64 parse of the Id column below.
                var ds = await clConnObj.getDataSetAsync(query, CommandType.Text, clConnObj.GetSqlParam("@rDependentId", SqlDbType.BigInt, visitingDoctorAppointmentSchedulingEntity.DependentId.ToString()));
                await Task.Run(() =>
                {
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        LocationListObj = new ItemMaster();
                        // The Id is parsed as a 64-bit value and narrowed to int for
                        // ItemMaster.Id. In the default unchecked context, this narrowing keeps
                        // only the low 32 bits.
                        LocationListObj.Id = (int)Int64.Parse(dr["Id"].ToString());
                        LocationListObj.Title = dr["FirstName"].ToString();
                        ItemMasterListObject.Add(LocationListObj);
                    }
                });
                itemMasterList.StatusCode = 1;
                itemMasterList.StatusMessage = "Success";
                itemMasterList.ItemMasterListOut = ItemMasterListObject;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                itemMasterList.StatusCode = -1;
                itemMasterList.StatusMessage = "Request failure, please contact to system administrator.";
                return itemMasterList;
            }
            // When no row has the given Id, the method returns StatusCode 3 with an empty list.
            if (ItemMasterListObject.Count <= 0)
            {
                itemMasterList.StatusCode = 3;
                itemMasterList.StatusMessage = "No Record Found";
                return itemMasterList;
            }
            return itemMasterList;
        }

    }
}
