/*
 * Serves the employee dashboard and the role-switch path of the portal. Most methods call a stored
 * procedure through a fresh clConn and wrap the rows in a response object. StatusCode is 1 on
 * success, 3 when nothing comes back and -1 when an exception is caught. A role switch runs a
 * fixed chain that rebuilds SecuritySession state (profile, configuration, screen groups, task
 * permissions, menu HTML) and then writes a login log row. Favourite screens are read through
 * LazyCache and their page paths rewritten from a title table. The static HTTP context set by the
 * constructor feeds the IP helpers and the permission loader.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Net;
using System.Threading.Tasks;
using LazyCache;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using Newtonsoft.Json;
using System.Text;


namespace LordeFen.Portal.Portal.Service
{
    #region MyDashboard
    /// <summary>
    /// Class MyDashboardService.
    /// </summary>
    public class MyDashboardService
    {
        #region Models
        /// <summary>
        /// Connection options handed to every clConn built by clOnnObj, and to the
        /// SecurityCommonFunctionsDB, CommonMasterDB, SecurityDB and Helper objects created in this
        /// class.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;
       
        #endregion



        
        /// <summary>
        /// Instance accessor passed to SecurityCommonFunctionsDB in SetUserSession,
        /// SetConfigurationSession and GenerateMainMenu. The request itself is read through the
        /// static _context instead.
        /// </summary>
        public IHttpContextAccessor _accessor;

        /// <summary>
        /// Hosting environment whose WebRootPath locates the menu log file written by
        /// GenerateMenuLog.
        /// </summary>
        public IWebHostEnvironment _environment;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MyDashboardService"/> class.
        /// </summary>
        /// <param name="_strConnectionString">The string Access point.</param>
        public MyDashboardService(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor accessor, IHttpContextAccessor Context, IWebHostEnvironment env)
        {
            // The same kind of accessor arrives twice. accessor goes to the instance field and
            // Context to the static _context, so every construction replaces the context that
            // static members such as GetVisitorIPAddress and SetTaskPermissionSession read.
            this.strConnectionString = _strConnectionString;
            _accessor = accessor;
            _context = Context;
            _environment = env;
        }

        #endregion

        #region Variables

        /// <summary>
        /// Set to a fixed text only when menu HTML generation fails and empty otherwise. The
        /// private setter keeps outside code from writing it.
        /// </summary>
        public string Message { get; private set; } = "";

        /// <summary>
        /// Static, so it is shared by all instances and by the static helpers. A constructor must
        /// have run before any member reads it.
        /// </summary>
        public static IHttpContextAccessor _context { get; set; }

        #endregion

        #region Connection
        /// <summary>
        /// Each read builds a new clConn from the connection options. Separate uses inside one
        /// method, such as customMapper, GetSqlParam and the query call, each touch their own
        /// instance rather than one shared object.
        /// </summary>
        public clConn clOnnObj
        {
            get
            {
                clConn clConn = new clConn(strConnectionString);
                return clConn;
            }
        }

        #endregion

        #region GetEmployeeExaminationRoundList
        /// <summary>
        /// Get
        /// </summary>
        /// <returns></returns>
        public async Task<RoundList> GetEmployeeExaminationRoundList(EmployeeRoundListIn EmployeeIdInObj)
        {
            // Result envelope. EmployeeRoundListOut is attached only on the success path, so a
            // failed call returns StatusCode -1 with no list set.
            RoundList RoundListObj = new RoundList();
            List<EmployeeRoundListOut> AreaOrganizationList = new List<EmployeeRoundListOut>();
            // Round list procedure. The employee id and the Token value are both turned into text
            // with ToString() and typed SqlDbType.Int.
            string StrProcedure = "[sExamination].[pMobEmployeeExaminationRoundListGet]";

            try
            {
                // Title is paired with SetupName and registered for EmployeeRoundListOut through
                // customMapper before the query runs.
                Dictionary<string, string> mapping = new Dictionary<string, string>()
                {
                    { "Title", "SetupName" },

                };
                clOnnObj.customMapper<EmployeeRoundListOut>(mapping);

                // The Token value from the input is sent as @rFlg. The awaited rows are copied to
                // a list so that Count can be checked after the try block.
                AreaOrganizationList = ( await clOnnObj.ExecuteSQLAsync<EmployeeRoundListOut>(StrProcedure, CommandType.StoredProcedure, new SqlParameter[]
                {
                    clOnnObj.GetSqlParam("@rEmployeeId", SqlDbType.Int,EmployeeIdInObj.EmployeeId.ToString()),
                    clOnnObj.GetSqlParam("@rFlg", SqlDbType.Int,EmployeeIdInObj.Token.ToString()),
                    
                })).ToList();
                // StatusCode 1 is set before the row count is known; the check after the try block
                // may lower it to 3.
                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                RoundListObj.EmployeeRoundListOut = AreaOrganizationList;
            }
            catch (Exception ex)
            {
                // Any failure, including a database error or a bad parameter, is logged and turned
                // into StatusCode -1 with a fixed message. The exception is not rethrown.
                Serilog.Log.Error(ex, ex.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
            }
            #region :: If Record  :: 
            // Runs only after a successful query. An empty list overrides the earlier StatusCode 1
            // with 3, and the empty list already attached stays on the object.
            if (AreaOrganizationList.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            #endregion
            return RoundListObj;
        }

        #endregion

        #region GetEmployeeExaminationDetail
        /// <summary>
        /// Get
        /// </summary>
        /// <returns></returns>

        public async Task<EmployeeDetail> GetEmployeeExaminationDetail(EmployeeDetailIn EmployeeDetailInObj)
        {
            // Follows the same pattern as the round list: 1 with rows, 3 with none, -1 on
            // exception.
            EmployeeDetail EmployeeDetailObj = new EmployeeDetail();
            List<EmployeeDetailOut> AreaOrganizationList = new List<EmployeeDetailOut>();

            try
            {
                // Three name pairs are registered for EmployeeDetailOut before the query runs.
                Dictionary<string, string> mapping = new Dictionary<string, string>()
                {
                    { "ExaminationeType", "ParameterType" },
                    { "Value", "Parametervalue" },
                    { "Unit", "UOM" }

                };
                clOnnObj.customMapper<EmployeeDetailOut>(mapping);
            // The employee id is typed BigInt while store location, org and setup ids are typed
            // Int. All four come from the input object and pass through ToString().
            AreaOrganizationList = ( await clOnnObj.ExecuteSQLAsync<EmployeeDetailOut>("[sExamination].[pMobExaminationEmployeeDetailGet]", CommandType.StoredProcedure, new SqlParameter[]
                {
                    clOnnObj.GetSqlParam("@rEmployeeID", SqlDbType.BigInt, EmployeeDetailInObj.EmployeeId.ToString()),
                    clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, EmployeeDetailInObj.StoreLocationId.ToString()),
                    clOnnObj.GetSqlParam("@rOrgID", SqlDbType.Int, EmployeeDetailInObj.OrgId.ToString()),
                    clOnnObj.GetSqlParam("@rSetupId", SqlDbType.Int, EmployeeDetailInObj.SetupId.ToString())  
                    
                })).ToList();
                // The list is attached here; an empty one is still attached when the status later
                // becomes 3.
                EmployeeDetailObj.StatusCode = 1;
                EmployeeDetailObj.StatusMessage = "Success";
                EmployeeDetailObj.EmployeeDetailOut = AreaOrganizationList;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                EmployeeDetailObj.StatusCode = -1;
                EmployeeDetailObj.StatusMessage = "Request failure, please contact to system administrator.";
                return EmployeeDetailObj;
            }
            #region :: If Record  :: 
            if (AreaOrganizationList.Count <= 0)
            {
                EmployeeDetailObj.StatusCode = 3;
                EmployeeDetailObj.StatusMessage = "No Record Found";
                return EmployeeDetailObj;
            }
            #endregion
            return EmployeeDetailObj;
        }
        #endregion

        #region GetEmployeeOPDDetail
        /// <summary>
        /// Get
        /// </summary>
        /// <returns></returns>

        public async Task<EmployeeDetail> GetEmployeeOPDDetail(EmployeeDetailIn EmployeeDetailInObj)
        {
            // Unlike the list methods, this one reads a single scalar value and stores it as
            // Result.
            EmployeeDetail EmployeeDetailObj = new EmployeeDetail();
            
            try
            {
                // The input's SetupId is what goes out as @rExaminationId, so callers put the
                // examination id in that field.
                string opdNotes = (await clOnnObj.ExecuteSQLScalarAsync("[sExamination].[pMobGetEmployeeExaminationViewDatas]", CommandType.StoredProcedure, new SqlParameter[]
                 {

                                clOnnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, EmployeeDetailInObj.SetupId.ToString())
                 } ));
               
                // Result holds the scalar text exactly as returned.
                EmployeeDetailObj.Result = opdNotes;
                #region :: If Record  :: 
                // Only a null result means no record. An empty string still counts as success with
                // StatusCode 1.
                if (EmployeeDetailObj.Result != null )
                {
                    EmployeeDetailObj.StatusCode = 1;
                    EmployeeDetailObj.StatusMessage = "Success";
                    return EmployeeDetailObj;
                }


                #endregion
                // Reached when the scalar came back null, giving StatusCode 3.
                EmployeeDetailObj.StatusCode = 3;
                    EmployeeDetailObj.StatusMessage = "No Record Found";
                    return EmployeeDetailObj;

                

                
            }
            catch (Exception ex)
            {
                // Any exception from the scalar call ends here with StatusCode -1 and no Result
                // set.
                Serilog.Log.Error(ex, ex.Message);
                EmployeeDetailObj.StatusCode = -1;
                EmployeeDetailObj.StatusMessage = "Request failure, please contact to system administrator.";
                return EmployeeDetailObj;
            }

            
        }
        #endregion
        #region GetEmployeeExaminationTestType
        /// <summary>
        /// Get
        /// </summary>
        /// <returns></returns>
        public async Task<EmployeeExaminationTestType> GetEmployeeExaminationTestTypeList(EmployeeExaminationTestTypeIn EmployeeExaminationTestType)
        {
            // Same envelope pattern as the other list methods, with StatusCodes 1, 3 and -1.
            EmployeeExaminationTestType EmployeeExaminationTestTypeObj = new EmployeeExaminationTestType();
            List<EmployeeExaminationTestTypeOut> AreaOrganizationList = new List<EmployeeExaminationTestTypeOut>();
            string StrProcedure = "[sExamination].[pMobExaminationTypeList]";
            try
            {
                // Parameter is paired with ParameterName for EmployeeExaminationTestTypeOut.
                Dictionary<string, string> mapping = new Dictionary<string, string>()
                {
                    { "Parameter", "ParameterName" },

                };
                clOnnObj.customMapper<EmployeeExaminationTestTypeOut>(mapping);

                // Called without a parameter array, unlike the other list queries, so every call
                // asks the procedure for the same list.
                AreaOrganizationList = (await clOnnObj.ExecuteSQLAsync<EmployeeExaminationTestTypeOut>(StrProcedure, CommandType.StoredProcedure)).ToList();
                EmployeeExaminationTestTypeObj.StatusCode = 1;
                EmployeeExaminationTestTypeObj.StatusMessage = "Success";
                EmployeeExaminationTestTypeObj.EmployeeExaminationTestTypeOut = AreaOrganizationList;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                EmployeeExaminationTestTypeObj.StatusCode = -1;
                EmployeeExaminationTestTypeObj.StatusMessage = "Request failure, please contact to system administrator.";
                return EmployeeExaminationTestTypeObj;
            }
            #region :: If Record  :: 
            // An empty result turns the status into 3 while keeping the empty list attached.
            if (AreaOrganizationList.Count <= 0)
            {
                EmployeeExaminationTestTypeObj.StatusCode = 3;
                EmployeeExaminationTestTypeObj.StatusMessage = "No Record Found";
                return EmployeeExaminationTestTypeObj;
            }
            #endregion
            return EmployeeExaminationTestTypeObj;
        }
        #endregion

        #region GetRemainderList
        /// <summary>
        /// Employee reminder.
        /// </summary>
        /// <returns></returns>
        public async Task<RemainderListOut> RemainderList(RemainderListIn RemainderListIn)
        {
            // Result envelope. On success it echoes the caller's ids back. The three typed lists
            // below collect rows split by RemainderType.
            RemainderListOut RemainderListOut = new RemainderListOut();
                
            RemainderList RemainderListObj = new RemainderList();
            List<OPDRemainderList> OPDRemainderList = new List<OPDRemainderList>();
            // Holder objects are replaced by a new instance for each row before being filled, so
            // list entries never share one object.
            OPDRemainderList OPDRemainderObj = new OPDRemainderList();

            List<FirstAidRemainderList> FirstAidRemainderList = new List<FirstAidRemainderList>();
            FirstAidRemainderList FirstAidRemainderObj = new FirstAidRemainderList();

            List<VaccinationRemainderList> VaccinationRemainderList = new List<VaccinationRemainderList>();
            VaccinationRemainderList VaccinationRemainderListObj = new VaccinationRemainderList();


            string StrProcedure = "[sExamination].[pRptOpdPrescriptionRemainderList]";
            try
            {
                // All five input ids go to the procedure. Only the first table of the returned
                // DataSet is read.
                DataSet ds = await clOnnObj.getDataSetAsync(StrProcedure, CommandType.StoredProcedure, new SqlParameter[]
                    {
                        clOnnObj.GetSqlParam("@rEmployeeID", SqlDbType.BigInt, RemainderListIn.EmployeeId.ToString()),
                        clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, RemainderListIn.StoreLocationId.ToString()),
                        clOnnObj.GetSqlParam("@rLocationId", SqlDbType.Int, RemainderListIn.LocationId.ToString()),
                        clOnnObj.GetSqlParam("@rRemainderType", SqlDbType.Int, RemainderListIn.RemainderType.ToString()),
                        clOnnObj.GetSqlParam("@rOrgID", SqlDbType.Int, RemainderListIn.OrgId.ToString())
                    });
                // When CheckDsIsNull returns true, the rows are read. Otherwise the method reports
                // StatusCode 3 with Data Not Found.
                if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                {
                    RemainderListObj = new RemainderList();
                    foreach (DataRow dt in ds.Tables[0].Rows)
                    {
                        OPDRemainderObj = new OPDRemainderList();
                        // Each row's RemainderType is parsed through the OPD object to decide
                        // which list the row joins. A value other than 1, 2 or 3 leaves the row
                        // out of every list. Text that is not an integer throws and ends in
                        // StatusCode -1.
                        OPDRemainderObj.RemainderType = int.Parse(dt["RemainderType"].ToString());
                        if (OPDRemainderObj.RemainderType == 1)
                        {
                            // Type 1 rows read all eight columns as prescription data. Days must
                            // parse as int and DrugQuantity as decimal; for example Days '5' gives
                            // 5. A NULL cell becomes '' through ToString, and parsing it throws,
                            // which ends the whole call with -1.
                            OPDRemainderObj.Medicine = dt["Medicine"].ToString();
                            OPDRemainderObj.Days = int.Parse(dt["Days"].ToString());
                            OPDRemainderObj.Dosage = dt["Dosage"].ToString();
                            OPDRemainderObj.Schedule = dt["Schedule"].ToString();
                            OPDRemainderObj.RemainderDate = dt["RemainderDate"].ToString(); 
                            OPDRemainderObj.DrugQuantity = decimal.Parse(dt["DrugQuantity"].ToString());
                            OPDRemainderObj.Time = dt["Time"].ToString();
                            OPDRemainderObj.ExaminationDate = dt["ExaminationDate"].ToString();
                            OPDRemainderList.Add(OPDRemainderObj);
                        }
                        else if (OPDRemainderObj.RemainderType == 2)
                        {
                            // Type 2 rows reuse the same column names with other meanings:
                            // Medicine holds Code, Dosage holds Name and Schedule holds Location.
                            // RemainderDate is converted to a DateTime, so its text must be a
                            // readable date.
                            FirstAidRemainderObj = new FirstAidRemainderList();
                            FirstAidRemainderObj.RemainderType = int.Parse(dt["RemainderType"].ToString());
                            FirstAidRemainderObj.Code  = dt["Medicine"].ToString();
                            FirstAidRemainderObj.Name = dt["Dosage"].ToString();
                            FirstAidRemainderObj.Date = Convert.ToDateTime(dt["RemainderDate"].ToString());
                            FirstAidRemainderObj.Location = dt["Schedule"].ToString();
                            FirstAidRemainderList.Add(FirstAidRemainderObj);
                        }
                        else if (OPDRemainderObj.RemainderType == 3)
                        {
                            // Type 3 rows map Medicine to Vaccine, Dosage to VaccineDose, Schedule
                            // to LastVaccineDate and RemainderDate to VaccineDueDate, all kept as
                            // text.
                            VaccinationRemainderListObj = new VaccinationRemainderList();
                            VaccinationRemainderListObj.RemainderType = int.Parse(dt["RemainderType"].ToString());
                            VaccinationRemainderListObj.Vaccine = dt["Medicine"].ToString();
                            VaccinationRemainderListObj.VaccineDose = dt["Dosage"].ToString();
                            VaccinationRemainderListObj.LastVaccineDate = dt["Schedule"].ToString();
                            VaccinationRemainderListObj.VaccineDueDate = dt["RemainderDate"].ToString();
                            VaccinationRemainderList.Add(VaccinationRemainderListObj);
                        }
                    }
                    // All three lists are attached even when empty, so a result with rows of one
                    // type still carries empty lists for the other two. StatusCode is 1 whenever
                    // this branch is entered, even if no row matched a known type.
                    RemainderListObj.FirstAidRemainderList = FirstAidRemainderList;
                    RemainderListObj.VaccinationRemainderList = VaccinationRemainderList;
                    RemainderListObj.OPDRemainderList = OPDRemainderList;
                    // The caller's store location, location, employee and org ids are copied onto
                    // the output only on this success path.
                    RemainderListOut.StoreLocationId = RemainderListIn.StoreLocationId;
                    RemainderListOut.LocationId = RemainderListIn.LocationId;
                    RemainderListOut.EmployeeId = RemainderListIn.EmployeeId;
                    RemainderListOut.OrgId = RemainderListIn.OrgId;
                    RemainderListOut.StatusCode = 1;
                    RemainderListOut.StatusMessage = "Success";
                    RemainderListOut.RemainderList = RemainderListObj;
                    return RemainderListOut;
                }
                // Data Not Found here differs from the No Record Found text used by the other
                // methods, though the code is the same 3.
                RemainderListOut.StatusCode = 3;
                RemainderListOut.StatusMessage = "Data Not Found";
                return RemainderListOut;
            }
            catch (Exception ex)
            {
                // Parse errors in any row land here too, and partial lists are discarded because
                // RemainderList is never attached.
                Serilog.Log.Error(ex, ex.Message);
                RemainderListOut.StatusCode = -1;
                RemainderListOut.StatusMessage = "Request failure, please contact to system administrator.";
                return RemainderListOut;
            }
        }
        #endregion

        #region SessionFavourite
        //My Favourite MAin Menu
        public async Task<DataSet> SearchDivFaourite(long UserId)
        {
            // Returned as it is when an exception is thrown before ds1 is returned. It then holds
            // either this empty DataSet or whatever the cache call had already assigned.
            DataSet ds = new DataSet();
            #region :: Try  :: 
            try
            {
                // The cache key is the org id plus a fixed suffix; for example, org 7 gives
                // 7_UserFavouriteListsNg. The factory asks the procedure for user id 0. The cached
                // DataSet is therefore keyed by org only, and the cut down to one user happens
                // below.
                ds = await (new CachingService()).GetOrAddAsync(SecuritySession.UserProfile.OrgId + "_" + "UserFavouriteListsNg", async () =>
                    {
                        return await clOnnObj.getDataSetAsync("[sSecurity].[pUserFavoriteScreenGet]", CommandType.StoredProcedure, new SqlParameter[]
                        {
                                  clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, ((long)0).ToString())
                    }
                    );
                    });

                        
                // Keeps rows whose UserId column equals the session user's id. Field<long> needs
                // that column to be a non-null bigint; otherwise the cast throws and the catch
                // returns ds.
                var DataRowList = ds.Tables[0].AsEnumerable()
                .Where(r => r.Field<long>("UserId") == long.Parse(SecuritySession.UserProfile.UserId.ToString())).ToList();
                // With no matching rows, the table stays a new DataTable with no columns, and the
                // method returns a DataSet holding that empty table.
                DataTable dt = new DataTable();
                if (DataRowList.Any())
                {
                    dt = DataRowList.CopyToDataTable();
                }

                // CopyToDataTable produced new rows, so the PagePath edits below change this copy
                // and not the cached DataSet.
                DataSet ds1 = new DataSet();
                ds1.Tables.Add(dt);

                for (var i = 0; i < ds1.Tables[0].Rows.Count; i++)
                {
                    // UserFavoraiteScreen holds the screen title. Only titles in the list below
                    // get their PagePath replaced; all others keep the path the procedure
                    // returned.
                    var title = ds1.Tables[0].Rows[i]["UserFavoraiteScreen"].ToString();
                    // Every title in this condition has a matching branch in
                    // GetPageUrlByScreenName. Comparisons are exact and case-sensitive, so OPD
                    // DashBoard and OPD Dashboard count as different titles.
                    if (title == "Stock Status" || title == "Stock Inward" || title == "Appointment" || title == "Patient Register" || title == "Time Slot Master" || title == "Visiting Doctor Master" || title == "Visiting Doctor Appointment" || title == "Time Slot Setup" || title == "Patient Register Analysis" ||
                        title == "Test Listing" || title == "Test Listing OPD" || title == "Test Update" || title == "Pulmonary Update" || title == "Audiometry Update" || title == "Test Analysis" || title == "Employee Analysis" || title == "Examination Request" || title == "Examination All" || title == "Vital Bulk Update"
                        || title == "Diagnosis Update" || title == "Periodic Dashboard" || title == "Newly Diagnosed" || title == "General Examination Update" || title == "Letter Issue" || title == "Unfit Listing" || title == "Fitness Certificate" || title == "Examination Counselling" || title == "OPD List" || title == "Request Appointment"
                        || title == "OPD" || title == "Criteria Group" || title == "Search Criteria Group" || title == "Employee Freeze Status" || title == "Examination Planning" || title == "Freeze Periodic List" || title == "Freeze Periodic All List"
                        || title == "Test Due" || title == "Consolidated Cost" || title == "Import OPD" || title == "OPD DashBoard" || title == "Referral List" || title == "Lipid Profile Update" || title == "Nursing Listing" || title == "Pharmacy Queue Listing" || title == "Pharmacy Issue Return"

                       || title == "Stock Batch" || title == "Stock Enquiry" || title == "Stock Inward Request" || title == "Stock Inward Return" || title == "Stock Issue" || title == "Stock Issue Request" || title == "Stock Issue Return" || title == "Stock Issue Bulk" || title == "Stock Issue Count"
                       || title == "Other Stock Batch" || title == "Stock Transfer" || title == "Stock Transaction" || title == "Import Stock Item Restrictive" || title == "Stock Reset" || title == "Update WAC Cost" || title == "Stock Discard" || title == "Other Stock Issue" || title == "Stock Transfer Request" || title == "Stock Adjustment"
|| title == "Employee Direct Appointment" || title == "Employee Medical Records" || title == "Document Search Employee" || title == "My DashBoard")
                    {
                        // Writing into PagePath needs that column to exist in the returned table.
                        ds1.Tables[0].Rows[i]["PagePath"] = GetPageUrlByScreenName(title);
                    }
                }
                return ds1;
            }
            #endregion

            #region :: Catch Exceptions  :: 
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); }
            #endregion

            return ds;
        }
        /// <summary>
        /// Maps a screen title to its route with an ordered chain of exact string matches. An
        /// unknown title yields the empty string.
        /// </summary>
        public string GetPageUrlByScreenName(string title)
        {
            var searchData = string.Empty;
            
            if (title == "Stock Status")
            {
                searchData = "/main/materialmanagement/stockstatus";
            }
            else if (title == "Stock Inward")
            {
                searchData = "/main/materialmanagement/stockinward";
            }
            else if (title == "Appointment")
            {
                searchData = "/main/appointment/scheduling";
            }
            else if (title == "Patient Register")
            {
                searchData = "/main/appointment/patientregister";
            }
            else if (title == "Time Slot Master")
            {
                searchData = "/main/frontoffice/timeslotmaster";
            }
            else if (title == "Visiting Doctor Master")
            {
                searchData = "/main/frontoffice/visitingdoctormaster";
            }
            else if (title == "Visiting Doctor Appointment")
            {
                searchData = "/main/frontoffice/visitingdoctorappointmentscheduling";
            }
            else if (title == "Time Slot Setup")
            {
                searchData = "/main/frontoffice/TimeSlotSetup";
            }
            else if (title == "Patient Register Analysis")
            {
                searchData = "/main/frontoffice/patientregisteranalysis";
            }
            else if (title == "Test Listing")
            {
                searchData = "/main/examination/servicelisting";
            }
            else if (title == "Test Listing OPD")
            {
                // Test Listing OPD shares the servicelisting route and adds a /q segment.
                searchData = "/main/examination/servicelisting/q";
            }
            else if (title == "Pulmonary Update")
            {
                searchData = "/main/examination/pulmonaryupdate";
            }
            else if (title == "Audiometry Update")
            {
                searchData = "/main/examination/audiometryupdate";
            }
            else if (title == "Test Analysis")
            {
                searchData = "/main/examination/TestAnalysis";
            }
            else if (title == "Employee Analysis")
            {
                searchData = "/main/examination/EmployeeAnalysis";
            }
            else if (title == "Examination Request")
            {
                searchData = "/main/examination/ExaminationRequest";
            }
            else if (title == "Examination All")
            {
                searchData = "/main/examination/ExaminationAll";
            }
            else if (title == "Vital Bulk Update")
            {
                searchData = "/main/examination/VitalBulkUpdate";
            }
            else if (title == "Diagnosis Update")
            {
                searchData = "/main/examination/DiagnosisUpdate";
            }
            else if (title == "Periodic Dashboard")
            {
                searchData = "/main/examination/PeriodicDashboard";
            }
            else if (title == "Newly Diagnosed")
            {
                searchData = "/main/examination/NewlyDiagnosed";
            }
            else if (title == "General Examination Update")
            {
                searchData = "/main/examination/GeneralExaminationUpdate";
            }
            else if (title == "Letter Issue")
            {
                searchData = "/main/examination/LetterIssue";
            }
            else if (title == "Unfit Listing")
            {
                searchData = "/main/examination/UnfitListing";
            }
            else if (title == "Fitness Certificate")
            {
                searchData = "/main/examination/FitnessCertificate";
            }
            else if (title == "Examination Counselling")
            {
                searchData = "/main/examination/ExaminationCounseling";
            }
            else if (title == "OPD")
            {
                // OPD is sent to the OPDQuick route. OPD List, just below, is the one sent to the
                // OPD route.
                searchData = "/main/examination/OPDQuick";
            }
            else if (title == "OPD List")
            {
                searchData = "/main/examination/OPD";
            }
            else if (title == "Request Appointment")
            {
                // Shares its route with Employee Direct Appointment further down, so two titles
                // open the same screen.
                searchData = "/main/examination/EmployeeDirectAppointment";
            }
            else if (title == "Criteria Group")
            {
                searchData = "/main/examinationsetup/CriteriaGroup";
            }
            else if (title == "Search Criteria Group")
            {
                searchData = "/main/examinationsetup/CriteriaGroupSearch";
            }
            else if (title == "Employee Freeze Status")
            {
                searchData = "/main/examination/freezeemployeelist";
            }
            else if (title == "Examination Planning")
            {
                searchData = "/main/examination/PeriodicSearch";
            }
            else if (title == "Freeze Periodic List")
            {
                searchData = "/main/examination/PeriodicFreeze";
            }
            else if (title == "Freeze Periodic All List")
            {
                searchData = "/main/examination/PeriodicFreezeAll";
            }
            else if (title == "Test Due")
            {
                searchData = "/main/examination/SearchEmployees";
            }
            else if (title == "Consolidated Cost")
            {
                searchData = "/main/examination/OPDCostWiseReport";
            }
            else if (title == "Import OPD")
            {
                // Import OPD, and Import Stock Item Restrictive further down, go under
                // baseframework/Utilities rather than the examination or materialmanagement areas.
                searchData = "/main/baseframework/Utilities/OPDImports";
            }
            else if (title == "OPD DashBoard")
            {
                searchData = "/main/examination/OPDDashBoard";
            }
            else if (title == "Referral List")
            {
                searchData = "/main/examination/referrallistreportcriteria";
            }
            else if (title == "Lipid Profile Update")
            {
                searchData = "/main/examination/LipidProfileUpdate";
            }

            else if (title == "Test Update")
            {
                searchData = "/main/examination/TestUpdate";
            }
            
            else if (title == "Nursing Listing")
            {
                searchData = "/main/materialmanagement/Pharmacy/NursingListing";
            }
            else if (title == "Pharmacy Issue Return")
            {
                // Pharmacy Issue Return uses StockIssueReturn, while Stock Issue Return below uses
                // StockItemIssueReturn, so the two titles open different routes.
                searchData = "/main/materialmanagement/Procurement/StockIssueReturn";
            }
            else if (title == "Pharmacy Queue Listing")
            {
                searchData = "/main/materialmanagement/Pharmacy/PharmacyQueueListing";
            }
            else if (title == "Stock Batch")
            {
                searchData = "/main/materialmanagement/Procurement/StockBatch";
            }
            else if (title == "Stock Enquiry")
            {
                searchData = "/main/materialmanagement/Procurement/StockEnquiry";
            }
            else if (title == "Stock Inward Request")
            {
                searchData = "/main/materialmanagement/Procurement/StockInwardRequest";
            }
            else if (title == "Stock Inward Return")
            {
                searchData = "/main/materialmanagement/Procurement/StockInwardReturn";
            }
            else if (title == "Stock Issue")
            {
                // Stock Issue, and Stock Transfer further down, point at routes with a _New
                // suffix.
                searchData = "/main/materialmanagement/Procurement/StockIssue_New";
            }
            else if (title == "Stock Issue Request")
            {
                searchData = "/main/materialmanagement/Procurement/StockIssueRequest";
            }
            else if (title == "Stock Issue Return")
            {
                searchData = "/main/materialmanagement/Procurement/StockItemIssueReturn";
            }
            else if (title == "Stock Issue Bulk")
            {
                searchData = "/main/materialmanagement/Procurement/StockIssueBulkAdd";
            }
            else if (title == "Stock Issue Count")
            {
                searchData = "/main/materialmanagement/Procurement/StockIssueCount";
            }
            else if (title == "Other Stock Batch")
            {
                searchData = "/main/materialmanagement/Procurement/OtherStockBatch";
            }
            else if (title == "Stock Transfer")
            {
                searchData = "/main/materialmanagement/Procurement/StockTransfer_New";
            }
            else if (title == "Stock Transaction")
            {
                searchData = "/main/materialmanagement/Procurement/StockTransaction";
            }
            else if (title == "Import Stock Item Restrictive")
            {
                searchData = "/main/baseframework/Utilities/ImportStockItemResticate";
            }
            else if (title == "Stock Reset")
            {
                searchData = "/main/materialmanagement/Procurement/StockReset_WithCopyPast";
            }
            else if (title == "Update WAC Cost")
            {
                searchData = "/main/materialmanagement/Procurement/StockWacUpdate";
            }
            else if (title == "Stock Discard")
            {
                searchData = "/main/materialmanagement/Procurement/StockDiscard";
            }
            else if (title == "Other Stock Issue")
            {
                searchData = "/main/materialmanagement/Procurement/OtherStockIssue";
            }
            else if (title == "Stock Transfer Request")
            {
                searchData = "/main/materialmanagement/Procurement/StockTransferRequest";
            }
            else if (title == "Stock Adjustment")
            {
                searchData = "/main/materialmanagement/Procurement/StockAdjustment";
            }

            else if (title == "Employee Direct Appointment")
            {
                searchData = "/main/examination/EmployeeDirectAppointment";
            }
            else if (title == "Employee Medical Records")
            {
                searchData = "/main/examination/EmployeeMedicalRecords";
            }
            else if (title == "My DashBoard")
            {
                // My DashBoard maps to the same route that SetUserSession sets as the home page.
                searchData = "/main/baseframework/MyDashboard";
            }
            // Holds the route of the matched branch, or string.Empty when no branch matched.
            return searchData;
        }
        #endregion
        #region GetEmployeeExaminationGraph
        /// <summary>
        /// Get
        /// </summary>
        /// <returns></returns>
        public async Task<GraphResult> GetEmployeeExaminationGraph(EmployeeExaminationGraphIn GraphInObj)
        {
            // One GraphResult carries both the point list and the axis settings. Point fields come
            // from each row, while axis fields are rewritten by every row.
            GraphResult GraphResultObj = new GraphResult();
            List<EmployeeExaminationGraphOut> AreaOrganizationList = new List<EmployeeExaminationGraphOut>();
            // Starts as null and is replaced by a new object for each row before being added.
            EmployeeExaminationGraphOut EmployeeExaminationGraphObj=null;
            string StrProcedure = "[sExamination].[pMobExaminationGraphGet]";
            try
            {
                DataSet dsc = await clOnnObj.getDataSetAsync(StrProcedure, CommandType.StoredProcedure, new SqlParameter[]
                {
                        clOnnObj.GetSqlParam("@rEmployeeID", SqlDbType.BigInt, GraphInObj.EmployeeId.ToString()),
                        clOnnObj.GetSqlParam("@rOrgID", SqlDbType.Int,GraphInObj.OrgId.ToString()),
                        clOnnObj.GetSqlParam("@rParameterId", SqlDbType.Int,GraphInObj.ParameterId.ToString())
                });
                // When CheckDsIsNull returns false, nothing is added. The status is still set to 1
                // below, and the empty-list check then changes it to 3.
                if (LordeFen.Core.Common.Common.CheckDsIsNull(dsc))
                {

                    // Each row yields one point with SetupName, the value column and
                    // ExaminationDate, all kept as text.
                    foreach (DataRow dt in dsc.Tables[0].Rows)
                    {
                        EmployeeExaminationGraphObj = new EmployeeExaminationGraphOut();
                        EmployeeExaminationGraphObj.SetupName = dt["SetupName"].ToString();
                        EmployeeExaminationGraphObj.ParameterValue = dt["value"].ToString();
                        EmployeeExaminationGraphObj.ExaminationDate = dt["ExaminationDate"].ToString();
                        // Y1, Y2, X1, X2, the normal range, the limit texts and the intervals are
                        // overwritten on every row, so the last row decides them. For example,
                        // rows with Y1 '10' then '20' leave Y1 at 20.
                        GraphResultObj.Y1= decimal.Parse(dt["Y1"].ToString());
                        GraphResultObj.Y2 = decimal.Parse(dt["Y2"].ToString());
                        // An empty NormalMinimum cell, such as a NULL turned into '' by ToString,
                        // gives 0. Any other text must parse as decimal, or the call ends with -1.
                        // NormalMaximum below follows the same rule.
                        if (dt["NormalMinimum"].ToString()!=null & dt["NormalMinimum"].ToString() != "")
                        {
                            GraphResultObj.NormalMinimum = decimal.Parse(dt["NormalMinimum"].ToString());
                        }
                        else
                        {
                            GraphResultObj.NormalMinimum = 0;
                        }
                        if (dt["NormalMaximum"].ToString() != null & dt["NormalMaximum"].ToString() != "")
                        {
                            GraphResultObj.NormalMaximum = decimal.Parse(dt["NormalMaximum"].ToString());
                        }
                        else
                        {
                            GraphResultObj.NormalMaximum = 0;
                        }
                        GraphResultObj.X1 = dt["X1"].ToString();
                        GraphResultObj.X2 = dt["X2"].ToString();
                        // Limit texts fall back to '' for empty cells, so they are never null
                        // after a row is read.
                        if (!string.IsNullOrEmpty(dt["LowerLimitText"].ToString()))
                        {
                            GraphResultObj.LowerLimitText = dt["LowerLimitText"].ToString();
                        }
                        else
                        {
                            GraphResultObj.LowerLimitText = "";
                        }

                        if (!string.IsNullOrEmpty(dt["UpperLimitText"].ToString()))
                        {
                            GraphResultObj.UpperLimitText = dt["UpperLimitText"].ToString();
                        }
                        else
                        {
                            GraphResultObj.UpperLimitText = "";
                        }
                        // Xinterval and Yinterval must parse as int. An empty cell throws, and the
                        // whole call returns -1 with no point list attached.
                        GraphResultObj.Xinterval = Int32.Parse(dt["Xinterval"].ToString());
                        GraphResultObj.Yinterval = Int32.Parse(dt["Yinterval"].ToString());
                        AreaOrganizationList.Add(EmployeeExaminationGraphObj);
                    }
                }

                GraphResultObj.StatusCode = 1;
                GraphResultObj.StatusMessage = "Success";
                // The list is attached even when empty; the check below then decides between 1 and
                // 3.
                GraphResultObj.EmployeeExaminationGraphOut = AreaOrganizationList;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                GraphResultObj.StatusCode = -1;
                GraphResultObj.StatusMessage = "Request failure, please contact to system administrator.";
                return GraphResultObj;
            }
            #region :: If Record  :: 
            // An empty list turns the earlier 1 into 3, and the axis fields keep their default
            // values in that case.
            if (AreaOrganizationList.Count <= 0)
            {
                GraphResultObj.StatusCode = 3;
                GraphResultObj.StatusMessage = "No Record Found";
                return GraphResultObj;
            }
            #endregion
            return GraphResultObj;
        }
        #endregion
        #region GetMHIParameterGraph
        /// <summary>
        /// Get
        /// </summary>
        /// <returns></returns>
        public async Task<GraphResult> GetMHIParameterGraph(EmployeeExaminationGraphIn GraphInObj)
        {
            // Reads the same row-to-graph shape as GetEmployeeExaminationGraph, from the wellness
            // parameter graph procedure, with the same three parameters.
            GraphResult GraphResultObj = new GraphResult();
            List<EmployeeExaminationGraphOut> AreaOrganizationList = new List<EmployeeExaminationGraphOut>();
            EmployeeExaminationGraphOut EmployeeExaminationGraphObj = null;
            string StrProcedure = "[sWellness].[pGetMHIParameterGraph]";
            try
            {
                DataSet dsc = await clOnnObj.getDataSetAsync(StrProcedure, CommandType.StoredProcedure, new SqlParameter[]
                {
                        clOnnObj.GetSqlParam("@rEmployeeID", SqlDbType.BigInt, GraphInObj.EmployeeId.ToString()),
                        clOnnObj.GetSqlParam("@rOrgID", SqlDbType.Int,GraphInObj.OrgId.ToString()),
                        clOnnObj.GetSqlParam("@rParameterId", SqlDbType.Int,GraphInObj.ParameterId.ToString())

                });
                if (LordeFen.Core.Common.Common.CheckDsIsNull(dsc))
                {

                    // As in the examination graph, each row adds one point, and the last row's
                    // axis values remain on the result.
                    foreach (DataRow dt in dsc.Tables[0].Rows)
                    {
                        EmployeeExaminationGraphObj = new EmployeeExaminationGraphOut();
                        EmployeeExaminationGraphObj.SetupName = dt["SetupName"].ToString();
                        EmployeeExaminationGraphObj.ParameterValue = dt["value"].ToString();
                        EmployeeExaminationGraphObj.ExaminationDate = dt["ExaminationDate"].ToString();
                        GraphResultObj.Y1 = decimal.Parse(dt["Y1"].ToString());
                        GraphResultObj.Y2 = decimal.Parse(dt["Y2"].ToString());
                        if (dt["NormalMinimum"].ToString() != null & dt["NormalMinimum"].ToString() != "")
                        {
                            GraphResultObj.NormalMinimum = decimal.Parse(dt["NormalMinimum"].ToString());
                        }
                        else
                        {
                            GraphResultObj.NormalMinimum = 0;
                        }
                        if (dt["NormalMaximum"].ToString() != null & dt["NormalMaximum"].ToString() != "")
                        {
                            GraphResultObj.NormalMaximum = decimal.Parse(dt["NormalMaximum"].ToString());
                        }
                        else
                        {
                            GraphResultObj.NormalMaximum = 0;
                        }
                        GraphResultObj.X1 = dt["X1"].ToString();
                        GraphResultObj.X2 = dt["X2"].ToString();
                        if (!string.IsNullOrEmpty(dt["LowerLimitText"].ToString()))
                        {
                            GraphResultObj.LowerLimitText = dt["LowerLimitText"].ToString();
                        }
                        else
                        {
                            GraphResultObj.LowerLimitText = "";
                        }

                        if (!string.IsNullOrEmpty(dt["UpperLimitText"].ToString()))
                        {
                            GraphResultObj.UpperLimitText = dt["UpperLimitText"].ToString();
                        }
                        else
                        {
                            GraphResultObj.UpperLimitText = "";
                        }
                        // The same int parsing rule applies: an empty interval cell ends the call
                        // with -1.
                        GraphResultObj.Xinterval = Int32.Parse(dt["Xinterval"].ToString());
                        GraphResultObj.Yinterval = Int32.Parse(dt["Yinterval"].ToString());
                        AreaOrganizationList.Add(EmployeeExaminationGraphObj);
                    }
                }

                GraphResultObj.StatusCode = 1;
                GraphResultObj.StatusMessage = "Success";
                GraphResultObj.EmployeeExaminationGraphOut = AreaOrganizationList;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                GraphResultObj.StatusCode = -1;
                GraphResultObj.StatusMessage = "Request failure, please contact to system administrator.";
                return GraphResultObj;
            }
            #region :: If Record  :: 
            if (AreaOrganizationList.Count <= 0)
            {
                GraphResultObj.StatusCode = 3;
                GraphResultObj.StatusMessage = "No Record Found";
                return GraphResultObj;
            }
            #endregion
            return GraphResultObj;
        }
        #endregion
        #region GetMHIProgramHistoryGraph
        /// <summary>
        /// Get
        /// </summary>
        /// <returns></returns>
        public async Task<GraphResult> GetMHIProgramHistoryGraph(EmployeeExaminationGraphIn GraphInObj)
        {
            // Uses the same mapping again, but only the employee and org ids are sent, so no
            // parameter id reaches this procedure.
            GraphResult GraphResultObj = new GraphResult();
            List<EmployeeExaminationGraphOut> AreaOrganizationList = new List<EmployeeExaminationGraphOut>();
            EmployeeExaminationGraphOut EmployeeExaminationGraphObj = null;
            string StrProcedure = "[sWellness].[pGetMHIProgramHistoryGraph]";
            try
            {
                DataSet dsc = await clOnnObj.getDataSetAsync(StrProcedure, CommandType.StoredProcedure, new SqlParameter[]
                {
                        clOnnObj.GetSqlParam("@rEmployeeID", SqlDbType.BigInt, GraphInObj.EmployeeId.ToString()),
                        clOnnObj.GetSqlParam("@rOrgID", SqlDbType.Int,GraphInObj.OrgId.ToString()),
                   

                });
                if (LordeFen.Core.Common.Common.CheckDsIsNull(dsc))
                {

                    // Columns read per row are the same as in the other two graph methods, so this
                    // procedure must return all of them.
                    foreach (DataRow dt in dsc.Tables[0].Rows)
                    {
                        EmployeeExaminationGraphObj = new EmployeeExaminationGraphOut();
                        EmployeeExaminationGraphObj.SetupName = dt["SetupName"].ToString();
                        EmployeeExaminationGraphObj.ParameterValue = dt["value"].ToString();
                        EmployeeExaminationGraphObj.ExaminationDate = dt["ExaminationDate"].ToString();
                        GraphResultObj.Y1 = decimal.Parse(dt["Y1"].ToString());
                        GraphResultObj.Y2 = decimal.Parse(dt["Y2"].ToString());
                        if (dt["NormalMinimum"].ToString() != null & dt["NormalMinimum"].ToString() != "")
                        {
                            GraphResultObj.NormalMinimum = decimal.Parse(dt["NormalMinimum"].ToString());
                        }
                        else
                        {
                            GraphResultObj.NormalMinimum = 0;
                        }
                        if (dt["NormalMaximum"].ToString() != null & dt["NormalMaximum"].ToString() != "")
                        {
                            GraphResultObj.NormalMaximum = decimal.Parse(dt["NormalMaximum"].ToString());
                        }
                        else
                        {
                            GraphResultObj.NormalMaximum = 0;
                        }
                        GraphResultObj.X1 = dt["X1"].ToString();
                        GraphResultObj.X2 = dt["X2"].ToString();
                        if (!string.IsNullOrEmpty(dt["LowerLimitText"].ToString()))
                        {
                            GraphResultObj.LowerLimitText = dt["LowerLimitText"].ToString();
                        }
                        else
                        {
                            GraphResultObj.LowerLimitText = "";
                        }

                        if (!string.IsNullOrEmpty(dt["UpperLimitText"].ToString()))
                        {
                            GraphResultObj.UpperLimitText = dt["UpperLimitText"].ToString();
                        }
                        else
                        {
                            GraphResultObj.UpperLimitText = "";
                        }
                        GraphResultObj.Xinterval = Int32.Parse(dt["Xinterval"].ToString());
                        GraphResultObj.Yinterval = Int32.Parse(dt["Yinterval"].ToString());
                        AreaOrganizationList.Add(EmployeeExaminationGraphObj);
                    }
                }

                GraphResultObj.StatusCode = 1;
                GraphResultObj.StatusMessage = "Success";
                GraphResultObj.EmployeeExaminationGraphOut = AreaOrganizationList;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                GraphResultObj.StatusCode = -1;
                GraphResultObj.StatusMessage = "Request failure, please contact to system administrator.";
                return GraphResultObj;
            }
            #region :: If Record  :: 
            if (AreaOrganizationList.Count <= 0)
            {
                GraphResultObj.StatusCode = 3;
                GraphResultObj.StatusMessage = "No Record Found";
                return GraphResultObj;
            }
            #endregion
            return GraphResultObj;
        }
        #endregion
        #region GetEmployeeExaminationGraphNew
        /// <summary>
        /// Get
        /// </summary>
        /// <returns></returns>
        public async Task<List<GraphResultNewOut>> GetEmployeeExaminationGraphNew(EmployeeExaminationGraphIn GraphInObj)
        {
            // Returns the bare list rather than a status envelope. An error and an empty result
            // both give an empty list, so callers cannot tell them apart.
            List<GraphResultNewOut> AreaOrganizationList = new List<GraphResultNewOut>();
            string StrProcedure = "[sExamination].[pMobExaminationGraphGet]";
            try
            {
                
                // Value is paired with ParameterValue for GraphResultNewOut. The procedure is the
                // same one GetEmployeeExaminationGraph calls, but rows go straight to the typed
                // list through the mapper instead of being read column by column.
                Dictionary<string, string> mapping = new Dictionary<string, string>()
                {
                  
                    { "Value", "ParameterValue" }
                };
                clOnnObj.customMapper<GraphResultNewOut>(mapping);
                var ds= await clOnnObj.ExecuteSQLAsync<GraphResultNewOut>(StrProcedure, CommandType.StoredProcedure, new SqlParameter[]
                {
                         clOnnObj.GetSqlParam("@rEmployeeID", SqlDbType.BigInt, GraphInObj.EmployeeId.ToString()),
                        clOnnObj.GetSqlParam("@rOrgID", SqlDbType.Int,GraphInObj.OrgId.ToString()),
                        clOnnObj.GetSqlParam("@rParameterId", SqlDbType.Int,GraphInObj.ParameterId.ToString())

                });
                AreaOrganizationList = ds.ToList();
            }
            catch (Exception ex)
            {
                // Only logs. AreaOrganizationList is still the empty list created above.
                Serilog.Log.Error(ex, ex.Message);
            }
            return AreaOrganizationList;
        }
        #endregion
        #region UserRoleDropDownList
        /// <summary>
        /// Does one of two jobs, chosen by roleid. A positive value switches the session to that
        /// role and returns the landing page; zero or less returns the roles the user holds.
        /// </summary>
        public async Task<List<SelectListItem>> UserRoleDropDownList(int roleid, int orgId, long userid, int StoreLocationId, string UserName, string storeLocation, bool IsWellnessPortal)
        {
            // A CachingService instance used only to drop the two role-dependent cache keys before
            // the switch.
            IAppCache cache = new CachingService();
            #region ::Try
            try
            {
                List<SelectListItem> items = new List<SelectListItem>();
                // Nullable copies of the org and user ids feed the role query parameters through
                // ToString().
                int? orgid = orgId;
                long? uid = userid;

                if (roleid > 0)
                {
                    // Clears the two role-dependent keys before the role changes.
                    cache.Remove("GetPagelistForSuggestionRoleWiseNg");
                    cache.Remove("CashedScreenDatasRoleWise");

                    // Stores the new role for the session user. The user id comes from
                    // SecuritySession.UserProfile, not from the userid argument, so a profile must
                    // already be in session.
                    await clOnnObj.ExecuteSQLAsync<string>("[sCommon].[pUpdateRole]", CommandType.StoredProcedure, new SqlParameter[]
                   {
                        clOnnObj.GetSqlParam("@rRoleId", SqlDbType.Int, roleid.ToString()),
                        clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                        
                   });
                    // Order matters. SetUserSession replaces SecuritySession.UserProfile, and each
                    // later step reads that profile (org, user id, role, location). Moving a step
                    // above it would make that step use the previous profile.
                    SetUserSession(orgId, userid, StoreLocationId, UserName, storeLocation);
                    SetConfigurationSession();
                    ScreengroupSession(userid, roleid);
                    SetTaskPermissionSession(orgId, roleid, strConnectionString);
                    GenerateMainMenu(roleid);
                    // Writes the login log with the client address from GetVisitorIPAddress, the
                    // host address from GetVisitorIPAddress1 and the current local time in
                    // yyyy-MM-dd HH:mm:ss form. Logout time is null, and the 0 or 1 result is not
                    // checked.
                    await UserLogAdd(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, "", "", GetVisitorIPAddress(), _context.HttpContext.Session.Id, GetVisitorIPAddress1(), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), null);
                    // Picks one landing path. On this branch the list holds exactly one item, with
                    // Text '1', whichever case applies.
                    if (SecuritySession.UserProfile != null)
                    {
                        SecurityDB scfdb = new SecurityDB(strConnectionString);
                        string PrescriptionView = string.Empty;
                        // Employee-portal users go to the wellness dashboard or the employee
                        // dashboard, depending on IsWellnessPortal.
                        if (SecuritySession.UserProfile.IsEmployeePortal)
                        {
                            if (IsWellnessPortal)
                            {
                                items.Add(new SelectListItem { Value = "/main/wellness/MyDashboard", Text = "1" });
                            }
                            else
                            {
                                items.Add(new SelectListItem { Value = "/main/employee/Dashboard", Text = "1" });
                            }
                        }
                        else if (SecuritySession.UserProfile.DisplayTitle == "SysSuperAdmin")
                        {
                            // A DisplayTitle of SysSuperAdmin leads to the company master creation
                            // page.
                            items.Add(new SelectListItem { Value = "/Pages/BaseFramework/Security/CreateCompanyMaster", Text = "1" });
                        }
                        else if (SecuritySession.UserProfile.RoleId == IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 24))
                        {
                            // The role id is compared with what IdHelper.GetIntIdForOrg returns
                            // for the org and 24. A match leads to the provider hospital
                            // dashboard.
                            items.Add(new SelectListItem { Value = "/main/provider/hospitaldashboard", Text = "1" });
                        }
                        else
                        {
                            // Everyone else gets the same wellness or employee choice as
                            // employee-portal users.
                            if(IsWellnessPortal)
                            {
                                items.Add(new SelectListItem { Value = "/main/wellness/MyDashboard", Text = "1" });
                            }
                            else
                            {
                                items.Add(new SelectListItem { Value = "/main/employee/Dashboard", Text = "1" });
                            }
                        }
                    }
                    else
                    {
                        // Reached only when the profile is null after SetUserSession, and returns
                        // the login page.
                        items.Add(new SelectListItem { Value = "/Pages/Baseframework/Security/Login", Text = "1" });
                    }
                    return items;
                }
                else
                {
                    // Roles come from tRole joined to tUserRole for this user and org, skipping
                    // obsolete links, with the primary role first. The aliases Value and Text let
                    // rows map straight onto SelectListItem.
                    var strSQL = "select Id as Value,Title as Text from sSecurity.tRole R inner join sSecurity.tUserRole UR ON R.Id=UR.RoleId  where UR.IsObsolete = @rIsObsolete and UR.UserId = @rUserId and R.OrgId = @rOrgId  order by UR.IsPrimary desc";
                    SqlParameter[] sqlprm = new SqlParameter[]
                    {
                                  clOnnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, 0.ToString()),
                                  clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgid.ToString()),
                                  clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, uid.ToString())
                    };
                    // The parameters are typed Int and BigInt and filled from the nullable ids'
                    // text.
                    return (await clOnnObj.ExecuteSQLAsync<SelectListItem>(strSQL, CommandType.Text, sqlprm)).ToList();
                }
            }
            #endregion
            #region ::Catch exceptions
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Either branch returns null on any exception, including one raised inside the
                // session rebuilding steps, so callers must handle a null list.
                return null;
            }
            #endregion
        }
        #endregion

        #region User Log To Access Ip
        /// <summary>
        /// Returns 1 when the insert call completes and 0 after logging any exception. All of its
        /// work sits inside the try block.
        /// </summary>
        public async Task<int> UserLogAdd(int orgid, long userId, string emailId, string MobileNo, string hostAddress, string sessionId, string lanip, string LoggedInDateTime, string LoggedOutDateTime)
        {
            bool IsConsentForm = false;
            try
            {
                Helper h = new Helper(strConnectionString);
                // Reads Security.IsActivateConsentForm for the org with user id 0. A value that
                // Convert.ToBoolean cannot read throws, and the method returns 0 without writing
                // the log.
                if (Convert.ToBoolean(h.GetUserConfigurationValueDirect(orgid, Convert.ToInt64(0), "Security.IsActivateConsentForm", 0)))
                {
                    IsConsentForm = true;
                }
                // Sends the session id and LAN address with the lengths 100 and 20. Online state
                // and UI culture go as the constant 1, and the role comes from the session
                // profile, which must be set.
                await clOnnObj.ExecuteNonQuerySQLAsync("sSecurity.pUserLogAdd", new SqlParameter[]
                {
                clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int,orgid.ToString() ),
                clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt,userId.ToString()  ),
                clOnnObj.GetSqlParam("@rMobileNo", SqlDbType.NVarChar,MobileNo),
                clOnnObj.GetSqlParam("@rEmailId", SqlDbType.NVarChar,emailId ),
                clOnnObj.GetSqlParam("@rIsOnlinep", SqlDbType.NVarChar,1.ToString()),
                clOnnObj.GetSqlParam("@rLoggedInIp", SqlDbType.NVarChar,hostAddress ),
                clOnnObj.GetSqlParam("@rSessionIdp",SqlDbType.NVarChar,100,sessionId),
                clOnnObj.GetSqlParam("@rLoggedInDateTime",SqlDbType.NVarChar,LoggedInDateTime),
                clOnnObj.GetSqlParam("@rLoggedOutDateTime",SqlDbType.NVarChar,LoggedOutDateTime),
                clOnnObj.GetSqlParam("@rUiCultureIdp", SqlDbType.VarChar,1.ToString()),
                clOnnObj.GetSqlParam("@rIsConsentForm", SqlDbType.Bit,IsConsentForm.ToString()),
                clOnnObj.GetSqlParam("@rLanIp",SqlDbType.NVarChar,20,lanip),
                clOnnObj.GetSqlParam("@rRoleId", SqlDbType.Int,SecuritySession.UserProfile.RoleId.ToString()),
                

                } );
                // 1 only says the call returned without an exception; no row count is checked.
                return 1;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return 0;
            }
        }

        /// <summary>
        /// Uses the connection's remote address. It falls back to X-Forwarded-For only when that
        /// address is missing, IPv6 link-local or IPv6 site-local.
        /// </summary>
        public static string GetVisitorIPAddress(bool GetLan = false)
        {
            IPAddress remoteIpAddress = _context.HttpContext.Connection.RemoteIpAddress;
            try
            {
                if (remoteIpAddress == null || remoteIpAddress.IsIPv6LinkLocal || remoteIpAddress.IsIPv6SiteLocal)
                {
                    IPAddress address;
                    // TryParse needs the header to hold a single address. A list such as 'a, b'
                    // fails to parse, and the remote address is kept.
                    if (IPAddress.TryParse(_context.HttpContext.Request.Headers["X-Forwarded-For"], out address))
                    {
                        remoteIpAddress = address;
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            var clientIP = remoteIpAddress?.ToString() ?? "127.0.0.1";
            return clientIP;
        }

        /// <summary>
        /// Resolves the server's own host name, not the client's, and picks one of its addresses.
        /// </summary>
        public static string GetVisitorIPAddress1(bool GetLan = false)
        {
            try
            {
                string Ip = "";
                string stringHostName = Dns.GetHostName();
                IPHostEntry ipHostEntries = Dns.GetHostEntry(stringHostName);
                IPAddress[] arrIpAddress = ipHostEntries.AddressList;

                try
                {
                    // GetLan true takes the second-to-last address and false takes the last. For
                    // example, with three addresses the index is 1 or 2.
                    Ip = GetLan ? arrIpAddress[arrIpAddress.Length - 2].ToString() : arrIpAddress[arrIpAddress.Length - 1].ToString(); //this is for  Lan  connected users. Pubic Ip(Wan)
                }
                catch
                {
                    // An index error, such as GetLan with a single address giving index -1, falls
                    // back to the first address.
                    try
                    {
                        Ip = arrIpAddress[0].ToString();
                    }
                    catch
                    {
                        try
                        {
                            // If even the first address is missing, the lookup is repeated with
                            // GetHostAddresses and the same index rule. The loopback text is the
                            // last resort.
                            arrIpAddress = Dns.GetHostAddresses(stringHostName);
                            Ip = GetLan ? arrIpAddress[arrIpAddress.Length - 2].ToString() : arrIpAddress[arrIpAddress.Length - 1].ToString();
                        }
                        catch
                        {
                            Ip = "127.0.0.1";
                        }
                    }
                }

                return Ip;
            }
            catch (Exception exp)
            {
                // A failure outside the inner fallbacks, such as in the host name lookup, gives an
                // empty string.
                Serilog.Log.Error(exp.ToString());
                return "";
            }
        }


        #endregion

        #region User SEssion
        /// <summary>
        /// Sets the user session.
        /// </summary>
        /// 
        private void SetUserSession(int orgId, long userid, int StoreLocationId, string UserName, string StoreLocation)
        {
            // Builds a LoggedInUser, fills empty fields with empty values, stamps location and
            // session data and stores the result as SecuritySession.UserProfile.
            LoggedInUser l = new LoggedInUser();
            // Ids above IdHelper.GetBigIntIdForOrg(orgId, 2) are loaded from the database and get
            // the browser session id saved. Lower ids get a profile built only from the name and
            // ids passed in.
            if (userid > IdHelper.GetBigIntIdForOrg(orgId, 2))
            {
                SecurityCommonFunctionsDB ms = new SecurityCommonFunctionsDB(strConnectionString, _accessor);
                // Result blocks the thread until the user load completes, because this method is
                // synchronous.
                l = ms.GetLoggedInUser(orgId, userid, StoreLocationId).Result; //(Get returns login userdetails)
                ms.SaveBrowserSessionIdInUserTable(orgId, userid, _context.HttpContext.Session.Id.ToString());
            }
            else
            {
                l.DisplayTitle = UserName;
                l.UserId = userid;
                l.OrgId = orgId;
            }

            // A MenuId of 0 gives a home page made of the current scheme, host and path base
            // followed by /Pages/Common/HomePage. Otherwise ?MenuId= and the id are appended to
            // the loaded URL.
            if (string.IsNullOrEmpty(l.MenuId.ToString()) || l.MenuId == 0)
            {
                l.HomePageUrl = $"{_context.HttpContext.Request.Scheme}://{_context.HttpContext.Request.Host}{_context.HttpContext.Request.PathBase}" + "/Pages/Common/HomePage";
            }

            else
            {
                l.HomePageUrl = l.HomePageUrl + "?MenuId=" + l.MenuId.ToString();
            }


            // These string fields and the photo are set to empty values, so none of them is null
            // after this point.
            if (string.IsNullOrEmpty(l.BackPageUrl))
            {
                l.BackPageUrl = string.Empty;
            }
            if (string.IsNullOrEmpty(l.PageName))
            {
                l.PageName = string.Empty;
            }
            if (string.IsNullOrEmpty(l.StoreLocationName))
            {
                l.StoreLocationName = string.Empty;
            }
            if (l.UserPhoto == null || l.UserPhoto.Length == 0)
            {
                l.UserPhoto = new byte[0];
            }


            // The StoreLocation argument overrides any store name loaded above.
            if (string.IsNullOrEmpty(StoreLocation))
            {
                l.StoreLocationName = string.Empty;
            }
            else
            {
                l.StoreLocationName = StoreLocation;
            }

            l.StoreLocationId = StoreLocationId;
            // AccessTypeId is replaced by the value IdHelper.GetIntIdForOrg returns for the org
            // and the current AccessTypeId.
            l.AccessTypeId = IdHelper.GetIntIdForOrg(orgId, l.AccessTypeId);
            l.SessionId = _context.HttpContext.Session.Id;
            // Reads the company title and the CompanyLogo column, which ISNULL turns into '' when
            // it is missing. NOLOCK reads without waiting on locks.
            string strSql = "select Title,ISNULL(CompanyLogo,'') as CompanyLogo from sCommon.tCompanyInformation WITH (NOLOCK) where id = @rOrgId";
            SqlParameter[] prm = new SqlParameter[]
            {
                clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString())
            };
            DataSet ds = clOnnObj.pgetDataSet(strSql, prm);
            string percentage = "";
            bool IsCompanyLogoDisplayDateExceed = false;
            if (ds.Tables[0].Rows.Count > 0)
            {
                // The CompanyLogo text is decrypted and then treated as a date below.
                percentage = LordeFen.Core.Common.Common.DecryptString(ds.Tables[0].Rows[0]["CompanyLogo"].ToString());
            }
            // An empty value or 1900-01-01 leaves the flag false. Otherwise setDate plus 30 days
            // is at most today exactly when setDate is 30 or more days back, so a date 45 days ago
            // sets the flag and one 10 days ago does not. Text that is not a date throws and
            // reaches the caller's catch.
            if (!string.IsNullOrEmpty(percentage) && percentage != "1900-01-01")
            {
                DateTime dt = DateTime.Now.AddDays(-30);
                DateTime setDate = Convert.ToDateTime(percentage).Date;
                if ((setDate).AddDays(30).Date <= (dt.AddDays(30)).Date)
                {
                    IsCompanyLogoDisplayDateExceed = true;
                }
            }
            // CompanyLogo on the profile ends up holding the flag as the text True or False.
            l.CompanyLogo = IsCompanyLogoDisplayDateExceed.ToString();
            // From here on, later steps in UserRoleDropDownList read this profile from
            // SecuritySession.
            SecuritySession.UserProfile = l;
            SecuritySession.UserBgColor = "mint";
            // Replaces the home page URL computed above with the MyDashboard route under the
            // current scheme, host and path base.
            l.HomePageUrl = $"{_context.HttpContext.Request.Scheme}://{_context.HttpContext.Request.Host}{_context.HttpContext.Request.PathBase}" + "/main/baseframework/MyDashboard";
            if (ds.Tables[0].Rows.Count > 0)
            {
                // The session title is the company title, then a run of non-breaking spaces, then
                // the store location name. It is set only when the company row exists.
                _context.HttpContext.Session.SetString("Current_MainTitle", ds.Tables[0].Rows[0]["Title"].ToString() + "&nbsp;" + "&nbsp;" + "&nbsp;" + "&nbsp;" + "&nbsp;" + "&nbsp;" + "&nbsp;" + "&nbsp;" + "&nbsp;" + "&nbsp;" + "&nbsp;" + "&nbsp;" + "&nbsp;" + "&nbsp;" + SecuritySession.UserProfile.StoreLocationName);
            }
        }

        #endregion

        #region Configuration Session
        /// <summary>
        /// Loads configuration values for the profile's org, user, location and store location into
        /// SecuritySession. Errors are logged, and the previous list is left in place.
        /// </summary>
        private void SetConfigurationSession()
        {
            if (SecuritySession.UserProfile != null)
            {
                try
                {
                    SecurityCommonFunctionsDB scfdb = new SecurityCommonFunctionsDB(strConnectionString, _accessor);
                    SecuritySession.ConfigurationItemList = scfdb.ConfigurationValueList(
                     SecuritySession.UserProfile.OrgId,
                     SecuritySession.UserProfile.UserId,
                     SecuritySession.UserProfile.LocationId,
                     SecuritySession.UserProfile.StoreLocationId
                     );
                }
                catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); }

            }
        }
        #endregion

        #region ScreengroupSession
        /// <summary>
        /// Replaces CommonSession.AllScreeenGroupListObject with the screen groups for the role,
        /// blocking on Result. The first argument sent is 0.
        /// </summary>
        private void ScreengroupSession(long UserId, int RoleId)
        {
            if (SecuritySession.UserProfile != null)
            {
                CommonSession.AllScreeenGroupListObject = new CommonMasterDB(strConnectionString).GetAllScreenGroupDataListRoleWise(0, RoleId).Result;
            }

        }
        #endregion

        #region Task PermissionSession

        /// <summary>
        /// Static, and it uses the static _context. The session list is cleared first, so if
        /// loading throws, it stays null and the exception reaches the caller.
        /// </summary>
        public static void SetTaskPermissionSession(int orgId, int roleid, IOptions<ConnectionStrings> _strConnectionString)
        {
            SecuritySession.TaskPermissionsByUserId = null;
            List<Permissions> permissionsById = new List<Permissions>();

            // Users with an id above 2 get their permissions for the role from the database. Ids
            // of 2 or lower get a single entry for task 16 with all seven flags shown set to true.
            if (SecuritySession.UserProfile.UserId > 2)
            {
                permissionsById = new SecurityCommonFunctionsDB(_strConnectionString, _context).UserTaskPermissions(orgId, roleid);
            }

            else
            {
                Permissions p = new Permissions();
                p.TaskID = 16;
                p.Create = true;
                p.Delete = true;
                p.Read = true;
                p.Update = true;
                p.Print = true;
                p.Search = true;
                p.Execute = true;
                permissionsById.Add(p);
            }
            SecuritySession.TaskPermissionsByUserId = permissionsById;
        }
        #endregion



        #region Menu HTML
        /// <summary>
        /// Generates the main menu.
        /// </summary>
        protected void GenerateMainMenu(int roleid)
        {
            // Loads the role's menu tree once and stores it in session in three forms: JSON,
            // horizontal HTML and vertical HTML.
            var menuList = new SecurityCommonFunctionsDB(strConnectionString, _accessor).GetUserMenuRoleWise(roleid, 0, 0, SecuritySession.UserProfile.OrgId);

            SecuritySession.HorizontalUserMenuList = JsonConvert.SerializeObject(menuList);
            
            #region horizontal menu
            SecuritySession.HorizontalUserMenuHTML = GenerateHorizontalMenu(menuList);
            #endregion

            SecuritySession.VerticalUserMenuHTML = GenerateVerticalMenu(menuList);
        }

        /// <summary>
        /// Builds two nav blocks. The first is an icon strip with one item per top-level menu. The
        /// second holds one panel per top-level menu that has children, listing second-level items
        /// and hidden third-level groups. On any error it returns '' and sets Message.
        /// </summary>
        public string GenerateHorizontalMenu(List<Menu> menuList)
        {
            try
            {
                StringBuilder myHTMLString = new StringBuilder();
                // The Security.GenerateMenuErrorLog setting switches on per-item file logging
                // through GenerateMenuLog.
                bool IsMenuLogActive = Convert.ToBoolean(new Helper(strConnectionString).GetUserConfigurationValueDirect(SecuritySession.UserProfile.OrgId, Convert.ToInt64(0), "Security.GenerateMenuErrorLog", 0));

                myHTMLString.Append("<nav class='menu-1'>" +
                                        "<div class='' data-menu='dashboard'>" +
                                            "<div class='nav-container'>" +
                                                " <ul>");


                foreach (Menu menu in menuList)
                {
                    // The idmainmenu_ and idtooltip_ ids and the data-menu value tie each icon to
                    // its panel by MenuID.
                    myHTMLString.Append("<li data-menu='" + menu.MenuID.ToString() + "' id='idmainmenu_" + menu.MenuID.ToString() + "' > " +
                       "<a class='d-inline-block' id='idtooltip_" + menu.MenuID.ToString() + "' Menutitle='" + menu.MenuTitle + "'> " +
                       "<span class='item-icon text-center'> " +
                    "<i class='" + menu.Icon + "'></i>" +
                   "</span>" +
                      "</a>" +
                        "</li>");
                }

                myHTMLString.Append("</ul></div></div></nav>");
                myHTMLString.Append("<nav class='menu-2 sidebar-content main-menu-content'>");
                foreach (Menu menu in menuList)
                {
                    // Top-level menus with a null child list get no panel.
                    if (menu.ChildMenuList != null)
                    {
                        myHTMLString.Append("<div class='scroll-side' data-menu='" + menu.MenuID.ToString() + "' id='idmainmenu_" + menu.MenuTitle + "'> " +
                "<ul class='navigation navigation-main' data-menu='menu-navigation1' >");

                        foreach (Menu lMenu in menu.ChildMenuList)
                        {
                            // Second-level items with children become a toggle row that calls
                            // toggleShow with the item id. The row is followed by a hidden div,
                            // subchild_ plus the id, holding the third-level links.
                            if (lMenu.ChildMenuList.Count > 0)
                            {
                                // When the parent has a PageURL, the row links there; otherwise
                                // the link is javascript:void(0).
                                if(menu.PageURL != "")
                                {
                                    myHTMLString.Append("<li data-menu='" + lMenu.MenuTitle + "' onclick='toggleShow("+lMenu.MenuID.ToString()+");'> " +
                                                   "<a href='" + menu.PageURL + "' id='" + lMenu.MenuID.ToString() + "'> " +
                                                       "<span class='menu-item' data-i18n='Alerts'><i class='ft-arrow-right menu-title item-text'></i>&nbsp;" + lMenu.MenuTitle + "</span></a></li>");
                                }
                                else
                                {
                                    myHTMLString.Append("<li data-menu='" + lMenu.MenuTitle + "' onclick='toggleShow("+lMenu.MenuID.ToString()+");'> " +
                                                   "<a href='javascript:void(0);' id='" + lMenu.MenuID.ToString() + "'> " +
                                                       "<span class='menu-title'> " +
                                                     "<i class='ft-arrow-right menu-title item-text'></i>&nbsp;" + lMenu.MenuTitle + "</span> " +
                                                   "</a>" +
                                                   "</li>");
                                }
                                

                                myHTMLString.Append("<div id='subchild_"+lMenu.MenuID.ToString()+"' class='hidden'>");
                                foreach (var child in lMenu.ChildMenuList)
                                {
                                    // Third-level links use the child's PageURL and an idsubchild_
                                    // id built from its TaskId.
                                    myHTMLString.Append("<li class='nav-item  menu-2-a submenu'> " +
                                                                   "<a href='" + child.PageURL + "' id='idsubchild_" + child.TaskId.ToString() + "'> " +
                                                                   "<span class='menu-title item-text' data-i18n='Dashboard1'>&nbsp;" + child.MenuTitle + "</span>" +
                                                               "</a>" +
                                                           "</li>");
                                    // Each logged entry gets a timestamped header and three lines
                                    // of ids, titles, task id and URL.
                                    if (IsMenuLogActive)
                                    {
                                        StringBuilder menulog = new StringBuilder();
                                        menulog.Append("\n-------------------------------------------- Horizontal Menu Log at " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + "------------------------------------------\n");
                                        menulog.Append("Parent MenuId:- " + child.ParentMenuID.ToString() + " Parent MenuTilte:- " + child.MenuTitle);
                                        menulog.Append("\nChild MenuId:- " + child.MenuID.ToString() + " Child MenuTilte:- " + child.MenuTitle + " TaskId:- " + child.TaskId.ToString() + "");
                                        menulog.Append("\nSub Child MenuId:- " + child.ParentMenuID.ToString() + " Sub Child MenuTilte:- " + child.MenuTitle + " TaskId:- " + child.TaskId.ToString() + " PageURL:- " + child.PageURL);
                                        GenerateMenuLog(menulog.ToString());
                                    }
                                }
                                myHTMLString.Append("</div>");
                            }
                            else
                            {
                                // A leaf second-level item links to its own PageURL only when the
                                // parent has none. When the parent has a PageURL, the link is
                                // javascript:;.
                                if (menu.PageURL != "")
                                {
                                    myHTMLString.Append("<li class='nav-item'> " +
                                                           "<a href='javascript:; '><i class='item-text'></i>  " +
                                                               "<span class='menu-title item-text' data-i18n='Dashboard1'>" + lMenu.MenuTitle + "</span>" +
                                                           "</a> " +
                                                       "</li>");
                                }
                                else
                                {
                                    myHTMLString.Append("<li class='nav-item'> " +
                                                           "<a href='" + lMenu.PageURL + "'><i class='item-text'></i>  " +
                                                               "<span class='menu-title item-text' data-i18n='Dashboard1'>" + lMenu.MenuTitle + "</span>" +
                                                           "</a> " +
                                                       "</li>");
                                }
                                if (IsMenuLogActive)
                                {
                                    StringBuilder menulog = new StringBuilder();
                                    menulog.Append("\n-------------------------------------------- Horizontal Menu Log at " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + "------------------------------------------\n");
                                    menulog.Append("Parent MenuId:- " + lMenu.ParentMenuID.ToString() + " Parent MenuTilte:- " + lMenu.MenuTitle);
                                    menulog.Append("\nChild MenuId:- " + lMenu.MenuID.ToString() + " Child MenuTilte:- " + lMenu.MenuTitle + " TaskId:- " + lMenu.TaskId.ToString() + "");
                                    menulog.Append("\nSub Child MenuId:- " + lMenu.ParentMenuID.ToString() + " Sub Child MenuTilte:- " + lMenu.MenuTitle + " TaskId:- " + lMenu.TaskId.ToString() + " PageURL:- " + lMenu.PageURL);
                                    GenerateMenuLog(menulog.ToString());
                                }
                            }
                        }

                        // Closes the list and panel opened for this top-level menu.
                        myHTMLString.Append("</ul></div>"
                    );
                    }
                }
                myHTMLString.Append("</nav>");
                return myHTMLString.ToString();
            }
            catch (Exception ex)
            {
                Message = "Error on Loading";
                Serilog.Log.Error(ex, ex.Message);
                return "";

            }

        }

        /// <summary>
        /// Produces dropdown list items without an outer wrapper: one li per top-level menu, a
        /// submenu li per second-level item and a nested list of third-level links. On any error it
        /// returns '' and sets Message.
        /// </summary>
        public string GenerateVerticalMenu(List<Menu> menuList)
        {
            try
            {
                StringBuilder myHTMLString = new StringBuilder();
                bool IsMenuLogActive = Convert.ToBoolean(new Helper(strConnectionString).GetUserConfigurationValueDirect(SecuritySession.UserProfile.OrgId, Convert.ToInt64(0), "Security.GenerateMenuErrorLog", 0));

                foreach (Menu menu in menuList)
                {
                    myHTMLString.Append("<li class='nav-item dropdown'>");
                    // The top-level anchor gets an href only when PageURL is non-empty. Every
                    // top-level anchor shares the id navbarDropdownMenuLink.
                    if (menu.PageURL == "")
                    {
                        myHTMLString.Append("<a class='nav-link dropdown-toggle' id='navbarDropdownMenuLink' data-toggle='dropdown' aria-haspopup='true' aria-expanded='false'> " + menu.MenuTitle + "</a>");
                    } else
                    {
                        myHTMLString.Append("<a class='nav-link dropdown-toggle' href = "+menu.PageURL+" id='navbarDropdownMenuLink' data-toggle='dropdown' aria-haspopup='true' aria-expanded='false'> " + menu.MenuTitle + "</a>");
                    }
                    myHTMLString.Append("<ul class='dropdown-menu' aria-labelledby='navbarDropdownMenuLink'>");
                    if (menu.ChildMenuList != null)
                    {
                        foreach (Menu lMenu in menu.ChildMenuList)
                        {
                            myHTMLString.Append("<li class='dropdown-submenu'>");
                            // With no parent PageURL, the second-level item is a plain toggle.
                            // Otherwise an item without children becomes a direct link, and one
                            // with children becomes a toggle that also carries its PageURL.
                            if (menu.PageURL == "")
                            {
                                myHTMLString.Append("<a class='dropdown-item dropdown-toggle'>" + lMenu.MenuTitle + "</a>");
                            }
                            else if (lMenu.ChildMenuList == null || lMenu.ChildMenuList.Count == 0)
                            {
                                myHTMLString.Append("<li><a class='dropdown-item' href=" + lMenu.PageURL + ">" + lMenu.MenuTitle + "</a></li>");
                            }
                            else
                            {
                                myHTMLString.Append("<a class='dropdown-item dropdown-toggle' href =" + lMenu.PageURL + ">" + lMenu.MenuTitle + "</a>");
                            }
                            myHTMLString.Append("<ul class='dropdown-menu'>");
                            // The inner ul written just above is always present and stays empty
                            // when the item has no children.
                            if (lMenu.ChildMenuList != null && lMenu.ChildMenuList.Count > 0)
                            {
                                foreach (var child in lMenu.ChildMenuList)
                                {
                                    myHTMLString.Append("<li><a class='dropdown-item' href="+child.PageURL+">"+child.MenuTitle+"</a></li>");
                                    if (IsMenuLogActive)
                                    {
                                        StringBuilder menulog = new StringBuilder();
                                        menulog.Append("\n-------------------------------------------- Vertical Menu Log at " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + "------------------------------------------\n");
                                        menulog.Append("Parent MenuId:- " + lMenu.ParentMenuID.ToString() + " Parent MenuTilte:- " + lMenu.MenuTitle);
                                        menulog.Append("\nChild MenuId:- " + child.MenuID.ToString() + " Child MenuTilte:- " + child.MenuTitle + " TaskId:- " + child.TaskId.ToString() + "");
                                        menulog.Append("\nSub Child MenuId:- " + child.ParentMenuID.ToString() + " Sub Child MenuTilte:- " + child.MenuTitle + " TaskId:- " + child.TaskId.ToString() + " PageURL:- " + child.PageURL);
                                        GenerateMenuLog(menulog.ToString());
                                    }
                                }
                            }
                            else
                            {
                                // Items without children are still logged, with a shorter two-line
                                // body.
                                if (IsMenuLogActive)
                                {
                                    StringBuilder menulog = new StringBuilder();
                                    menulog.Append("\n-------------------------------------------- Vertical Menu Log at " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + "------------------------------------------\n");
                                    menulog.Append("Parent MenuId:- " + lMenu.ParentMenuID.ToString() + " Parent MenuTilte:- " + lMenu.MenuTitle);
                                    menulog.Append("\nChild MenuId:- " + lMenu.MenuID.ToString() + " Child MenuTilte:- " + lMenu.MenuTitle + " TaskId:- " + lMenu.TaskId.ToString() + " PageURL:- " + lMenu.PageURL);
                                    GenerateMenuLog(menulog.ToString());
                                }
                            }

                            myHTMLString.Append("</ul></li>");
                        }
                    }
                    myHTMLString.Append("</ul></li>");
                }
                return myHTMLString.ToString();
            }
            catch (Exception ex)
            {
                Message = "Error on Loading";
                Serilog.Log.Error(ex, ex.Message);
                return "";
            }
        }
        /// <summary>
        /// Appends one message per call to Content/MenuLog.txt under the web root, creating the
        /// file first if it is missing. A write error is not caught here and ends in the calling
        /// generator's catch, which then returns ''.
        /// </summary>
        private void GenerateMenuLog(String logMessage)
        {
            string sPath;
            sPath = Path.Combine(_environment.WebRootPath, "Content", "MenuLog.txt");
            if (!File.Exists(sPath))
            {
                File.Create(sPath).Dispose();
            }

            StreamWriter wLog = new StreamWriter(sPath, true);
            wLog.WriteLine(Convert.ToString(logMessage));
            wLog.Close();
        }
        #endregion
    }
    #endregion
}
