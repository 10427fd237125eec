/*
 * Keeps front-office screen state in the HTTP session through static typed properties, each bound
 * to one fixed string key. Every getter calls the base class's GetFromSession_Obj<T> and every
 * setter calls SetInSession with the same literal, so that key is the only link between a write
 * and later reads. The constructor hands the IHttpContextAccessor to SessionWrapper, and the
 * static properties use no member of the instance. Several keys are used by more than one
 * property, so a write through one property shows up through the others.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Framework.UtilityBE;

namespace LordeFen.SessionHelper
{
    public class FrontofficeSession : SessionWrapper
    {
        /// <summary>
        /// Does no setup of its own; the accessor goes straight to the SessionWrapper constructor.
        /// </summary>
        public FrontofficeSession(IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor)
        {

        }

        public static string FirstName
        {
            get { return GetFromSession_Obj<string>("FirstName"); }
            set { SetInSession("FirstName", value); }
        }

        public static string LastName
        {
            get { return GetFromSession_Obj<string>("LastName"); }
            set { SetInSession("LastName", value); }
        }

        /// <summary>
        /// Typed as string, so a numeric count kept here has to be converted by the caller before
        /// any arithmetic.
        /// </summary>
        public static string Hits
        {
            get { return GetFromSession_Obj<string>("Hits"); }
            set { SetInSession("Hits", value); }
        }
        /// <summary>
        /// A long under "Id", while PId further down is an int under "PId"; the two are separate
        /// entries and nothing here keeps them in step.
        /// </summary>
        public static long Id
        {
            get { return GetFromSession_Obj<long>("Id"); }
            set { SetInSession("Id", value); }
        }

        public static long EmployeeId
        {
            get { return GetFromSession_Obj<long>("EmployeeId"); }
            set { SetInSession("EmployeeId", value); }
        }


        /// <summary>
        /// Held as an int rather than a bool, so any integer can be stored here, not only 0 or 1.
        /// </summary>
        public static int IsUpdate
        {
            get { return GetFromSession_Obj<int>("IsUpdate"); }
            set { SetInSession("IsUpdate", value); }
        }

        public static string SearchBedTypeCode
        {
            get { return GetFromSession_Obj<string>("SearchBedTypeCode"); }
            set { SetInSession("SearchBedTypeCode", value); }
        }

        public static string SearchBedTypeDescription
        {
            get { return GetFromSession_Obj<string>("SearchBedTypeDescription"); }
            set { SetInSession("SearchBedTypeDescription", value); }
        }

        /// <summary>
        /// The key "SearchRoomCode" is also used by SearchClinicCode and SearchBedCode below, so
        /// setting any of the three changes what all three return.
        /// </summary>
        public static string SearchRoomCode
        {
            get { return GetFromSession_Obj<string>("SearchRoomCode"); }
            set { SetInSession("SearchRoomCode", value); }
        }

        /// <summary>
        /// "SearchRoomDescription" is shared the same way with SearchClinicDescription and
        /// SearchBedDescription.
        /// </summary>
        public static string SearchRoomDescription
        {
            get { return GetFromSession_Obj<string>("SearchRoomDescription"); }
            set { SetInSession("SearchRoomDescription", value); }
        }
        public static string Condition
        {
            get { return GetFromSession_Obj<string>("Condition"); }
            set { SetInSession("Condition", value); }
        }

        /// <summary>
        /// PageNumber and ResultsPerPage are independent entries with no range check, so zero or
        /// negative values are stored exactly as given.
        /// </summary>
        public static int PageNumber
        {
            get { return GetFromSession_Obj<int>("PageNumber"); }
            set { SetInSession("PageNumber", value); }
        }
        public static int ResultsPerPage
        {
            get { return GetFromSession_Obj<int>("ResultsPerPage"); }
            set { SetInSession("ResultsPerPage", value); }
        }

        public static string AppointmentSchedulingList_FromScheduling
        {
            get { return GetFromSession_Obj<string>("AppointmentSchedulingList_FromScheduling"); }
            set { SetInSession("AppointmentSchedulingList_FromScheduling", value); }
        }

        public static string AppointmentScheduling_SpecialityId
        {
            get { return GetFromSession_Obj<string>("AppointmentScheduling_SpecialityId"); }
            set { SetInSession("AppointmentScheduling_SpecialityId", value); }
        }

        /// <summary>
        /// Holds a whole AppointmentScheduling object. Whether a read returns the stored instance
        /// or a rebuilt copy depends on how SessionWrapper persists values, so a change to an
        /// object read from here is only sure to last once it is assigned back.
        /// </summary>
        public static AppointmentScheduling AppointmentSchedulingObject
        {
            get { return GetFromSession_Obj<AppointmentScheduling>("AppointmentSchedulingObject"); }
            set { SetInSession("AppointmentSchedulingObject", value); }
        }

        /// <summary>
        /// The list follows the same rule: after adding or removing items, assign the list back so
        /// the session entry reflects the change.
        /// </summary>
        public static IList<AppointmentScheduling> AppointmentSchedulingListObject
        {
            get { return GetFromSession_Obj<IList<AppointmentScheduling>>("AppointmentSchedulingListObject"); }
            set { SetInSession("AppointmentSchedulingListObject", value); }
        }

        /// <summary>
        /// Start and end times are stored under separate keys, with no check that the start comes
        /// first. Duration below is a third independent entry and is not worked out from these two
        /// here.
        /// </summary>
        public static TimeSpan ServiceStartTime
        {
            get => GetFromSession_Obj<TimeSpan>("ServiceStartTime");
            set => SetInSession("ServiceStartTime", value);
        }


        public static TimeSpan ServiceEndTime
        {
            get => GetFromSession_Obj<TimeSpan>("ServiceEndTime");
            set => SetInSession("ServiceEndTime", value);
        }

        public static int Duration
        {
            get { return GetFromSession_Obj<int>("Duration"); }
            set { SetInSession("Duration", value); }
        }


        public static int PId
        {
            get { return GetFromSession_Obj<int>("PId"); }
            set { SetInSession("PId", value); }

        }

        public static string Age
        {
            get { return GetFromSession_Obj<string>("Age"); }
            set { SetInSession("Age", value); }

        }

        /// <summary>
        /// These bool flags, like the other value-typed properties, cannot return null. An unset
        /// entry therefore shows as whatever the base helper yields for a missing key.
        /// </summary>
        public static bool ModifyFlag
        {
            get { return GetFromSession_Obj<bool>("ModifyFlag"); }
            set { SetInSession("ModifyFlag", value); }
        }

        public static bool OverrideFlag
        {
            get { return GetFromSession_Obj<bool>("OverrideFlag"); }
            set { SetInSession("OverrideFlag", value); }
        }

        public static string ErrorMessage
        {
            get { return GetFromSession_Obj<string>("ErrorMessage"); }
            set { SetInSession("ErrorMessage", value); }
        }

        /// <summary>
        /// A CommonSearch under "PIDDetails", kept apart from AppointmentScheduling_PIDDetails,
        /// which holds a PatientSearch under its own key.
        /// </summary>
        public static CommonSearch PIDDetails
        {
            get { return GetFromSession_Obj<CommonSearch>("PIDDetails"); }
            set { SetInSession("PIDDetails", value); }
        }

        public static PatientSearch AppointmentScheduling_PIDDetails
        {
            get { return GetFromSession_Obj<PatientSearch>("AppointmentScheduling_PIDDetails"); }
            set { SetInSession("AppointmentScheduling_PIDDetails", value); }
        }

        /// <summary>
        /// Holds a CommonSearch object, not a plain number, under the key "AppNo".
        /// </summary>
        public static CommonSearch AppNo
        {
            get { return GetFromSession_Obj<CommonSearch>("AppNo"); }
            set { SetInSession("AppNo", value); }
        }



        /// <summary>
        /// LabLocationSearchResult, DoctorSearchResult and RadLocationSearchResult each keep their
        /// own CommonSearch under a key equal to the property name.
        /// </summary>
        public static CommonSearch LabLocationSearchResult
        {
            get { return GetFromSession_Obj<CommonSearch>("LabLocationSearchResult"); }
            set { SetInSession("LabLocationSearchResult", value); }
        }

        public static CommonSearch DoctorSearchResult
        {
            get { return GetFromSession_Obj<CommonSearch>("DoctorSearchResult"); }
            set { SetInSession("DoctorSearchResult", value); }
        }

        public static CommonSearch RadLocationSearchResult
        {
            get { return GetFromSession_Obj<CommonSearch>("RadLocationSearchResult"); }
            set { SetInSession("RadLocationSearchResult", value); }
        }

        /// <summary>
        /// Reads and writes the "SearchRoomCode" entry, the same one used by SearchRoomCode and
        /// SearchBedCode; the session holds no separate clinic code.
        /// </summary>
        public static string SearchClinicCode
        {
            get { return GetFromSession_Obj<string>("SearchRoomCode"); }
            set { SetInSession("SearchRoomCode", value); }
        }

        /// <summary>
        /// Reads and writes "SearchRoomDescription", the entry shared with SearchRoomDescription
        /// and SearchBedDescription.
        /// </summary>
        public static string SearchClinicDescription
        {
            get { return GetFromSession_Obj<string>("SearchRoomDescription"); }
            set { SetInSession("SearchRoomDescription", value); }
        }

        /// <summary>
        /// Another view of the "SearchRoomCode" entry, the same entry SearchClinicCode uses.
        /// </summary>
        public static string SearchBedCode
        {
            get { return GetFromSession_Obj<string>("SearchRoomCode"); }
            set { SetInSession("SearchRoomCode", value); }
        }

        /// <summary>
        /// Another view of the "SearchRoomDescription" entry.
        /// </summary>
        public static string SearchBedDescription
        {
            get { return GetFromSession_Obj<string>("SearchRoomDescription"); }
            set { SetInSession("SearchRoomDescription", value); }
        }

        /// <summary>
        /// The key carries a ConsultantWorkBench_ prefix that the property name lacks, so any code
        /// reading this entry by key has to use the full string.
        /// </summary>
        public static CommonSearch DoctorSchedule_DoctorSearch
        {
            get { return GetFromSession_Obj<CommonSearch>("ConsultantWorkBench_DoctorSchedule_DoctorSearch"); }
            set { SetInSession("ConsultantWorkBench_DoctorSchedule_DoctorSearch", value); }
        }

        #region VisitingDoctor

        public static List<PatientRegister> PatientRegisterList
        {
            get
            {
                return GetFromSession_Obj<List<PatientRegister>>("PatientRegisterList");
            }
            set
            {
                SetInSession("PatientRegisterList", value);
            }
        }

        /// <summary>
        /// Stored under the key "VisitingDoctorDataList", which is the name of the next property
        /// but not that property's key. These are two distinct lists.
        /// </summary>
        public static List<VisitingDoctor> VisitingDoctor_List
        {
            get
            {
                return GetFromSession_Obj<List<VisitingDoctor>>("VisitingDoctorDataList");
            }
            set
            {
                SetInSession("VisitingDoctorDataList", value);
            }
        }

        /// <summary>
        /// Uses the key "Appoiment_VisitingDoctorDataList", so it is independent of
        /// VisitingDoctor_List even though its name matches that property's key.
        /// </summary>
        public static List<VisitingDoctor> VisitingDoctorDataList
        {
            get { return GetFromSession_Obj<List<VisitingDoctor>>("Appoiment_VisitingDoctorDataList"); }
            set { SetInSession("Appoiment_VisitingDoctorDataList", value); }
        }
        /// <summary>
        /// This list of VisitingDoctorAppointmentScheduling items is separate from
        /// AppointmentSchedulingListObject, so updating one leaves the other unchanged.
        /// </summary>
        public static IList<VisitingDoctorAppointmentScheduling> VisitDoctorAppointmentSchedulingListObject
        {
            get { return GetFromSession_Obj<IList<VisitingDoctorAppointmentScheduling>>("VisitDoctorAppointmentSchedulingListObject"); }
            set { SetInSession("VisitDoctorAppointmentSchedulingListObject", value); }
        }

        #endregion VisitingDoctor
    }
}
