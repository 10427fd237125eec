/*
 * Wraps the two canteen stored procedures for checking-parameter master records: a filtered search
 * and a combined insert/update. Each method reads the organisation, and for writes the user, from
 * SecuritySession rather than from the passed object. It turns the procedure's scalar status into
 * a two-key dictionary that the Razor page models read. Every database call goes through a clConn
 * that is built fresh from the injected connection options. Failures are logged and never thrown:
 * search returns an empty list, and save returns a failure dictionary.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
namespace LordeFen.Web.Pages.Pages.Canteen.CheckingParameterMaster
{
    /// <summary>
    /// Holds only the connection options, so a new instance per request is cheap; the page models
    /// create one on each access of their _Common property.
    /// </summary>
    public class CommonCheckingParameterMaster
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public CommonCheckingParameterMaster(IOptions<ConnectionStrings> strConnectionString)
        {
            this.strConnectionString = strConnectionString;
        }

        /// <summary>
        /// Each access builds a new clConn, so every GetSqlParam call and the execute call in one
        /// method run on separate instances created from the same options.
        /// </summary>
        public Core.Common.clConn clConnObj
        {
            get
            {
                return new Core.Common.clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Row shape shared by search filters, search results and saves; ExecuteSQLAsync maps
        /// result columns onto these properties.
        /// </summary>
        public class CheckingParameterMaster
        {
            public int Id { set; get; }
            public string Code { set; get; }
            public string Title { set; get; }
            public bool IsObsolete { set; get; }
            /// <summary>
            /// Not sent to either procedure; the organisation always comes from the session.
            /// </summary>
            public short OrgId { set; get; }
            public DateTime FromDate { set; get; }
            public DateTime ToDate { set; get; }
        }
        /// <summary>
        /// Returns matching rows, or an empty list if anything throws, so callers cannot tell a
        /// failed query from no matches.
        /// </summary>
        public async Task<List<CheckingParameterMaster>> OnPostCheckingParameterMasterGet(CheckingParameterMaster obj)
        {
            // Initialised before the try so the catch path still returns a non-null, empty list.
            List<CheckingParameterMaster> CheckingParameterMaster = new List<CheckingParameterMaster>();
            try
            {
                // Dates are sent as "yyyy-MM-dd" text, so any time of day in FromDate or ToDate is
                // dropped before the database sees it; Id 0 and empty Code or Title are passed
                // through as given, and the procedure decides whether they filter.
                SqlParameter[] param = {
                clConnObj.GetSqlParam("@rId",SqlDbType.Int,Convert.ToString(obj.Id)),
                clConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar,obj.Code),
                clConnObj.GetSqlParam("@rTitle",SqlDbType.NVarChar,obj.Title),
                clConnObj.GetSqlParam("@rFromDate",SqlDbType.DateTime,obj.FromDate.ToString("yyyy-MM-dd")),
                clConnObj.GetSqlParam("@rToDate",SqlDbType.DateTime,obj.ToDate.ToString("yyyy-MM-dd")),
                clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,Convert.ToString(obj.IsObsolete)),
                clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt,Convert.ToString(SecuritySession.UserProfile.OrgId)),
            };
                var result = await clConnObj.ExecuteSQLAsync<CheckingParameterMaster>("[sCanteen].[pCheckingParameterMasterGet]", CommandType.StoredProcedure, param);
                // Materialises the result so the returned list does not depend on the reader after
                // the call.
                CheckingParameterMaster = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
            }
            return CheckingParameterMaster;
        }
        /// <summary>
        /// Saves one record and returns {"Id": "1" or "2", "Tempvalue": message}; "1" means success
        /// and "2" means a failure whose message the page shows.
        /// </summary>
        public async Task<IDictionary<string, string>> OnPostCheckingParameterMasterAddUpdate(CheckingParameterMaster obj)
        {
            int result = 0;
            try
            {
                SqlParameter[] param = {
                clConnObj.GetSqlParam("@rId",SqlDbType.Int,Convert.ToString(obj.Id)),
                clConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar,obj.Code),
                clConnObj.GetSqlParam("@rTitle",SqlDbType.NVarChar,obj.Title),
                clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,Convert.ToString(obj.IsObsolete)),
                clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt,Convert.ToString(SecuritySession.UserProfile.UserId)),
                clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt,Convert.ToString(SecuritySession.UserProfile.OrgId)),
            };
                // The procedure's scalar status drives every branch below: zero or more means
                // saved, -102 and -103 are duplicate checks, and any other negative value is a
                // generic failure.
                result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("[sCanteen].[pCheckingParameterMasterAddUpdate]", CommandType.StoredProcedure, param));
                if (result >= 0)
                {
                    // Id zero or below marks a new record; CreateModel never sets Id, so its saves
                    // always take this branch.
                    if (obj.Id <= 0)
                    {
                        // The audit entry carries obj.Id as it was passed in, which is zero or
                        // negative on this path, together with code and title for identification.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)Core.Framework.BaseFrameworkBE.CanteenScreenId.Master.CheckingParameterMaster, "Create", Convert.ToInt32(obj.Id), " Code-" + obj.Code + " Title-" + obj.Title, ApplicationBE.PortalDockingAttuneApplications.OccuPlusCanteen, 2023);

                        return new Dictionary<string, string> { { "Id", "1" }, {
                     "Tempvalue",
                           "Successfully Saved"
                     }
                   };
                    }
                    else
                    {
                        // Update audits also carry the Id in the text, since here it identifies an
                        // existing row.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)Core.Framework.BaseFrameworkBE.CanteenScreenId.Master.CheckingParameterMaster, "Update", Convert.ToInt32(obj.Id), "Id-" + Convert.ToInt32(obj.Id).ToString() + " Code-" + obj.Code + " Title-" + obj.Title, ApplicationBE.PortalDockingAttuneApplications.OccuPlusCanteen, 2023);

                        return new Dictionary<string, string> { { "Id", "1" }, {
                     "Tempvalue",
                           "Successfully Updated"
                     }
                   };
                    }
                }
                else
                {
                    // -102 is reported as a duplicate code.
                    if (result == -102)
                    {
                        return new Dictionary<string, string> { { "Id", "2" }, {
                     "Tempvalue",
                           "Code Already Exists"
                     }
                   };
                    }
                    else if (result == -103)
                    {
                        // -103 is reported as a duplicate name, matching the page's Name field,
                        // which is saved as Title.
                        return new Dictionary<string, string> { { "Id", "2" }, {
                     "Tempvalue",
                           "Name Already Exists"
                     }
                   };
                    }
                    else
                    {
                        // Any other negative status falls back to a generic message, worded for
                        // create or update by the same Id rule used above.
                        if (obj.Id <= 0)
                        {
                            return new Dictionary<string, string> { { "Id", "2" }, {
                     "Tempvalue",
                           "Error in Saving"
                     }
                   };
                        }
                        else
                        {
                            return new Dictionary<string, string> { { "Id", "2" }, {
                     "Tempvalue",
                           "Error in Updation"
                     }
                   };
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                // Exceptions, including those thrown from the audit call after a successful save,
                // come back as a failure dictionary rather than propagating.
                return new Dictionary<string, string> { { "Id", "2" }, {
                     "Tempvalue",
                           "Error on loading"
                     }
               };
            }
        }
    }
}
