/*
 * Serves an employee's medical profile and medical documents to the portal, reading and writing
 * through stored procedures and inline SQL sent via clConn, and logging each caught exception with
 * Serilog. Profile calls return an object whose StatusCode is 1 for success, 3 when nothing is
 * found and -1 for a caught failure. Document calls first fetch rows from the database, then group
 * them by their Type column and resolve each group against blob storage (Type 3), the configured
 * DocumentPath folder (Type 2) or the wwwroot/Content folder under the current directory (any
 * other Type). Sharing re-references or copies documents for the employee found by mobile number
 * and records each share; RevokeDocuments later deletes those records by SharedDocumentId. The
 * constructor has to run before DocumentShow, DocumentDelete or ShareEmployeeDocument, because it
 * fills the static paths they read.
 */
using Microsoft.Azure.Storage.Blob;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Portal.Portal.Service
{
    /// <summary>
    /// Holds no per-request state of its own beyond its injected dependencies, so every public
    /// method can be called independently once an instance exists.
    /// </summary>
    public class MedicalDetailService
    {
        /// <summary>
        /// Connection options kept from injection; every database call builds a fresh clConn from
        /// them through clOnnObj, and GetDetailsWithoutLogout hands them on to LoginService.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Static, so the value is shared by every instance and overwritten each time any instance
        /// is constructed; the Type 2 branches of DocumentShow, DocumentDelete and
        /// ShareEmployeeDocument build file paths and URLs from it.
        /// </summary>
        public static string DocumentPath { get; private set; }
        public static string StorageConnection { get; private set; }
        public static string ApplicationPath { get; private set; }
        /// <summary>
        /// Kept so it can be passed unchanged into the LoginService that GetDetailsWithoutLogout
        /// creates.
        /// </summary>
        public Microsoft.Extensions.Configuration.IConfiguration IConfiguration1 { get; set; }

        /// <summary>
        /// Used to reach the current request's scheme and host when building document URLs for
        /// wwwroot-stored files, and forwarded to LoginService; those uses need an active
        /// HttpContext.
        /// </summary>
        public Microsoft.AspNetCore.Http.IHttpContextAccessor context1 { get; set; }
        /// <summary>
        /// Injected dependencies are stored first, then the three appSettings values are read once
        /// per construction into the static properties; a missing key leaves the matching property
        /// null.
        /// </summary>
        public MedicalDetailService(Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor context, Microsoft.Extensions.Configuration.IConfiguration configuration)
        {
            strConnectionString = _strConnectionString;
            IConfiguration1 = configuration;
            context1 = context;
            // A missing appSettings:DocumentPath key makes this null, and the Type 2 path
            // concatenations later in this class then start with an empty string.
            DocumentPath = configuration["appSettings:DocumentPath"];
            StorageConnection = configuration["appSettings:StorageConnection"];
            ApplicationPath = configuration["appSettings:ApplicationPath"];
        }
        /// <summary>
        /// Each read constructs a new clConn from the stored options, so a method that reads
        /// clOnnObj several times, once for the call and once per GetSqlParam, works with several
        /// separate instances.
        /// </summary>
        public clConn clOnnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Looks up one employee's medical profile through sHrm.pMobEmployeeMedicalDetails. With no
        /// rows it returns a placeholder with status 3, zero height and weight and empty strings in
        /// every text field, so callers always get a fully populated object; with rows it returns
        /// the first one stamped with status 1; on any exception it logs and returns status -1 with
        /// a generic message.
        /// </summary>
        public async Task<EmployeeMedicalDetailOut> GetEmployeeMedicalDetails(EmployeeMedicalDetailsIn employeeMedicalDetailsInObj)
        {
            EmployeeMedicalDetailOut EmployeeMedicalDetailsOutObj = new EmployeeMedicalDetailOut();
            try
            {
                // OrgId is passed as is while EmployeeId is turned into a string before
                // GetSqlParam is called with the BigInt type.
                var EmployeeMedicalDetailOutList = await clOnnObj.ExecuteSQLAsync<EmployeeMedicalDetailOut>("sHrm.pMobEmployeeMedicalDetails", System.Data.CommandType.StoredProcedure, new Microsoft.Data.SqlClient.SqlParameter[]
                {
                    this.clOnnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, employeeMedicalDetailsInObj.OrgId),
                    this.clOnnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.BigInt, employeeMedicalDetailsInObj.EmployeeId.ToString())
                });

                // The count test runs first, so an empty result takes this branch; a result of one
                // or more rows skips it.
                if (EmployeeMedicalDetailOutList.ToList().Count <= 0 || EmployeeMedicalDetailOutList.ToList() == null)
                {
                    EmployeeMedicalDetailsOutObj.StatusCode = 3;
                    EmployeeMedicalDetailsOutObj.StatusMessage = "No Record Found";
                    EmployeeMedicalDetailsOutObj.Height = 0.00m;
                    EmployeeMedicalDetailsOutObj.Weight = 0.00m;
                    EmployeeMedicalDetailsOutObj.Allergies = "";
                    EmployeeMedicalDetailsOutObj.CurrentMedications = "";
                    EmployeeMedicalDetailsOutObj.PastMedications = "";
                    EmployeeMedicalDetailsOutObj.ChronicDiseases = "";
                    EmployeeMedicalDetailsOutObj.Injuries = "";
                    EmployeeMedicalDetailsOutObj.Surgeries = "";
                    EmployeeMedicalDetailsOutObj.SmokingHabits = "";
                    EmployeeMedicalDetailsOutObj.AlcoholConsumption = "";
                    EmployeeMedicalDetailsOutObj.ActivityLevel = "";
                    EmployeeMedicalDetailsOutObj.FoodPreferences = "";
                    return EmployeeMedicalDetailsOutObj;
                }
                // Only the first row is kept when the procedure returns more than one; the status
                // fields are then set on that row object itself.
                EmployeeMedicalDetailsOutObj = EmployeeMedicalDetailOutList.FirstOrDefault();
                EmployeeMedicalDetailsOutObj.StatusCode = 1;
                EmployeeMedicalDetailsOutObj.StatusMessage = "Success";
            }
            catch (Exception ex)
            {
                // Any failure, whether from the query or from reading the result, is logged and
                // reported as -1, with the profile fields left at their defaults.
                Serilog.Log.Error(ex, ex.Message);
                EmployeeMedicalDetailsOutObj.StatusCode = -1;
                EmployeeMedicalDetailsOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return EmployeeMedicalDetailsOutObj;
            }
            return EmployeeMedicalDetailsOutObj;
        }
        /// <summary>
        /// Inserts or updates an employee's medical profile through
        /// sHrm.pMobEmployeeMedicalDetailsAdd, which also receives mobile number, gender, language
        /// preference and flag. The single scalar the procedure returns decides the outcome: 0
        /// gives status 3, 1 gives status 1 with a saved message, 2 gives status 1 with an updated
        /// message, and any other value still gives status 1 but with an error message in Message.
        /// </summary>
        public async Task<EmployeeMedicalDetailsOut> AddEmployeeMedicalDetails(EmployeeMedicalDetailIn employeeMedicalDetail)
        {
            EmployeeMedicalDetailsOut employeeMedicalDetailsOutObj = new EmployeeMedicalDetailsOut();
            try
            {
                // Numeric values such as Height, Weight, GenderId, LanguagePreferenceId and flag
                // are converted to strings here and passed together with their SQL type; text
                // fields are passed as they are.
                var EmployeeMedicalDetailOutObj = await clOnnObj.ExecuteSQLScalarAsync("[sHrm].[pMobEmployeeMedicalDetailsAdd]", CommandType.StoredProcedure,
                new Microsoft.Data.SqlClient.SqlParameter[] {
            this.clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, employeeMedicalDetail.OrgId),
            this.clOnnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, employeeMedicalDetail.EmployeeId.ToString()),
            this.clOnnObj.GetSqlParam("@rHeight", SqlDbType.Decimal, employeeMedicalDetail.Height.ToString()),
            this.clOnnObj.GetSqlParam("@rWeight", SqlDbType.Decimal, employeeMedicalDetail.Weight.ToString()),
            this.clOnnObj.GetSqlParam("@rAllergies", SqlDbType.NVarChar, employeeMedicalDetail.Allergies),
            this.clOnnObj.GetSqlParam("@rCurrentMedications", SqlDbType.NVarChar, employeeMedicalDetail.CurrentMedications),
            this.clOnnObj.GetSqlParam("@rPastMedications", SqlDbType.NVarChar, employeeMedicalDetail.PastMedications),
            this.clOnnObj.GetSqlParam("@rChronicDiseases", SqlDbType.NVarChar, employeeMedicalDetail.ChronicDiseases),
            this.clOnnObj.GetSqlParam("@rInjuries", SqlDbType.NVarChar, employeeMedicalDetail.Injuries),
            this.clOnnObj.GetSqlParam("@rSurgeries", SqlDbType.NVarChar, employeeMedicalDetail.Surgeries),
            this.clOnnObj.GetSqlParam("@rSmokingHabits", SqlDbType.NVarChar, employeeMedicalDetail.SmokingHabits),
            this.clOnnObj.GetSqlParam("@rAlcoholConsumption", SqlDbType.NVarChar, employeeMedicalDetail.AlcoholConsumption),
            this.clOnnObj.GetSqlParam("@rActivityLevel", SqlDbType.NVarChar, employeeMedicalDetail.ActivityLevel),
            this.clOnnObj.GetSqlParam("@rFoodPreferences", SqlDbType.NVarChar, employeeMedicalDetail.FoodPreferences),
            this.clOnnObj.GetSqlParam("@rMobileNumber", SqlDbType.NVarChar, employeeMedicalDetail.MobileNumber),
            this.clOnnObj.GetSqlParam("@rGenderId", SqlDbType.Int, employeeMedicalDetail.GenderId.ToString()),
            this.clOnnObj.GetSqlParam("@rLanguagePreferenceId", SqlDbType.Int, employeeMedicalDetail.LanguagePreferenceId.ToString()),
            this.clOnnObj.GetSqlParam("@rflag", SqlDbType.Int, employeeMedicalDetail.flag.ToString()),
            });

                // Convert.ToInt32 on a null scalar yields 0, so a procedure that returns no value
                // lands here as well as one that returns 0 explicitly.
                if (Convert.ToInt32(EmployeeMedicalDetailOutObj) == 0)
                {
                    employeeMedicalDetailsOutObj.StatusCode = 3;
                    employeeMedicalDetailsOutObj.StatusMessage = "No Record Found";
                    return employeeMedicalDetailsOutObj;
                }
                // Reaching this point means the scalar was non-zero, so StatusCode is 1 even when
                // the value is not recognised below.
                employeeMedicalDetailsOutObj.StatusCode = 1;
                employeeMedicalDetailsOutObj.StatusMessage = "Success";
                // Worked example: a scalar of 2 skips the 0 branch, passes this test as false,
                // matches the next test and ends with StatusCode 1 and Message "Record updated
                // Successfully".
                if (Convert.ToInt32(EmployeeMedicalDetailOutObj) == 1)
                {
                    employeeMedicalDetailsOutObj.Message = "Record saved Successfully";
                }
                else if (Convert.ToInt32(EmployeeMedicalDetailOutObj) == 2)
                {
                    employeeMedicalDetailsOutObj.Message = "Record updated Successfully";
                }
                else
                {
                    // Any non-zero value other than 1 or 2, for example 5 or -1, reaches this
                    // branch while StatusCode remains 1.
                    employeeMedicalDetailsOutObj.Message = "Error in data";
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                employeeMedicalDetailsOutObj.StatusCode = -1;
                employeeMedicalDetailsOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return employeeMedicalDetailsOutObj;
            }
            return employeeMedicalDetailsOutObj;
        }

        /// <summary>
        /// Loads four pick lists in one call to sHrm.pMobEmployeeMedicalList, which returns four
        /// result sets. They map in order to allergies, chronic diseases, injuries and surgeries,
        /// and each row's Id and Name are copied into a new EmployeeMedicalList. Status is 1 when
        /// at least one list has rows, 3 when all four are empty, and -1 on a caught exception.
        /// </summary>
        public async Task<EmployeeMedicalListOut> GetEmployeeMedicalList()
        {
            EmployeeMedicalListOut employeeMedicalListOut = new EmployeeMedicalListOut();
            List<EmployeeMedicalList> AllergiesList = new List<EmployeeMedicalList>();
            List<EmployeeMedicalList> ChronicDiseasesList = new List<EmployeeMedicalList>();
            List<EmployeeMedicalList> InjuriesList = new List<EmployeeMedicalList>();
            List<EmployeeMedicalList> SurgeriesList = new List<EmployeeMedicalList>();
            try
            {
                // Each MapItem names the property on the dynamic result that will hold one result
                // set, so the position of a result set in the procedure output decides which list
                // it fills; reordering these entries or the procedure's SELECTs swaps the lists.
                List<MapItem> MapingList =
                     new List<MapItem>(){
                                            new MapItem(typeof(EmployeeMedicalList), "ToList", "Object1"),
                                            new MapItem(typeof(EmployeeMedicalList), "ToList", "Object2"),
                                            new MapItem(typeof(EmployeeMedicalList), "ToList", "Object3"),
                                              new MapItem(typeof(EmployeeMedicalList), "ToList", "Object4")

                                         };
                // The result is dynamic, so the property names Object1 to Object4 and the Id and
                // Name members of each row are only resolved at run time; a missing member throws
                // and is caught below.
                dynamic EmployeeMedicalLists = await clOnnObj.ExecuteQueryMultipleAsync("sHrm.pMobEmployeeMedicalList", CommandType.StoredProcedure, MapingList);
                // The rows are copied field by field into new EmployeeMedicalList objects rather
                // than assigned directly, because the dynamic collection's element type is not
                // known at compile time.
                foreach (var data in EmployeeMedicalLists.Object1)
                {
                    AllergiesList.Add(new EmployeeMedicalList
                    {
                        Id = data.Id,
                        Name = data.Name,
                    });
                }
                foreach (var data in EmployeeMedicalLists.Object2)
                {
                    ChronicDiseasesList.Add(new EmployeeMedicalList
                    {
                        Id = data.Id,
                        Name = data.Name,
                    });
                }
                foreach (var data in EmployeeMedicalLists.Object3)
                {
                    InjuriesList.Add(new EmployeeMedicalList
                    {
                        Id = data.Id,
                        Name = data.Name,
                    });
                }
                foreach (var data in EmployeeMedicalLists.Object4)
                {
                    SurgeriesList.Add(new EmployeeMedicalList
                    {
                        Id = data.Id,
                        Name = data.Name,
                    });
                }
                // The lists are attached even when empty, so on the no-record path below the
                // caller still receives four non-null, empty lists.
                employeeMedicalListOut.StatusCode = 1;
                employeeMedicalListOut.StatusMessage = "Success";
                employeeMedicalListOut.Allergies = AllergiesList;
                employeeMedicalListOut.ChronicDiseases = ChronicDiseasesList;
                employeeMedicalListOut.Injuries = InjuriesList;
                employeeMedicalListOut.Surgeries = SurgeriesList;
            }
            catch (System.Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                employeeMedicalListOut.StatusCode = -1;
                employeeMedicalListOut.StatusMessage = "Request failure, please contact to system administrator.";
                return employeeMedicalListOut;
            }
            // Evaluated only after a successful load; it replaces the status 1 set above with 3
            // when every list is empty, while one row in any single list is enough to keep status
            // 1.
            if (AllergiesList.Count <= 0 && ChronicDiseasesList.Count <= 0 && InjuriesList.Count <= 0 && SurgeriesList.Count <= 0)
            {
                employeeMedicalListOut.StatusCode = 3;
                employeeMedicalListOut.StatusMessage = "No Record Found";
                return employeeMedicalListOut;
            }
            return employeeMedicalListOut;
        }
        /// <summary>
        /// Refreshes one piece of the signed-in user's data in the session without signing them
        /// out. The flag picks which value is read from the database: 1 the mobile number, 2 the
        /// gender id, 3 the language preference id. A zero or null result returns status 3;
        /// otherwise the user is reloaded through LoginService, the session profile is updated with
        /// the new value and the reloaded user is returned with status 1.
        /// </summary>
        public async Task<LoggedInUserOut> GetDetailsWithoutLogout(EmployeeMedicalDetailIn employeeMedicalDetail)
        {
            LoggedInUserOut LoggedInUserOutObj = new LoggedInUserOut();
            try
            {
                string sqlCommandText = "";
                // Any flag outside 1 to 3 leaves the command text empty, so the scalar call below
                // runs with no SQL at all.
                if (employeeMedicalDetail.flag == 1)
                {
                    sqlCommandText = "select ISNULL(MobileNumber,'') as MobileNumber from sHrm.tEmployeeCommunications where EmployeeId=@rEmployeeId";
                }
                else if (employeeMedicalDetail.flag == 2)
                {
                    sqlCommandText = "select ISNULL(GenderId,0) as GenderId from sHrm.tEmployeePersonalDetail where EmployeeId=@rEmployeeId";
                }
                else if (employeeMedicalDetail.flag == 3)
                {
                    sqlCommandText = "select ISNULL(LanguagePreferenceId,5) as LanguagePreferenceId from sHrm.tEmployeeLanguagePreference where EmployeeId=@rEmployeeId";
                }

                // Each query is given only @rEmployeeId, so all three depend on the employee id
                // alone and ignore the organisation.
                var Result = await clOnnObj.ExecuteSQLScalarAsync(sqlCommandText, CommandType.Text,
                             new Microsoft.Data.SqlClient.SqlParameter[] {
                                 this.clOnnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, employeeMedicalDetail.EmployeeId.ToString())
                             });

                // Convert.ToInt64 yields 0 for a null scalar, so an employee with no row in the
                // chosen table is reported as not found; a gender id of 0, which the ISNULL
                // default produces for a null column, is treated the same way.
                if (Convert.ToInt64(Result) == 0)
                {
                    LoggedInUserOutObj.StatusCode = 3;
                    LoggedInUserOutObj.StatusMessage = "No Record Found";
                    return LoggedInUserOutObj;
                }
                // Only OrgId, UserId and StoreLocationId are carried over; GetLoggedInUserApi
                // rebuilds the rest of the user's details from these.
                LoggedInUserIn LoggedInUserIn1 = new LoggedInUserIn();
                LoggedInUserIn1.OrgId = employeeMedicalDetail.OrgId;
                LoggedInUserIn1.UserId = employeeMedicalDetail.UserId;
                LoggedInUserIn1.StoreLocationId = employeeMedicalDetail.StoreLocationId;
                // Created here with this service's own options, accessor and configuration rather
                // than injected, so it shares their settings.
                LoginService lService = new LoginService(strConnectionString, context1, IConfiguration1);
                var EmployeeDetails = await lService.GetLoggedInUserApi(LoggedInUserIn1);
                if (EmployeeDetails != null)
                {
                    // Both variables read the same SecuritySession.UserProfile property; the
                    // field-by-field assignments that follow copy each value across before the
                    // flag-specific field is replaced below.
                    var SecurityProfile = SecuritySession.UserProfile;
                    var UpdatedProfile = SecuritySession.UserProfile;
                    UpdatedProfile.UserFullName = SecurityProfile.UserFullName;
                    UpdatedProfile.DisplayTitle = SecurityProfile.DisplayTitle;
                    UpdatedProfile.LoginTitle = SecurityProfile.LoginTitle;
                    UpdatedProfile.UserPhoto = SecurityProfile.UserPhoto;
                    UpdatedProfile.LocationId = SecurityProfile.LocationId;
                    UpdatedProfile.LocationName = SecurityProfile.LocationName;
                    UpdatedProfile.StoreLocationId = SecurityProfile.StoreLocationId;
                    UpdatedProfile.StoreLocationName = SecurityProfile.StoreLocationName;
                    UpdatedProfile.LocationName = SecurityProfile.LocationName;
                    UpdatedProfile.OrgId = SecurityProfile.OrgId;
                    UpdatedProfile.UserId = SecurityProfile.UserId;
                    UpdatedProfile.UserSourceId = SecurityProfile.UserSourceId;
                    UpdatedProfile.UserSourceTypeId = SecurityProfile.UserSourceTypeId;
                    UpdatedProfile.RoleId = SecurityProfile.RoleId;
                    UpdatedProfile.MenuId = SecurityProfile.MenuId;
                    UpdatedProfile.ScreenID = SecurityProfile.ScreenID;
                    UpdatedProfile.EmployeeJobTitleId = SecurityProfile.EmployeeJobTitleId;
                    UpdatedProfile.MobileNumber = SecurityProfile.MobileNumber;
                    UpdatedProfile.PersonalEmail = SecurityProfile.PersonalEmail;
                    UpdatedProfile.EmergencyContactNo = SecurityProfile.EmergencyContactNo;
                    UpdatedProfile.GenderId = SecurityProfile.GenderId;
                    UpdatedProfile.Gender = SecurityProfile.Gender;
                    UpdatedProfile.DateOfBirth = SecurityProfile.DateOfBirth;
                    UpdatedProfile.BloodGroupId = SecurityProfile.BloodGroupId;
                    UpdatedProfile.BloodGroup = SecurityProfile.BloodGroup;
                    UpdatedProfile.MaritalStatusId = SecurityProfile.MaritalStatusId;
                    UpdatedProfile.MaritalStatus = SecurityProfile.MaritalStatus;
                    UpdatedProfile.DesignationId = SecurityProfile.DesignationId;
                    UpdatedProfile.Designation = SecurityProfile.Designation;
                    UpdatedProfile.DepartmentId = SecurityProfile.DepartmentId;
                    UpdatedProfile.DepartmentName = SecurityProfile.DepartmentName;
                    UpdatedProfile.DateOfJoining = SecurityProfile.DateOfJoining;
                    UpdatedProfile.LanguagePreference = SecurityProfile.LanguagePreference;
                    UpdatedProfile.LanguagePreferenceId = SecurityProfile.LanguagePreferenceId;
                    // Only flags 1 and 2 change the profile; with flag 3 the lookup above serves
                    // only as an existence check, and the profile is written back with its values
                    // unchanged.
                    if (employeeMedicalDetail.flag == 1)
                    {
                        UpdatedProfile.MobileNumber = Result;
                        EmployeeDetails.MobileNumber = Result;
                    }
                    else if (employeeMedicalDetail.flag == 2)
                    {
                        // The scalar is stored as the gender id on both the session profile and
                        // the returned user, and the label is then derived from that string value.
                        UpdatedProfile.GenderId = Result;
                        EmployeeDetails.GenderId = Result;
                        // The comparisons are on strings, so a result of "1" becomes Male, "2"
                        // becomes Female and any other non-zero id, such as "3", becomes Not
                        // Known.
                        if (EmployeeDetails.GenderId == "1")
                        {
                            EmployeeDetails.Gender = "Male";
                            UpdatedProfile.Gender = "Male";
                        }
                        else if (EmployeeDetails.GenderId == "2")
                        {
                            EmployeeDetails.Gender = "Female";
                            UpdatedProfile.Gender = "Female";
                        }
                        else
                        {
                            EmployeeDetails.Gender = "Not Known"; UpdatedProfile.Gender = "Not Known";
                        }
                    }
                    // Writing the profile back through the session property is what makes the
                    // refreshed mobile number or gender visible to later requests in the same
                    // session.
                    SecuritySession.UserProfile = UpdatedProfile;
                }
                EmployeeDetails.StatusMessage = "Success";
                EmployeeDetails.StatusCode = 1;
                LoggedInUserOutObj = EmployeeDetails;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                LoggedInUserOutObj.StatusCode = -1;
                LoggedInUserOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return LoggedInUserOutObj;
            }
            return LoggedInUserOutObj;
        }
        /// <summary>
        /// Returns the list of an employee's medical documents from
        /// sHrm.pMobEmployeeMedicalDocumentGetList filtered by the Configuration value. Unlike the
        /// profile calls it carries no status: a failure is logged and an empty list is returned,
        /// which callers cannot tell apart from an employee with no documents.
        /// </summary>
        public async Task<List<HomeDocumentListOut>> GetEmployeeDocumentList(HomeDocumentListIn homeDocumentListInObj)
        {
            List<HomeDocumentListOut> homeDocumentListOutsObj = new List<HomeDocumentListOut>();
            try
            {
                // Configuration is sent as BigInt here, while GetEmployeeDocumentListDetails sends
                // the same input as a 10-character NVarChar.
                var resultEmployeeDocumentList = await clOnnObj.ExecuteSQLAsync<HomeDocumentListOut>("sHrm.pMobEmployeeMedicalDocumentGetList", CommandType.StoredProcedure, new Microsoft.Data.SqlClient.SqlParameter[]{
                     this.clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int,  homeDocumentListInObj.OrgId),
                     this.clOnnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt,  homeDocumentListInObj.EmployeeId.ToString()),
                     this.clOnnObj.GetSqlParam("@rConfiguration", SqlDbType.BigInt,  homeDocumentListInObj.Configuration.ToString())
                 });
                // Materialising with ToList means the method returns a concrete list that callers
                // can enumerate repeatedly.
                homeDocumentListOutsObj = resultEmployeeDocumentList.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return homeDocumentListOutsObj;
            }
            return homeDocumentListOutsObj;
        }

        /// <summary>
        /// Fetches the files of one document group and turns each into an output entry with a URL.
        /// Rows are split by their Type and each group goes to DocumentShow, which knows where that
        /// Type is stored; the outputs are appended group after group. On a failure of the lookup
        /// itself the entries gathered so far are returned.
        /// </summary>
        public async Task<List<HomeChildDocumentListOut>> GetEmployeeDocumentListDetails(HomeChildDocumentListIn homeChildDocumentListIn)
        {
            List<HomeChildDocumentList> HomeChildDocumentLists = new List<HomeChildDocumentList>();
            List<HomeChildDocumentListOut> homeChildDocumentListOuts = new List<HomeChildDocumentListOut>();
            try
            {
                // GroupId and Configuration are both passed as NVarChar with size 10, so the size
                // set on these parameters bounds what is sent for them.
                HomeChildDocumentLists = (await clOnnObj.ExecuteSQLAsync<HomeChildDocumentList>("[sHrm].[pMobEmployeeMedicalDocumentGetListDetails]", CommandType.StoredProcedure, new Microsoft.Data.SqlClient.SqlParameter[]{
                    this.clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int,  homeChildDocumentListIn.OrgId),
                    this.clOnnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt,  homeChildDocumentListIn.EmployeeId.ToString()),
                    this.clOnnObj.GetSqlParam("@rGroupId", SqlDbType.NVarChar,10,  homeChildDocumentListIn.GroupId),
                    this.clOnnObj.GetSqlParam("@rConfiguration", SqlDbType.NVarChar,10,  homeChildDocumentListIn.Configuration.ToString())
                })).ToList();

                // Grouping by Type guarantees that every list handed to DocumentShow is non-empty
                // and shares one Type, which DocumentShow relies on since it only reads the first
                // element's Type.
                foreach (var type in HomeChildDocumentLists.Select(e => e.Type).Distinct())
                {
                    homeChildDocumentListOuts.AddRange(DocumentShow(HomeChildDocumentLists.Where(e => e.Type == type).ToList()));
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return homeChildDocumentListOuts;
            }
            return homeChildDocumentListOuts;
        }
        /// <summary>
        /// Builds one output entry per input row, choosing the storage by the Type of the first
        /// row: 3 reads blob storage, 2 the DocumentPath folder, anything else the wwwroot/Content
        /// folder. A row whose file cannot be resolved still yields an entry, with DocumentId 0 and
        /// an empty DocumentUrl, so the output count matches the input count. An empty input throws
        /// at the index and is caught, giving an empty list.
        /// </summary>
        public List<HomeChildDocumentListOut> DocumentShow(List<HomeChildDocumentList> homeChildDocumentListin)
        {
            List<HomeChildDocumentListOut> homeChildDocumentLists = new List<HomeChildDocumentListOut>();
            try
            {
                // All rows are assumed to share this Type, which holds when the caller groups by
                // Type first as GetEmployeeDocumentListDetails does.
                if (homeChildDocumentListin[0].Type == 3)
                {
                    // StorageConnection must be a valid storage connection string; a parse failure
                    // here is caught by the outer handler and yields an empty list for the whole
                    // group.
                    var storageAccount = Microsoft.Azure.Storage.CloudStorageAccount.Parse(StorageConnection);
                    var blobClient = storageAccount.CreateCloudBlobClient();
                    Microsoft.Azure.Storage.Blob.CloudBlobContainer blobContainer = blobClient.GetContainerReference("lordefencontainer");
                    // This creates the fixed-name container if it is absent, so the first listing
                    // against a new storage account also provisions it.
                    blobContainer.CreateIfNotExists();
                    foreach (var i in homeChildDocumentListin)
                    {
                        try
                        {
                            // Worked example: OrgId 7, EmployeeId 1001 and FileName a.pdf give the
                            // blob name Content/7/EmployeeMedicalDocuments/1001/a.pdf. Getting the
                            // reference and its Uri does not contact storage, so the URL is
                            // produced whether or not the blob exists.
                            var blobBlockBlobReference = blobContainer.GetBlockBlobReference("Content/" + i.OrgId + "/EmployeeMedicalDocuments/" + i.EmployeeId + "/" + i.FileName);
                            string URL = blobBlockBlobReference.Uri.AbsoluteUri;
                            HomeChildDocumentListOut homeChildDocumentListOut = new HomeChildDocumentListOut();
                            homeChildDocumentListOut.DocumentId = i.DocumentId;
                            homeChildDocumentListOut.OrgId = i.OrgId;
                            homeChildDocumentListOut.EmployeeId = i.EmployeeId;
                            homeChildDocumentListOut.IsShared = i.IsShared;
                            homeChildDocumentListOut.DocumentUrl = URL;
                            homeChildDocumentLists.Add(homeChildDocumentListOut);
                        }
                        catch (Exception e)
                        {
                            // A failure for one row is logged and recorded with DocumentId 0 and
                            // an empty URL, and the loop moves on to the next row.
                            Log.Error(e, e.Message);
                            HomeChildDocumentListOut homeChildDocumentListOut = new HomeChildDocumentListOut();
                            homeChildDocumentListOut.DocumentId = 0;
                            homeChildDocumentListOut.OrgId = i.OrgId;
                            homeChildDocumentListOut.EmployeeId = i.EmployeeId;
                            homeChildDocumentListOut.IsShared = i.IsShared;
                            homeChildDocumentListOut.DocumentUrl = "";
                            homeChildDocumentLists.Add(homeChildDocumentListOut);
                        }
                    }
                    return homeChildDocumentLists;
                }
                else if (homeChildDocumentListin[0].Type == 2)
                {
                    // Each file is checked on disk under DocumentPath, and only files that exist
                    // get a real DocumentId and URL.
                    foreach (var i in homeChildDocumentListin)
                    {
                        // The existence check uses the stored FileName as is, including any
                        // directory part it may carry.
                        string pathToFile = DocumentPath + "/" + i.OrgId + "/EmployeeMedicalDocuments/" + i.EmployeeId + "/" + i.FileName;
                        // Only this served path strips FileName to its last segment with
                        // Path.GetFileName; the double slashes are collapsed to single slashes
                        // when the URL is built below.
                        var pathToServe = i.OrgId.ToString() + "//EmployeeMedicalDocuments//" + i.EmployeeId.ToString() + "//" + Path.GetFileName(i.FileName);
                        if (System.IO.File.Exists(pathToFile))
                        {
                            HomeChildDocumentListOut homeChildDocumentListOut = new HomeChildDocumentListOut();
                            homeChildDocumentListOut.DocumentId = i.DocumentId;
                            homeChildDocumentListOut.OrgId = i.OrgId;
                            homeChildDocumentListOut.IsShared = i.IsShared;
                            homeChildDocumentListOut.EmployeeId = i.EmployeeId;
                            // No separator is added between DocumentPath and the relative part, so
                            // with DocumentPath D/ the row above yields
                            // D/7/EmployeeMedicalDocuments/1001/a.pdf, and with D it yields
                            // D7/EmployeeMedicalDocuments/1001/a.pdf.
                            homeChildDocumentListOut.DocumentUrl = DocumentPath + pathToServe.Replace("//", "/");
                            homeChildDocumentLists.Add(homeChildDocumentListOut);
                        }
                        else
                        {
                            // A missing file still produces an entry so the caller sees every
                            // requested document, with DocumentId 0 and an empty URL marking it as
                            // unavailable.
                            HomeChildDocumentListOut homeChildDocumentListOut = new HomeChildDocumentListOut();
                            homeChildDocumentListOut.DocumentId = 0;
                            homeChildDocumentListOut.IsShared = i.IsShared;
                            homeChildDocumentListOut.OrgId = i.OrgId;
                            homeChildDocumentListOut.EmployeeId = i.EmployeeId;
                            homeChildDocumentListOut.DocumentUrl = "";
                            homeChildDocumentLists.Add(homeChildDocumentListOut);
                        }
                    }
                    return homeChildDocumentLists;
                }
                else
                {
                    // Any Type other than 2 or 3 is resolved against the wwwroot/Content folder
                    // under the process's current directory.
                    foreach (var i in homeChildDocumentListin)
                    {
                        // Directory.GetCurrentDirectory is the process working directory, so this
                        // lookup depends on the app being started from the folder that contains
                        // wwwroot.
                        string pathToFile = Directory.GetCurrentDirectory() + "/wwwroot/Content/" + i.OrgId + "/EmployeeMedicalDocuments/" + i.EmployeeId + "/" + i.FileName;
                        var pathToServe = "Content//" + i.OrgId.ToString() + "//EmployeeMedicalDocuments//" + i.EmployeeId.ToString() + "//" + i.FileName;
                        if (System.IO.File.Exists(pathToFile))
                        {
                            HomeChildDocumentListOut homeChildDocumentListOut = new HomeChildDocumentListOut();
                            homeChildDocumentListOut.DocumentId = i.DocumentId;
                            homeChildDocumentListOut.IsShared = i.IsShared;
                            homeChildDocumentListOut.OrgId = i.OrgId;
                            homeChildDocumentListOut.EmployeeId = i.EmployeeId;
                            homeChildDocumentListOut.DocumentUrl = context1.HttpContext.Request.Scheme + "://" + context1.HttpContext.Request.Host.ToString() + "/" + pathToServe.Replace("//", "/");
                            homeChildDocumentLists.Add(homeChildDocumentListOut);
                        }
                        else
                        {
                            // Same placeholder as the other branches: DocumentId 0 and an empty
                            // URL stand for a file that is not on disk.
                            HomeChildDocumentListOut homeChildDocumentListOut = new HomeChildDocumentListOut();
                            homeChildDocumentListOut.DocumentId = 0;
                            homeChildDocumentListOut.IsShared = i.IsShared;
                            homeChildDocumentListOut.OrgId = i.OrgId;
                            homeChildDocumentListOut.EmployeeId = i.EmployeeId;
                            homeChildDocumentListOut.DocumentUrl = "";
                            homeChildDocumentLists.Add(homeChildDocumentListOut);
                        }
                    }
                    return homeChildDocumentLists;
                }
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return homeChildDocumentLists;
        }

        /// <summary>
        /// Deletes documents in two steps: it first looks up the matching rows and removes their
        /// stored files through DocumentDelete, one call per Type, and only then calls
        /// sHrm.pMobEmployeeMedicalDocumentDelete to remove the database rows. The returned list
        /// holds one result per file. If the lookup fails nothing is deleted; if the final
        /// procedure fails, the files already removed stay removed and their results are still
        /// returned.
        /// </summary>
        public async Task<List<DeleteDocumentListOut>> DeleteEmployeeDocumentList(DeleteDocumentListIn deleteDocumentListIn)
        {
            List<DeleteDocumentListOut> deleteDocumentListOut = new List<DeleteDocumentListOut>();
            List<HomeChildDocumentList> HomeChildDocumentLists = new List<HomeChildDocumentList>();
            try
            {
                // The same details procedure as the listing is reused, here with DocumentId and
                // GroupId but without Configuration, so it returns the rows that the delete below
                // will target.
                HomeChildDocumentLists = (await clOnnObj.ExecuteSQLAsync<HomeChildDocumentList>("[sHrm].[pMobEmployeeMedicalDocumentGetListDetails]", CommandType.StoredProcedure, new Microsoft.Data.SqlClient.SqlParameter[]{
                    this.clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int,  deleteDocumentListIn.OrgId),
                    this.clOnnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt,  deleteDocumentListIn.EmployeeId.ToString()),
                    this.clOnnObj.GetSqlParam("@rDocumentId", SqlDbType.Int,  deleteDocumentListIn.DocumentId.ToString()),
                    this.clOnnObj.GetSqlParam("@rGroupId", SqlDbType.NVarChar, deleteDocumentListIn.GroupId),
                })).ToList();

                // Grouping by Type keeps each DocumentDelete call non-empty and single-typed,
                // which that method relies on.
                foreach (var type in HomeChildDocumentLists.Select(e => e.Type).Distinct())
                {
                    deleteDocumentListOut.AddRange(DocumentDelete(HomeChildDocumentLists.Where(e => e.Type == type).ToList()));
                }

                // Runs after the file deletions whatever their individual results, so rows are
                // removed even for files reported as Not Found; the result set it returns is not
                // used.
                await clOnnObj.ExecuteSQLAsync<HomeChildDocumentList>("[sHrm].[pMobEmployeeMedicalDocumentDelete]", CommandType.StoredProcedure, new Microsoft.Data.SqlClient.SqlParameter[]{
                    this.clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int,  deleteDocumentListIn.OrgId),
                    this.clOnnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt,  deleteDocumentListIn.EmployeeId.ToString()),
                    this.clOnnObj.GetSqlParam("@rDocumentId", SqlDbType.Int,  deleteDocumentListIn.DocumentId.ToString()),
                    this.clOnnObj.GetSqlParam("@rGroupId", SqlDbType.NVarChar, deleteDocumentListIn.GroupId),
                });
            }
            catch (Exception ex)
            {
                // Returns whatever file results were gathered before the failure, which can be a
                // partial list.
                Serilog.Log.Error(ex, ex.Message);
                return deleteDocumentListOut;
            }
            return deleteDocumentListOut;
        }

        /// <summary>
        /// Removes the stored file for each row and reports one result per row: StatusCode 1 when
        /// the file or blob was deleted, 3 when it was not there, -1 when that row threw. The
        /// storage is chosen by the first row's Type, in the same way as in DocumentShow, and an
        /// empty input is caught and returns an empty list.
        /// </summary>
        public List<DeleteDocumentListOut> DocumentDelete(List<HomeChildDocumentList> homeChildDocumentListin)
        {
            List<DeleteDocumentListOut> deleteDocumentListOutObj = new List<DeleteDocumentListOut>();
            try
            {
                // The Type of the first row decides the storage for the whole list, so callers
                // must pass rows of a single Type.
                if (homeChildDocumentListin[0].Type == 3)
                {
                    var storageAccount = Microsoft.Azure.Storage.CloudStorageAccount.Parse(StorageConnection);
                    var blobClient = storageAccount.CreateCloudBlobClient();
                    Microsoft.Azure.Storage.Blob.CloudBlobContainer blobContainer = blobClient.GetContainerReference("lordefencontainer");
                    // Creating the container when it is missing means a delete against an empty
                    // account ends in Not Found results instead of a container error.
                    blobContainer.CreateIfNotExists();
                    foreach (var i in homeChildDocumentListin)
                    {
                        try
                        {
                            var blobReference = blobContainer.GetBlockBlobReference("Content/" + i.OrgId + "/EmployeeMedicalDocuments/" + i.EmployeeId + "/" + i.FileName);
                            DeleteDocumentListOut deleteDocumentListOut = new DeleteDocumentListOut();
                            // DeleteIfExists returns false when the blob is absent, which maps to
                            // status 3 instead of an error.
                            if ((blobReference).DeleteIfExists())
                            {
                                deleteDocumentListOut.StatusCode = 1;
                                deleteDocumentListOut.StatusMessage = "Success";
                                deleteDocumentListOut.DocumentId = i.DocumentId;
                            }
                            else
                            {
                                deleteDocumentListOut.StatusCode = 3;
                                deleteDocumentListOut.StatusMessage = "Not Found";
                                deleteDocumentListOut.DocumentId = i.DocumentId;
                            }
                            deleteDocumentListOutObj.Add(deleteDocumentListOut);
                        }
                        catch (Exception e)
                        {
                            // Unlike the two file-system branches, this failure entry does not
                            // carry the row's DocumentId, which stays at its default.
                            Log.Error(e, e.Message);
                            DeleteDocumentListOut deleteDocumentListOut = new DeleteDocumentListOut();
                            deleteDocumentListOut.StatusCode = -1;
                            deleteDocumentListOut.StatusMessage = "Request failure, please contact to system administrator.";
                            deleteDocumentListOutObj.Add(deleteDocumentListOut);
                        }
                    }
                    return deleteDocumentListOutObj;
                }
                else if (homeChildDocumentListin[0].Type == 2)
                {
                    foreach (var i in homeChildDocumentListin)
                    {
                        try
                        {
                            // The path matches the one DocumentShow checks for Type 2, so a
                            // document that lists as available can be deleted here.
                            string pathToFile = DocumentPath + "/" + i.OrgId + "/EmployeeMedicalDocuments/" + i.EmployeeId + "/" + i.FileName;
                            DeleteDocumentListOut deleteDocumentListOut = new DeleteDocumentListOut();
                            if (System.IO.File.Exists(pathToFile))
                            {
                                // The existence check comes first, so a file that is already gone
                                // gives status 3 rather than going to the catch.
                                File.Delete(pathToFile);
                                deleteDocumentListOut.StatusCode = 1;
                                deleteDocumentListOut.StatusMessage = "Success";
                                deleteDocumentListOut.DocumentId = i.DocumentId;

                            }
                            else
                            {
                                deleteDocumentListOut.StatusCode = 3;
                                deleteDocumentListOut.StatusMessage = "Not Found";
                                deleteDocumentListOut.DocumentId = i.DocumentId;
                            }
                            deleteDocumentListOutObj.Add(deleteDocumentListOut);
                        }
                        catch (Exception e)
                        {
                            // An I/O error on one file, such as a lock or missing permission, is
                            // logged and recorded as -1 for that DocumentId while the remaining
                            // rows are still processed.
                            Log.Error(e, e.Message);
                            DeleteDocumentListOut deleteDocumentListOut = new DeleteDocumentListOut();
                            deleteDocumentListOut.StatusCode = -1;
                            deleteDocumentListOut.StatusMessage = "Request failure, please contact to system administrator.";
                            deleteDocumentListOut.DocumentId = i.DocumentId;
                            deleteDocumentListOutObj.Add(deleteDocumentListOut);
                        }
                    }
                    return deleteDocumentListOutObj;
                }
                else
                {
                    foreach (var i in homeChildDocumentListin)
                    {
                        try
                        {
                            // Built the same way as the wwwroot lookup in DocumentShow, so it too
                            // depends on the process's current directory.
                            string pathToFile = Directory.GetCurrentDirectory() + "/wwwroot/Content/" + i.OrgId + "/EmployeeMedicalDocuments/" + i.EmployeeId + "/" + i.FileName;
                            DeleteDocumentListOut deleteDocumentListOut = new DeleteDocumentListOut();
                            if (System.IO.File.Exists(pathToFile))
                            {
                                File.Delete(pathToFile);
                                deleteDocumentListOut.StatusCode = 1;
                                deleteDocumentListOut.StatusMessage = "Success";
                                deleteDocumentListOut.DocumentId = i.DocumentId;
                            }
                            else
                            {
                                deleteDocumentListOut.StatusCode = 3;
                                deleteDocumentListOut.StatusMessage = "Not Found";
                                deleteDocumentListOut.DocumentId = i.DocumentId;
                            }
                            deleteDocumentListOutObj.Add(deleteDocumentListOut);
                        }
                        catch (Exception e)
                        {
                            Log.Error(e, e.Message);
                            DeleteDocumentListOut deleteDocumentListOut = new DeleteDocumentListOut();
                            deleteDocumentListOut.StatusCode = -1;
                            deleteDocumentListOut.StatusMessage = "Request failure, please contact to system administrator.";
                            deleteDocumentListOut.DocumentId = i.DocumentId;
                            deleteDocumentListOutObj.Add(deleteDocumentListOut);
                        }
                    }
                    return deleteDocumentListOutObj;
                }
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return deleteDocumentListOutObj;
        }

        /// <summary>
        /// Shares an employee's documents, either a whole group or a single document, with the
        /// employee whose mobile number is given. Two or more employees on that number stop the
        /// share with status 3, as does a recipient or document that cannot be found. For each
        /// source row the file is checked, copied for file-system types, and recorded through
        /// SaveSharedDocument under one new GroupId. Only the aggregate ShareDocumentOut is
        /// returned.
        /// </summary>
        public async Task<ShareDocumentOut> ShareEmployeeDocument(ShareDocumentIn shareDocumentIn)
        {
            ShareDocumentOut shareDocumentOutObj = new ShareDocumentOut();
            List<ShareDocumentOut> shareDocumentListOuts = new List<ShareDocumentOut>();
            try
            {
                // Counts every employee with this mobile number; a null number is sent as an empty
                // string so the parameter always has a value.
                string sqlComdText = "select  EmployeeId from sHrm.tEmployeeCommunications where MobileNumber=@rMobileNumber";
                var EmployeeCount = await clOnnObj.getDataSetAsync(sqlComdText, System.Data.CommandType.Text, new Microsoft.Data.SqlClient.SqlParameter[]{
                     this.clOnnObj.GetSqlParam("@rMobileNumber", SqlDbType.NVarChar, shareDocumentIn.MobileNumber ?? string.Empty)
                 });
                // Zero or one match passes; any duplicate stops here, since the later lookup would
                // otherwise pick one of them arbitrarily with top 1.
                if (EmployeeCount != null && EmployeeCount.Tables[0].Rows.Count > 1)
                {
                    ShareDocumentOut shareDocumentOut = new ShareDocumentOut();
                    shareDocumentOut.StatusCode = 3;
                    shareDocumentOut.StatusMessage = "More than one employee Found, please contact to system administrator.";
                    shareDocumentOutObj.StatusCode = 3;
                    shareDocumentOutObj.StatusMessage = "More than one employee Found, please contact to system administrator.";
                    shareDocumentListOuts.Add(shareDocumentOut);
                    return shareDocumentOutObj;
                }
                // The source query is prepared now but only run after the recipient has been
                // resolved.
                string sqlCommandText = string.Empty;
                Microsoft.Data.SqlClient.SqlParameter[] sqlCommandParams = Array.Empty<Microsoft.Data.SqlClient.SqlParameter>();
                // A non-empty GroupId shares every document in that group; otherwise only the
                // document with DocumentId is shared, and both forms are limited to the sender's
                // own EmployeeId.
                if (!string.IsNullOrEmpty(shareDocumentIn.GroupId))
                {
                    sqlCommandText = "select *,(case when (select Id where Id in (select SharedDocumentId from sHrm.tEmployeeMedicalDocumentDetail)) is not null then 1 else 0 end)  as IsShared  from sHrm.tEmployeeMedicalDocumentDetail where GroupId=@rGroupId and EmployeeId=@rEmployeeId";
                    sqlCommandParams = new Microsoft.Data.SqlClient.SqlParameter[]{
                        this.clOnnObj.GetSqlParam("@rGroupId", SqlDbType.NVarChar, shareDocumentIn.GroupId),
                        this.clOnnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, shareDocumentIn.EmployeeId.ToString())
                    };
                }
                else
                {
                    sqlCommandText = "select *,(case when (select Id where Id in (select SharedDocumentId from sHrm.tEmployeeMedicalDocumentDetail)) is not null then 1 else 0 end)  as IsShared  from sHrm.tEmployeeMedicalDocumentDetail where Id=@rDocumentId and EmployeeId=@rEmployeeId";
                    sqlCommandParams = new Microsoft.Data.SqlClient.SqlParameter[]{
                        this.clOnnObj.GetSqlParam("@rDocumentId", SqlDbType.Int, shareDocumentIn.DocumentId.ToString()),
                        this.clOnnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, shareDocumentIn.EmployeeId.ToString())
                    };
                }
                // Resolves the recipient's employee id and organisation through the first
                // communications row with the mobile number; the duplicate check above keeps that
                // choice unambiguous.
                var ds1 = await clOnnObj.getDataSetAsync("select Id as EmployeeId,OrgId from sHrm.temployeeMaster where Id=(select top 1 EmployeeId from sHrm.tEmployeeCommunications where MobileNumber=@rMobileNumber)", System.Data.CommandType.Text, new Microsoft.Data.SqlClient.SqlParameter[]{
                     this.clOnnObj.GetSqlParam("@rMobileNumber", SqlDbType.NVarChar, shareDocumentIn.MobileNumber ?? string.Empty)
                 });
                if (ds1 != null && ds1.Tables[0].Rows.Count > 0)
                {
                    // An employee id of 0 is treated as no recipient and reported as Employee Not
                    // Found.
                    if (ds1.Tables[0].Rows[0]["EmployeeId"] != null && Convert.ToInt64(ds1.Tables[0].Rows[0]["EmployeeId"]) != 0)
                    {
                        // Only reached once a recipient exists, so a missing document is reported
                        // as Document Not Found rather than as a missing employee.
                        var ds2 = await clOnnObj.getDataSetAsync(sqlCommandText, System.Data.CommandType.Text, sqlCommandParams);
                        if (ds2 != null && ds2.Tables[0].Rows.Count > 0)
                        {
                            string DateTimeStamp;
                            int i = 0;
                            DateTimeStamp = string.Empty;
                            // One timestamp is taken for the whole call, so every document shared
                            // in this request is stored under the same new GroupId.
                            DateTime myDateTime = DateTime.Now;
                            // GroupId is the local time as fourteen digits, year, month, day, hour
                            // in 24-hour form, minute and second, so two shares started in the
                            // same second would get the same GroupId.
                            string GroupId = myDateTime.ToString("yyyyMMddHHmmss");
                            // The first source row's Type chooses how every row is shared, so a
                            // group is assumed to contain a single Type.
                            if (Convert.ToInt32(ds2.Tables[0].Rows[0]["Type"]) == 3)
                            {
                                var storageAccount = Microsoft.Azure.Storage.CloudStorageAccount.Parse(StorageConnection);
                                var blobClient = storageAccount.CreateCloudBlobClient();
                                Microsoft.Azure.Storage.Blob.CloudBlobContainer blobContainer = blobClient.GetContainerReference("lordefencontainer");
                                blobContainer.CreateIfNotExists();
                                for (i = 0; i < ds2.Tables[0].Rows.Count; i++)
                                {
                                    ShareDocumentOut shareDocumentOut = new ShareDocumentOut();
                                    try
                                    {
                                        string ext = Path.GetExtension(ds2.Tables[0].Rows[i]["FileName"].ToString()).Replace(".", "");
                                        // The blob name is built from the source row's own OrgId,
                                        // EmployeeId and FileName, in the same way as in
                                        // DocumentShow.
                                        var blobBlockBlobReference = blobContainer.GetBlockBlobReference("Content/" + ds2.Tables[0].Rows[i]["OrgId"].ToString() + "/EmployeeMedicalDocuments/" + ds2.Tables[0].Rows[i]["EmployeeId"] + "/" + ds2.Tables[0].Rows[i]["FileName"].ToString());
                                        // For blobs only existence is checked; nothing is copied,
                                        // and the recipient's record reuses the source FileName.
                                        if ((blobBlockBlobReference).Exists())
                                        {
                                            DateTimeStamp = ds2.Tables[0].Rows[i]["FileName"].ToString();
                                            HomeChildDocumentList homeChildDocumentLi = new HomeChildDocumentList();
                                            homeChildDocumentLi.EmployeeId = Convert.ToInt64(ds1.Tables[0].Rows[0]["EmployeeId"]);
                                            homeChildDocumentLi.OrgId = Convert.ToInt32(ds1.Tables[0].Rows[0]["OrgId"]);
                                            homeChildDocumentLi.Type = 3;
                                            homeChildDocumentLi.FileName = DateTimeStamp;
                                            // SharedBy is read from the first source row here,
                                            // while the other two branches read it from the
                                            // current row.
                                            long SharedBy = Convert.ToInt64(ds2.Tables[0].Rows[0]["EmployeeId"]);
                                            // In all three branches Remark comes from the first
                                            // source row, so every shared copy in one call gets
                                            // the same remark.
                                            string Remark = ds2.Tables[0].Rows[0]["Remark"].ToString();
                                            int SharedDocumentId = 0;
                                            // An empty SharedDocumentId marks an original
                                            // document, so its own Id becomes the link; otherwise
                                            // the existing link is passed on, keeping every
                                            // re-share tied to the first document. Example:
                                            // original Id 40 gives 40, and a shared copy Id 55
                                            // whose SharedDocumentId is 40 also gives 40.
                                            if (string.IsNullOrEmpty(ds2.Tables[0].Rows[i]["SharedDocumentId"].ToString()))
                                            {
                                                SharedDocumentId = Convert.ToInt32(ds2.Tables[0].Rows[i]["Id"]);
                                            }
                                            else
                                            {
                                                SharedDocumentId = Convert.ToInt32(ds2.Tables[0].Rows[i]["SharedDocumentId"]);
                                            }
                                            // The aggregate result is set to success by each row
                                            // that reaches this point, and to failure by each row
                                            // that throws, so it ends with the outcome of the last
                                            // such row; rows only reported as Not Found leave it
                                            // unchanged.
                                            shareDocumentOut = await SaveSharedDocument(homeChildDocumentLi, SharedBy, GroupId, Remark, SharedDocumentId);
                                            shareDocumentOutObj.StatusCode = 1;
                                            shareDocumentOutObj.StatusMessage = "Success";
                                        }
                                        else
                                        {
                                            // A missing blob is recorded on the per-row result
                                            // only, so it does not change the aggregate status.
                                            shareDocumentOut.StatusCode = 3;
                                            shareDocumentOut.StatusMessage = "Not Found";
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        // A failure on one row is logged, marks that row and the
                                        // aggregate as -1, and the loop continues with the next
                                        // row.
                                        Log.Error(e, e.Message);
                                        shareDocumentOut.StatusCode = -1;
                                        shareDocumentOut.StatusMessage = "Request failure, please contact to system administrator.";
                                        shareDocumentOutObj.StatusCode = -1;
                                        shareDocumentOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                                    }
                                    shareDocumentListOuts.Add(shareDocumentOut);
                                }
                            }
                            else if (Convert.ToInt32(ds2.Tables[0].Rows[0]["Type"]) == 2)
                            {
                                for (i = 0; i < ds2.Tables[0].Rows.Count; i++)
                                {
                                    ShareDocumentOut shareDocumentOut = new ShareDocumentOut();
                                    try
                                    {
                                        string ext = Path.GetExtension(ds2.Tables[0].Rows[i]["FileName"].ToString()).Replace(".", "");
                                        // The source file is located under DocumentPath in the
                                        // sender's folder.
                                        string strPath1 = DocumentPath + "/" + ds2.Tables[0].Rows[i]["OrgId"].ToString() + "/EmployeeMedicalDocuments/" + ds2.Tables[0].Rows[i]["EmployeeId"] + "/" + ds2.Tables[0].Rows[i]["FileName"].ToString();
                                        if (System.IO.File.Exists(strPath1))
                                        {
                                            DateTimeStamp = ds2.Tables[0].Rows[i]["FileName"].ToString();
                                            // The recipient's folder sits under DocumentPath by
                                            // the recipient's OrgId and EmployeeId, and it is
                                            // created on demand.
                                            string strPath2 = DocumentPath + "/" + ds1.Tables[0].Rows[0]["OrgId"].ToString() + "/EmployeeMedicalDocuments/" + ds1.Tables[0].Rows[0]["EmployeeId"];
                                            if (!System.IO.Directory.Exists(strPath2))
                                            {
                                                System.IO.Directory.CreateDirectory(strPath2);
                                            }
                                            // The copy keeps the source file name, and File.Copy
                                            // without overwrite throws when the recipient already
                                            // holds a file of that name, so such a row ends up in
                                            // the catch with status -1.
                                            System.IO.File.Copy(strPath1, Path.Combine(strPath2, DateTimeStamp));
                                            HomeChildDocumentList homeChildDocumentLi = new HomeChildDocumentList();
                                            homeChildDocumentLi.EmployeeId = Convert.ToInt64(ds1.Tables[0].Rows[0]["EmployeeId"]);
                                            homeChildDocumentLi.OrgId = Convert.ToInt32(ds1.Tables[0].Rows[0]["OrgId"]);
                                            homeChildDocumentLi.Type = 2;
                                            homeChildDocumentLi.FileName = DateTimeStamp;
                                            // Here SharedBy comes from the current row, which
                                            // gives the same value as the first row whenever the
                                            // query filtered on a single EmployeeId.
                                            long SharedBy = Convert.ToInt64(ds2.Tables[0].Rows[i]["EmployeeId"]);
                                            string Remark = ds2.Tables[0].Rows[0]["Remark"].ToString();
                                            int SharedDocumentId = 0;
                                            if (string.IsNullOrEmpty(ds2.Tables[0].Rows[i]["SharedDocumentId"].ToString()))
                                            {
                                                SharedDocumentId = Convert.ToInt32(ds2.Tables[0].Rows[i]["Id"]);
                                            }
                                            else
                                            {
                                                SharedDocumentId = Convert.ToInt32(ds2.Tables[0].Rows[i]["SharedDocumentId"]);
                                            }
                                            shareDocumentOut = await SaveSharedDocument(homeChildDocumentLi, SharedBy, GroupId, Remark, SharedDocumentId);
                                            shareDocumentOutObj.StatusCode = 1;
                                            shareDocumentOutObj.StatusMessage = "Success";
                                        }
                                        else
                                        {
                                            shareDocumentOut.StatusCode = 3;
                                            shareDocumentOut.StatusMessage = "Not Found";
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        Log.Error(e, e.Message);
                                        shareDocumentOut.StatusCode = -1;
                                        shareDocumentOut.StatusMessage = "Request failure, please contact to system administrator.";
                                        shareDocumentOutObj.StatusCode = -1;
                                        // Only this branch puts the exception message in the
                                        // aggregate StatusMessage; the per-row result and the
                                        // other two branches use the generic text.
                                        shareDocumentOutObj.StatusMessage = e.Message;
                                    }
                                    shareDocumentListOuts.Add(shareDocumentOut);
                                }
                            }
                            else
                            {
                                for (i = 0; i < ds2.Tables[0].Rows.Count; i++)
                                {
                                    ShareDocumentOut shareDocumentOut = new ShareDocumentOut();
                                    try
                                    {
                                        string ext = Path.GetExtension(ds2.Tables[0].Rows[i]["FileName"].ToString()).Replace(".", "");
                                        // The source file is located in the sender's
                                        // wwwroot/Content folder under the current directory.
                                        string strPath1 = Directory.GetCurrentDirectory() + "/wwwroot/Content/" + ds2.Tables[0].Rows[i]["OrgId"].ToString() + "/EmployeeMedicalDocuments/" + ds2.Tables[0].Rows[i]["EmployeeId"] + "/" + ds2.Tables[0].Rows[i]["FileName"].ToString();
                                        if (System.IO.File.Exists(strPath1))
                                        {
                                            // A new name is generated so the copy cannot clash
                                            // with the recipient's existing files: the prefix,
                                            // then month, day, four-digit year, 12-hour hour,
                                            // minutes, seconds, six fractional-second digits and
                                            // the AM or PM marker, then the source extension
                                            // without its dot. A source without an extension ends
                                            // in a bare dot.
                                            DateTimeStamp = "EmployeeMedicaldoc_" + string.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + ext.ToString();
                                            string strPath2 = Directory.GetCurrentDirectory() + "/wwwroot/Content/" + ds1.Tables[0].Rows[0]["OrgId"].ToString() + "/EmployeeMedicalDocuments/" + ds1.Tables[0].Rows[0]["EmployeeId"];
                                            if (!System.IO.Directory.Exists(strPath2))
                                            {
                                                System.IO.Directory.CreateDirectory(strPath2);
                                            }
                                            // Path.Combine joins the recipient folder and the
                                            // generated name, so the copy lands in
                                            // wwwroot/Content/recipient
                                            // OrgId/EmployeeMedicalDocuments/recipient EmployeeId.
                                            System.IO.File.Copy(strPath1, Path.Combine(strPath2, DateTimeStamp));
                                            HomeChildDocumentList homeChildDocumentLi = new HomeChildDocumentList();
                                            homeChildDocumentLi.EmployeeId = Convert.ToInt64(ds1.Tables[0].Rows[0]["EmployeeId"]);
                                            homeChildDocumentLi.OrgId = Convert.ToInt32(ds1.Tables[0].Rows[0]["OrgId"]);
                                            // Recorded as Type 1, which places the copy in the
                                            // wwwroot branch of DocumentShow and DocumentDelete
                                            // whatever the source row's own Type was.
                                            homeChildDocumentLi.Type = 1;
                                            homeChildDocumentLi.FileName = DateTimeStamp;
                                            long SharedBy = Convert.ToInt64(ds2.Tables[0].Rows[i]["EmployeeId"]);
                                            string Remark = ds2.Tables[0].Rows[0]["Remark"].ToString();
                                            int SharedDocumentId = 0;
                                            if (string.IsNullOrEmpty(ds2.Tables[0].Rows[i]["SharedDocumentId"].ToString()))
                                            {
                                                SharedDocumentId = Convert.ToInt32(ds2.Tables[0].Rows[i]["Id"]);
                                            }
                                            else
                                            {
                                                SharedDocumentId = Convert.ToInt32(ds2.Tables[0].Rows[i]["SharedDocumentId"]);
                                            }
                                            shareDocumentOut = await SaveSharedDocument(homeChildDocumentLi, SharedBy, GroupId, Remark, SharedDocumentId);
                                            shareDocumentOutObj.StatusCode = 1;
                                            shareDocumentOutObj.StatusMessage = "Success";
                                        }
                                        else
                                        {
                                            // This branch reports File Not Found, while the other
                                            // two use Not Found, for the same missing-source case.
                                            shareDocumentOut.StatusCode = 3;
                                            shareDocumentOut.StatusMessage = "File Not Found";
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        Log.Error(e, e.Message);
                                        shareDocumentOut.StatusCode = -1;
                                        shareDocumentOut.StatusMessage = "Request failure, please contact to system administrator.";
                                        shareDocumentOutObj.StatusCode = -1;
                                        shareDocumentOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                                    }
                                    shareDocumentListOuts.Add(shareDocumentOut);
                                }
                            }
                        }
                        else
                        {
                            // Reached when the recipient exists but no row matches the GroupId or
                            // DocumentId for the sender.
                            ShareDocumentOut shareDocumentOut = new ShareDocumentOut();
                            shareDocumentOut.StatusCode = 3;
                            shareDocumentOut.StatusMessage = "Document Not Found";
                            shareDocumentOutObj.StatusCode = 3;
                            shareDocumentOutObj.StatusMessage = "Document Not Found";
                            shareDocumentListOuts.Add(shareDocumentOut);
                        }
                    }
                    else
                    {
                        // The mobile number matched a row, but it resolved to a null or zero
                        // employee id.
                        ShareDocumentOut shareDocumentOut = new ShareDocumentOut();
                        shareDocumentOut.StatusCode = 3;
                        shareDocumentOut.StatusMessage = "Employee Not Found";
                        shareDocumentOutObj.StatusCode = 3;
                        shareDocumentOutObj.StatusMessage = "Employee Not Found";
                        shareDocumentListOuts.Add(shareDocumentOut);
                    }
                }
                else
                {
                    // No employee record matches the mobile number, or the lookup returned no
                    // table rows.
                    ShareDocumentOut shareDocumentOut = new ShareDocumentOut();
                    shareDocumentOut.StatusCode = 3;
                    shareDocumentOut.StatusMessage = "Employee Not Found";
                    shareDocumentOutObj.StatusCode = 3;
                    shareDocumentOutObj.StatusMessage = "Employee Not Found";
                    shareDocumentListOuts.Add(shareDocumentOut);
                }

            }
            catch (Exception ex)
            {
                // Any exception outside the per-row handlers, such as a failing lookup or a
                // storage parse error, ends the whole share with status -1.
                Serilog.Log.Error(ex, ex.Message);
                ShareDocumentOut shareDocumentOut = new ShareDocumentOut();
                shareDocumentOut.StatusCode = -1;
                shareDocumentOut.StatusMessage = "Request failure, please contact to system administrator.";
                shareDocumentOutObj.StatusCode = -1;
                shareDocumentOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                shareDocumentListOuts.Add(shareDocumentOut);
            }
            // The caller receives only the aggregate status, which stays at its default when every
            // row was Not Found.
            return shareDocumentOutObj;
        }

        /// <summary>
        /// Records one share through sHrm.pMobEmployeeMedicalShareDocument for the recipient named
        /// in homeChildDocumentList, and returns the procedure's first row as the row result. If
        /// the procedure returns no rows the result is null, and if it throws, the exception is
        /// logged and a fresh ShareDocumentOut with default values is returned.
        /// </summary>
        public async Task<ShareDocumentOut> SaveSharedDocument(HomeChildDocumentList homeChildDocumentList, long SharedBy, string GroupId, string Remark, int SharedDocumentId)
        {
            ShareDocumentOut shareDocumentOut = new ShareDocumentOut();
            try
            {
                // File name, GroupId and Remark are sent as VarChar with size 200, so the size set
                // on these parameters bounds the values sent for them.
                var ss = await clOnnObj.ExecuteSQLAsync<ShareDocumentOut>("[sHrm].[pMobEmployeeMedicalShareDocument]", CommandType.StoredProcedure, new Microsoft.Data.SqlClient.SqlParameter[]{
                     this.clOnnObj.GetSqlParam("@rEmployeeId", SqlDbType.Int,  homeChildDocumentList.EmployeeId.ToString()),
                     this.clOnnObj.GetSqlParam("@rtypeId", SqlDbType.Int,  homeChildDocumentList.Type),
                     this.clOnnObj.GetSqlParam("@rFilename", SqlDbType.VarChar, 200, homeChildDocumentList.FileName),
                     this.clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int,  homeChildDocumentList.OrgId),
                     this.clOnnObj.GetSqlParam("@rGroupId", SqlDbType.VarChar, 200, GroupId),
                     this.clOnnObj.GetSqlParam("@rSharedBy", SqlDbType.BigInt,  SharedBy.ToString()),
                     this.clOnnObj.GetSqlParam("@rRemark", SqlDbType.VarChar,200, Remark),
                     this.clOnnObj.GetSqlParam("@rSharedDocumentId", SqlDbType.Int, 200, SharedDocumentId.ToString()),
                 });
                // FirstOrDefault keeps only the first row the procedure returns.
                shareDocumentOut = ss.FirstOrDefault();
            }
            catch (Exception ex)
            {
                // No status is set here, so a failed save reaches ShareEmployeeDocument as an
                // object with default status fields.
                Serilog.Log.Error(ex, ex.Message);
            }
            return shareDocumentOut;
        }

        /// <summary>
        /// Sets the remark, taken from the input Title, on every document row of one group
        /// belonging to the employee and organisation, and stamps the update time and user. It
        /// returns what ExecuteDMLSQLAsync yields, or -1 when it throws.
        /// </summary>
        public async Task<int> EditDocumentDetails(UploadEmployeeMedicalDocumentIn editEmployeeMedicalDocumentIn, string GroupId)
        {
            int result = 0;
            // The update time is taken from the server's local clock in yyyy-MM-dd HH:mm:ss form,
            // and the employee id doubles as UpdatedUserId; the employee and organisation ids are
            // written into the text as numbers, while the remark and GroupId go in as parameters.
            string str = "update sHrm.temployeeMedicalDocumentdetail set Remark=@rRemark,UpdatedDate='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "',UpdatedUserId=" + editEmployeeMedicalDocumentIn.EmployeeId.ToString() + " where EmployeeId=" + editEmployeeMedicalDocumentIn.EmployeeId.ToString() + " and OrgId=" + editEmployeeMedicalDocumentIn.OrgId.ToString() + " and GroupId=@rGroupId";
            try
            {
                // A null Title or GroupId is sent as an empty string, so a null GroupId matches
                // only rows whose GroupId is empty.
                result = await clOnnObj.ExecuteDMLSQLAsync(str, CommandType.Text, new Microsoft.Data.SqlClient.SqlParameter[]{
                     this.clOnnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, editEmployeeMedicalDocumentIn.Title ?? string.Empty),
                     this.clOnnObj.GetSqlParam("@rGroupId", SqlDbType.NVarChar, GroupId ?? string.Empty)
                 });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // -1 tells the caller the update did not run.
                result = -1;
            }
            return result;

        }

        /// <summary>
        /// Revokes a share by deleting every detail row in the organisation whose SharedDocumentId
        /// equals the given id, which removes all recipients' records linked to that original
        /// document at once; the copied files are not touched. It runs synchronously and returns 1
        /// when no exception is thrown, -1 otherwise.
        /// </summary>
        public int RevokeDocuments(ShareDocumentIn shareDocumentIn)
        {
            int result = 0;
            // Rows are matched only through SharedDocumentId, so the original document, whose own
            // SharedDocumentId is empty, is not removed here.
            string str = "delete from sHrm.tEmployeeMedicalDocumentDetail where SharedDocumentId=@rSharedDocumentId  and OrgId=@rOrgId";
            try
            {
                // SharedDocumentId is converted with Convert.ToInt32, so a null value becomes 0
                // and a non-numeric one throws and is caught, giving -1.
                clOnnObj.ExecuteQuerySQL(str, new Microsoft.Data.SqlClient.SqlParameter[]{
                     this.clOnnObj.GetSqlParam("@rSharedDocumentId", SqlDbType.Int,  Convert.ToInt32(shareDocumentIn.SharedDocumentId)),
                     this.clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int,  shareDocumentIn.OrgId),
                     this.clOnnObj.GetSqlParam("@rSharedEmployeeId", SqlDbType.BigInt,  shareDocumentIn.EmployeeId.ToString()),
                 });
                // 1 reports that the statement ran without an exception, whether or not any row
                // was deleted.
                return 1;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                result = -1;
            }
            return result;
        }
    }
}
