/*
 * Provides shared support for the ambulance log pages. It resolves the signed-in user's create,
 * update and delete rights for a task, fills dropdown lists, reads the screen's field validation
 * settings and looks up drivers or patients by code. Dropdown and validation requests go to a
 * CommonFunction instance, the person lookups go to EmployeeSearchDB, and the other-type list runs
 * a stored procedure directly through clConn. Organisation and location come from the session's
 * user profile unless the caller passes them in, so the lookups need a signed-in session. The
 * class keeps only the injected connection options and configuration, and builds each helper anew
 * when it is used.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Support.Other.AmbulanceLog
{
    /// <summary>
    /// Page models construct this class with the same connection options and configuration they
    /// hold. Nothing is cached between calls.
    /// </summary>
    public class AmbulanceLogCommon
    {
        public readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IConfiguration Configuration;

        public AmbulanceLogCommon(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration)
        {
            this.strConnectionString = _strConnectionString;
            Configuration = configuration;
        }

        #region Common Objects
        /// <summary>
        /// Each getter builds a new object on every read. Because of this, the two uses in
        /// GetOtherTypeDropdown work with separate clConn instances.
        /// </summary>
        private clConn clConnObj { get => new clConn(strConnectionString); }
        private Common.CommonFunction commonFunction { get => new Common.CommonFunction(this.strConnectionString, this.Configuration); }
        private LordeFen.Infrastructure.Application.SearchDA.EmployeeSearchDB EmployeeSearchServiceObject { get => new LordeFen.Infrastructure.Application.SearchDA.EmployeeSearchDB(strConnectionString); }

        #endregion

        #region Get permission

        /// <summary>
        /// The tuple items are ordered Create, Update, Delete. Callers map Item1 to the create
        /// right, Item2 to the edit right and Item3 to the delete right.
        /// </summary>
        public Tuple<bool, bool, bool> GetPermission(object TaskId)
        {
            return new Tuple<bool, bool, bool>(LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(TaskId, PermissionType.Create),
                               LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(TaskId, PermissionType.Update),
                               LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(TaskId, PermissionType.Delete));
        }
        #endregion
        public async Task<List<SelectListItem>> LoadDropDown()
        {
            var data = await commonFunction.LoadAmbulanceDropDown();
            return data;
        }
        public async Task<List<SelectListItem>> LoadTripTypeDropDown(Int32 cOrgId, Int32 cLocationId)
        {
            var data = await commonFunction.LoadTripTypeDropDown(cOrgId, cLocationId);
            return data;
        }
        public async Task<List<SelectListItem>> LoadDropDownVehicle()
        {
            var data = await commonFunction.LoadVehicleDropDowns();
            return data;
        }

        /// <summary>
        /// The screen id comes from the AmbulanceLog entry of SupportScreenId, converted to int.
        /// Only this screen's settings are requested, for the given organisation.
        /// </summary>
        public async Task<DataSet> GetScreenValidationList(Int32 OrgId)
        {
            var screenIdObj = SupportScreenId.Other.AmbulanceLog;
            int screenId = Convert.ToInt32(screenIdObj);
            DataSet screenValidationDataset = await commonFunction.GetScreenValidationList(screenId, OrgId);
            return screenValidationDataset;
        }

        /// <summary>
        /// Resolves a driver code to a name and an id. On a match, EmployeeName and EmployeeId are
        /// copied from the first row only. With no match, EmployeeCode is blanked so the caller can
        /// see the code was not found. A null or empty code returns id 0 and an empty name.
        /// Exceptions are logged, and the object is returned as far as it was filled.
        /// </summary>
        public async Task<EmployeeSearch> GetDriverEmployeeCode(string DriverEmployeeCode)
        {
            List<EmployeeSearch> Data = new List<EmployeeSearch>();
            EmployeeSearch EmployeeSearchData = new EmployeeSearch();

            try
            {
                if (DriverEmployeeCode != null && DriverEmployeeCode != string.Empty)
                {
                    EmployeeSearchData.EmployeeCode = DriverEmployeeCode.ToString();
                    // The search is scoped to the organisation and LocationId in the session
                    // profile.
                    EmployeeSearchData.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                    EmployeeSearchData.EmployeeLocationId = SessionHelper.SecuritySession.UserProfile.LocationId;
                    Data = await EmployeeSearchServiceObject.GetEmployeeDetails(EmployeeSearchData);
                    if (Data != null && Data.Count > 0)
                    {
                        EmployeeSearchData.EmployeeName = Data[0].EmployeeName;
                        EmployeeSearchData.EmployeeId = Data[0].Id;
                    }
                    else
                    {
                        EmployeeSearchData.EmployeeCode = "";
                    }
                }
                else
                {
                    EmployeeSearchData.EmployeeId = 0;
                    EmployeeSearchData.EmployeeName = "";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EmployeeSearchData;
        }

        public async Task<List<SelectListItem>> GetOtherTypeDropdown()
        {
            var spOtherMaster = @"[GetSupport_Other]";

            // All parameters are passed as strings. @rIsObsolete is given false, and location and
            // organisation come from the session profile.
            var data = (await clConnObj.ExecuteSQLAsync<SelectListItem>(spOtherMaster, CommandType.StoredProcedure,
              new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,1,false.ToString()),
                              clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int,4,SessionHelper.SecuritySession.UserProfile.LocationId.ToString()),
                              clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,4,SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
              })).ToList();

            // A "---ALL---" entry with value "0" is inserted at index 0. It always comes ahead of
            // the rows in the order the procedure returned them.
            data.Insert(0, new SelectListItem("---ALL---", "0"));
            return data;
        }

        /// <summary>
        /// Looks up a patient through the employee search. The source type text picks the
        /// participant kind: "other" in any letter case gives SourceType.Other, and any other text
        /// gives SourceType.Employee. The first match's name and id are copied back. If
        /// SourceTypeCheckBoxList is null, ToUpper throws, the error is logged, and the object
        /// returns without a looked-up name or id.
        /// </summary>
        public async Task<EmployeeSearch> GetPatientName(string PatientName, string SourceTypeCheckBoxList)
        {
            List<EmployeeSearch> Data = new List<EmployeeSearch>();
            EmployeeSearch EmployeeSearchData = new EmployeeSearch();

            try
            {
                if (PatientName != null || PatientName != string.Empty)
                {
                    EmployeeSearchData.EmployeeCode = PatientName.ToString();
                }
                EmployeeSearchData.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                EmployeeSearchData.EmployeeLocationId = SessionHelper.SecuritySession.UserProfile.LocationId;
                if (SourceTypeCheckBoxList.ToUpper() == "OTHER")
                {
                    EmployeeSearchData.ParticipantSourceTypeId = (int)SourceType.Other;
                }
                else
                {
                    EmployeeSearchData.ParticipantSourceTypeId = (int)SourceType.Employee;
                }
                Data = await EmployeeSearchServiceObject.GetEmployeeDetails(EmployeeSearchData);
                if (Data != null && Data.Count > 0)
                {
                    EmployeeSearchData.EmployeeName = Data[0].EmployeeName;
                    EmployeeSearchData.EmployeeId = Data[0].Id;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EmployeeSearchData;
        }
    }
}
