/*
 * Serves appointment scheduling for the portal. It reads stores, examination types, booking
 * dropdowns, appointment lists, dashboard details and documents, and it creates appointments and
 * changes their status through stored procedures and inline SQL. Database access goes through
 * clOnnObj, appointmentSchedulingDB or _circularDB, and each of these builds a new object from the
 * injected connection-string options every time it is read, so the service holds no state between
 * calls beyond those options. Most public methods catch and log exceptions and answer with a
 * status code, usually 1 for success, -101 when nothing matched and -1 on failure. Creating,
 * approving or cancelling an appointment reads notification rows and passes each one to
 * GetPreparedData, which stores a circular and then pushes it through SendMobileNotification.
 */
namespace LordeFen.Portal.Portal.Service
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using Microsoft.Data.SqlClient;
    using System.Linq;
    using System.Net.Mail;
    using System.Threading.Tasks;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.Options;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using LordeFen.Core;
    using LordeFen.Core.Business.CommunicationBE;
    using LordeFen.Core.Business.FrontOfficeBE;
    using LordeFen.Core.Common;
    using LordeFen.Core.Framework.BaseFrameworkBE;
    using LordeFen.Core.Framework.UtilityBE;
    using LordeFen.Infrastructure.Business.Communication.CommunicationBL;
    using LordeFen.Infrastructure.Business.Communication.CommunicationDA;
    using LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA;
    using LordeFen.Infrastructure.Helper;
    using LordeFen.Portal.Portal.Entity;

    public class AppointmentSchedulingService
    {
        /// <summary>
        /// Kept so that every data-access helper, and the NotificationService built in
        /// SendMobileNotification, is created with the same connection options.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// appSettings and configuration are only handed on to NotificationService; no method in
        /// this class reads them directly.
        /// </summary>
        private readonly IOptions<AppSettings> appSettings;
        private readonly IConfiguration configuration;

        public AppointmentSchedulingService(IOptions<ConnectionStrings> _strConnectionString,IConfiguration _configuration, IOptions<AppSettings> _appSettings)
        {
            this.strConnectionString = _strConnectionString;
            this.configuration = _configuration;
            this.appSettings = _appSettings;
        }

        /// <summary>
        /// Builds a new AppointmentSchedulingDB on every read, so each use starts from a new
        /// instance. Only AppointmentSchedulingAdd uses it, to insert the appointment.
        /// </summary>
        private AppointmentSchedulingDB appointmentSchedulingDB
        {
            get { return new AppointmentSchedulingDB(this.strConnectionString); }
        }
       
        /// <summary>
        /// Also constructs a new clConn on every access. Within one method the property is read
        /// once for the query call and once for each GetSqlParam, so parameters are built on one
        /// instance and the query runs on another.
        /// </summary>
        public clConn clOnnObj
        {
            get { return new clConn(this.strConnectionString); }
        }
        /// <summary>
        /// A new CircularDB on every access. GetPreparedData uses it to store the circular before
        /// the push notification is sent.
        /// </summary>
        private CircularDB _circularDB
        {
            get { return new CircularDB(this.strConnectionString); }
        }

        /// <summary>
        /// Runs the store-location procedure for the org, flag and employee and returns the rows as
        /// dropdown items. Each id is converted to its string form before it goes to GetSqlParam.
        /// </summary>
        public async Task<StoreLocationListOut> GetStoreLocationList(StoreLocationListIn storeLocationListIn)
        {
            StoreLocationListOut storeLocationListOut = new StoreLocationListOut();
            List<DropDownCommon> _storeLocationList = new List<DropDownCommon>();
            try
            {
                _storeLocationList = (await clOnnObj.ExecuteSQLAsync<DropDownCommon>("[sAppointment].[pMobStoreLocationListGet]", CommandType.StoredProcedure, new SqlParameter[]
                {
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int,storeLocationListIn.OrgId.ToString()),
                    clOnnObj.GetSqlParam("@rFlag", SqlDbType.Int, storeLocationListIn.Flag.ToString()),
                    clOnnObj.GetSqlParam("@rEmployeeId", SqlDbType.Int, storeLocationListIn.EmployeeId.ToString())
                })).ToList();

                // An empty result is reported as -101 and leaves StoreLocationList unassigned; the
                // list is attached only on status 1.
                if (_storeLocationList.Count == 0 || _storeLocationList == null)
                {
                    storeLocationListOut.StatusCode = -101;
                    storeLocationListOut.StatusMessage = "Data Not Found";
                    return storeLocationListOut;
                }
                else
                {
                    storeLocationListOut.StatusCode = 1;
                    storeLocationListOut.StatusMessage = "Success";
                    storeLocationListOut.StoreLocationList = _storeLocationList;
                    return storeLocationListOut;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged with its message and the caller gets only the generic
                // text and code -1, so the log is the only place the cause can be found.
                Serilog.Log.Error(ex, ex.Message);
                storeLocationListOut.StatusCode = -1;
                storeLocationListOut.StatusMessage = "Request failure, please contact to system administrator.";
                return storeLocationListOut;
            }


        }

        public async Task<ApptsSetupMainTypeOut> GetApptsSetupMainTypeList(ApptsSetupMainTypeIn apptsSetupMainTypeIn)
        {
            List<AppointmentSetupMainType> _apptsSetupMainTypeList = new List<AppointmentSetupMainType>();
            ApptsSetupMainTypeOut apptsSetupMainTypeOut = new ApptsSetupMainTypeOut();
            try
            {
                // EmployeeId is bound as BigInt here, while the org, store and sub-type ids are
                // bound as Int.
                IEnumerable<AppointmentSetupMainType> _AppointmentSetupMainTypeData = await clOnnObj.ExecuteSQLAsync<AppointmentSetupMainType>("[sAppointment].[pMobApptsSetupMainTypeListGet]", CommandType.StoredProcedure, new SqlParameter[]
                {
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int,apptsSetupMainTypeIn.OrgId.ToString()),
                    clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,apptsSetupMainTypeIn.StoreLocationId.ToString()),
                    clOnnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, apptsSetupMainTypeIn.EmployeeId.ToString()),
                    clOnnObj.GetSqlParam("@rExamSubtypeId", SqlDbType.Int, apptsSetupMainTypeIn.ExaminationType.ToString())
                });
                _apptsSetupMainTypeList = _AppointmentSetupMainTypeData == null ? null : _AppointmentSetupMainTypeData.ToList();
                // The -101 message names the employee, but it is returned for any empty result of
                // the four-filter query.
                if (_apptsSetupMainTypeList.Count == 0)
                {
                    apptsSetupMainTypeOut.StatusCode = -101;
                    apptsSetupMainTypeOut.StatusMessage = "Employee Not Found";
                    return apptsSetupMainTypeOut;
                }
                else
                {
                    apptsSetupMainTypeOut.StatusCode = 1;
                    apptsSetupMainTypeOut.StatusMessage = "Success";
                    apptsSetupMainTypeOut.ApptsSetupMainTypeList = _apptsSetupMainTypeList;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                apptsSetupMainTypeOut.StatusCode = -1;
                apptsSetupMainTypeOut.StatusMessage = "Request failure, please contact to system administrator.";
                return apptsSetupMainTypeOut;
            }
            // Only the success branch reaches this return, because the empty and failure branches
            // return early.
            return apptsSetupMainTypeOut;
        }
        /// <summary>
        /// Loads the four lists the booking screen needs in a single round trip. One stored
        /// procedure returns several result sets, and the code reads them back through the
        /// properties Object1 to Object4 of a dynamic result.
        /// </summary>
        public async Task<AppointmentDropdownListOut> GetAppointmentDropdowList(AppointmentDropdownListIn dropdownListIn)
        {
            AppointmentDropdownListOut appointmentDropdownListOut = new AppointmentDropdownListOut();
            List<DropDownCommon> dependentList = new List<DropDownCommon>();
            List<DropDownCommon> DoctorsList = new List<DropDownCommon>();
            List<DropDownCommon> RoundList = new List<DropDownCommon>();
            List<DropDownCommon> TimeSlotList = new List<DropDownCommon>();
            try
            {
                // Each MapItem pairs a row type with the property name under which
                // ExecuteQueryMultipleAsync exposes that set. Object1 holds DependentList rows,
                // Object2 RoundDropdownList rows, and Object3 and Object4 DropDownCommon rows.
                // Changing a type here changes which members the loops below can read.
                List<MapItem> sets = new List<MapItem>
                {
                new MapItem(typeof(DependentList), "ToList", "Object1"),
                new MapItem(typeof(RoundDropdownList), "ToList", "Object2"),
                new MapItem(typeof(DropDownCommon), "ToList", "Object3"),
                new MapItem(typeof(DropDownCommon), "ToList", "Object4")
                };
                // IsObsolete and IsClosed are fixed to false, the registration date is today in
                // yyyy-MM-dd form and the doctor filter is sent as 0. The setup id is derived from
                // the org and examination type by IdHelper.GetIntIdForOrg. OrgId and EmployeeId
                // use the overload with size 4, and StoreLocationId is passed without ToString.
                var result = await clOnnObj.ExecuteQueryMultipleAsync("[sCommon].[pMobAppointmenScheduleListGet]", CommandType.StoredProcedure, sets, new SqlParameter[] 
                { 
                clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, dropdownListIn.OrgId.ToString()),
                clOnnObj.GetSqlParam("@rEmployeeId", SqlDbType.Int, 4, dropdownListIn.EmployeeId.ToString()),
                clOnnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,false.ToString()),
                clOnnObj.GetSqlParam("@rIsClosed", SqlDbType.Bit,false.ToString()),
                clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, dropdownListIn.StoreLocationId),
                clOnnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, dropdownListIn.ExaminationType.ToString()),
                clOnnObj.GetSqlParam("@rSetupId", SqlDbType.Int, IdHelper.GetIntIdForOrg(dropdownListIn.OrgId, dropdownListIn.ExaminationType)),
                clOnnObj.GetSqlParam("@rRegistrationDate", SqlDbType.Date, DateTime.Now.ToString("yyyy-MM-dd")),
                clOnnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, "0")
                });

                // The variable names do not follow the type list. Doctors are read from Object2,
                // whose rows are RoundDropdownList and are read through EmployeeId and Name.
                // Rounds come from Object3 and time slots from Object4.
                var dependents = result.Object1;
                var doctors = result.Object2;
                var rounds = result.Object3;
                var timeSlots = result.Object4;
                
                // A set is copied into a DropDownCommon list only when it is present. A null set
                // leaves the matching output list as the output object's default rather than
                // empty.
                if (dependents != null)
                {
                    foreach (var res in dependents)
                    {
                        DropDownCommon _dependentList = new DropDownCommon();
                        // Dependent rows expose DependentId and Name, which become the Id and
                        // Title of the dropdown item.
                        _dependentList.Id = res.DependentId;
                        _dependentList.Title = res.Name;
                        dependentList.Add(_dependentList);
                    }
                    appointmentDropdownListOut.DependentList = dependentList;
                }
                if (doctors != null)
                {
                    foreach (var res in doctors)
                    {
                        DropDownCommon _doctors = new DropDownCommon();
                        // Doctor rows use EmployeeId as their dropdown id.
                        _doctors.Id = res.EmployeeId;
                        _doctors.Title = res.Name;
                        DoctorsList.Add(_doctors);
                    }
                    appointmentDropdownListOut.DoctorsList = DoctorsList;
                }
                if (rounds != null)
                {
                    foreach (var res in rounds)
                    {
                        DropDownCommon _round = new DropDownCommon();
                        _round.Id = res.Id;
                        _round.Title = res.Title;
                        RoundList.Add(_round);
                    }
                    appointmentDropdownListOut.RoundList = RoundList;
                }
                if (timeSlots != null)
                {
                    foreach (var res in timeSlots)
                    {
                        DropDownCommon _timeSlot = new DropDownCommon();
                        _timeSlot.Id = res.Id;
                        _timeSlot.Title = res.Title;
                        TimeSlotList.Add(_timeSlot);
                    }
                    appointmentDropdownListOut.TimeSlotList = TimeSlotList;
                }
                // Status 1 is returned even when every set is null, so a filled screen and an
                // empty one get the same code.
                appointmentDropdownListOut.StatusCode = 1;
                appointmentDropdownListOut.StatusMessage = "Success";
                return appointmentDropdownListOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                appointmentDropdownListOut.StatusCode = -1;
                appointmentDropdownListOut.StatusMessage = "Request failure, please contact to system administrator.";
                return appointmentDropdownListOut;
            }
        }
        /// <summary>
        /// Reloads only the rounds and time slots after the doctor or date changes. It calls the
        /// same procedure as GetAppointmentDropdowList, but sends the chosen doctor and appointment
        /// date instead of 0 and today.
        /// </summary>
        public async Task<DropdownChangedListOut> GetDropdownChangedList(DropdownChangedListIn dropdownChangedListIn)
        {
            DropdownChangedListOut dropdownChangedListOut = new DropdownChangedListOut();
            List<DropDownCommon> RoundList = new List<DropDownCommon>();
            List<DropDownCommon> TimeSlotList = new List<DropDownCommon>();
            try
            {
                List<MapItem> setss = new List<MapItem>
                {
                new MapItem(typeof(DependentList), "ToList", "Object1"),
                new MapItem(typeof(RoundDropdownList), "ToList", "Object2"),
                new MapItem(typeof(DropDownCommon), "ToList", "Object3"),
                new MapItem(typeof(DropDownCommon), "ToList", "Object4")
                };
                // An AppointmentDate equal to DateTime.MinValue, which is the default for an unset
                // DateTime, falls back to today. Any other value is sent as its date part in
                // yyyy-MM-dd form. StoreLocationId is converted with ToString here.
                var results = await clOnnObj.ExecuteQueryMultipleAsync("[sCommon].[pMobAppointmenScheduleListGet]", CommandType.StoredProcedure, setss, new SqlParameter[]
                {
                clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, dropdownChangedListIn.OrgId.ToString()),
                clOnnObj.GetSqlParam("@rEmployeeId", SqlDbType.Int, 4, dropdownChangedListIn.EmployeeId.ToString()),
                clOnnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,false.ToString()),
                clOnnObj.GetSqlParam("@rIsClosed", SqlDbType.Bit,false.ToString()),
                clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, dropdownChangedListIn.StoreLocationId.ToString()),
                clOnnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, dropdownChangedListIn.ExaminationType.ToString()),
                clOnnObj.GetSqlParam("@rSetupId", SqlDbType.Int, IdHelper.GetIntIdForOrg(dropdownChangedListIn.OrgId, dropdownChangedListIn.ExaminationType)),
                clOnnObj.GetSqlParam("@rRegistrationDate", SqlDbType.Date, dropdownChangedListIn.AppointmentDate == DateTime.MinValue ? DateTime.Now.ToString("yyyy-MM-dd") : dropdownChangedListIn.AppointmentDate.ToString("yyyy-MM-dd")),
                clOnnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, dropdownChangedListIn.DoctorId.ToString())
                });
                // These start as null so that a result set missing from the response leaves its
                // output list unassigned instead of being read.
                dynamic _roundss = null;
                dynamic _timeslotss = null;
                
                // The result is cast to a string-keyed dictionary so that the presence of Object3
                // and Object4 can be tested before they are read.
                if (((IDictionary<string, object>)results).ContainsKey("Object3"))
                {
                    _roundss = results.Object3;
                }

                if (((IDictionary<string, object>)results).ContainsKey("Object4"))
                {
                    _timeslotss = results.Object4;
                }

                if (_roundss != null)
                {
                    foreach (var ress in _roundss)
                    {
                        DropDownCommon _rounds = new DropDownCommon();
                        _rounds.Id = ress.Id;
                        _rounds.Title = ress.Title;
                        RoundList.Add(_rounds);
                    }
                    dropdownChangedListOut.RoundList = RoundList;
                }
                if (_timeslotss != null)
                {
                    foreach (var ress in _timeslotss)
                    {
                        DropDownCommon _timeSlot = new DropDownCommon();
                        _timeSlot.Id = ress.Id;
                        _timeSlot.Title = ress.Title;
                        // Unlike the initial load, each time-slot item here also gets
                        // ApprovalStatusId from the row.
                        _timeSlot.ApprovalStatusId = ress.ApprovalStatusId;
                        TimeSlotList.Add(_timeSlot);
                    }
                    dropdownChangedListOut.TimeSlotList = TimeSlotList;
                }

                // As in the initial load, success is reported even when neither set came back.
                dropdownChangedListOut.StatusCode = 1;
                dropdownChangedListOut.StatusMessage = "Success";
                return dropdownChangedListOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                dropdownChangedListOut.StatusCode = -1;
                dropdownChangedListOut.StatusMessage = "Request failure, please contact to system administrator.";
                return dropdownChangedListOut;
            }
        }
        /// <summary>
        /// Builds an appointment record from the request and inserts it through
        /// AppointmentSchedulingDB. The returned long is turned into a status and message. On
        /// success it also sends notifications to the recipients listed by the notification-detail
        /// procedure.
        /// </summary>
        public async Task<AppointmentSchedulingAddOut> AppointmentSchedulingAdd(AppointmentSchedulingAddIn appointmentSchedulingAddIn)
        {
            AppointmentSchedulingAddOut appointmentSchedulingAddOut = new AppointmentSchedulingAddOut();
            StatusInfo _statusInfo = new StatusInfo();
            try
            {
                AppointmentScheduling Appointmentdata = new AppointmentScheduling();
                Appointmentdata.DoctorEmployeeId = appointmentSchedulingAddIn.DoctorId;
                Appointmentdata.PatientSourceId = appointmentSchedulingAddIn.DependentId;
                Appointmentdata.IsObsolete = false;
                Appointmentdata.PatientSourceTypeId = appointmentSchedulingAddIn.PatientSourceTypeId;
                // FromTime and ToTime are both set to midnight of the current day. The chosen slot
                // is carried separately in TimeslotId.
                Appointmentdata.FromTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
                Appointmentdata.ToTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
                Appointmentdata.OrgId = appointmentSchedulingAddIn.OrgId;
                Appointmentdata.AppointmentDate = appointmentSchedulingAddIn.AppointmentDate;
                Appointmentdata.StoreLocationId = appointmentSchedulingAddIn.StoreLocationId;
                // Examination type 8 takes its setup id from IdHelper.GetIntIdForOrg, as the
                // dropdown queries do. Every other type uses the round chosen in RoundListId; for
                // example, type 3 with RoundListId 12 stores SetupId 12.
                Appointmentdata.SetupId = appointmentSchedulingAddIn.ExaminationType == 8 ? IdHelper.GetIntIdForOrg( appointmentSchedulingAddIn.OrgId,appointmentSchedulingAddIn.ExaminationType) : appointmentSchedulingAddIn.RoundListId;
                Appointmentdata.VisitTypeId = appointmentSchedulingAddIn.VisitTypeId;
                Appointmentdata.CauseId = appointmentSchedulingAddIn.VisitPurposeId;
                Appointmentdata.OtherName = string.Empty;
                Appointmentdata.CompliantRemark = appointmentSchedulingAddIn.CompliantRemark;
                // Age and gender are looked up by dependent id and patient source type through
                // GetAge and GetGender, and their string results are converted to int. A
                // non-numeric value throws FormatException and sends the whole add to the catch
                // block, which returns -1. Month is fixed at 0.
                Appointmentdata.Age = Convert.ToInt32(await GetAge(appointmentSchedulingAddIn.DependentId, appointmentSchedulingAddIn.PatientSourceTypeId));
                Appointmentdata.Month = 0;
                Appointmentdata.GenderId = Convert.ToInt32(await GetGender(appointmentSchedulingAddIn.DependentId, appointmentSchedulingAddIn.PatientSourceTypeId));
                Appointmentdata.Id = appointmentSchedulingAddIn.Id;
                Appointmentdata.CreatedUserId = appointmentSchedulingAddIn.CreatedUserId;
                Appointmentdata.TimeslotId = appointmentSchedulingAddIn.TimeslotId;
                Appointmentdata.AppointmentType = appointmentSchedulingAddIn.AppointmentType;
                // Appointmentdata was just created, so EntryType becomes 1 unless the
                // AppointmentScheduling constructor already set a positive value.
                Appointmentdata.EntryType = Appointmentdata.EntryType > 0 ? Appointmentdata.EntryType : Convert.ToInt16(1);              
                // Only AppointmentType 0 honours IsDirectApprove: it stores 548 when the flag is
                // true and 547 otherwise. Every other type stores 547. ChangeAppointmentStatus
                // treats 548 as the status that sends the approval notice.
                if (appointmentSchedulingAddIn.AppointmentType == 0)
                {
                    Appointmentdata.ApprovalStatusId = appointmentSchedulingAddIn.IsDirectApprove == true ? 548 : 547;
                }
                else
                {
                    Appointmentdata.ApprovalStatusId = 547;
                }
                
                long Result = 0;
                // A positive result is the new appointment id. Zero or a negative value is a code
                // that the branches below turn into a message.
                Result = await appointmentSchedulingDB.CreateAppointmentScheduling(Appointmentdata);
                if (Result > 0)
                {
                    // The notification type sent is 5 for a direct approval and 1 otherwise. The
                    // code reads at most three rows from the first table, and each row supplies an
                    // EmployeeId and a Message.
                    var Notificationdata = await clOnnObj.getDataSetAsync("[sAppointment].[pMobAppointmentNotificationDetailGet]", CommandType.StoredProcedure,
                       new[]
                       {
                    clOnnObj.GetSqlParam("@rAppointmentId", SqlDbType.BigInt, Result.ToString()),
                    clOnnObj.GetSqlParam("@rTypeId", SqlDbType.SmallInt, appointmentSchedulingAddIn.IsDirectApprove ? "5" : "1")
                });
                    if (Notificationdata != null && Notificationdata.Tables.Count > 0 && Notificationdata.Tables[0].Rows.Count > 0)
                    {
                        // Row 0 passes EmployeeId as the creator and DoctorId as the notified
                        // source. Each call is awaited in turn and its StatusInfo is ignored, and
                        // GetPreparedData logs its own failures, so a failed push does not change
                        // the add result.
                        await GetPreparedData(Convert.ToInt64(Notificationdata.Tables[0].Rows[0]["EmployeeId"]), appointmentSchedulingAddIn.OrgId, Convert.ToInt64(Notificationdata.Tables[0].Rows[0]["DoctorId"]), "Request For Appointment", Convert.ToString(Notificationdata.Tables[0].Rows[0]["Message"]), "This is Template");

                        if (Notificationdata.Tables[0].Rows.Count > 1)
                        {
                            // The second row passes its EmployeeId as both the creator and the
                            // source, with the same request subject.
                            await GetPreparedData(Convert.ToInt64(Notificationdata.Tables[0].Rows[1]["EmployeeId"]), appointmentSchedulingAddIn.OrgId, Convert.ToInt64(Notificationdata.Tables[0].Rows[1]["EmployeeId"]), "Request For Appointment", Convert.ToString(Notificationdata.Tables[0].Rows[1]["Message"]), "This is Template");
                        }

                        // A third row is read only for direct approvals. It receives the subject
                        // "Approve Appointment" instead of the request subject.
                        if (appointmentSchedulingAddIn.IsDirectApprove && Notificationdata.Tables[0].Rows.Count > 2)
                        {
                            await GetPreparedData(Convert.ToInt64(Notificationdata.Tables[0].Rows[2]["EmployeeId"]), appointmentSchedulingAddIn.OrgId, Convert.ToInt64(Notificationdata.Tables[0].Rows[2]["EmployeeId"]), "Approve Appointment", Convert.ToString(Notificationdata.Tables[0].Rows[2]["Message"]), "This is Template");
                        }
                    }
                    // StatusCode carries the new appointment id, not 1, so callers must test for a
                    // positive value. For example, an insert that returns 1042 reports StatusCode
                    // 1042.
                    appointmentSchedulingAddOut.StatusCode = Result;
                    appointmentSchedulingAddOut.StatusMessage = "Success";
                }
                else if (Result == -101)
                {
                    // The insert's known negative codes are passed through with their own
                    // messages. Any other non-positive value, including 0, falls to the final
                    // branch and is reported as -200.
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
                    appointmentSchedulingAddOut.StatusCode = -200;
                    appointmentSchedulingAddOut.StatusMessage = "Error in data";
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                appointmentSchedulingAddOut.StatusCode = -1;
                appointmentSchedulingAddOut.StatusMessage = "Request failure, please contact to system administrator.";
                return appointmentSchedulingAddOut;
            }
            return appointmentSchedulingAddOut;
        }
        /// <summary>
        /// Turns each circular recipient into a Notification and hands the whole list to
        /// NotificationService.SendNotificationFCM in a single call.
        /// </summary>
        private async Task<StatusInfo> SendMobileNotification(List<Circular> CircularList, String MessageTitle, String Message, Int64 CircularId, string NotificationTemplate, int NotificationGroup)
        {
            StatusInfo _statusInfo = new StatusInfo();
            if (CircularList != null && CircularList.Count > 0)
            {
                DataSet _mobileNotification = new DataSet();

                List<Notification> _notificationSourceList = new List<Notification>();
                NotificationDetail _notificationDetail = new NotificationDetail();

                for (int i = 0; CircularList.Count > i; i++)
                {
                    Notification _notificationSource = new Notification();
                    _notificationSource.SourceId = CircularList[i].SourceId;
                    _notificationSource.SourceTypeId = CircularList[i].SourceTypeId;
                    _notificationSource.UserId = Convert.ToInt64(CircularList[i].UserId);
                    // Every recipient gets user source type 95, the same value GetPreparedData
                    // stores as SourceTypeId on the circular. UserId and OrgId are converted from
                    // the circular with Convert.ToInt64 and Convert.ToInt32.
                    _notificationSource.UserSourceTypeId = 95;
                    _notificationSource.OrgId = Convert.ToInt32(CircularList[i].OrgId);
                    _notificationSourceList.Add(_notificationSource);
                }
                // A new NotificationService is created for each send from the same three injected
                // options. Exceptions from it are not caught here; in this class they reach the
                // catch block of GetPreparedData.
                NotificationService _notificationService = new NotificationService(strConnectionString,configuration,appSettings);
                _statusInfo = await _notificationService.SendNotificationFCM(4, 0, MessageTitle, Message, _notificationSourceList, _notificationDetail, CircularId, NotificationTemplate, NotificationGroup);
            }
            else
            {
                // A null or empty list sends nothing and returns StatusId -1 with a text saying
                // that push notification is not active.
                _statusInfo.StatusId = -1;
                _statusInfo.StatusText = "Not Activate Push Notification for Mobile..!";
                return _statusInfo;
            }
            return _statusInfo;
        }
        /// <summary>
        /// Lists an employee's appointments, filtered by status, visit purpose, store and employee
        /// code. Those four filters are passed to GetSqlParam as they are, while OrgId and
        /// EmployeeId are converted with ToString.
        /// </summary>
        public async Task<AppointmentScheduleListOut> GetAppointmentScheduleList(AppointmentScheduleListIn appointmentScheduleListIn)
        {
            AppointmentScheduleListOut appointmentScheduleOut = new AppointmentScheduleListOut();
            List<AppointmentScheduleList> appointmentScheduleList = new List<AppointmentScheduleList>();
            try
            {
                appointmentScheduleList = (await clOnnObj.ExecuteSQLAsync<AppointmentScheduleList>("[sAppointment].[pMobAppointmentListGet]", CommandType.StoredProcedure, new SqlParameter[]
                {
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, appointmentScheduleListIn.OrgId.ToString()),
                    clOnnObj.GetSqlParam("@rEmployeeId", SqlDbType.Int, appointmentScheduleListIn.EmployeeId.ToString()),
                    clOnnObj.GetSqlParam("@rStatusId", SqlDbType.Int, appointmentScheduleListIn.StatusId),
                    clOnnObj.GetSqlParam("@rVisitPurposeId", SqlDbType.Int, appointmentScheduleListIn.VisitPurposeId),
                    clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, appointmentScheduleListIn.StoreLocationId),
                    clOnnObj.GetSqlParam("@rEmpCode", SqlDbType.Int, appointmentScheduleListIn.EmpCode),
                })).ToList();

                // An empty list gives -101 and no list. On success the rows are attached
                // unchanged.
                if (appointmentScheduleList.Count == 0 || appointmentScheduleList == null)
                {
                    appointmentScheduleOut.StatusCode = -101;
                    appointmentScheduleOut.StatusMessage = "Data Not Found";
                    return appointmentScheduleOut;
                }
                else
                {
                    appointmentScheduleOut.StatusCode = 1;
                    appointmentScheduleOut.StatusMessage = "Success";
                    appointmentScheduleOut.AppointmentScheduleList = appointmentScheduleList;
                    return appointmentScheduleOut;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                appointmentScheduleOut.StatusCode = -1;
                appointmentScheduleOut.StatusMessage = "Request failure, please contact to system administrator.";
                return appointmentScheduleOut;
            }
        }
        /// <summary>
        /// Lists a doctor's appointments between two dates with the same filters. Both dates are
        /// sent as yyyy-MM-dd strings, so any time of day on FromDate or ToDate is dropped.
        /// </summary>
        public async Task<AppointmentListByDoctorIdOut> GetAppointmentListByDoctorId(AppointmentListByDoctorIdIn appointmentScheduleListIn)
        {
           AppointmentListByDoctorIdOut appointmentScheduleOut = new AppointmentListByDoctorIdOut();
            List<AppointmentListByDoctorId> appointmentScheduleList = new List<AppointmentListByDoctorId>();
            try
            {
                appointmentScheduleList = (await clOnnObj.ExecuteSQLAsync<AppointmentListByDoctorId>("[sAppointment].[pMobAppointmentListByDoctorId]", CommandType.StoredProcedure, new SqlParameter[]
                {
                    clOnnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, appointmentScheduleListIn.DoctorId.ToString()),
                    clOnnObj.GetSqlParam("@rFromDate", SqlDbType.Date, appointmentScheduleListIn.FromDate.ToString("yyyy-MM-dd")),
                    clOnnObj.GetSqlParam("@rToDate", SqlDbType.Date, appointmentScheduleListIn.ToDate.ToString("yyyy-MM-dd")),
                    clOnnObj.GetSqlParam("@rStatusId", SqlDbType.Int, appointmentScheduleListIn.StatusId),
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, appointmentScheduleListIn.OrgId),
                    clOnnObj.GetSqlParam("@rVisitPurposeId", SqlDbType.Int, appointmentScheduleListIn.VisitPurposeId),
                    clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, appointmentScheduleListIn.StoreLocationId),
                    clOnnObj.GetSqlParam("@rEmpCode", SqlDbType.Int, appointmentScheduleListIn.EmpCode)
                })).ToList();

                // Unlike the other list methods, this one attaches the empty list even with -101,
                // so the client receives an empty collection rather than none.
                if (appointmentScheduleList.Count == 0 || appointmentScheduleList == null)
                {
                    appointmentScheduleOut.StatusCode = -101;
                    appointmentScheduleOut.StatusMessage = "Data Not Found";
                    appointmentScheduleOut.AppointmentListByDoctorId = appointmentScheduleList;
                    return appointmentScheduleOut;
                }
                
                    appointmentScheduleOut.StatusCode = 1;
                    appointmentScheduleOut.StatusMessage = "Success";
                    appointmentScheduleOut.AppointmentListByDoctorId = appointmentScheduleList;
                    return appointmentScheduleOut;
                
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                appointmentScheduleOut.StatusCode = -1;
                appointmentScheduleOut.StatusMessage = "Request failure, please contact to system administrator.";
                return appointmentScheduleOut;
            }
        }
        /// <summary>
        /// Sets an appointment's approval status, cancel reason and meeting details in one inline
        /// UPDATE. When exactly one row changed, it notifies the employee returned by the
        /// notification-detail procedure for the new status.
        /// </summary>
        public async Task<CommonDataOut> ChangeAppointmentStatus(ChangeAppointmentStatusIn approveAppointmentStatusIn)
        {
            AppointmentListByDoctorIdOut appointmentScheduleOut = new AppointmentListByDoctorIdOut();
            CommonDataOut commonDataOut = new CommonDataOut();
            StatusInfo _statusInfo = new StatusInfo();
            try
            {
                string strQry = string.Empty;
                // The WHERE clause also requires the doctor and org to match. A request for
                // another doctor's appointment updates no row and ends with -101.
                strQry = "Update sAppointment.tAppointment set ApprovalStatusId=@rStatusId,CancelReason=@rCancelReason,MeetingId=@rMeetingId,MeetingPassword=@rMeetingPassword,IsMeetingCreated=@rIsMeetingCreated where Id=@rAppointmentId and DoctorEmployeeId=@rDoctorId and OrgId=@rOrgId";
                
                // DoctorId is bound as NVarChar and compared with DoctorEmployeeId, so SQL Server
                // converts it for the comparison. IsMeetingCreated is true only when MeetingId is
                // neither null nor empty, so sending no meeting id also clears the flag.
                int _rowAffected = await clOnnObj.ExecuteDMLSQLAsync(strQry, CommandType.Text,
                    new[]
                    {
                        clOnnObj.GetSqlParam("@rAppointmentId", SqlDbType.BigInt,approveAppointmentStatusIn.AppointmentId.ToString()),
                        clOnnObj.GetSqlParam("@rDoctorId", SqlDbType.NVarChar, approveAppointmentStatusIn.DoctorId.ToString()),
                        clOnnObj.GetSqlParam("@rStatusId", SqlDbType.Int, approveAppointmentStatusIn.StatusId.ToString()),
                        clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, approveAppointmentStatusIn.OrgId.ToString()),
                        clOnnObj.GetSqlParam("@rCancelReason", SqlDbType.NVarChar, approveAppointmentStatusIn.CancelReason),
                        clOnnObj.GetSqlParam("@rMeetingId", SqlDbType.NVarChar, approveAppointmentStatusIn.MeetingId),
                        clOnnObj.GetSqlParam("@rMeetingPassword", SqlDbType.NVarChar, approveAppointmentStatusIn.MeetingPassword),
                        approveAppointmentStatusIn.MeetingId == null || approveAppointmentStatusIn.MeetingId == "" ? clOnnObj.GetSqlParam("@rIsMeetingCreated", SqlDbType.Bit, "false") : clOnnObj.GetSqlParam("@rIsMeetingCreated", SqlDbType.Bit, "true"),
                   });


                // Any affected-row count other than one, including zero, is treated as not found.
                if (_rowAffected == 1)
                {
                    // This read repeats the same id, doctor and org filter. The code only checks
                    // that a row comes back before it asks for notification details.
                    strQry = "select PatientSourceId from sAppointment.tAppointment where Id=@rAppointmentId and DoctorEmployeeId=@rDoctorId and OrgId=@rOrgId";
                    var NotificationData = await clOnnObj.getDataSetAsync(strQry, CommandType.Text,
                       new[]
                       {
                    clOnnObj.GetSqlParam("@rAppointmentId", SqlDbType.BigInt, approveAppointmentStatusIn.AppointmentId.ToString()),
                    clOnnObj.GetSqlParam("@rDoctorId", SqlDbType.NVarChar, approveAppointmentStatusIn.DoctorId.ToString()),
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, approveAppointmentStatusIn.OrgId.ToString())
                                });
                    if (NotificationData != null && NotificationData.Tables[0].Rows.Count > 0)
                    {
                        // Status 548 maps to notification type 2 and 549 maps to type 3. Any other
                        // status leaves type 0, and notification details are still requested with
                        // that type.
                        short typeId = 0;
                        if(approveAppointmentStatusIn.StatusId == 548){
                            typeId = 2;
                        }
                        else if (approveAppointmentStatusIn.StatusId == 549)
                        {
                            typeId = 3;
                        }
                        var AppointmentNotificationData = await clOnnObj.getDataSetAsync("[sAppointment].[pMobAppointmentNotificationDetailGet]", CommandType.StoredProcedure,
                       new[]
                       {
                    clOnnObj.GetSqlParam("@rAppointmentId", SqlDbType.BigInt, approveAppointmentStatusIn.AppointmentId.ToString()),
                    clOnnObj.GetSqlParam("@rTypeId", SqlDbType.SmallInt, (int)typeId)
                });

                    // Only the first row is used, and its EmployeeId is both the creator and the
                    // notified source. The subject is "Approve Appointment" for type 2 and "Cancel
                    // Appointment" for every other type, including 0.
                    if (AppointmentNotificationData != null && AppointmentNotificationData.Tables[0].Rows.Count > 0)
                    {
                        await GetPreparedData(Convert.ToInt64(AppointmentNotificationData.Tables[0].Rows[0]["EmployeeId"]), approveAppointmentStatusIn.OrgId, Convert.ToInt64(AppointmentNotificationData.Tables[0].Rows[0]["EmployeeId"]), typeId==2? "Approve Appointment": "Cancel Appointment", Convert.ToString(AppointmentNotificationData.Tables[0].Rows[0]["Message"]), "This is Template");
                    }
                    }
                    // Success is reported once the update touched one row, whether or not a
                    // notification was found or sent.
                    commonDataOut.StatusCode = 1;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.StatusCode = -101;
                    commonDataOut.StatusMessage = "No Data Found";
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -1;
                commonDataOut.StatusMessage = "Request failure, please contact to system administrator.";
            }
            return commonDataOut;
        }

        /// <summary>
        /// Records a circular with one recipient and then pushes it. The header carries the
        /// subject, message, current start time and creator, and the single source entry names the
        /// recipient. The id returned by CreateCircular links the push to the stored circular.
        /// </summary>
        public async Task<StatusInfo> GetPreparedData(Int64 CreatedUserId, Int32 OrgId, Int64 SourceId, string Subject, string Message, string Template)
        {
            StatusInfo _statusInfo = new StatusInfo();
            try
            {
                long CircularId = 0;
                Circular _circular;

                Circular _circularObject = new Circular();
                List<Circular> SourceList = new List<Circular>();

                _circularObject.CircularId = 0;
                _circularObject.Title = Subject;
                _circularObject.Remark = Message;
                _circularObject.StartDate = DateTime.Now;
                _circularObject.CreatedUserId = CreatedUserId;
                _circularObject.OrgId = OrgId;

                _circular = new Circular();
                // CircularId is still 0 when it is copied into the source entry. The real id is
                // known only after CreateCircular returns, and it is passed to
                // SendMobileNotification separately.
                _circular.CircularId = CircularId;
                _circular.SourceId = Convert.ToInt64(SourceId);
                // SourceTypeId 95 matches the UserSourceTypeId that SendMobileNotification sets on
                // each Notification.
                _circular.SourceTypeId = 95;
                _circular.IsDeleted = false;
                _circular.OrgId = OrgId;
                _circular.UserSourceId = CreatedUserId;

                SourceList.Add(_circular);

                // Storing the circular comes first and the push second, and the push uses the
                // returned id. A failure in either step is only logged; the method then returns
                // the StatusInfo as it stood, which is a new default object if the push never
                // completed.
                CircularId = await _circularDB.CreateCircular(_circularObject, SourceList);
                _statusInfo = await SendMobileNotification(SourceList, Subject, Message, CircularId, Template, 0);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return _statusInfo;
        }
        /// <summary>
        /// Records that a meeting has started or completed. Both queries match only rows with
        /// IsMeetingCreated=1, which ChangeAppointmentStatus sets when a meeting id is supplied. A
        /// completed meeting also moves ApprovalStatusId to 550.
        /// </summary>
        public async Task<CommonDataOut> UpdateAppointmentMeetingStatus(UpdateAppointmentMeetingStatusIn updateAppointmentMeetingStatusIn)
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                string strQry = string.Empty;
                if (updateAppointmentMeetingStatusIn.IsCompleted == true)
                {
                    strQry = "Update sAppointment.tAppointment set IsMeetingStarted=@rIsMeetingStarted,IsCompleted=@rIsCompleted" + (updateAppointmentMeetingStatusIn.IsCompleted==true ? ",ApprovalStatusId=550 " : " ") + "where Id=@rAppointmentId and DoctorEmployeeId=@rDoctorId and OrgId=@rOrgId and IsMeetingCreated=1";
                }
                              
                else
                {
                    strQry = "Update sAppointment.tAppointment set IsMeetingStarted=@rIsMeetingStarted,IsCompleted=@rIsCompleted where Id=@rAppointmentId and DoctorEmployeeId=@rDoctorId and OrgId=@rOrgId and IsMeetingCreated=1";
                }
                // DoctorId is bound as BigInt here, unlike the NVarChar binding in
                // ChangeAppointmentStatus. Both flags are sent as the bool ToString values, True
                // or False.
                int _rowAffected = await clOnnObj.ExecuteDMLSQLAsync(strQry, CommandType.Text,
                    new[]
                    {
                        clOnnObj.GetSqlParam("@rAppointmentId", SqlDbType.BigInt,updateAppointmentMeetingStatusIn.AppointmentId.ToString()),
                        clOnnObj.GetSqlParam("@rDoctorId", SqlDbType.BigInt, updateAppointmentMeetingStatusIn.DoctorId.ToString()),
                        clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, updateAppointmentMeetingStatusIn.OrgId.ToString()),
                        clOnnObj.GetSqlParam("@rIsMeetingStarted", SqlDbType.Bit, updateAppointmentMeetingStatusIn.IsMeetingStarted.ToString()),
                        clOnnObj.GetSqlParam("@rIsCompleted", SqlDbType.Bit, updateAppointmentMeetingStatusIn.IsCompleted.ToString()),
                   });
                
                
                // Zero rows can come from a wrong id, doctor or org, or from a meeting that was
                // never created. All of these give the same -101 message.
                if (_rowAffected == 1)
                {
                    commonDataOut.StatusCode = 1;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.StatusCode = -101;
                    commonDataOut.StatusMessage = "Meeting has not been created.";
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -1;
                commonDataOut.StatusMessage = "Request failure, please contact to system administrator.";
            }
            return commonDataOut;
        }

        /// <summary>
        /// Returns the age procedure's scalar as a string, and AppointmentSchedulingAdd converts it
        /// to int. There is no try/catch, so database errors reach the caller. Type is bound as
        /// BigInt although it is an int.
        /// </summary>
        public async Task<string> GetAge(long EmpId, int Type)
        {
            return (Convert.ToString(await clOnnObj.ExecuteSQLScalarAsync("[sHrm].[pGetAgeByTypeAndId]", CommandType.StoredProcedure, new SqlParameter[]
                    {
                        clOnnObj.GetSqlParam("@rId", SqlDbType.BigInt, EmpId.ToString()),
                        clOnnObj.GetSqlParam("@rType", SqlDbType.BigInt, Type.ToString())
                    })));
        }
        /// <summary>
        /// Has the same shape as GetAge, but returns the gender id from its own procedure.
        /// </summary>
        public async Task<string> GetGender(long EmpId, int Type)
        {
            return (Convert.ToString(await clOnnObj.ExecuteSQLScalarAsync("[sHrm].[pGetGenderIdByTypeAndId]", CommandType.StoredProcedure, new SqlParameter[]
                    {
                        clOnnObj.GetSqlParam("@rId", SqlDbType.BigInt, EmpId.ToString()),
                        clOnnObj.GetSqlParam("@rType", SqlDbType.BigInt, Type.ToString())
                    })));
        }

        /// <summary>
        /// Loads dashboard details for an employee. Only EmployeeId and OrgId are read from the
        /// StoreLocationListIn argument.
        /// </summary>
        public async Task<EmployeeDashboardDetailsOut> getEmployeeHealthDataList(StoreLocationListIn appointmentScheduleListIn)
        {
            EmployeeDashboardDetailsOut EmployeeDashboarOut = new EmployeeDashboardDetailsOut();
            List<EmployeeDashboardDetails> _EmployeeDashboardDetails = new List<EmployeeDashboardDetails>();
            try
            {
                _EmployeeDashboardDetails = (await clOnnObj.ExecuteSQLAsync<EmployeeDashboardDetails>("shrm.PEmpDashboardDetailGet", CommandType.StoredProcedure, new SqlParameter[]
                {
                    clOnnObj.GetSqlParam("@rEmpId", SqlDbType.Int, appointmentScheduleListIn.EmployeeId.ToString()),
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, appointmentScheduleListIn.OrgId.ToString()),
                })).ToList();

                if (_EmployeeDashboardDetails.Count == 0 || _EmployeeDashboardDetails == null)
                {
                    EmployeeDashboarOut.StatusCode = -101;
                    EmployeeDashboarOut.StatusMessage = "Data Not Found";
                    return EmployeeDashboarOut;
                }
                else
                {
                    // Only the first record's PreviousOPDVisit is rewritten: paragraph tags become
                    // table rows and span tags become cells. For example, <p><span>A</span></p>
                    // becomes <tr><td>A</td></tr>. Because only the opening prefixes <p and <span
                    // are replaced, tag attributes are kept. Later records are left as returned.
                    if (!String.IsNullOrEmpty(_EmployeeDashboardDetails[0].PreviousOPDVisit))
                    {
                        _EmployeeDashboardDetails[0].PreviousOPDVisit = _EmployeeDashboardDetails[0].PreviousOPDVisit.Replace("<p", "<tr").Replace("</p>", "</tr>").Replace("<span", "<td").Replace("</span>", "</td>");
                    }
                    EmployeeDashboarOut.StatusCode = 1;
                    EmployeeDashboarOut.StatusMessage = "Success";
                    EmployeeDashboarOut.EmployeeDashboardDetailOut = _EmployeeDashboardDetails;
                    return EmployeeDashboarOut;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                EmployeeDashboarOut.StatusCode = -1;
                EmployeeDashboarOut.StatusMessage = "Request failure, please contact to system administrator.";
                return EmployeeDashboarOut;
            }
        }
        /// <summary>
        /// Identical to getEmployeeHealthDataList except for the procedure it calls, and it applies
        /// the same HTML rewrite to the first record.
        /// </summary>
        public async Task<EmployeeDashboardDetailsOut> GetEmployeeMHIDetailDashboard(StoreLocationListIn appointmentScheduleListIn)
        {
            EmployeeDashboardDetailsOut EmployeeDashboarOut = new EmployeeDashboardDetailsOut();
            List<EmployeeDashboardDetails> _EmployeeDashboardDetails = new List<EmployeeDashboardDetails>();
            try
            {
                _EmployeeDashboardDetails = (await clOnnObj.ExecuteSQLAsync<EmployeeDashboardDetails>("[sWellness].[PGetEmployeeMHIDetailDashboard]", CommandType.StoredProcedure, new SqlParameter[]
                {
                    clOnnObj.GetSqlParam("@rEmpId", SqlDbType.Int, appointmentScheduleListIn.EmployeeId.ToString()),
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, appointmentScheduleListIn.OrgId.ToString()),
                })).ToList();

                if (_EmployeeDashboardDetails.Count == 0 || _EmployeeDashboardDetails == null)
                {
                    EmployeeDashboarOut.StatusCode = -101;
                    EmployeeDashboarOut.StatusMessage = "Data Not Found";
                    return EmployeeDashboarOut;
                }

                
                    if (!String.IsNullOrEmpty(_EmployeeDashboardDetails[0].PreviousOPDVisit))
                    {
                        _EmployeeDashboardDetails[0].PreviousOPDVisit = _EmployeeDashboardDetails[0].PreviousOPDVisit.Replace("<p", "<tr").Replace("</p>", "</tr>").Replace("<span", "<td").Replace("</span>", "</td>");
                    }
                    EmployeeDashboarOut.StatusCode = 1;
                    EmployeeDashboarOut.StatusMessage = "Success";
                    EmployeeDashboarOut.EmployeeDashboardDetailOut = _EmployeeDashboardDetails;
                    return EmployeeDashboarOut;
                
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                EmployeeDashboarOut.StatusCode = -1;
                EmployeeDashboarOut.StatusMessage = "Request failure, please contact to system administrator.";
                return EmployeeDashboarOut;
            }
        }
        /// <summary>
        /// Reads one appointment with its time slot and examination main type by id and org. It
        /// returns the raw DataSet, or null after logging an error, so callers must check for null.
        /// </summary>
        public async Task<DataSet> GetAppointmentDetails(AppointmentScheduleListIn appointmentScheduleListIn)
        {
            try
            {
                string strQry = @"select AA.Id,AA.SetupId,AA.PatientSourceId,AA.DoctorEmployeeId,AA.AppointmentDate,TSM.Id as TimeSlotId";
                strQry += ",TSM.FromTime,TSM.ToTime,AA.AppointmentRemark,AA.CompliantRemark,AA.AppointmentType,MTM.Id as MainTypeId,MTM.Title as MainTypeTitle";

                strQry += ",AA.FollowUpDate from sAppointment.tAppointment AA";
                strQry += @" Left Join sAppointment.tTimeSlotMaster TSM on TSM.Id = AA.TimeSlotId";

                // The main type is reached in two steps, from setup to sub type to main type. Left
                // joins keep the appointment row when any link is missing, and the joined columns
                // are then null.
                strQry += @" Left Join sExamination.tSetupMaster SM on SM.Id = AA.SetupId";
                strQry += @" Left Join sExamination.tSubTypeMaster STM on SM.SubTypeId=STM.Id";
                strQry += @" Left Join sExamination.tMainTypeMaster MTM on STM.MainTypeId=MTM.Id";

                
                // Only the appointment id and org filter the row; no doctor or employee condition
                // is applied.
                strQry += @" where AA.Id = @rId and AA.OrgId = @rOrgId ";

                return await clOnnObj.getDataSetAsync(strQry, CommandType.Text,
                    new[]
                    {
                        clOnnObj.GetSqlParam("@rId", SqlDbType.BigInt, appointmentScheduleListIn.Id.ToString()),
                        clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, appointmentScheduleListIn.OrgId.ToString())
                    });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

                return null;
            }
        }
        /// <summary>
        /// Lists an appointment's documents. The procedure receives the current user's read and
        /// delete rights and a storage-mode code. It returns null after logging any error.
        /// </summary>
        public async Task<DataSet> GetAppointmentDocuments(long appointmentId,int OrgId)
        {
            try
            {
                var _uploadConfig = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
                // Both permissions are checked against the Incident.IncidentDocument task, so
                // appointment documents follow that task's rights.
                var _isReadPermission = SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.Incident.IncidentDocument, PermissionType.Read);
                var _isDeletePermission = SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.Incident.IncidentDocument, PermissionType.Delete);
                string confVal;
                // The upload setting is turned into a code: "Local Drive" gives 1, "Different
                // Drive" gives 2, and any other text gives 3. A null setting makes ToString throw,
                // and the method then returns null after logging.
                if (_uploadConfig == "Local Drive") { confVal = "1";  }
                else if (_uploadConfig == "Different Drive") { confVal = "2"; }
                else { confVal = "3"; }
                return await clOnnObj.getDataSetAsync("sAppointment.pAppointmentDocumentsGet", CommandType.StoredProcedure,
                    new[]
                    {
                        clOnnObj.GetSqlParam("@rAppointmentId", SqlDbType.BigInt, appointmentId.ToString()),
                        clOnnObj.GetSqlParam("@rReadPermission", SqlDbType.Bit,_isReadPermission.ToString()),
                        clOnnObj.GetSqlParam("@rDeletePermission", SqlDbType.Bit,_isDeletePermission.ToString()),
                        clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId),
                        clOnnObj.GetSqlParam("@rConfVal", SqlDbType.Int, confVal.ToString())
                    });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Deletes a document by its id together with the owning appointment id, and returns the
        /// procedure's scalar alongside a message.
        /// </summary>
        public async Task<Tuple<int, string>> DeleteAppointmentDocument(int Id, long AppointmentId)
        {
            int _statusCode = 0;
            string _statusMessage = string.Empty;
            try
            {
                _statusCode = Convert.ToInt32(await clOnnObj.ExecuteSQLScalarAsync("[sAppointment].[pAppointmentDocumentDelete]", CommandType.StoredProcedure,
                    new[]
                    {
                        clOnnObj.GetSqlParam("@rId", SqlDbType.Int, Id),
                        clOnnObj.GetSqlParam("@rAppointmentId", SqlDbType.BigInt, AppointmentId.ToString()),
                    }));
                // A positive scalar means success, -101 means no matching record, and any other
                // value is a delete error. If an exception occurs, the code stays 0 and carries
                // the generic failure message.
                if (_statusCode > 0)
                {
                    _statusMessage = "Success";
                }
                else if (_statusCode == -101)
                {
                    _statusMessage = "No record found!!!";
                }
                else
                {
                    _statusMessage = "Error in Deleting";
                }
            }
            catch (Exception ex)
            {
                _statusMessage = "Request failure, please contact to system administrator.";
                Serilog.Log.Error(ex, ex.Message);
            }

            return new Tuple<int, string>(_statusCode, _statusMessage);
        }
        /// <summary>
        /// Lists the doctors at a store for an org as dropdown items. An empty result gives -101
        /// without a list.
        /// </summary>
        public async Task<DoctorDropdownListOut> GetDoctorDropDownByStoreLocation(DoctorDropdownListIn dropdownListIn)
        {
            DoctorDropdownListOut doctorDropdownList = new DoctorDropdownListOut();
            List<DropDownCommon> DoctorTypeList = new List<DropDownCommon>();
            try
            {
                DoctorTypeList = (await clOnnObj.ExecuteSQLAsync<DropDownCommon>("[sCommon].[pDoctorByStoreLocationGet]", CommandType.StoredProcedure, new SqlParameter[]
                {
                    clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, dropdownListIn.StoreLocationId.ToString()),
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, dropdownListIn.OrgId.ToString()),
                    
                })).ToList();

                if (DoctorTypeList.Count == 0 || DoctorTypeList == null)
                {
                    doctorDropdownList.StatusCode = -101;
                    doctorDropdownList.StatusMessage = "Data Not Found";
                    return doctorDropdownList;
                }

                doctorDropdownList.StatusCode = 1;
                doctorDropdownList.StatusMessage = "Success";
                doctorDropdownList.DoctorList = DoctorTypeList;
                return doctorDropdownList;


               
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                doctorDropdownList.StatusCode = -1;
                doctorDropdownList.StatusMessage = "Request failure, please contact to system administrator.";
                return doctorDropdownList;
            }
        }

        
    }
}
