/*
 * Wraps stored-procedure calls for hospitalization review, counselling dropdowns, referrals and
 * review logs, and schedules online meetings through Microsoft Graph. Each data method names a
 * procedure, builds its parameters from the request or the session's organisation id, and runs it
 * through a fresh clConn. The results come back as typed lists, DataSets or an int. On an
 * exception, most methods log through Serilog and return an empty list, an empty DataSet, 0 or
 * null, so callers cannot tell a failure from no data. Meeting creation first loads the host
 * employee's credential row with GetEmployeeMeetingDetail, then authenticates to Graph and posts
 * the event.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.Graph;
using MimeKit;
using LordeFen.Core;
using LordeFen.Core.Business.Support.ClaimIntimationBE;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using RestSharp;
using Serilog;
using System.Data;
using System.Net.Http.Headers;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Microsoft.Identity.Client;
using System.Linq;

namespace LordeFen.Infrastructure.Business.Support.ClaimIntimationDA
{
    /// <summary>
    /// Holds only the injected connection options and configuration; no other state is kept between
    /// calls, so one instance can serve many requests.
    /// </summary>
    public class HospitalizationReviewDB
    {
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        public HospitalizationReviewDB(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IConfiguration _configuration)
        {
            this.strConnectionString = _strConnectionString;
            configuration = _configuration;
        }
        /// <summary>
        /// Builds a new clConn on every access, so a method that reads clConnObj several times, for
        /// example once per GetSqlParam call, works with several instances.
        /// </summary>
        private clConn clConnObj => new(strConnectionString);
        /// <summary>
        /// Sends the organisation id from the current session rather than from the request, so one
        /// user's filters cannot query another organisation's rows. Any database or mapping error
        /// leaves the returned list empty.
        /// </summary>
        public async Task<List<HospitalizationReview>> GetIntimationDetailsList(HospitalizationReview request)
        {
            List<HospitalizationReview> intimationList = new List<HospitalizationReview>();
            string sItemName = "[sHospitalization].[pIntimationDetailsListReviewGet]";
            try
            {
                // Dates and ids are turned into strings with ToString before being passed; the
                // SqlDbType given beside each value sets the parameter's declared type.
                var result = await clConnObj.ExecuteSQLAsync<HospitalizationReview>(sItemName, CommandType.StoredProcedure,
                new[]
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.NVarChar, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, request.FromDate.ToString()),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, request.ToDate.ToString()),
                    clConnObj.GetSqlParam("@rDoctorId", SqlDbType.BigInt, request.DoctorId.ToString()),
                    clConnObj.GetSqlParam("@rStatusId", SqlDbType.VarChar, request.Status),
                    clConnObj.GetSqlParam("@rCodeLike", SqlDbType.NVarChar, request.CodeLike),

                });

                intimationList = result.ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);


            }
            return intimationList;
        }

        /// <summary>
        /// Uses the client-credentials flow: the app authenticates with its own secret for the
        /// given tenant and asks for the Graph default scope, so no user sign-in is involved.
        /// </summary>
        private static async Task<GraphServiceClient> GetGraphClientAsync(string tenantId, string clientId, string clientSecret)
        {
            var confidentialClientApp = ConfidentialClientApplicationBuilder.Create(clientId)
                .WithClientSecret(clientSecret)
                .WithAuthority($"https://login.microsoftonline.com/{tenantId}", true)
                .Build();

            // Acquires the token once here; the delegate below captures it, so every request made
            // through the returned client carries this same bearer token.
            var authResult = await confidentialClientApp
                .AcquireTokenForClient(new string[] { "https://graph.microsoft.com/.default" })
                .ExecuteAsync();
            var token = authResult;

            return new GraphServiceClient(new DelegateAuthenticationProvider((request) =>
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token.AccessToken);
                return Task.CompletedTask;
            }));
        }
        /// <summary>
        /// Unlike the data methods, this one has no try/catch, so MSAL and Graph exceptions reach
        /// the caller. It returns null only when no credential row is found or the lookup fails.
        /// </summary>
        public async Task<TeamMeetingResponse> CreateTeamsMeetingAsync(RequestTeamsMeeting eventRequest)
        {
            // Step 1: Get employee-specific tenant/client credentials
            var credentials = await GetEmployeeMeetingDetail(eventRequest.HostEmployeeId, eventRequest.OrgId);

            // GetEmployeeMeetingDetail yields null when the procedure throws or returns no rows,
            // because FirstOrDefault gives null for a class type.
            if (credentials == null)
                return null;

            // The credential row's columns are used by position in this order: APIKey as tenant
            // id, APISecret as client id, WebAPIKey as client secret and WebAPISecret as the user
            // whose calendar receives the event.
            var tenantId = credentials.APIKey;
            var clientId = credentials.APISecret;
            var clientSecret = credentials.WebAPIKey;
            var userId = credentials.WebAPISecret;


            // Step 2: Dynamic Graph client
            var graphClient = await GetGraphClientAsync(tenantId, clientId, clientSecret);

            // Every attendee is marked Required; no optional or resource attendees are produced
            // from the request.
            var attendees = eventRequest.Attendees.Select(a => new Attendee
            {
                EmailAddress = new EmailAddress
                {
                    Address = a.Address,
                    Name = a.Name
                },
                Type = AttendeeType.Required
            }).ToList();

            // Setting IsOnlineMeeting with the TeamsForBusiness provider asks Graph to attach an
            // online meeting to the event. Start and End share the request's single time zone.
            var meetingEvent = new Microsoft.Graph.Event
            {
                Subject = eventRequest.Subject,
                Body = new ItemBody
                {
                    ContentType = BodyType.Html,
                    Content = eventRequest.BodyContent
                },
                Start = new DateTimeTimeZone
                {
                    DateTime = eventRequest.StartDateTime,
                    TimeZone = eventRequest.TimeZone
                },
                End = new DateTimeTimeZone
                {
                    DateTime = eventRequest.EndDateTime,
                    TimeZone = eventRequest.TimeZone
                },
                Location = new Location
                {
                    DisplayName = eventRequest.Location
                },
                Attendees = attendees,
                IsOnlineMeeting = true,
                OnlineMeetingProvider = OnlineMeetingProviderType.TeamsForBusiness
            };

            // Creates the event in the mailbox of the user id taken from the credentials, so that
            // user becomes the organiser.
            var createdEvent = await graphClient.Users[userId].Events.Request()
                .AddAsync(meetingEvent);

            // Graph can create the event without meeting details; throwing here stops a response
            // with no join link from being returned.
            if (createdEvent.OnlineMeeting == null)
            {
                throw new Exception("Online meeting details not available.");
            }

            // starturl receives the event's web link and joinurl receives the meeting's join URL,
            // so two different links reach the caller.
            TeamMeetingResponse response = new TeamMeetingResponse();
            response.starturl = createdEvent.WebLink;
            response.joinurl = createdEvent.OnlineMeeting.JoinUrl;
            return response;

        }

        /// <summary>
        /// Returns the first matching row. An empty result or an exception gives null, which
        /// CreateTeamsMeetingAsync treats as "no meeting setup".
        /// </summary>
        public async Task<EmployeeMeetingDetails> GetEmployeeMeetingDetail(long employeeId, long orgId)
        {
            string sItemName = "[sAppointment].[pEmployeeMeetingDetailListGet]";
            EmployeeMeetingDetails response = new EmployeeMeetingDetails();

            try
            {
                var result = await clConnObj.ExecuteSQLAsync<EmployeeMeetingDetails>(sItemName, CommandType.StoredProcedure,
                new[]
                {
                    clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, employeeId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString())
                });
                // FirstOrDefault replaces the empty instance made above, so a query with no rows
                // returns null rather than an empty object.
                response = result.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;

            }
            return response;
        }

        /// <summary>
        /// The argument is not used; only the session organisation filters the dropdown.
        /// </summary>
        public async Task<List<HospitalizationReviewDropdown>> AHCCounsellingDropdownList(HospitalizationReviewDropdown aHCCounselling)
        {
            List<HospitalizationReviewDropdown> aHCCounsellingList = new List<HospitalizationReviewDropdown>();
            string sItemName = "[sExamination].[pAHCCounsellingDropdownListGet]";
            try
            {
                // Here the organisation id is passed as it is rather than as a string, using the
                // same three-argument GetSqlParam overload as elsewhere.
                var result = await clConnObj.ExecuteSQLAsync<HospitalizationReviewDropdown>(sItemName, CommandType.StoredProcedure,
                new[]
                {
                clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId)
                });

                aHCCounsellingList = result.ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return aHCCounsellingList;
        }

        /// <summary>
        /// Saves a reviewer remark and status for one intimation detail and returns whatever result
        /// sets the procedure sends back. If the call throws, an empty DataSet comes back.
        /// </summary>
        public async Task<DataSet> MedicalReviewSubmitRemark(HospitalizationReview hospitalizationReview)
        {
            DataSet ds = new DataSet();
            string sItemName = "[sHospitalization].[pSubmitRemark]";
            try
            {
                // The ! on HospitalizationIntimationDetailId only silences the nullability
                // warning; it does no runtime check.
                ds = await clConnObj.getDataSetAsync(sItemName, CommandType.StoredProcedure,
                new[]
                {
                    clConnObj.GetSqlParam("@rHospitalizationIntimationDetailId",SqlDbType.BigInt,hospitalizationReview.HospitalizationIntimationDetailId!.ToString()),
                    clConnObj.GetSqlParam("@rCreatedDateTime",SqlDbType.DateTime,hospitalizationReview.CreatedDateTime.ToString()),
                    clConnObj.GetSqlParam("@rRemark",SqlDbType.NVarChar,hospitalizationReview.Remark),
                    clConnObj.GetSqlParam("@rDoctorEmployeeId",SqlDbType.Int, hospitalizationReview.DoctorEmployeeId.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.Int, hospitalizationReview.CreatedUserId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.NVarChar, hospitalizationReview.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rStatus",SqlDbType.NVarChar, hospitalizationReview.Status)

                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// The request's Id is sent as the provider appointment id, paired with the re-upload
        /// remark text.
        /// </summary>
        public async Task<DataSet> SubmitDocumentReuploadRemark(HospitalizationReview aHCCounselling)
        {
            DataSet ds = new DataSet();
            string sItemName = "[sExamination].[pSubmitDocumentReuploadRemark]";
            try
            {
                ds = await clConnObj.getDataSetAsync(sItemName, CommandType.StoredProcedure,
                new[]
                {
                    clConnObj.GetSqlParam("@rProviderAppointmentId",SqlDbType.BigInt, aHCCounselling.Id.ToString()),
                    clConnObj.GetSqlParam("@rDocumentReuploadRemark",SqlDbType.NVarChar, aHCCounselling.DocumentReuploadRemark.ToString())
                });

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Takes no parameters, so the procedure alone decides which rows are returned; an error
        /// yields an empty DataSet.
        /// </summary>
        public async Task<DataSet> AHCGetReferToDoctorAppointment()
        {
            DataSet ds = new DataSet();
            string sItemName = "[sSupport].[pGetReferToDoctorAppointment]";
            try
            {
                ds = await clConnObj.getDataSetAsync(sItemName, CommandType.StoredProcedure);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Same pattern as AHCGetReferToDoctorAppointment: no parameters, and an empty DataSet on
        /// error.
        /// </summary>
        public async Task<DataSet> AHCGetDoctorReferToCounsellingFilter()
        {
            DataSet ds = new DataSet();
            string sItemName = "[sSupport].[pGetDoctorReferToCounselling]";
            try
            {
                ds = await clConnObj.getDataSetAsync(sItemName, CommandType.StoredProcedure);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Same pattern: procedure-only filtering, and an empty DataSet if the call fails.
        /// </summary>
        public async Task<DataSet> GetReferToDoctorCentralTeam()
        {
            DataSet ds = new DataSet();
            string sItemName = "[sSupport].[pGetReferToDoctorCentralTeam]";
            try
            {
                ds = await clConnObj.getDataSetAsync(sItemName, CommandType.StoredProcedure);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Same pattern: no parameters, and an empty DataSet on error.
        /// </summary>
        public async Task<DataSet> GetDoctorHospitalizationReview()
        {
            DataSet ds = new DataSet();
            string sItemName = "[sHospitalization].[pGetDoctorHospitalizationReview]";
            try
            {
                ds = await clConnObj.getDataSetAsync(sItemName, CommandType.StoredProcedure);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Sends the selected rows as one XML string in strXML together with the target doctor,
        /// status and organisation, and reads back one scalar value.
        /// </summary>
        public async Task<int> HospitalizationReviewReferDoctor(HospitalizationReview hospitalizationReview)
        {
            int result = 0;
            string sItemName = "[sHospitalization].[pHospitalizationReferDoctor]";
            try
            {
                var ds = await clConnObj.ExecuteSQLScalarAsync(sItemName, CommandType.StoredProcedure,
                new[]
                {
                clConnObj.GetSqlParam("@rstrXML", SqlDbType.NVarChar, hospitalizationReview.strXML),
                clConnObj.GetSqlParam("@rDoctorId", SqlDbType.BigInt, hospitalizationReview.DoctorId.ToString()),
                clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, hospitalizationReview.StatusId.ToString()),
                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, hospitalizationReview.CreatedUserId.ToString()),
                clConnObj.GetSqlParam("@runattendatedDate", SqlDbType.DateTime, hospitalizationReview.unattendatedDate.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, hospitalizationReview.OrgId.ToString())
                });
                // Convert.ToInt32 turns a null scalar into 0, so 0 can mean no value returned as
                // well as a caught failure; a scalar of 12 gives 12.
                result = Convert.ToInt32(ds);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Runs synchronously with no try/catch, so any database error reaches the caller instead
        /// of an empty DataSet.
        /// </summary>
        public DataSet BindAllOtherDropdownList()
        {
            string sItemName = "[sSupport].[pBindAllOtherDropdownList]";
            // This overload takes an explicit size before each value: 1 for the bit flag and 4 for
            // the int. false.ToString() sends "False", which asks for rows that are not obsolete.
            DataSet ds = clConnObj.getDataSet(sItemName,
                    new[]
                    {
                        clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,1,false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,4,SecuritySession.UserProfile.OrgId.ToString())
                    }
                    );
            return ds;
        }

        /// <summary>
        /// Looks up the review history by ticket number; the ! does not guard against a null ticket
        /// at runtime.
        /// </summary>
        public async Task<DataSet> hospitalizationReviewLogGet(HospitalizationReview hospitalizationReviewAddIn)
        {
            DataSet ds = new DataSet();
            string sItemName = "[sHospitalization].[pMedicalReviewLogGet]";
            try
            {
                // An empty DataSet comes back if the procedure fails, the same as when no log rows
                // exist.
                ds = await clConnObj.getDataSetAsync(sItemName, CommandType.StoredProcedure,
                new[]
                {
                    clConnObj.GetSqlParam("@rTicketNumber",SqlDbType.NVarChar, hospitalizationReviewAddIn.TicketNumber!.ToString())
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Sends the same six filters as GetIntimationDetailsList to an export procedure. The
        /// result is a raw DataSet rather than typed objects, so the output can carry whatever
        /// columns the procedure returns.
        /// </summary>
        public async Task<DataSet> GetIntimationDetailsExportButtoList(HospitalizationReview request)
        {
            string sItemName = "[sHospitalization].[pIntimationDetailsListReviewGetExport]";
            DataSet ds = new DataSet();
            try
            {
                // Keep these parameters in step with GetIntimationDetailsList so the export
                // matches the on-screen list for the same filters.
                ds = await clConnObj.getDataSetAsync(sItemName, CommandType.StoredProcedure,
                    new[]
                    {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.NVarChar, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, request.FromDate.ToString()),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, request.ToDate.ToString()),
                    clConnObj.GetSqlParam("@rDoctorId", SqlDbType.BigInt, request.DoctorId.ToString()),
                    clConnObj.GetSqlParam("@rStatusId", SqlDbType.VarChar, request.Status),
                    clConnObj.GetSqlParam("@rCodeLike",SqlDbType.NVarChar, request.CodeLike),
                    });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
    }
}
