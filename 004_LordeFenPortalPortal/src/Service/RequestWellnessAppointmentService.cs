/*
 * Runs the portal's wellness appointment workflow against SQL Server: it reads dropdowns,
 * schedules and documents through stored procedures, creates appointments and changes their
 * approval status. Every data-access helper is an expression-bodied property that builds a new
 * object from the injected connection strings on each access, so no connection object is kept
 * between calls. Creating an appointment or changing its status reads recipient rows from a
 * notification-detail procedure and passes each one to GetPreparedData. GetPreparedData saves a
 * circular and then pushes a mobile notification through SendMobileNotification. A newly created
 * appointment also triggers an alert through SendRequestAppointmentMail. Most public methods catch
 * exceptions, log them and report a status code instead of throwing: -1 for a failure and -101 for
 * no data.
 */
using System.Data;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.CommunicationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.Communication.CommunicationBL;
using LordeFen.Infrastructure.Business.Communication.CommunicationDA;
using LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA;
using LordeFen.Infrastructure.Component.Alert.AlertNotification;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Portal.Portal.Service;

/// <summary>
/// Holds only the injected options and configuration, and creates each data-access object on
/// demand, so an instance keeps no per-request data between calls.
/// </summary>
public class RequestWellnessAppointmentService
{
    /// <summary>
    /// Options holding the connection strings that every helper property below is built from.
    /// </summary>
    private readonly IOptions<ConnectionStrings> strConnectionString;
    private readonly IOptions<AppSettings> appSettings;
    private readonly IConfiguration configuration;

    /// <summary>
    /// Only stores the injected options. No database work happens until a method touches one of the
    /// helper properties.
    /// </summary>
    public RequestWellnessAppointmentService(
        IOptions<ConnectionStrings> _strConnectionString,
        IConfiguration _configuration,
        IOptions<AppSettings> _appSettings)
    {
        strConnectionString = _strConnectionString;
        configuration = _configuration;
        appSettings = _appSettings;
    }

    /// <summary>
    /// Builds a new instance on every read. AppointmentWellnessSchedulingAdd is the only caller,
    /// and it uses it to save the appointment.
    /// </summary>
    private RequestWellnessAppointmentDB appointmentSchedulingDB =>
        new(strConnectionString);

    /// <summary>
    /// Builds a new instance on every mention. Even within one statement, the instance that builds
    /// the SqlParameters is not the one that runs the command.
    /// </summary>
    public clConn clOnnObj => new(strConnectionString);

    /// <summary>
    /// Builds a new instance on every read. GetPreparedData uses it to save the circular before the
    /// push notification is sent.
    /// </summary>
    private CircularDB _circularDB => new(strConnectionString);

    /// <summary>
    /// Built with the connection strings, configuration and app settings.
    /// SendRequestAppointmentMail is its only user.
    /// </summary>
    private AlertNotification AlertNotificationClient
        => new(strConnectionString, configuration, appSettings);

    /// <summary>
    /// Returns the visit-purpose dropdown data set for one organisation.
    /// </summary>
    public async Task<DataSet> GetWellnessVisitPurposeDropdown(int OrgId)
    {
        // On an exception the method returns this empty DataSet, which has no tables, instead of
        // null. GetWellnessAppointmentDocuments returns null in the same case.
        DataSet ds = new();

        try
        {
            ds = await clOnnObj.getDataSetAsync("[sExamination].[pGetWellnessVisitPurposeDropdown]",
                CommandType.StoredProcedure,
                new SqlParameter[]
                {
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId),
                });

            return ds;
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }

