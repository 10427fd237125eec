/*
 * Handles appointment booking for the portal. It reads store locations, appointment types,
 * dependents, doctors, rounds and time slots through stored procedures, creates appointments,
 * changes their status and meeting flags, and sends mobile notifications about them. Every
 * database call goes through a fresh clConn built from the injected connection strings, and the DB
 * helpers are created the same way, so the class holds no state beyond its three injected options.
 * Most methods return an output object whose StatusCode is 1 on success, -101 when nothing is
 * found or matched, and -1 after a logged exception. Creating an appointment or changing its
 * status reads rows from pMobAppointmentNotificationDetailGet and passes each one to
 * GetPreparedData. GetPreparedData stores a circular and then hands it to SendMobileNotification
 * for FCM delivery.
 */
using LordeFen.Core;
using LordeFen.Core.Business.CommunicationBE;
using LordeFen.Core.Business.ExaminationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.Communication.CommunicationBL;
using LordeFen.Infrastructure.Business.Communication.CommunicationDA;
using LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA;
using LordeFen.Infrastructure.Business.HealthData;
using LordeFen.Infrastructure.Helper;
using LordeFen.Infrastructure.Middleware;
using LordeFen.Portal.Portal.Entity;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using QRCoder;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Serilog;
using System.Net.Mail;
using LordeFen.Infrastructure.Business.Mailing.MailBL;
using System.Security.Claims;
using System.IdentityModel.Tokens.Jwt;
using LordeFen.SessionHelper;

namespace LordeFen.Portal.Portal.Service
{
    /// <summary>
    /// Service methods for the appointment screens. The public methods catch their own exceptions
    /// and report failure through a status code, a null DataSet or a tuple, so callers check the
    /// returned status instead of handling exceptions.
    /// </summary>
    public class AppointmentSchedulingService
    {
        /// <summary>
        /// Connection settings shared by every clConn, AppointmentSchedulingDB and CircularDB this
        /// class creates. They are also handed on to NotificationService when a push message is
        /// sent.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettings;
        /// <summary>
        /// The configuration and appSettings are read in only one place: they are passed to the
        /// NotificationService that SendMobileNotification builds.
        /// </summary>
        private readonly IConfiguration configuration;
        /// <summary>
        /// Only stores the injected options. No connection is opened until a method runs a query.
        /// </summary>
        public AppointmentSchedulingService(IOptions<ConnectionStrings> _strConnectionString, IConfiguration _configuration, IOptions<AppSettings> _appSettings)
        {
            this.strConnectionString = _strConnectionString;
            this.configuration = _configuration;
            this.appSettings = _appSettings;
        }

        /// <summary>
        /// Each read of this property builds a new AppointmentSchedulingDB, so nothing is cached
        /// between calls.
        /// </summary>
        private AppointmentSchedulingDB appointmentSchedulingDB =>
new AppointmentSchedulingDB(strConnectionString);

        /// <summary>
        /// Each read builds a new clConn. In one statement, the parameters from GetSqlParam and the
        /// query call itself can therefore come from separate instances, all built from the same
        /// connection strings.
        /// </summary>
        public clConn clOnnObj => new clConn(strConnectionString);

        /// <summary>
        /// Like the other helpers, a new CircularDB is built on each access. GetPreparedData reads
        /// it once per notification.
        /// </summary>
        private CircularDB _circularDB => new CircularDB(strConnectionString);

        #region portal
        /// <summary>
        /// Returns the store locations for an organisation and employee as dropdown entries. The
        /// Flag value is passed straight to the procedure, which decides how it filters.
        /// </summary>
        public async Task<StoreLocationListOut>GetStoreLocationList(StoreLocationListIn storeLocationListIn)
        {
            StoreLocationListOut storeLocationListOut = new StoreLocationListOut();
            List<DropDownCommon> DropDownCommon = new List<DropDownCommon>();
            try
            {
                // Each input is turned into a string and typed as Int for the procedure. The
                // result is materialised with ToList so that the count below can be read.
                DropDownCommon = (await this.clOnnObj.ExecuteSQLAsync<DropDownCommon>("[sAppointment].[pMobStoreLocationListGet]", CommandType.StoredProcedure, new[]
                                                    {
                                                        this.clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int,     storeLocationListIn.OrgId.ToString()),
                                                        this.clOnnObj.GetSqlParam("@rFlag", SqlDbType.Int,     storeLocationListIn.Flag.ToString()),
                                                        this.clOnnObj.GetSqlParam("@rEmployeeId", SqlDbType.Int,     storeLocationListIn.EmployeeId.ToString()),
                                                    }
                                                    )).ToList();
                // An empty result is reported as -101 "Data Not Found". In that case
                // StoreLocationList is left unset, not given an empty list.
                if (DropDownCommon.Count == 0 || DropDownCommon == null)
                {
                    storeLocationListOut.StatusCode = -101;
                    storeLocationListOut.StatusMessage = "Data Not Found";
                    return storeLocationListOut;
                }
                // Success sets status 1 and hands the procedure's rows back unchanged as the
                // location list.
                storeLocationListOut.StatusCode = 1;
                storeLocationListOut.StatusMessage = "Success";
                storeLocationListOut.StoreLocationList = DropDownCommon;
                return storeLocationListOut;
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
                storeLocationListOut.StatusCode = -1;
                storeLocationListOut.StatusMessage = "Request failure, please contact to system administrator.";
                return storeLocationListOut;
            }
        }

