using Microsoft.AspNetCore.Mvc;
using LordeFen.Application.Interfaces.Services.MasterSetup.UnitListSetup;
using LordeFen.Application.Interfaces.Services.Patient.PatientDetails;
using LordeFen.Application.Interfaces.Services.Scheduling.MDAppointment;
using LordeFen.Application.Interfaces.Services.Scheduling.NurseAppointment;
using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Antiforgery;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Application.Interfaces.Services.Shared;

using LordeFen.Application.Interfaces.Services.User;
using LordeFen.Application.Interfaces.Services.ManageOrder;
using LordeFen.Web.Constants;
using Microsoft.AspNetCore.Server.IIS;
using Newtonsoft.Json;
using Microsoft.Azure.Storage.Blob;
using SkiaSharp;
using Microsoft.AspNetCore.WebUtilities;
using System.Reflection.Metadata;
using LordeFen.Application.Interfaces.Services.Medical.VisitPatient;
using LordeFen.Application.Constants.Authorization;
using Microsoft.AspNetCore.Authorization;
using LordeFen.Infrastructure.Interfaces.RequestDispatchers.Queries;
using LordeFen.Application.Interfaces.Services.Medical.MedicalEncounter;
using LordeFen.Application.Interfaces.Services.Lookups;
using Newtonsoft.Json.Linq;
using LordeFen.Application.Interfaces.Services.PatientLookups;
using Microsoft.Extensions.DependencyInjection;
using LordeFen.Infrastructure.Interfaces.RequestDispatchers.Commands;
using LordeFen.Core.DependencyInjection;
using System.Text.Json;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using LordeFen.SessionHelper;
using LordeFen.Application.Helpers.Shared;
using LordeFen.Core.Interfaces;
using Microsoft.IdentityModel.Tokens;
using LordeFen.Application.Interfaces.Services.Employee;
using LordeFen.Application.Interfaces.Services.Medical.Opservices;
using LordeFen.Application.Interfaces.Services.Medical.Opusers;
using LordeFen.Infrastructure.Repositories.Services.Employee;
using LordeFen.Web.Pages.Pages.Control;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportClinicalReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Returns the current organisation's user job groups as dropdown items, narrowed to one
        /// employee type group when the request names one.
        /// </summary>
        public async Task<JsonResult> OnGetSearchUserGroupAsync(object Obj)
        {


            object ReportsFile;

            // Parsing sits outside the try, so a body that is not a JSON object is not logged here
            // and does not produce the empty result.
            dynamic jArray = JObject.Parse(Obj.ToString());

            try
            {

                // Zero or a negative id falls to the unfiltered list, so 0 can act as "all
                // groups".
                if (jArray.EmployeeTypeGroup > 0)
                {
                    string StoredProcedure = Constants.SQLString.ddl_UserJobGroupByEmpTypeGrp;
                    var clConn = this.clConnObj;
                    string sSQL = StoredProcedure;
                    // The constant is run as command text, so its parameter names must match the
                    // ones passed below.
                    CommandType iCommandType = CommandType.Text;
                    SqlParameter[] arParms = [
                        clConn.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConn.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConn.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, jArray.EmployeeTypeGroup.ToString()),
                    ];

                    ReportsFile = await this.clConnObj.ExecuteSQLAsync<SelectListItem>(sSQL, iCommandType, arParms);
                }
                else
                {
                    string StoredProcedure = JobGroupConstants.ddl_UserJobGroup; ;
                    var clConn = this.clConnObj;
                    string sSQL = StoredProcedure;
                    CommandType iCommandType = CommandType.Text;
                    SqlParameter[] arParms = [
                        clConn.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConn.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    ];

                    ReportsFile = await this.clConnObj.ExecuteSQLAsync<SelectListItem>(sSQL, iCommandType, arParms);
                }


                return new JsonResult(ReportsFile);
            }
            catch (Exception ex)
            {


                Serilog.Log.Error(ex, ex.Message);
                // Failure returns a JSON empty string rather than an empty array, so callers must
                // accept both shapes.
                return new JsonResult("");
            }

        }

    }
}
