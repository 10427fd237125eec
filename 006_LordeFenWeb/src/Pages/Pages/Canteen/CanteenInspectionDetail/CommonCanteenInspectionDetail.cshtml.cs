/*
 * Handles the canteen inspection detail page's posted requests. Each handler takes the
 * organisation ID, and for writes the employee ID, from SecuritySession.UserProfile. It combines
 * them with fields from the posted JSON body into typed SQL parameters for a stored procedure,
 * then returns the procedure's first result table as a JSON array. All database work goes through
 * clConn and the dropdown data through CommonFunction; both are built from the injected connection
 * strings and configuration. The class keeps no mutable state of its own between requests.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Canteen.CanteenInspectionDetail
{
    public partial class CommonCanteenInspectionDetail
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Each read constructs a new clConn, so one handler that calls getDataSet, GetSqlParam and
        /// DataTableToJSONArray through this property works with separate instances; nothing is
        /// held between calls.
        /// </summary>
        public clConn clConnObj { get { return new clConn(strConnectionString); } }
        /// <summary>
        /// Built anew on each read like clConnObj, handing over the stored connection options and
        /// configuration.
        /// </summary>
        public CommonFunction _CommonFunction { get { return new CommonFunction(strConnectionString, configuration); } }
        private readonly IConfiguration? configuration;
        /// <summary>
        /// Stores the two dependencies that the helper properties above need on every read.
        /// </summary>
        public CommonCanteenInspectionDetail(IOptions<ConnectionStrings> _strConnectionString,  IConfiguration configuration)
        {
            strConnectionString = _strConnectionString;
            this.configuration = configuration;
        }
        /// <summary>
        /// Returns the string "0" when no profile is in session; otherwise it returns OrgId as
        /// text, so OrgId 12 gives "12". The client always receives a JSON string, never a number.
        /// </summary>
        public JsonResult OnPostGetOrgId()
        {
            string orgId = "0";
            if (SecuritySession.UserProfile != null)
            {
                orgId = SecuritySession.UserProfile.OrgId.ToString();
            }
            return new JsonResult(orgId);
        }

        /// <summary>
        /// Copies posted fields onto a clsCanteenInspectionDetail, but only its rOrgID and rUserID
        /// are read back below; every other parameter comes straight from the dynamic body. Unlike
        /// OnPostGetOrgId, UserProfile is read without a null check, so a logged-in session is
        /// required.
        /// </summary>
        public async Task<IActionResult> InsertCanteenInspectionDetail([FromBody] dynamic Obj)
        {
            string? errorMessage = null;
            clsCanteenInspectionDetail objdata = new clsCanteenInspectionDetail();
            DataSet Ds;
            // Assignments from dynamic members are bound at run time, so a missing or mismatched
            // field throws here, before the try block is reached.
            objdata.psDefectCategoryID = Obj.psDefectCategoryID;
            objdata.psInspectionPointID = Obj.psInspectionPointID;
            objdata.psDefectDescription = Obj.psDefectDescription;
            objdata.psDefectRectificationActionStatusID = Obj.psDefectRectificationActionStatusID;
            objdata.psRemarks = Obj.psRemarks;
            objdata.psRectifyPlaceID = Obj.psRectifyPlaceID;
            objdata.psPIC = Obj.psPIC;
            objdata.psIsEmployeeGroup = Obj.psIsEmployeeGroup;
            objdata.rOrgID = SecuritySession.UserProfile.OrgId;
            objdata.rUserID = SecuritySession.UserProfile.EmployeeId;

            try
            {
                // This call sends @psEmployeeIDs in addition to the parameters
                // OnPostInsertCanteenInspection sends. rUserID is passed in its string form
                // although the parameter is typed Int.
                Ds = clConnObj.getDataSet("[sCanteen].[pCanteenInspectionAdd]",
                clConnObj.GetSqlParam("@psInspectionDate", SqlDbType.DateTime2, Obj.psInspectionDate),
                clConnObj.GetSqlParam("@rOrgID", SqlDbType.Int, objdata.rOrgID),
                clConnObj.GetSqlParam("@rCanteenID", SqlDbType.Int, Obj.rCanteenID),
                clConnObj.GetSqlParam("@psDefectCategoryID", SqlDbType.Int, Obj.psDefectCategoryID),
                clConnObj.GetSqlParam("@psInspectionPointID", SqlDbType.Int, Obj.psInspectionPointID),
                clConnObj.GetSqlParam("@psDefectDescription", SqlDbType.NVarChar, Obj.psDefectDescription),
                clConnObj.GetSqlParam("@psDefectRectificationActionStatusID", SqlDbType.Int, Obj.psDefectRectificationActionStatusID),
                clConnObj.GetSqlParam("@psRemarks", SqlDbType.NVarChar, Obj.psRemarks),
                clConnObj.GetSqlParam("@psRectifyPlaceID", SqlDbType.Int, Obj.psRectifyPlaceID),
                clConnObj.GetSqlParam("@psEmployeeIDs", SqlDbType.NVarChar, Obj.psEmployeeIDs),
                clConnObj.GetSqlParam("@psPIC", SqlDbType.Int, Obj.psPIC),
                clConnObj.GetSqlParam("@psIsEmployeeGroup",SqlDbType.Bit, Obj.psIsEmployeeGroup),
                clConnObj.GetSqlParam("@rUserID", SqlDbType.Int, objdata.rUserID.ToString()));
                // Only the first table of the returned DataSet reaches the client.
                return new JsonResult(clConnObj.DataTableToJSONArray(Ds.Tables[0], false));
            }
            catch(Exception ex)
            {
                errorMessage = ex.Message;
                // The message is captured and the exception then propagates to the caller.
                throw ex;
            }
        }
        public async Task<JsonResult> OnPostLoadDropDowns()
        {
            // Passes through the JsonResult built by CommonFunction unchanged.
            var result = await _CommonFunction.LoadCanteenDropDowns();
            return result;
        }
        public async Task<IActionResult> OnPostInsertCanteenInspection([FromBody] dynamic Obj)
        {
            string? errorMessage = null;
            DataSet Ds;
            try
            {
                Ds = clConnObj.getDataSet("[sCanteen].[pCanteenInspectionAdd]",
                clConnObj.GetSqlParam("@psInspectionDate", SqlDbType.DateTime2, Obj.psInspectionDate),
                clConnObj.GetSqlParam("@rOrgID", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                clConnObj.GetSqlParam("@rCanteenID", SqlDbType.Int, Obj.rCanteenID),
                clConnObj.GetSqlParam("@psDefectCategoryID", SqlDbType.Int, Obj.psDefectCategoryID),
                clConnObj.GetSqlParam("@psInspectionPointID", SqlDbType.Int, Obj.psInspectionPointID),
                clConnObj.GetSqlParam("@psDefectDescription", SqlDbType.NVarChar, Obj.psDefectDescription),
                clConnObj.GetSqlParam("@psDefectRectificationActionStatusID", SqlDbType.Int, Obj.psDefectRectificationActionStatusID),
                clConnObj.GetSqlParam("@psRemarks", SqlDbType.NVarChar, Obj.psRemarks),
                clConnObj.GetSqlParam("@psRectifyPlaceID", SqlDbType.Int, Obj.psRectifyPlaceID),
                clConnObj.GetSqlParam("@psPIC", SqlDbType.Int, Obj.psPIC),
                clConnObj.GetSqlParam("@psIsEmployeeGroup", SqlDbType.Bit, Obj.psIsEmployeeGroup),
                clConnObj.GetSqlParam("@rUserID", SqlDbType.Int, SecuritySession.UserProfile.EmployeeId));
                return new JsonResult(clConnObj.DataTableToJSONArray(Ds.Tables[0], false));
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                throw ex;
            }
        }
        public async Task<JsonResult> OnPostInspectionDateListGet([FromBody] dynamic Obj)
        {  
            DataSet Ds;

            // The booking list is filtered only by the session organisation.
            Ds = clConnObj.getDataSet("[pCheckBooking].[pCheckedBookingListGet]",
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId));

            return new JsonResult(clConnObj.DataTableToJSONArray(Ds.Tables[0], false));
        }

        public async Task<IActionResult> OnPostBindEmployees([FromBody] dynamic Obj)
        {
            DataSet Ds;

            // Returns the employees the procedure lists for the current organisation, for the page
            // to bind.
            Ds = clConnObj.getDataSet("[sCanteen].[pCanteenInspectionEmployeeBind]",
                clConnObj.GetSqlParam("@rOrgID", SqlDbType.Int, SecuritySession.UserProfile.OrgId));

            return new JsonResult(clConnObj.DataTableToJSONArray(Ds.Tables[0], false));

        }

        /// <summary>
        /// Sends the selected employees to the procedure as one NVarChar value, together with the
        /// session organisation and user.
        /// </summary>
        public async Task<IActionResult> OnPostCanteenInspectionEmployeeAdd([FromBody] dynamic Obj)
        {
            string errorMessage = "";
            DataSet Ds;
            // The string conversion of the dynamic member happens at run time, outside the try
            // block, so a non-string value fails before the database is called.
            string psEmployeeIDs = Obj.psEmployeeIDs;
            int rOrgID = SecuritySession.UserProfile.OrgId;
            int rUserID = SecuritySession.UserProfile.EmployeeId;

            try
            {
                Ds = clConnObj.getDataSet("[sStorage].[pStorageInspectionAssignedEmployeeAdd]",
                    clConnObj.GetSqlParam("@psEmployeeIDs", SqlDbType.NVarChar, psEmployeeIDs),
                    clConnObj.GetSqlParam("@rOrgID", SqlDbType.Int, rOrgID),
                    clConnObj.GetSqlParam("@rUserID", SqlDbType.Int, rUserID));

                return new JsonResult(clConnObj.DataTableToJSONArray(Ds.Tables[0], false));
            }
            catch(Exception ex)
            {
                errorMessage = ex.Message;
                throw ex;
            }


        }


        public async Task<JsonResult> OnPostCheckingParameterItemBind()
        {
            DataSet Ds;
            // Uses the awaited variant with an explicit CommandType.StoredProcedure; both
            // parameters receive OrgId in string form.
            Ds = await clConnObj.getDataSetAsync("[sCanteen].[pCheckingParameterItemListBind]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgID", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@IsOne", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            
            return new JsonResult(clConnObj.DataTableToJSONArray(Ds.Tables[0], false));
        }

        public async Task<JsonResult> OnPostGetCanteenInspectionDetail([FromBody] dynamic Obj)
        {
            DataSet Ds;
            // The booking IDs arrive as a single string, and the procedure filters the detail rows
            // by it together with the session organisation.
            string psCheckedBookingIDs = Obj.psCheckedBookingIDs;
            int rOrgId = SecuritySession.UserProfile.OrgId;
            Ds = await clConnObj.getDataSetAsync("[sCanteen].[pCanteenInspectionDetailGet]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@psCheckedBookingIDs", SqlDbType.NVarChar, psCheckedBookingIDs),
                clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, rOrgId));
            return new JsonResult(clConnObj.DataTableToJSONArray(Ds.Tables[0], false));
        }

            /// <summary>
            /// Holds the values gathered by InsertCanteenInspectionDetail before the procedure
            /// call.
            /// </summary>
            public class clsCanteenInspectionDetail
        {
            /// <summary>
            /// Member order fixes each integer value, from 0 for CanteenInspectionDetailID to 15
            /// for psEmployeeIDs, so inserting or reordering members shifts every later value.
            /// </summary>
            public enum CanteenInspectionDetail
            {
                CanteenInspectionDetailID,
                CanteenInspectionID,
                DefectCatagoryID,
                InspectionPointID,
                DefectDescription,
                DefectRectificationActionStatusCodeID,
                Remarks,
                RectifyPlaceCodeID,
                OrgID,
                CreatedID,
                CreatedDateTime,
                ModifiedID,
                ModifiedDateTime,
                psInspectionDate,
                rCanteenID,
                psEmployeeIDs,
            }

            public int psDefectCategoryID { get; set; }
            public int psInspectionPointID { get; set; }
            public string psDefectDescription { get; set; }
            public int psDefectRectificationActionStatusID { get; set; }
            public string psRemarks { get; set; }
            public int psRectifyPlaceID { get; set; }
            public int psPIC { get; set; }
            /// <summary>
            /// Declared as int here, while the corresponding SQL parameter is sent as
            /// SqlDbType.Bit.
            /// </summary>
            public int psIsEmployeeGroup { get; set; }
            public int rOrgID { get; set; }
            public int rUserID { get; set; }
        }
    }
}