        return ds;
    }

    /// <summary>
    /// Returns StatusCode 1 with the doctor list for a store location and organisation. It returns
    /// -101 when the procedure gives no rows and -1 after a logged exception.
    /// </summary>
    public async Task<DoctorDropdownListOut> GetWellnessDoctorDropDownByStoreLocation(
        DoctorDropdownListIn dropdownListIn)
    {
        var doctorDropdownList = new DoctorDropdownListOut();
        var doctorList = new List<DropDownCommon>();

        try
        {
            // The ids are passed as strings while the parameters are declared as SqlDbType.Int.
            doctorList = (await clOnnObj.ExecuteSQLAsync<DropDownCommon>("[sCommon].[pWellnessDoctorByStoreLocationGet]",
                CommandType.StoredProcedure,
                new SqlParameter[]
                {
                    clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,
                        dropdownListIn.StoreLocationId.ToString()),
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int,
                        dropdownListIn.OrgId.ToString())
                })).ToList();

            // An empty result returns here with -101 and leaves DoctorList unassigned.
            if (doctorList.Count == 0 || doctorList == null)
            {
                doctorDropdownList.StatusCode = -101;
                doctorDropdownList.StatusMessage = "Data Not Found";
                return doctorDropdownList;
            }

            doctorDropdownList.StatusCode = 1;
            doctorDropdownList.StatusMessage = "Success";
            doctorDropdownList.DoctorList = doctorList;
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

    /// <summary>
    /// Lists wellness appointments for an employee, filtered by status, visit purpose, store
    /// location and employee code. It uses the same 1 / -101 / -1 status convention as the doctor
    /// dropdown.
    /// </summary>
    public async Task<AppointmentScheduleListOut> GetWellnessAppointmentScheduleList(
        AppointmentScheduleListIn appointmentScheduleListIn)
    {
        var appointmentScheduleOut = new AppointmentScheduleListOut();
        var appointmentScheduleListOut = new List<AppointmentScheduleList>();

        try
        {
            // OrgId and EmployeeId are passed as strings. The remaining filters are passed as
            // their raw values.
            appointmentScheduleListOut =
                (await clOnnObj.ExecuteSQLAsync<AppointmentScheduleList>(
                    "[sWellness].[pMobWellnessAppointmentListGet]", CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                        clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, appointmentScheduleListIn.OrgId.ToString()),
                        clOnnObj.GetSqlParam("@rEmployeeId", SqlDbType.Int,
                            appointmentScheduleListIn.EmployeeId.ToString()),
                        clOnnObj.GetSqlParam("@rStatusId", SqlDbType.Int, appointmentScheduleListIn.StatusId),
                        clOnnObj.GetSqlParam("@rVisitPurposeId", SqlDbType.Int,
                            appointmentScheduleListIn.VisitPurposeId),
                        clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,
                            appointmentScheduleListIn.StoreLocationId),
                        clOnnObj.GetSqlParam("@rEmpCode", SqlDbType.Int, appointmentScheduleListIn.EmpCode)
                    })).ToList();

            // Unlike GetWellnessAppointmentListByDoctorId, the no-data path does not assign the
            // empty list to the result.
            if (appointmentScheduleListOut.Count == 0 || appointmentScheduleListOut == null)
            {
                appointmentScheduleOut.StatusCode = -101;
                appointmentScheduleOut.StatusMessage = "Data Not Found";
                return appointmentScheduleOut;
            }

            appointmentScheduleOut.StatusCode = 1;
            appointmentScheduleOut.StatusMessage = "Success";
            appointmentScheduleOut.AppointmentScheduleList = appointmentScheduleListOut;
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
    /// Loads the documents attached to one appointment. The upload-storage setting is turned into a
    /// numeric code for the procedure, and the method returns null when anything throws.
    /// </summary>
    public async Task<DataSet> GetWellnessAppointmentDocuments(long appointmentId, int OrgId)
    {
        try
        {
            string uploadConfiguration =
                ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
            // Both permission flags stay false, so the procedure is always called with read and
            // delete permission off.
            bool ReadPermission = false;
            bool DeletePermission = false;
            string conf;
            // Maps the setting text to the code in @rConfVal. For example, "Local Drive" gives 1
            // and "Different Drive" gives 2. Any other text, including a differently cased match,
            // gives 3.
            if (uploadConfiguration == "Local Drive")
                conf = "1";
            else if (uploadConfiguration == "Different Drive")
                conf = "2";
            else
                conf = "3";
            // The bit parameters receive the strings "False" from bool.ToString.
            DataSet ds = await clOnnObj.getDataSetAsync(
                "[sWellness].[pWellnessAppointmentDocumentsGet]",
                CommandType.StoredProcedure,
                new SqlParameter[]
                {
                    clOnnObj.GetSqlParam("@rAppointmentId", SqlDbType.BigInt, appointmentId.ToString()),
                    clOnnObj.GetSqlParam("@rReadPermission", SqlDbType.Bit, ReadPermission.ToString()),
                    clOnnObj.GetSqlParam("@rDeletePermission", SqlDbType.Bit, DeletePermission.ToString()),
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId),
                    clOnnObj.GetSqlParam("@rConfVal", SqlDbType.Int, conf.ToString())
                });
            return ds;
        }
        catch (Exception e)
        {
            Log.Error(e, e.Message);
        }

        // Reached only after the catch, so callers must handle a null DataSet.
        return null;
    }

    /// <summary>
    /// Builds an AppointmentScheduling record from the request and fills age and gender from two
    /// scalar lookups. It picks the approval status and saves the record. A positive result is the
    /// new appointment id, which then drives the notifications and the alert. Each negative result
    /// is mapped to its own status message.
    /// </summary>
    public async Task<AppointmentSchedulingAddOut> AppointmentWellnessSchedulingAdd(
        AppointmentSchedulingAddIn appointmentSchedulingAddIn)
    {
        var appointmentSchedulingAddOut = new AppointmentSchedulingAddOut();
        try
        {
            var Appointmentdata = new AppointmentScheduling();
            Appointmentdata.DoctorEmployeeId = appointmentSchedulingAddIn.DoctorId;
            // The patient is the dependent. The same DependentId, together with
            // PatientSourceTypeId, is used below for the age and gender lookups.
            Appointmentdata.PatientSourceId = appointmentSchedulingAddIn.DependentId;
            Appointmentdata.IsObsolete = false;
            Appointmentdata.PatientSourceTypeId = appointmentSchedulingAddIn.PatientSourceTypeId;
            // FromTime and ToTime both become midnight of the server's current local date,
            // whatever AppointmentDate holds. The chosen slot travels separately in TimeslotId.
            Appointmentdata.FromTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
            Appointmentdata.ToTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
            Appointmentdata.OrgId = appointmentSchedulingAddIn.OrgId;
            Appointmentdata.AppointmentDate = (DateTime?)appointmentSchedulingAddIn.AppointmentDate;
            Appointmentdata.StoreLocationId = appointmentSchedulingAddIn.StoreLocationId;
            // Only ExaminationType 17 derives SetupId from the organisation through
            // IdHelper.GetIntIdForOrg. Every other type uses the RoundListId the caller chose.
            Appointmentdata.SetupId = appointmentSchedulingAddIn.ExaminationType == 17
                ? IdHelper.GetIntIdForOrg(appointmentSchedulingAddIn.OrgId, appointmentSchedulingAddIn.ExaminationType)
                : appointmentSchedulingAddIn.RoundListId;
            Appointmentdata.CauseId = appointmentSchedulingAddIn.VisitPurposeId;
            Appointmentdata.OtherName = string.Empty;
            Appointmentdata.CompliantRemark = appointmentSchedulingAddIn.CompliantRemark;
            // GetAge and GetGender return strings, and Convert.ToInt32 turns them into ints. A
            // non-numeric value throws and ends in the -1 result below.
            Appointmentdata.Age = Convert.ToInt32(
                await GetAge(appointmentSchedulingAddIn.DependentId, appointmentSchedulingAddIn.PatientSourceTypeId));
            Appointmentdata.Month = 0;
            Appointmentdata.GenderId = Convert.ToInt32(
                await GetGender(appointmentSchedulingAddIn.DependentId, appointmentSchedulingAddIn.PatientSourceTypeId));
            Appointmentdata.Id = appointmentSchedulingAddIn.Id; // Edit Time Appointment Id
            Appointmentdata.CreatedUserId = appointmentSchedulingAddIn.CreatedUserId;
            Appointmentdata.TimeslotId = appointmentSchedulingAddIn.TimeslotId;
            Appointmentdata.AppointmentType = appointmentSchedulingAddIn.AppointmentType;
            // Reads EntryType from the new record itself rather than from the request. The value
            // therefore comes from the record's initial state, and any value that is not positive
            // becomes 1.
            Appointmentdata.EntryType = Appointmentdata.EntryType > 0 ? Appointmentdata.EntryType : Convert.ToInt16(1);


            // Only AppointmentType 0 can be saved as directly approved: IsDirectApprove gives 548,
            // otherwise 547. For every other AppointmentType the record is saved as 547.
            // ChangeWellnessAppointmentStatus treats 548 as the approved status.
            if (appointmentSchedulingAddIn.AppointmentType == 0)
            {
                Appointmentdata.ApprovalStatusId = appointmentSchedulingAddIn.IsDirectApprove ? 548 : 547;
            }
            else Appointmentdata.ApprovalStatusId = 547;


            long Result = 0;


            // Positive values are the new appointment id. Zero and negative values are outcome
            // codes, handled by the else-if chain below.
            Result = await appointmentSchedulingDB.CreateWellnessAppointmentScheduling(Appointmentdata);


            if (Result > 0)
            {
                // Reads the notification recipients and texts for the new appointment. TypeId "5"
                // is sent when IsDirectApprove is set and "1" otherwise.
                var ds = await clOnnObj.getDataSetAsync(
                    "[sWellness].[pMobWellnessAppointmentNotificationDetailGet]",
                    CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                        clOnnObj.GetSqlParam("@rAppointmentId", SqlDbType.BigInt, Result.ToString()),
                        clOnnObj.GetSqlParam("@rTypeId", SqlDbType.SmallInt,
                            appointmentSchedulingAddIn.IsDirectApprove ? "5" : "1")
                    }
                );

                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // The first row's EmployeeId becomes the circular's creator and its DoctorId
                    // the notified target. For example, a row with EmployeeId 10 and DoctorId 20
                    // notifies 20 on behalf of 10.
                    await GetPreparedData(Convert.ToInt64(ds.Tables[0].Rows[0]["EmployeeId"]),
                        appointmentSchedulingAddIn.OrgId,
                        Convert.ToInt64(ds.Tables[0].Rows[0]["DoctorId"]),
                        "Request For Appointment",
                        Convert.ToString(ds.Tables[0].Rows[0]["Message"]),
                        "This is Template");

                    // A second row, when present, notifies its own EmployeeId, which is passed as
                    // both creator and target.
                    if (ds.Tables[0].Rows.Count > 1)
                    {
                        await GetPreparedData(Convert.ToInt64(ds.Tables[0].Rows[1]["EmployeeId"]),
                            appointmentSchedulingAddIn.OrgId,
                            Convert.ToInt64(ds.Tables[0].Rows[1]["EmployeeId"]),
                            "Request For Appointment",
                            Convert.ToString(ds.Tables[0].Rows[1]["Message"]),
                            "This is Template");
                    }

                    // A third row is used only for direct approval and is sent with the subject
                    // "Approve Appointment".
                    if (appointmentSchedulingAddIn.IsDirectApprove && ds.Tables[0].Rows.Count > 2)
                    {
                        await GetPreparedData(Convert.ToInt64(ds.Tables[0].Rows[2]["EmployeeId"]),
                            appointmentSchedulingAddIn.OrgId,
                            Convert.ToInt64(ds.Tables[0].Rows[2]["EmployeeId"]),
                            "Approve Appointment",
                            Convert.ToString(ds.Tables[0].Rows[2]["Message"]),
                            "This is Template");
                    }
                }

                // Runs after every successful save, even when no notification rows came back,
                // using alert event 115. Any exception it throws is caught below, and the call
                // then reports -1 although the appointment has already been saved.
                await SendRequestAppointmentMail(Result, 115);

                // On success the status code carries the new appointment id itself, not 1, so
                // callers read the id from StatusCode.
                appointmentSchedulingAddOut.StatusCode = Result;
                appointmentSchedulingAddOut.StatusMessage = "Success";
            }
            else if (Result == -101)
            {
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
                // Any non-positive result without its own branch, 0 included, is reported as -200.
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
    /// Turns each circular entry into one Notification addressed to a system user and sends the
    /// whole list in a single FCM call under the front-office module. The empty NotificationDetail
    /// and the circular id are passed along with it. A null or empty list skips the service and
    /// returns StatusId -1.
    /// </summary>
    private async Task<StatusInfo> SendMobileNotification(List<Circular> CircularList, string MessageTitle,
        string Message, long CircularId, string NotificationTemplate, int NotificationGroup)
    {
        StatusInfo _statusInfo = new StatusInfo();
        if (CircularList != null && CircularList.Count > 0)
        {
            NotificationService _notificationService =
                new(strConnectionString, configuration, appSettings);

            List<Notification> _notificationList = new();

            NotificationDetail _notificationDetail = new();

            for (int i = 0; i < CircularList.Count; i++)
            {
                Notification _notify = new();

                _notify.SourceId = CircularList[i].SourceId; //EmpId
                _notify.SourceTypeId = CircularList[i].SourceTypeId; //EmpType
                // UserId is converted to long for each entry. A value that Convert.ToInt64 cannot
                // convert throws out of this method, and the caller's catch handles it.
                _notify.UserId = Convert.ToInt64(CircularList[i].UserId);
                _notify.UserSourceTypeId = (short)UserSource.systemUsers; //UserType
                _notify.OrgId = Convert.ToInt32(CircularList[i].OrgId); //OrgId

                _notificationList.Add(_notify);
            }

            _statusInfo = await
                _notificationService.SendNotificationFCM((short)Modules.FRONT_OFFICE, 0, MessageTitle, Message,
                    _notificationList,
                    _notificationDetail, CircularId, NotificationTemplate, NotificationGroup);
        }
        else
        {
            _statusInfo.StatusId = -1;
            _statusInfo.StatusText = "Not Activate Push Notification for Mobile..!";
            return _statusInfo;
        }

        return _statusInfo;
    }

    /// <summary>
    /// Lists a doctor's appointments within a date range with the same extra filters as the
    /// employee list. It returns 1 or -101, both with the list attached, or -1 after an exception.
    /// </summary>
    public async Task<AppointmentListByDoctorIdOut> GetWellnessAppointmentListByDoctorId(
        AppointmentListByDoctorIdIn appointmentScheduleListIn)
    {
        var appointmentListByDoctorIdOut = new AppointmentListByDoctorIdOut();

        var appointmentScheduleListOut = new List<AppointmentListByDoctorId>();

        try
        {
            // The dates are sent as yyyy-MM-dd strings to Date parameters, so any time-of-day part
            // of FromDate and ToDate is dropped.
            appointmentScheduleListOut =
                (await clOnnObj.ExecuteSQLAsync<AppointmentListByDoctorId>(
                    "[sWellness].[pMobWellnessAppointmentListByDoctorId]", CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                        clOnnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt,
                            appointmentScheduleListIn.DoctorId.ToString()),
                        clOnnObj.GetSqlParam("@rFromDate", SqlDbType.Date,
                            appointmentScheduleListIn.FromDate.ToString("yyyy-MM-dd")),
                        clOnnObj.GetSqlParam("@rToDate", SqlDbType.Date,
                            appointmentScheduleListIn.ToDate.ToString("yyyy-MM-dd")),
                        clOnnObj.GetSqlParam("@rStatusId", SqlDbType.Int, appointmentScheduleListIn.StatusId),
                        clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, appointmentScheduleListIn.OrgId),
                        clOnnObj.GetSqlParam("@rVisitPurposeId", SqlDbType.Int,
                            appointmentScheduleListIn.VisitPurposeId),
                        clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,
                            appointmentScheduleListIn.StoreLocationId),
                        clOnnObj.GetSqlParam("@rEmpCode", SqlDbType.Int, appointmentScheduleListIn.EmpCode)
                    })).ToList();

            if (appointmentScheduleListOut.Count == 0 || appointmentScheduleListOut == null)
            {
                appointmentListByDoctorIdOut.StatusCode = -101;
                appointmentListByDoctorIdOut.StatusMessage = "Data Not Found";
                // The no-data result still carries the empty list, so callers get an empty list
                // here rather than an unassigned one.
                appointmentListByDoctorIdOut.AppointmentListByDoctorId = appointmentScheduleListOut;
                return appointmentListByDoctorIdOut;
            }

            appointmentListByDoctorIdOut.StatusCode = 1;
            appointmentListByDoctorIdOut.StatusMessage = "Success";
            appointmentListByDoctorIdOut.AppointmentListByDoctorId = appointmentScheduleListOut;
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
    /// Updates one appointment's status and meeting details, scoped by appointment, doctor and
    /// organisation, then notifies the appointment's employee. Any row-count result other than 1
    /// reports -101, so a doctor id that does not own the appointment changes nothing.
    /// </summary>
    public async Task<CommonDataOut> ChangeWellnessAppointmentStatus(ChangeAppointmentStatusIn approveAppointmentStatusIn)
    {
        var commonDataOut = new CommonDataOut();

        try
        {
            string queryString = string.Empty;
            // Every call overwrites all five columns with the request's values, so a status change
            // without meeting data also replaces any stored CancelReason, MeetingId and
            // MeetingPassword.
            queryString =
                "Update [sWellness].[tAppointment] set ApprovalStatusId=@rStatusId,CancelReason=@rCancelReason,MeetingId=@rMeetingId,MeetingPassword=@rMeetingPassword,IsMeetingCreated=@rIsMeetingCreated where Id=@rAppointmentId and DoctorEmployeeId=@rDoctorId and OrgId=@rOrgId";

            // DoctorId is sent as NVarChar and compared with DoctorEmployeeId inside the WHERE
            // clause.
            int Result = await clOnnObj.ExecuteDMLSQLAsync(queryString,
                CommandType.Text,
                new SqlParameter[]
                {
                    clOnnObj.GetSqlParam("@rAppointmentId", SqlDbType.BigInt,
                        approveAppointmentStatusIn.AppointmentId.ToString()),
                    clOnnObj.GetSqlParam("@rDoctorId", SqlDbType.NVarChar,
                        approveAppointmentStatusIn.DoctorId.ToString()),
                    clOnnObj.GetSqlParam("@rStatusId", SqlDbType.Int, approveAppointmentStatusIn.StatusId.ToString()),
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, approveAppointmentStatusIn.OrgId.ToString()),
                    clOnnObj.GetSqlParam("@rCancelReason", SqlDbType.NVarChar,
                        approveAppointmentStatusIn.CancelReason),
                    clOnnObj.GetSqlParam("@rMeetingId", SqlDbType.NVarChar, approveAppointmentStatusIn.MeetingId),
                    clOnnObj.GetSqlParam("@rMeetingPassword", SqlDbType.NVarChar,
                        approveAppointmentStatusIn.MeetingPassword),
                    (approveAppointmentStatusIn.MeetingId == null || approveAppointmentStatusIn.MeetingId == "")
                        ? clOnnObj.GetSqlParam("@rIsMeetingCreated", SqlDbType.Bit, "false")
                        : clOnnObj.GetSqlParam("@rIsMeetingCreated", SqlDbType.Bit, "true")
                });


            // Success is decided by this update alone. A failure in the notification steps below
            // is caught and reported as -1, although the update has already run.
            if (Result == 1)
            {
                // The selected PatientSourceId is not read. The query only confirms that the row
                // can be read back under the same filters before anyone is notified.
                queryString =
                    "select PatientSourceId from [sWellness].[tAppointment] where Id=@rAppointmentId and DoctorEmployeeId=@rDoctorId and OrgId=@rOrgId";

                DataSet _ds = await clOnnObj.getDataSetAsync(queryString,
                    CommandType.Text,
                    new SqlParameter[]
                    {
                        clOnnObj.GetSqlParam("@rAppointmentId", SqlDbType.BigInt,
                            approveAppointmentStatusIn.AppointmentId.ToString()),
                        clOnnObj.GetSqlParam("@rDoctorId", SqlDbType.NVarChar,
                            approveAppointmentStatusIn.DoctorId.ToString()),
                        clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, approveAppointmentStatusIn.OrgId.ToString())
                    });
                if (_ds != null && _ds.Tables[0].Rows.Count > 0)
                {
                    // Maps the new status to a notification type: 548 gives 2 and 549 gives 3. Any
                    // other status leaves 0, which is still sent to the procedure.
                    short typeId = 0;

                    if (approveAppointmentStatusIn.StatusId == 548)
                    {
                        typeId = 2;
                    }
                    else if (approveAppointmentStatusIn.StatusId == 549)
                    {
                        typeId = 3;
                    }

                    DataSet dst = await clOnnObj.getDataSetAsync(
                        "[sWellness].[pMobWellnessAppointmentNotificationDetailGet]",
                        CommandType.StoredProcedure,
                        new SqlParameter[]
                        {
                            clOnnObj.GetSqlParam("@rAppointmentId", SqlDbType.BigInt,
                                approveAppointmentStatusIn.AppointmentId.ToString()),
                            clOnnObj.GetSqlParam("@rTypeId", SqlDbType.SmallInt, (int)typeId)
                        }
                    );


                    // Only the first returned row is notified. Its EmployeeId is used as both
                    // creator and target.
                    if (dst != null && dst.Tables[0].Rows.Count > 0)
                    {
                        await GetPreparedData(Convert.ToInt64(dst.Tables[0].Rows[0]["EmployeeId"]),
                            approveAppointmentStatusIn.OrgId,
                            Convert.ToInt64(dst.Tables[0].Rows[0]["EmployeeId"]),
                            typeId == 2 ? "Approve Appointment" : "Cancel Appointment",
                            Convert.ToString(dst.Tables[0].Rows[0]["Message"]),
                            "This is Template");
                    }
                }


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
            Log.Error(ex, ex.Message);

            commonDataOut.StatusCode = -1;
            commonDataOut.StatusMessage = "Request failure, please contact to system administrator.";
        }

        return commonDataOut;
    }


    /// <summary>
    /// Saves a circular for one message and then pushes it to a single system-user target. The
    /// circular must be created first, because its id is passed to the push. Exceptions are logged
    /// and an empty StatusInfo is returned, and every caller in this class ignores the result.
    /// </summary>
    public async Task<StatusInfo> GetPreparedData(
        long CreatedUserId,
        int OrgId, long SourceId,
        string Subject, string Message, string Template
    )
    {
        StatusInfo _statusInfo = new StatusInfo();

        try
        {
            // Still 0 when the source entry is built below. Only the mobile notification receives
            // the id returned by CreateCircular.
            long circularId = 0;

            Circular circular = new Circular();

            List<Circular> SourceList = new List<Circular>();

            //for creating Notification
            circular.CircularId = 0;
            // Subject becomes the circular title and Message its remark. Both are passed on
            // unchanged as the push title and body.
            circular.Title = Subject;
            circular.Remark = Message;
            circular.StartDate = DateTime.Now;
            circular.CreatedUserId = CreatedUserId;
            circular.OrgId = OrgId;

            //for sending Notification
            Circular source = new Circular();
            source.CircularId = circularId;
            // SourceId is the person being notified, while CreatedUserId is recorded as the author
            // and as UserSourceId.
            source.SourceId = Convert.ToInt64(SourceId);
            source.SourceTypeId = (short)UserSourceType.SystemUsers;
            source.IsDeleted = false;
            source.OrgId = OrgId;
            source.UserSourceId = CreatedUserId; //For Mobile Notify

            SourceList.Add(source);

            // The circular and its single source entry are saved together, and the returned id
            // links the push to the saved record.
            circularId = await _circularDB.CreateCircular(circular, SourceList);

            //Sending to Employee

            _statusInfo = await SendMobileNotification(SourceList, Subject, Message, circularId, Template,
                0);
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }

        return _statusInfo;
    }


    /// <summary>
    /// Returns the age scalar as a string for the given id and source type. Both parameters are
    /// declared BigInt. There is no catch, so errors go to the caller's handler.
    /// </summary>
    public async Task<string> GetAge(long EmpId, int Type)
    {
        return Convert.ToString(await clOnnObj.ExecuteSQLScalarAsync("[sHrm].[pGetAgeByTypeAndId]",
            CommandType.StoredProcedure,
            new SqlParameter[]
            {
                clOnnObj.GetSqlParam("@rId", SqlDbType.BigInt, EmpId.ToString()),
                clOnnObj.GetSqlParam("@rType", SqlDbType.BigInt, Type.ToString())
            }));
    }

    /// <summary>
    /// Same lookup pattern as GetAge, returning the gender id as a string, also without its own
    /// catch.
    /// </summary>
    public async Task<string> GetGender(long EmpId, int Type)
    {
        return Convert.ToString(await clOnnObj.ExecuteSQLScalarAsync("[sHrm].[pGetGenderIdByTypeAndId]",
            CommandType.StoredProcedure,
            new SqlParameter[]
            {
                clOnnObj.GetSqlParam("@rId", SqlDbType.BigInt, EmpId.ToString()),
                clOnnObj.GetSqlParam("@rType", SqlDbType.BigInt, Type.ToString())
            }));
    }

    /// <summary>
    /// Runs one procedure that returns four result sets, and uses only the third (rounds) and
    /// fourth (time slots) to refill dependent dropdowns. A missing set leaves its list unassigned,
    /// and the status is still 1.
    /// </summary>
    public async Task<DropdownChangedListOut> GetDropdownChangedList(DropdownChangedListIn dropdownChangedListIn)
    {
        var dropdownChangedListOut = new DropdownChangedListOut();
        var RoundList = new List<DropDownCommon>();
        var TimeSlotList = new List<DropDownCommon>();
        try
        {
            // Each MapItem binds one result set, in order, to a property name on the returned
            // dynamic object, from Object1 to Object4.
            List<MapItem> maplist = new List<MapItem>
            {
                new MapItem(typeof(DependentList), "ToList", "Object1"),
                new MapItem(typeof(RoundDropdownList), "ToList", "Object2"),
                new MapItem(typeof(DropDownCommon), "ToList", "Object3"),
                new MapItem(typeof(DropDownCommon), "ToList", "Object4")
            };

            var restultSet =
                await clOnnObj.ExecuteQueryMultipleAsync("[sWellness].[pWellnessAppointmenScheduleListGet]",
                    CommandType.StoredProcedure, maplist,
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, dropdownChangedListIn.OrgId.ToString()),
                    clOnnObj.GetSqlParam("@rEmployeeId", SqlDbType.Int, 4,
                        dropdownChangedListIn.EmployeeId.ToString()),
                    clOnnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clOnnObj.GetSqlParam("@rIsClosed", SqlDbType.Bit, false.ToString()),
                    clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,
                        dropdownChangedListIn.StoreLocationId.ToString()),
                    clOnnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, dropdownChangedListIn.ExaminationType.ToString()),
                    (clOnnObj.GetSqlParam("@rSetupId", SqlDbType.Int, LordeFen.Core.IdHelper.GetIntIdForOrg(dropdownChangedListIn.OrgId, dropdownChangedListIn.ExaminationType))),
                    clOnnObj.GetSqlParam("@rRegistrationDate", SqlDbType.Date,
                        (dropdownChangedListIn.AppointmentDate != DateTime.MinValue
                            ? dropdownChangedListIn.AppointmentDate
                            : DateTime.Now).ToString("yyyy-MM-dd")),
                    clOnnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt,
                        dropdownChangedListIn.DoctorId.ToString())
                );

            dynamic o1 = null, o2 = null;
            // The result is read as a dictionary so that a missing key is skipped instead of
            // failing the dynamic member access.
            if (((IDictionary<string, object>)restultSet).ContainsKey("Object3"))
                o1 = restultSet.Object3;
            if (((IDictionary<string, object>)restultSet).ContainsKey("Object4"))
                o2 = restultSet.Object4;


            if (o1 != null)
            {
                // Items are dynamic, so a row without Id or Title fails only at run time and ends
                // in the -1 path.
                foreach (var item in o1)
                {
                    DropDownCommon roundDropDownList = new DropDownCommon();
                    roundDropDownList.Id = item.Id;
                    roundDropDownList.Title = item.Title;
                    RoundList.Add(roundDropDownList);
                }

                dropdownChangedListOut.RoundList = RoundList;
            }

            if (o2 != null)
            {
                foreach (var item in o2)
                {
                    DropDownCommon wellnessTimeSlotDropDownList = new DropDownCommon();
                    wellnessTimeSlotDropDownList.Id = item.Id;
                    wellnessTimeSlotDropDownList.Title = item.Title;
                    // Time slots also carry ApprovalStatusId, which the round list does not copy.
                    wellnessTimeSlotDropDownList.ApprovalStatusId = item.ApprovalStatusId;
                    TimeSlotList.Add(wellnessTimeSlotDropDownList);
                }

                dropdownChangedListOut.TimeSlotList = TimeSlotList;
            }

            dropdownChangedListOut.StatusCode = 1;
            dropdownChangedListOut.StatusMessage = "Success";
            return dropdownChangedListOut;
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);

            dropdownChangedListOut.StatusCode = -1;
            dropdownChangedListOut.StatusMessage = "Request failure, please contact to system administrator.";
            return dropdownChangedListOut;
        }
    }


    /// <summary>
    /// Sends the transactional alert for one appointment through a stored-procedure script. The
    /// organisation and user come from the current SecuritySession profile, not from the
    /// appointment request. It has no catch of its own.
    /// </summary>
    public async Task SendRequestAppointmentMail(long appointmenrId, short EventId)
    {
        SMSPredefine smsPredefine = new SMSPredefine();
        smsPredefine.ScriptType = "StoredProcedure";
        smsPredefine.SourceEvent = "Transactional";
        smsPredefine.IsPresent = false;
        smsPredefine.OrgId = SecuritySession.UserProfile.OrgId;
        smsPredefine.AppointmentId = appointmenrId;
        await AlertNotificationClient.SendAlert(EventId,
            smsPredefine,
            SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId);
    }
}