        public async Task<ApptsSetupMainTypeOut> GetApptsSetupMainTypeList(ApptsSetupMainTypeIn apptsSetupMainTypeIn)
        {
            List<AppointmentSetupMainType> ApptsSetupMainTypeList = new List<AppointmentSetupMainType>();
            ApptsSetupMainTypeOut apptsSetupMainTypeOut = new ApptsSetupMainTypeOut();
            try
            {
                // EmployeeId goes in as BigInt while the other three inputs go in as Int. All four
                // are passed as strings and converted by GetSqlParam.
                ApptsSetupMainTypeList = (await this.clOnnObj.ExecuteSQLAsync<AppointmentSetupMainType>("[sAppointment].[pMobApptsSetupMainTypeListGet]", CommandType.StoredProcedure, new[]
                                                                            {
                                                                                      this.clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int,     apptsSetupMainTypeIn.OrgId.ToString()),
                                                                                      this.clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,     apptsSetupMainTypeIn.StoreLocationId.ToString()),
                                                                                      this.clOnnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt,     apptsSetupMainTypeIn.EmployeeId.ToString()),
                                                                                      this.clOnnObj.GetSqlParam("@rExamSubtypeId", SqlDbType.Int,     apptsSetupMainTypeIn.ExaminationType.ToString()),
                                                                                }
                                                                            ))?.ToList();
                // No rows gives -101 with the message "Employee Not Found", whichever filter
                // produced the empty set.
                if (ApptsSetupMainTypeList.Count == 0)
                {
                    apptsSetupMainTypeOut.StatusCode = -101;
                    apptsSetupMainTypeOut.StatusMessage = "Employee Not Found";
                    return apptsSetupMainTypeOut;
                }
                // The success path falls through to the shared return at the end of the method
                // instead of returning here.
                apptsSetupMainTypeOut.StatusCode = 1;
                apptsSetupMainTypeOut.StatusMessage = "Success";
                apptsSetupMainTypeOut.ApptsSetupMainTypeList = ApptsSetupMainTypeList;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                apptsSetupMainTypeOut.StatusCode = -1;
                apptsSetupMainTypeOut.StatusMessage = "Request failure, please contact to system administrator.";
                return apptsSetupMainTypeOut;
            }
            return apptsSetupMainTypeOut;
        }
        /// <summary>
        /// Loads every list the booking form needs in one call: dependents, doctors, rounds and
        /// time slots for today's date. The method uses one procedure that returns four result
        /// sets.
        /// </summary>
        public async Task<AppointmentDropdownListOut> GetAppointmentDropdowList(AppointmentDropdownListIn dropdownListIn)
        {
            AppointmentDropdownListOut appointmentDropdownList = new AppointmentDropdownListOut();
            List<DropDownCommon> DependentList = new List<DropDownCommon>();
            List<DropDownCommon> DoctorsList = new List<DropDownCommon>();
            List<DropDownCommon> RoundList = new List<DropDownCommon>();
            List<DropDownCommon> TimeSlotList = new List<DropDownCommon>();
            try
            {
                // Maps the four result sets by position to Object1..Object4 on the dynamic result.
                // The loops below read the first as DependentList rows, the second as
                // RoundDropdownList rows, and the last two as DropDownCommon rows.
                List<MapItem> MapItems = new List<MapItem>()
                {
                    new MapItem(typeof(DependentList), "ToList", "Object1"),
                    new MapItem(typeof(RoundDropdownList), "ToList", "Object2"),
                    new MapItem(typeof(DropDownCommon), "ToList", "Object3"),
                    new MapItem(typeof(DropDownCommon), "ToList", "Object4"),
                };

                // The setup id comes from IdHelper.GetIntIdForOrg using the organisation and the
                // examination type. The registration date is fixed to today as "yyyy-MM-dd", and
                // the doctor id is "0", so the first load is not tied to a doctor.
                dynamic objData = await this.clOnnObj.ExecuteQueryMultipleAsync("[sCommon].[pMobAppointmenScheduleListGet]", System.Data.CommandType.StoredProcedure, MapItems,
                    clOnnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, 4, dropdownListIn.OrgId.ToString()),
                    clOnnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.Int, 4, dropdownListIn.EmployeeId.ToString()),
                    clOnnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                    clOnnObj.GetSqlParam("@rIsClosed", System.Data.SqlDbType.Bit, false.ToString()),
                    this.clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,     dropdownListIn.StoreLocationId),

                    // Added: For Timeslot by exam type
                    this.clOnnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, dropdownListIn.ExaminationType.ToString()),
                    this.clOnnObj.GetSqlParam("@rSetupId", SqlDbType.Int, IdHelper.GetIntIdForOrg(dropdownListIn.OrgId,dropdownListIn.ExaminationType)),
                    this.clOnnObj.GetSqlParam("@rRegistrationDate", SqlDbType.Date, DateTime.Now.ToString("yyyy-MM-dd")),
                    this.clOnnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, "0")

                    );

                // A result set that comes back null leaves its output list unassigned. The other
                // lists are still filled, and the call still reports success.
                if (objData.Object1 != null)
                {
                    // Dependent rows carry DependentId and Name, which are copied into the shared
                    // Id/Title dropdown shape.
                    foreach (var item in objData.Object1)
                    {
                        DropDownCommon dropdown = new DropDownCommon();
                        dropdown.Id = item.DependentId;
                        dropdown.Title = item.Name;
                        DependentList.Add(dropdown);
                    }
                    appointmentDropdownList.DependentList = DependentList;
                }

                if (objData.Object2 != null)
                {
                    // The second result set lists doctors. Their EmployeeId becomes the dropdown
                    // Id, so the value a client sends back as DoctorId is an employee id.
                    foreach (var item in objData.Object2)
                    {
                        DropDownCommon dropdown = new DropDownCommon();
                        dropdown.Id = item.EmployeeId;
                        dropdown.Title = item.Name;
                        DoctorsList.Add(dropdown);
                    }
                    appointmentDropdownList.DoctorsList = DoctorsList;
                }

                if (objData.Object3 != null)
                {
                    // Round and time-slot rows already use Id and Title, so they are copied field
                    // for field.
                    foreach (var item in objData.Object3)
                    {
                        DropDownCommon dropdown = new DropDownCommon();
                        dropdown.Id = item.Id;
                        dropdown.Title = item.Title;
                        RoundList.Add(dropdown);
                    }
                    appointmentDropdownList.RoundList = RoundList;
                }

                if (objData.Object4 != null)
                {
                    foreach (var item in objData.Object4)
                    {
                        DropDownCommon dropdown = new DropDownCommon();
                        dropdown.Id = item.Id;
                        dropdown.Title = item.Title;
                        TimeSlotList.Add(dropdown);
                    }
                    appointmentDropdownList.TimeSlotList = TimeSlotList;
                }


                // Status 1 is set even when all four sets were null, which leaves every list
                // unassigned.
                appointmentDropdownList.StatusCode = 1;
                appointmentDropdownList.StatusMessage = "Success";
                return appointmentDropdownList;
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
                appointmentDropdownList.StatusCode = -1;
                appointmentDropdownList.StatusMessage = "Request failure, please contact to system administrator.";
                return appointmentDropdownList;
            }

        }

        /// <summary>
        /// Reloads only the rounds and time slots after the user changes the date or the doctor. It
        /// calls the same procedure as GetAppointmentDropdowList, but with the caller's date and
        /// doctor in place of today and "0".
        /// </summary>
        public async Task<DropdownChangedListOut> GetDropdownChangedList(DropdownChangedListIn dropdownChangedListIn)
        {
            DropdownChangedListOut DropdownChangedList = new DropdownChangedListOut();
            List<DropDownCommon> RoundList = new List<DropDownCommon>();
            List<DropDownCommon> TimeSlotList = new List<DropDownCommon>();
            try
            {
                // The same four-set map is kept so that the procedure's result sets still line up
                // by position. The dependent and doctor sets are mapped here but not read.
                List<MapItem> MapItems = new List<MapItem>()
                {
                    new MapItem(typeof(DependentList), "ToList", "Object1"),
                    new MapItem(typeof(RoundDropdownList), "ToList", "Object2"),
                    new MapItem(typeof(DropDownCommon), "ToList", "Object3"),
                    new MapItem(typeof(DropDownCommon), "ToList", "Object4"),
                };

                // An unset AppointmentDate equals DateTime.MinValue and falls back to today. Any
                // other value is sent as its date part only, because of the "yyyy-MM-dd" format.
                // DoctorId goes in as BigInt.
                dynamic objData = await this.clOnnObj.ExecuteQueryMultipleAsync("[sCommon].[pMobAppointmenScheduleListGet]", System.Data.CommandType.StoredProcedure, MapItems,
                    clOnnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, 4, dropdownChangedListIn.OrgId.ToString()),
                    clOnnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.Int, 4, dropdownChangedListIn.EmployeeId.ToString()),
                    clOnnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                    clOnnObj.GetSqlParam("@rIsClosed", System.Data.SqlDbType.Bit, false.ToString()),
                    this.clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, dropdownChangedListIn.StoreLocationId.ToString()),

                    // Added: For Timeslot by exam type
                     this.clOnnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, dropdownChangedListIn.ExaminationType.ToString()),
                     this.clOnnObj.GetSqlParam("@rSetupId", SqlDbType.Int, IdHelper.GetIntIdForOrg(dropdownChangedListIn.OrgId,dropdownChangedListIn.ExaminationType)),
                    this.clOnnObj.GetSqlParam("@rRegistrationDate", SqlDbType.Date, dropdownChangedListIn.AppointmentDate == DateTime.MinValue?DateTime.Now.ToString("yyyy-MM-dd"):dropdownChangedListIn.AppointmentDate.ToString("yyyy-MM-dd")),
                    this.clOnnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, dropdownChangedListIn.DoctorId.ToString())
                    );

                // Unlike the first loader, this method checks that each member exists before
                // reading it. A result without Object3 or Object4 then skips that list, where
                // reading the member directly on the dynamic object would throw.
                dynamic RoundData = null;
                dynamic TimeSlotData = null;
                // The cast assumes the dynamic result implements IDictionary<string, object>, as
                // ExpandoObject does. If it does not, the cast throws and the method returns -1.
                if (((IDictionary<string, object>)objData).ContainsKey("Object3"))
                    RoundData = objData.Object3;
                if (((IDictionary<string, object>)objData).ContainsKey("Object4"))
                    TimeSlotData = objData.Object4;

                if (RoundData != null)
                {
                    foreach (var item in RoundData)
                    {
                        DropDownCommon dropdown = new DropDownCommon();
                        dropdown.Id = item.Id;
                        dropdown.Title = item.Title;
                        RoundList.Add(dropdown);
                    }
                    DropdownChangedList.RoundList = RoundList;
                }

                // Time slots here also copy ApprovalStatusId from each row, which the first loader
                // does not. The client receives each slot's approval state with it.
                if (TimeSlotData != null)
                {
                    foreach (var item in TimeSlotData)
                    {
                        DropDownCommon dropdown = new DropDownCommon();
                        dropdown.Id = item.Id;
                        dropdown.Title = item.Title;
                        dropdown.ApprovalStatusId = item.ApprovalStatusId;
                        TimeSlotList.Add(dropdown);
                    }
                    DropdownChangedList.TimeSlotList = TimeSlotList;
                }


                // Success is reported even when neither list was present, which leaves both lists
                // unassigned in the output.
                DropdownChangedList.StatusCode = 1;
                DropdownChangedList.StatusMessage = "Success";
                return DropdownChangedList;
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
                DropdownChangedList.StatusCode = -1;
                DropdownChangedList.StatusMessage = "Request failure, please contact to system administrator.";
                return DropdownChangedList;
            }
        }

        /// <summary>
        /// Builds an appointment record from the request and inserts it through
        /// AppointmentSchedulingDB. On a positive result it sends the notifications the database
        /// returns for that appointment, then translates the result code into a status message.
        /// </summary>
        public async Task<AppointmentSchedulingAddOut> AppointmentSchedulingAdd(AppointmentSchedulingAddIn appointmentSchedulingAddIn)
        {

            AppointmentSchedulingAddOut appointmentSchedulingAddOut = new AppointmentSchedulingAddOut();
            StatusInfo statusInfo = new StatusInfo();
            try
            {
                Core.Business.FrontOfficeBE.AppointmentScheduling Appointmentdata = new Core.Business.FrontOfficeBE.AppointmentScheduling();
                // DependentId is stored as PatientSourceId. Together with PatientSourceTypeId, it
                // also feeds the age and gender lookups below.
                Appointmentdata.DoctorEmployeeId = appointmentSchedulingAddIn.DoctorId;
                Appointmentdata.PatientSourceId = appointmentSchedulingAddIn.DependentId;
                Appointmentdata.IsObsolete = false;
                Appointmentdata.PatientSourceTypeId = appointmentSchedulingAddIn.PatientSourceTypeId;
                // FromTime and ToTime are both today at midnight. The chosen slot is passed
                // separately as TimeslotId.
                Appointmentdata.FromTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
                Appointmentdata.ToTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
                Appointmentdata.OrgId = appointmentSchedulingAddIn.OrgId;
                Appointmentdata.AppointmentDate = appointmentSchedulingAddIn.AppointmentDate;
                Appointmentdata.StoreLocationId = appointmentSchedulingAddIn.StoreLocationId;
                // When ExaminationType is 8, SetupId comes from IdHelper.GetIntIdForOrg(OrgId, 8).
                // Any other type, for example 3, uses the caller's RoundListId as SetupId.
                Appointmentdata.SetupId = appointmentSchedulingAddIn.ExaminationType == 8? IdHelper.GetIntIdForOrg(appointmentSchedulingAddIn.OrgId, appointmentSchedulingAddIn.ExaminationType) : appointmentSchedulingAddIn.RoundListId;
                Appointmentdata.CauseId = appointmentSchedulingAddIn.VisitPurposeId;
                Appointmentdata.OtherName = string.Empty;
                Appointmentdata.CompliantRemark = appointmentSchedulingAddIn.CompliantRemark;
                // Each of these lookups returns the procedure's scalar as a string. An empty
                // result converts to "", and Convert.ToInt32("") throws, so a missing age or
                // gender sends the whole add into the catch with status -1.
                Appointmentdata.Age = Convert.ToInt32(await GetAge(appointmentSchedulingAddIn.DependentId, appointmentSchedulingAddIn.PatientSourceTypeId));
                Appointmentdata.Month = 0;
                Appointmentdata.GenderId = Convert.ToInt32(await GetGender(appointmentSchedulingAddIn.DependentId, appointmentSchedulingAddIn.PatientSourceTypeId));
                // The caller's Id is copied into the record, so the same request shape carries
                // both new and existing ids to CreateAppointmentScheduling.
                Appointmentdata.Id = appointmentSchedulingAddIn.Id;
                Appointmentdata.CreatedUserId = appointmentSchedulingAddIn.CreatedUserId;
                Appointmentdata.TimeslotId = appointmentSchedulingAddIn.TimeslotId;
                Appointmentdata.AppointmentType = appointmentSchedulingAddIn.AppointmentType;
                // Keeps any EntryType the new object already holds and otherwise sets 1. This line
                // reads the fresh Appointmentdata, not the request.
                Appointmentdata.EntryType = Appointmentdata.EntryType > 0 ? Appointmentdata.EntryType : Convert.ToInt16(1);
                // Direct approval is honoured only when AppointmentType is 0. For example, type 0
                // with IsDirectApprove set is stored as Approved, while type 1 with the same flag
                // is still stored as Initiated.
                if (appointmentSchedulingAddIn.AppointmentType == 0)
                {
                    Appointmentdata.ApprovalStatusId = appointmentSchedulingAddIn.IsDirectApprove ? Convert.ToInt16((int)ApptSchedulingStatus.Approved) : Convert.ToInt16((int)ApptSchedulingStatus.Initiated);
                }
                else
                {
                    Appointmentdata.ApprovalStatusId =Convert.ToInt16((int)ApptSchedulingStatus.Initiated);
                }


                long Result = 0;
                // A positive result is the new appointment's key, and is reused below as
                // @rAppointmentId. The negative values -101, -100, -300 and -102 map to the
                // specific messages further down.
                Result = await appointmentSchedulingDB.CreateAppointmentScheduling(Appointmentdata);
                if (Result > 0)
                {
                    // The type code is "5" for a direct approval and "1" otherwise.
                    // ChangeAppointmentStatus sends 2 or 3 to the same procedure for approvals and
                    // cancellations.
                    System.Data.DataSet ds = await this.clOnnObj.getDataSetAsync("[sAppointment].[pMobAppointmentNotificationDetailGet]", CommandType.StoredProcedure, new[]
                    {
                            this.clOnnObj.GetSqlParam("@rAppointmentId", SqlDbType.BigInt, Result.ToString()),
                            this.clOnnObj.GetSqlParam("@rTypeId", SqlDbType.SmallInt, appointmentSchedulingAddIn.IsDirectApprove ? "5" : "1"),
                    });
                    // If the procedure returns no table or no rows, no notification is sent, but
                    // the add is still reported as success.
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            // For the first row, the circular is created with the row's EmployeeId
                            // as creator and sent to its DoctorId. These conversions run outside
                            // GetPreparedData's own catch, so a null in either column ends in
                            // status -1 even though the insert already succeeded.
                            await GetPreparedData(Convert.ToInt64(ds.Tables[0].Rows[0]["EmployeeId"]), appointmentSchedulingAddIn.OrgId, Convert.ToInt64(ds.Tables[0].Rows[0]["DoctorId"]), "Request For Appointment", Convert.ToString(ds.Tables[0].Rows[0]["Message"]), "This is Template");
                            // Rows are read by position and the second row is addressed to its own
                            // EmployeeId. The second row, and the third when IsDirectApprove is set,
                            // is notified only when the procedure returns it.
                            if (ds.Tables[0].Rows.Count > 1)
                            {
                                await GetPreparedData(Convert.ToInt64(ds.Tables[0].Rows[1]["EmployeeId"]), appointmentSchedulingAddIn.OrgId, Convert.ToInt64(ds.Tables[0].Rows[1]["EmployeeId"]), "Request For Appointment", Convert.ToString(ds.Tables[0].Rows[1]["Message"]), "This is Template");
                            }
                            if (appointmentSchedulingAddIn.IsDirectApprove && ds.Tables[0].Rows.Count > 2)
                            {
                                await GetPreparedData(Convert.ToInt64(ds.Tables[0].Rows[2]["EmployeeId"]), appointmentSchedulingAddIn.OrgId, Convert.ToInt64(ds.Tables[0].Rows[2]["EmployeeId"]), "Approve Appointment", Convert.ToString(ds.Tables[0].Rows[2]["Message"]), "This is Template");

                            }
                        }
                    }
                    // StatusCode carries the positive key itself, not 1, so the caller can read
                    // the new appointment's key from the response.
                    appointmentSchedulingAddOut.StatusCode = Result;
                    appointmentSchedulingAddOut.StatusMessage = "Success";
                }
                else if (Result == -101)
                {
                    // Each known negative code is passed through with its own message. For
                    // example, -102 from the database becomes "Slot not availble".
                    appointmentSchedulingAddOut.StatusCode = -101;
                    appointmentSchedulingAddOut.StatusMessage = "Appointment Already Exists";
                }
                else if (Result == -100)
                {
                    appointmentSchedulingAddOut.StatusCode = -100;
                    appointmentSchedulingAddOut.StatusMessage = "Error in data";
                }
                else if (Result == -300)
                {
                    appointmentSchedulingAddOut.StatusCode = -300;
                    appointmentSchedulingAddOut.StatusMessage = "Prefix is not Set";
                }
                else if (Result == -102)
                {
                    appointmentSchedulingAddOut.StatusCode = -102;
                    appointmentSchedulingAddOut.StatusMessage = "Slot not availble";
                }
                else
                {
                    // Zero and any unlisted negative value are reported as -200, not as the raw
                    // result.
                    appointmentSchedulingAddOut.StatusCode = -200;
                    appointmentSchedulingAddOut.StatusMessage = "Error in data";
                }
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
                appointmentSchedulingAddOut.StatusCode = -1;
                appointmentSchedulingAddOut.StatusMessage = "Request failure, please contact to system administrator.";
                return appointmentSchedulingAddOut;
            }
            return appointmentSchedulingAddOut;
        }

        /// <summary>
        /// Turns circular recipients into Notification entries and sends them as one mobile FCM
        /// batch through NotificationService. It returns that service's status, or -1 when there is
        /// no one to notify.
        /// </summary>
        private async Task<Core.Framework.UtilityBE.StatusInfo> SendMobileNotification(List<Circular> CircularList, string MessageTitle, string Message, long CircularId, string NotificationTemplate, Int32 NotificationGroup)
        {
            Core.Framework.UtilityBE.StatusInfo statusInfo = new Core.Framework.UtilityBE.StatusInfo();

            // A null or empty recipient list skips the service entirely and returns StatusId -1
            // with a fixed text.
            if (CircularList != null && CircularList.Count > 0)
            {
                DataSet ds = new DataSet();
                List<Notification> NotificationList = new List<Notification>();
                NotificationDetail notificationDetail = new NotificationDetail();

                // Each Circular gives one Notification with the same SourceId, SourceTypeId, OrgId
                // and UserId. The recipient type is always Employee, whatever SourceTypeId the
                // circular carries.
                for (Int32 i = 0; i < CircularList.Count; i++)
                {
                    Notification notification = new Notification();
                    notification.SourceId = CircularList[i].SourceId;
                    notification.SourceTypeId = CircularList[i].SourceTypeId;
                    notification.UserId = Convert.ToInt64(CircularList[i].UserId);
                    notification.UserSourceTypeId = (Int16)Core.Framework.BaseFrameworkBE.SourceTypeKey.Employee;
                    notification.OrgId = Convert.ToInt32(CircularList[i].OrgId);
                    NotificationList.Add(notification);
                }

                // A new NotificationService is built for each send from this class's connection
                // strings, configuration and app settings.
                NotificationService notificationService = new NotificationService(strConnectionString, configuration, appSettings);
                // The first argument selects the Mobile notification type. The CircularId links
                // the push message to the circular that GetPreparedData has just stored, and the
                // shared notificationDetail goes out empty.
                statusInfo = await notificationService.SendNotificationFCM((Int16)Core.Framework.BaseFrameworkBE.NotificationTypeKeyBE.Mobile, 0, MessageTitle, Message, NotificationList, notificationDetail, CircularId, NotificationTemplate, NotificationGroup);

            }
            else
            {
                statusInfo.StatusId = -1;
                statusInfo.StatusText = "Not Activate Push Notification for Mobile..!";
                return statusInfo;
            }

            return statusInfo;
        }






        /// <summary>
        /// Lists an employee's appointments, filtered by organisation, status, visit purpose, store
        /// location and employee code. Every filter is passed to pMobAppointmentListGet.
        /// </summary>
        public async Task<AppointmentScheduleListOut> GetAppointmentScheduleList(AppointmentScheduleListIn appointmentScheduleListIn)
        {
            AppointmentScheduleListOut appointmentScheduleOut = new AppointmentScheduleListOut();
            List<AppointmentScheduleList> appointmentScheduleList = new List<AppointmentScheduleList>();
            try
            {
                // OrgId and EmployeeId are sent as strings. StatusId, VisitPurposeId,
                // StoreLocationId and EmpCode are passed as their own values for GetSqlParam to
                // handle, and EmpCode is typed as Int.
                appointmentScheduleList = (await this.clOnnObj.ExecuteSQLAsync<AppointmentScheduleList>("[sAppointment].[pMobAppointmentListGet]", CommandType.StoredProcedure, new[]
                                            {
                                                    this.clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int,     appointmentScheduleListIn.OrgId.ToString()),
                                                    this.clOnnObj.GetSqlParam("@rEmployeeId", SqlDbType.Int,     appointmentScheduleListIn.EmployeeId.ToString()),
                                                    this.clOnnObj.GetSqlParam("@rStatusId", SqlDbType.Int,     appointmentScheduleListIn.StatusId),
                                                    this.clOnnObj.GetSqlParam("@rVisitPurposeId", SqlDbType.Int,     appointmentScheduleListIn.VisitPurposeId),
                                                    this.clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,     appointmentScheduleListIn.StoreLocationId),
                                                    this.clOnnObj.GetSqlParam("@rEmpCode", SqlDbType.Int,     appointmentScheduleListIn.EmpCode)
                                             }
                                            )).ToList();
                // No rows gives -101 and leaves AppointmentScheduleList unset.
                if (appointmentScheduleList.Count == 0 || appointmentScheduleList == null)
                {
                    appointmentScheduleOut.StatusCode = -101;
                    appointmentScheduleOut.StatusMessage = "Data Not Found";
                    return appointmentScheduleOut;
                }
                appointmentScheduleOut.StatusCode = 1;
                appointmentScheduleOut.StatusMessage = "Success";
                appointmentScheduleOut.AppointmentScheduleList = appointmentScheduleList;
                return appointmentScheduleOut;
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
                appointmentScheduleOut.StatusCode = -1;
                appointmentScheduleOut.StatusMessage = "Request failure, please contact to system administrator.";
                return appointmentScheduleOut;
            }
        }
        /// <summary>
        /// Lists a doctor's appointments between two dates, with the same status, purpose, location
        /// and employee-code filters as the employee list.
        /// </summary>
        public async Task<AppointmentListByDoctorIdOut> GetAppointmentListByDoctorId(AppointmentListByDoctorIdIn appointmentScheduleListIn)
        {
            AppointmentListByDoctorIdOut appointmentListByDoctorIdOut = new AppointmentListByDoctorIdOut();
            List<AppointmentListByDoctorId> AppointmentListByDoctorId = new List<AppointmentListByDoctorId>();
            try
            {
                // FromDate and ToDate are sent as "yyyy-MM-dd", so any time of day on either date
                // is dropped before the procedure sees it.
                AppointmentListByDoctorId = (await this.clOnnObj.ExecuteSQLAsync<AppointmentListByDoctorId>("[sAppointment].[pMobAppointmentListByDoctorId]", CommandType.StoredProcedure, new[]
                                           {
                                                    this.clOnnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt,     appointmentScheduleListIn.DoctorId.ToString()),
                                                    this.clOnnObj.GetSqlParam("@rFromDate", SqlDbType.Date,     appointmentScheduleListIn.FromDate.ToString("yyyy-MM-dd")),
                                                    this.clOnnObj.GetSqlParam("@rToDate", SqlDbType.Date,     appointmentScheduleListIn.ToDate.ToString("yyyy-MM-dd")),
                                                    this.clOnnObj.GetSqlParam("@rStatusId", SqlDbType.Int,     appointmentScheduleListIn.StatusId),
                                                    this.clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int,     appointmentScheduleListIn.OrgId),
                                                    this.clOnnObj.GetSqlParam("@rVisitPurposeId", SqlDbType.Int,     appointmentScheduleListIn.VisitPurposeId),
                                                    this.clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,     appointmentScheduleListIn.StoreLocationId),
                                                    this.clOnnObj.GetSqlParam("@rEmpCode", SqlDbType.Int,     appointmentScheduleListIn.EmpCode)
                                               }
                                              )).ToList();
                // Unlike the other list methods, the -101 path still assigns the list, so callers
                // get an empty list instead of an unset one.
                if (AppointmentListByDoctorId.Count == 0 || AppointmentListByDoctorId == null)
                {
                    appointmentListByDoctorIdOut.StatusCode = -101;
                    appointmentListByDoctorIdOut.StatusMessage = "Data Not Found";
                    appointmentListByDoctorIdOut.AppointmentListByDoctorId = AppointmentListByDoctorId;
                    return appointmentListByDoctorIdOut;
                }
                appointmentListByDoctorIdOut.StatusCode = 1;
                appointmentListByDoctorIdOut.StatusMessage = "Success";
                appointmentListByDoctorIdOut.AppointmentListByDoctorId = AppointmentListByDoctorId;
                return appointmentListByDoctorIdOut;
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
                appointmentListByDoctorIdOut.StatusCode = -1;
                appointmentListByDoctorIdOut.StatusMessage = "Request failure, please contact to system administrator.";
                return appointmentListByDoctorIdOut;
            }
        }

        /// <summary>
        /// Sets an appointment's approval status, cancel reason and meeting details in one update.
        /// When exactly one row changes, it notifies through pMobAppointmentNotificationDetailGet
        /// and GetPreparedData.
        /// </summary>
        public async Task<CommonDataOut> ChangeAppointmentStatus(ChangeAppointmentStatusIn approveAppointmentStatusIn)
        {
            AppointmentListByDoctorIdOut appointmentListByDoctorIdOut = new AppointmentListByDoctorIdOut();
            CommonDataOut commonDataOut = new CommonDataOut();
            Core.Framework.UtilityBE.StatusInfo statusInfo = new Core.Framework.UtilityBE.StatusInfo();
            try
            {
                string query = string.Empty;
                // The WHERE clause needs the appointment id, the doctor and the organisation to
                // match together. A doctor can only change appointments booked with them in their
                // own organisation.
                query = "Update sAppointment.tAppointment set ApprovalStatusId=@rStatusId,CancelReason=@rCancelReason,MeetingId=@rMeetingId,MeetingPassword=@rMeetingPassword,IsMeetingCreated=@rIsMeetingCreated where Id=@rAppointmentId and DoctorEmployeeId=@rDoctorId and OrgId=@rOrgId";
                // IsMeetingCreated is true whenever MeetingId is neither null nor empty. Sending a
                // status change without a meeting id clears the flag and writes null or empty
                // meeting fields.
                int AppointmentListByDoctor = await this.clOnnObj.ExecuteDMLSQLAsync(query, CommandType.Text, new[]
                                           {
                                                this.clOnnObj.GetSqlParam("@rAppointmentId", SqlDbType.BigInt,     approveAppointmentStatusIn.AppointmentId.ToString()),
                                                this.clOnnObj.GetSqlParam("@rDoctorId", SqlDbType.NVarChar,     approveAppointmentStatusIn.DoctorId.ToString()),
                                                this.clOnnObj.GetSqlParam("@rStatusId", SqlDbType.Int,     approveAppointmentStatusIn.StatusId.ToString()),
                                                this.clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int,     approveAppointmentStatusIn.OrgId.ToString()),
                                                this.clOnnObj.GetSqlParam("@rCancelReason", SqlDbType.NVarChar,     approveAppointmentStatusIn.CancelReason),
                                                this.clOnnObj.GetSqlParam("@rMeetingId", SqlDbType.NVarChar,     approveAppointmentStatusIn.MeetingId),
                                                this.clOnnObj.GetSqlParam("@rMeetingPassword", SqlDbType.NVarChar,     approveAppointmentStatusIn.MeetingPassword),
                                                approveAppointmentStatusIn.MeetingId == null || approveAppointmentStatusIn.MeetingId == "" ? this.clOnnObj.GetSqlParam("@rIsMeetingCreated", SqlDbType.Bit,     "false"):this.clOnnObj.GetSqlParam("@rIsMeetingCreated", SqlDbType.Bit,     "true"),
                                           }
                                         );
                // Only exactly one changed row counts as success. Zero rows, meaning no match,
                // falls through to -101 "No Data Found".
                if (AppointmentListByDoctor == 1)
                {
                    query = "select PatientSourceId from sAppointment.tAppointment where Id=@rAppointmentId and DoctorEmployeeId=@rDoctorId and OrgId=@rOrgId";
                    DataSet ds = await this.clOnnObj.getDataSetAsync(query, CommandType.Text, new[]
                                           {
                                                this.clOnnObj.GetSqlParam("@rAppointmentId", SqlDbType.BigInt,     approveAppointmentStatusIn.AppointmentId.ToString()),
                                                this.clOnnObj.GetSqlParam("@rDoctorId", SqlDbType.NVarChar,     approveAppointmentStatusIn.DoctorId.ToString()),
                                                this.clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int,     approveAppointmentStatusIn.OrgId.ToString()),
                                           }
                                            );
                    // The notification step runs only when the appointment can be read back under
                    // the same three keys.
                    if (ds != null && ds.Tables[0].Rows.Count > 0)
                    {
                        // TypeId selects both the notification rows and the subject: 2 for
                        // Approved and 3 for Cancelled, otherwise 0. Anything other than 2 takes
                        // the cancel wording in the subject below.
                        short TypeId = 0;
                        if (approveAppointmentStatusIn.StatusId == Convert.ToInt16((int)ApptSchedulingStatus.Approved))
                        {
                            TypeId = 2;
                        }
                        else if (approveAppointmentStatusIn.StatusId == Convert.ToInt16((int)ApptSchedulingStatus.Cancelled))
                        {
                            TypeId = 3;
                        }
                        DataSet dset = await this.clOnnObj.getDataSetAsync("[sAppointment].[pMobAppointmentNotificationDetailGet]", CommandType.StoredProcedure, new[]
{
                            this.clOnnObj.GetSqlParam("@rAppointmentId", SqlDbType.BigInt, approveAppointmentStatusIn.AppointmentId.ToString()),
                            this.clOnnObj.GetSqlParam("@rTypeId", SqlDbType.SmallInt, TypeId),
                    });
                        // Only the first returned row is used. Its EmployeeId serves as both
                        // creator and recipient of the circular.
                        if (dset != null && dset.Tables[0].Rows.Count > 0)
                        {
                            await GetPreparedData(Convert.ToInt64(dset.Tables[0].Rows[0]["EmployeeId"]), approveAppointmentStatusIn.OrgId, Convert.ToInt64(dset.Tables[0].Rows[0]["EmployeeId"]), TypeId == 2 ? "Approve Appointment" : "Cancel Appointment", Convert.ToString(dset.Tables[0].Rows[0]["Message"]), "This is Template");
                        }
                    }
                    // Status 1 is returned once the update has matched, whether or not a
                    // notification could be built.
                    commonDataOut.StatusCode = 1;
                    commonDataOut.StatusMessage = "Success";
                    return commonDataOut;

                }
                else
                {
                    commonDataOut.StatusCode = -101;
                    commonDataOut.StatusMessage = "No Data Found";
                    return commonDataOut;
                }
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -1;
                commonDataOut.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOut;
            }
        }
        /// <summary>
        /// Stores one circular with the given subject and message, then pushes it to a single
        /// recipient. It is the shared notification step behind appointment creation and status
        /// changes.
        /// </summary>
        public async Task<StatusInfo> GetPreparedData(long CreatedUserId, int OrgId, long SourceId, string Subject, string Message, string Template)
        {
            StatusInfo _statusInfo = new StatusInfo();
            try
            {

                // The circular id is still 0 when the recipient entry is built. CreateCircular
                // receives the circular and its recipients together.
                Int64 mCircularId = 0;

                Circular circularData = new Circular();
                List<Circular> SourceList = new List<Circular>();

                circularData.CircularId = 0;
                circularData.Title = Subject;
                circularData.Remark = Message;
                circularData.StartDate = System.DateTime.Now;
                circularData.CreatedUserId = CreatedUserId;
                circularData.OrgId = OrgId;

                // The single recipient is SourceId, tagged with the Doctor source type. The
                // creator is stored as UserSourceId.
                Circular source = new Circular();
                source.CircularId = mCircularId;
                source.SourceId = Convert.ToInt64(SourceId);
                source.SourceTypeId = Convert.ToInt16((int)SourceDetail.Doctor);
                source.IsDeleted = false;
                source.OrgId = OrgId;
                source.UserSourceId = CreatedUserId;
                SourceList.Add(source);

                // The id returned by CreateCircular is passed on to the push message, which ties
                // the notification to the stored circular.
                mCircularId = await this._circularDB.CreateCircular(circularData, SourceList);

                // NotificationGroup.Communication is the group for every circular sent from this
                // class.
                _statusInfo = await SendMobileNotification(SourceList, Subject, Message, mCircularId, Template, (int)NotificationGroup.Communication);

            }
            catch (Exception ex)
            {
                // Failures are only logged. The caller receives the default StatusInfo and carries
                // on, so a failed notification never changes the caller's own status.
                Log.Error(ex, ex.Message);
            }
            return _statusInfo;
        }
        /// <summary>
        /// Records whether an online meeting has started or finished. Marking it completed also
        /// moves the appointment's ApprovalStatusId to 550.
        /// </summary>
        public async Task<CommonDataOut> UpdateAppointmentMeetingStatus(UpdateAppointmentMeetingStatusIn updateAppointmentMeetingStatusIn)
        {
            
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                string query = string.Empty;
                // The completed branch adds ApprovalStatusId=550 to the SET list. The other branch
                // changes only the two meeting flags.
                if (updateAppointmentMeetingStatusIn.IsCompleted)
                {
                    query = "Update sAppointment.tAppointment set IsMeetingStarted=@rIsMeetingStarted,IsCompleted=@rIsCompleted" + (updateAppointmentMeetingStatusIn.IsCompleted?",ApprovalStatusId=550 ":" ")+"where Id=@rAppointmentId and DoctorEmployeeId=@rDoctorId and OrgId=@rOrgId and IsMeetingCreated=1";
                }
                else
                {
                    query = "Update sAppointment.tAppointment set IsMeetingStarted=@rIsMeetingStarted,IsCompleted=@rIsCompleted where Id=@rAppointmentId and DoctorEmployeeId=@rDoctorId and OrgId=@rOrgId and IsMeetingCreated=1";
                }
                // Both queries also require IsMeetingCreated=1, so appointments without a meeting
                // id from ChangeAppointmentStatus are never updated here.
                int AppointmentListByDoctor = await this.clOnnObj.ExecuteDMLSQLAsync(query, CommandType.Text, new[]
                                           {
                                                this.clOnnObj.GetSqlParam("@rAppointmentId", SqlDbType.BigInt,     updateAppointmentMeetingStatusIn.AppointmentId.ToString()),
                                                this.clOnnObj.GetSqlParam("@rDoctorId", SqlDbType.BigInt,     updateAppointmentMeetingStatusIn.DoctorId.ToString()),
                                                this.clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int,     updateAppointmentMeetingStatusIn.OrgId.ToString()),
                                                this.clOnnObj.GetSqlParam("@rIsMeetingStarted", SqlDbType.Bit,     updateAppointmentMeetingStatusIn.IsMeetingStarted.ToString()),
                                                this.clOnnObj.GetSqlParam("@rIsCompleted", SqlDbType.Bit,     updateAppointmentMeetingStatusIn.IsCompleted.ToString()),
                                           }
                                         );
                // A single updated row means success. Zero rows covers both a key mismatch and a
                // meeting that was never created, and both are reported as "Meeting has not been
                // created."
                if (AppointmentListByDoctor == 1)
                {
                    commonDataOut.StatusCode = 1;
                    commonDataOut.StatusMessage = "Success";
                    return commonDataOut;

                }
                else
                {
                    commonDataOut.StatusCode = -101;
                    commonDataOut.StatusMessage = "Meeting has not been created.";
                    return commonDataOut;
                }
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -1;
                commonDataOut.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOut;
            }
        }

        /// <summary>
        /// Returns the age from pGetAgeByTypeAndId as a string. A null scalar or DBNull comes back
        /// as an empty string, which the integer conversion in AppointmentSchedulingAdd then
        /// rejects.
        /// </summary>
        public async Task<string> GetAge(Int64 EmpId, Int32 Type)
        {
            // The type argument is sent as BigInt even though it arrives as Int32.
            string Age = Convert.ToString(await clOnnObj.ExecuteSQLScalarAsync("[sHrm].[pGetAgeByTypeAndId]", CommandType.StoredProcedure, new[] {
                this.clOnnObj.GetSqlParam("@rId", SqlDbType.BigInt, EmpId.ToString()),
                this.clOnnObj.GetSqlParam("@rType", SqlDbType.BigInt, Type.ToString())
            }));

            return Age;
        }
        /// <summary>
        /// Works the same way as GetAge, but reads the gender id from pGetGenderIdByTypeAndId. It
        /// has the same empty-string result when nothing is returned.
        /// </summary>
        public async Task<string> GetGender(Int64 EmpId, Int32 Type)
        {
            string Gender = Convert.ToString(await clOnnObj.ExecuteSQLScalarAsync("[sHrm].[pGetGenderIdByTypeAndId]", CommandType.StoredProcedure, new[] {
                this.clOnnObj.GetSqlParam("@rId", SqlDbType.BigInt, EmpId.ToString()),
                this.clOnnObj.GetSqlParam("@rType", SqlDbType.BigInt, Type.ToString())
            }));

            return Gender;
        }
        #region 69830 : Optimization: Employee dashboard data and Booking an appointment

        /// <summary>
        /// Loads an employee's dashboard details through shrm.PEmpDashboardDetailGet and rewrites
        /// the previous visit markup into table rows.
        /// </summary>
        public async Task<EmployeeDashboardDetailsOut> getEmployeeHealthDataList(StoreLocationListIn appointmentScheduleListIn)
        {
            EmployeeDashboardDetailsOut EmployeeDashboarOut = new EmployeeDashboardDetailsOut();
            List<EmployeeDashboardDetails> EmployeeDashboards = new List<EmployeeDashboardDetails>();
            try
            {
                // Only the employee and organisation ids are used from the StoreLocationListIn
                // input. Both are sent as Int.
                EmployeeDashboards = (await this.clOnnObj.ExecuteSQLAsync<EmployeeDashboardDetails>("shrm.PEmpDashboardDetailGet", System.Data.CommandType.StoredProcedure, new[]
                                                    {
                        this.clOnnObj.GetSqlParam("@rEmpId", System.Data.SqlDbType.Int,     appointmentScheduleListIn.EmployeeId.ToString()),
                        this.clOnnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int,     appointmentScheduleListIn.OrgId.ToString()),
                          }
                                                    )).ToList();
                if (EmployeeDashboards.Count == 0 || EmployeeDashboards == null)
                {
                    EmployeeDashboarOut.StatusCode = -101;
                    EmployeeDashboarOut.StatusMessage = "Data Not Found";
                    return EmployeeDashboarOut;
                }
                // This rewrite touches only the first row's PreviousOPDVisit. For example,
                // "<p><span>x</span></p>" becomes "<tr><td>x</td></tr>". Because "<p" and "<span"
                // are matched without their closing bracket, any attributes stay on the new tags.
                if (!string.IsNullOrEmpty(EmployeeDashboards[0].PreviousOPDVisit))
                    EmployeeDashboards[0].PreviousOPDVisit = EmployeeDashboards[0].PreviousOPDVisit.Replace("<p", "<tr").Replace("</p>", "</tr>").Replace("<span", "<td").Replace("</span>", "</td>");
                EmployeeDashboarOut.StatusCode = 1;
                EmployeeDashboarOut.StatusMessage = "Success";
                EmployeeDashboarOut.EmployeeDashboardDetailOut = EmployeeDashboards;
                return EmployeeDashboarOut;
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
                EmployeeDashboarOut.StatusCode = -1;
                EmployeeDashboarOut.StatusMessage = "Request failure, please contact to system administrator.";
                return EmployeeDashboarOut;
            }
        }

        /// <summary>
        /// Returns the same output shape as getEmployeeHealthDataList, filled from the wellness MHI
        /// dashboard procedure instead.
        /// </summary>
        public async Task<EmployeeDashboardDetailsOut> GetEmployeeMHIDetailDashboard(StoreLocationListIn appointmentScheduleListIn)
        {
            EmployeeDashboardDetailsOut EmployeeDashboarOut = new EmployeeDashboardDetailsOut();
            List<EmployeeDashboardDetails> EmployeeDashboards = new List<EmployeeDashboardDetails>();
            try
            {
                EmployeeDashboards = (await this.clOnnObj.ExecuteSQLAsync<EmployeeDashboardDetails>("[sWellness].[PGetEmployeeMHIDetailDashboard]", System.Data.CommandType.StoredProcedure, new[]
                                                    {
                        this.clOnnObj.GetSqlParam("@rEmpId", System.Data.SqlDbType.Int,     appointmentScheduleListIn.EmployeeId.ToString()),
                        this.clOnnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int,     appointmentScheduleListIn.OrgId.ToString()),
                          }
                                    
                                                    )).ToList();
                if (EmployeeDashboards.Count == 0 || EmployeeDashboards == null)
                {
                    EmployeeDashboarOut.StatusCode = -101;
                    EmployeeDashboarOut.StatusMessage = "Data Not Found";
                    return EmployeeDashboarOut;
                }
                // Uses the same first-row rewrite from paragraph and span tags to table rows and
                // cells as the health data dashboard.
                if (!string.IsNullOrEmpty(EmployeeDashboards[0].PreviousOPDVisit))
                    EmployeeDashboards[0].PreviousOPDVisit = EmployeeDashboards[0].PreviousOPDVisit.Replace("<p", "<tr").Replace("</p>", "</tr>").Replace("<span", "<td").Replace("</span>", "</td>");
                EmployeeDashboarOut.StatusCode = 1;
                EmployeeDashboarOut.StatusMessage = "Success";
                EmployeeDashboarOut.EmployeeDashboardDetailOut = EmployeeDashboards;
                return EmployeeDashboarOut;
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
                EmployeeDashboarOut.StatusCode = -1;
                EmployeeDashboarOut.StatusMessage = "Request failure, please contact to system administrator.";
                return EmployeeDashboarOut;
            }
        }

        #endregion

        #region 72692 Appoint While Check in 
        /// <summary>
        /// Reads one appointment with its time slot and examination main type for the check-in
        /// flow. It returns the raw DataSet, or null if the query throws.
        /// </summary>
        public async Task<DataSet> GetAppointmentDetails(AppointmentScheduleListIn appointmentScheduleListIn)
        {
            try
            {
                // The query is built from fixed text only. The appointment id and organisation are
                // passed as parameters.
                string query = "select AA.Id,AA.SetupId,AA.PatientSourceId,AA.DoctorEmployeeId,AA.AppointmentDate,TSM.Id as TimeSlotId";
                query += ",TSM.FromTime,TSM.ToTime,AA.AppointmentRemark,AA.CompliantRemark,AA.AppointmentType,MTM.Id as MainTypeId,MTM.Title as MainTypeTitle";
                query += ",AA.FollowUpDate from sAppointment.tAppointment AA"; 
                // Left joins keep the appointment row even without a time slot or setup. The slot
                // and main-type columns then come back null. The main type is reached through the
                // setup, then its subtype, then the main type.
                query += " Left Join sAppointment.tTimeSlotMaster TSM on TSM.Id = AA.TimeSlotId";
                query += " Left Join sExamination.tSetupMaster SM on SM.Id = AA.SetupId";
                query += " Left Join sExamination.tSubTypeMaster STM on SM.SubTypeId=STM.Id";
                query += " Left Join sExamination.tMainTypeMaster MTM on STM.MainTypeId=MTM.Id";
                query += " where AA.Id = @rId and AA.OrgId = @rOrgId ";
                return await this.clOnnObj.getDataSetAsync(query, CommandType.Text, new[] {
                this.clOnnObj.GetSqlParam("@rId", SqlDbType.BigInt,     appointmentScheduleListIn.Id.ToString()),
                this.clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int,     appointmentScheduleListIn.OrgId.ToString())});
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Callers must handle null, because every failure is logged and turned into a null
                // result here.
                return null;
            }
        }

        /// <summary>
        /// Get Appointment Document
        /// </summary>
        /// <returns></returns>
        public async Task<DataSet> GetAppointmentDocuments(Int64 appointmentId, int OrgId)
        {
            try
            {
                // Maps the upload setting to a code for the procedure: "Local Drive" gives 1,
                // "Different Drive" gives 2, and any other value, including an unset one, gives 3.
                string uploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
                // The read and delete permissions are checked against TaskId.Incident and sent as
                // bit flags, so the procedure can shape the document list by permission.
                bool isReadPermitted = SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.Incident, Core.Framework.BaseFrameworkBE.PermissionType.Read);
                bool isDeletePermitted = SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.Incident, Core.Framework.BaseFrameworkBE.PermissionType.Delete);
                string confval;
                if (uploadConfiguration == "Local Drive")
                    confval = "1";
                else if (uploadConfiguration == "Different Drive")
                    confval = "2";
                else
                    confval = "3";
                // The appointment id, permissions, organisation and storage code all go to one
                // procedure. The returned DataSet is passed back unchanged.
                return await this.clOnnObj.getDataSetAsync("sAppointment.pAppointmentDocumentsGet", CommandType.StoredProcedure, new[] {
                this.clOnnObj.GetSqlParam("@rAppointmentId", SqlDbType.BigInt,     appointmentId.ToString() ),
                this.clOnnObj.GetSqlParam("@rReadPermission", SqlDbType.Bit,     isReadPermitted.ToString()),
                this.clOnnObj.GetSqlParam("@rDeletePermission", SqlDbType.Bit,     isDeletePermitted.ToString()),
                this.clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int,     OrgId),
                this.clOnnObj.GetSqlParam("@rConfVal", SqlDbType.Int,     confval)
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // As with GetAppointmentDetails, a failure is logged and null is returned in place
                // of a DataSet.
                return null;
            }
        }

        /// <summary>
        /// Delete Appointment Document
        /// </summary>
        /// <returns></returns>
        public async Task<Tuple<int, string>> DeleteAppointmentDocument(int Id,long AppointmentId)
        {
            // The status code stays 0 if the delete throws, which pairs with the failure text set
            // in the catch.
            int statusCode = 0;
            string statusText = string.Empty;
            try
            {
                // The procedure's scalar is the status: a positive value means deleted, and -101
                // means no matching document for that appointment.
                statusCode = Convert.ToInt32(await clOnnObj.ExecuteSQLScalarAsync("[sAppointment].[pAppointmentDocumentDelete]", CommandType.StoredProcedure, new[] {
                this.clOnnObj.GetSqlParam("@rId", SqlDbType.Int,     Id ),
                this.clOnnObj.GetSqlParam("@rAppointmentId", SqlDbType.BigInt,     AppointmentId .ToString())
                }));
                // Zero and any negative value other than -101 are reported as "Error in Deleting".
                if (statusCode > 0)
                    statusText = "Success";
                else if (statusCode == -101)
                    statusText = "No record found!!!";
                else
                    statusText = "Error in Deleting";
            }
            catch (Exception ex)
            {
                // The status code stays 0 here, so callers that test only for a positive code
                // treat an exception like a failed delete.
                statusText = "Request failure, please contact to system administrator.";
                Log.Error(ex, ex.Message);
            }
            return new Tuple<int, string>(statusCode, statusText);
        }

        #endregion

        #region 76216 Booking an Appointment for Admin
        /// <summary>
        /// Get Doctor DropDown List by Store Location
        /// </summary>
        /// <param name="dropdownListIn"></param>
        /// <returns></returns>
        public async Task<DoctorDropdownListOut> GetDoctorDropDownByStoreLocation(DoctorDropdownListIn dropdownListIn)
        {
            DoctorDropdownListOut doctorDropdownList = new DoctorDropdownListOut();
            List<DropDownCommon> DoctorList = new List<DropDownCommon>();
            try
            {
                // Returns the doctors linked to one store location in an organisation. Both ids
                // are sent as Int.
                DoctorList = (await clOnnObj.ExecuteSQLAsync<DropDownCommon>("[sCommon].[pDoctorByStoreLocationGet]", CommandType.StoredProcedure, new[]
                                                    {
                                                        clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,     dropdownListIn.StoreLocationId.ToString()),
                                                        clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int,     dropdownListIn.OrgId.ToString()),
                                                    })).ToList();
                // An empty result gives -101 and leaves DoctorList unset. On success, the
                // procedure's rows are returned as they are.
                if (DoctorList.Count == 0 || DoctorList == null)
                {
                    doctorDropdownList.StatusCode = -101;
                    doctorDropdownList.StatusMessage = "Data Not Found";
                    return doctorDropdownList;
                }
                doctorDropdownList.StatusCode = 1;
                doctorDropdownList.StatusMessage = "Success";
                doctorDropdownList.DoctorList = DoctorList;
                return doctorDropdownList;
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
                doctorDropdownList.StatusCode = -1;
                doctorDropdownList.StatusMessage = "Request failure, please contact to system administrator.";
                return doctorDropdownList;
            }
        }
        #endregion
    }
    #endregion
}
