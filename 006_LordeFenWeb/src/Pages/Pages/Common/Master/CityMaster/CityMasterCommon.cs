/*
 * Shared data access for the city master pages: it loads country and state dropdown items for the
 * user's organisation and routes a city save to either the create or the modify database call.
 * Every query and save reads the organisation and user from SessionHelper.SecuritySession, so a
 * user profile must be in session before any method here runs. CreateOrUpdateCity turns the
 * numeric result of the database call into a two-entry dictionary that the Create and Update pages
 * read. Key Id holds "1" for success or "2" for failure, and key Tempvalue holds the message to
 * show.
 */
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Application.MasterBL;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Http;
using LordeFen.Infrastructure.Helper;

namespace LordeFen.Web.Pages.Pages.Common.Master.CityMaster
{
    public class CityMasterCommon
    {
        /// <summary>
        /// Options holding the connection strings; each helper object below is built from it on
        /// demand, and nothing else is stored on the class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public CityMasterCommon(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each read of this property builds a new clConn from the stored options, so the three
        /// uses in one LoadCountry call work on three separate instances.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        /// <summary>
        /// Returns a fresh CityMasterDB on every access; no connection or state is kept between
        /// calls.
        /// </summary>
        public CityMasterDB CityDBObject
        {
            get { return new CityMasterDB(strConnectionString); }
        }
        public async Task<List<SelectListItem>> LoadCountry(int includeId)
        {
            bool IsObsolete = false;
            string selectCountry = comSqlCountry.strSelectCountryByOrgId;
            // Countries are filtered by the session's OrgId and by @rIsObsolete given as false,
            // each value passed as a string together with its SqlDbType.
            IEnumerable<SelectListItem> CountryResult = await clConnObj.ExecuteSQLAsync<SelectListItem>(selectCountry, System.Data.CommandType.Text,
                                                                      clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, IsObsolete.ToString()),
                                                                      clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()));
            // The result is materialised into a list so callers can assign it directly to a
            // dropdown property.
            return CountryResult.ToList();
        }

        /// <summary>
        /// Same shape as LoadCountry but runs the organisation's state query; the Index page uses
        /// it for its state filter.
        /// </summary>
        public async Task<List<SelectListItem>> LoadStates(int includeId)
        {
            bool IsObsolete = false;
            string selectState = comSqlStates.strSelectStatesByOrgId;
            IEnumerable<SelectListItem> StateResult = await clConnObj.ExecuteSQLAsync<SelectListItem>(selectState, System.Data.CommandType.Text,
                                                                      clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, IsObsolete.ToString()),
                                                                      clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()));
            return StateResult.ToList();
        }


        public async Task<List<SelectListItem>> LoadStatesByCountyId(int CountryId)
        {
            bool IsObsolete = false;
            // The base statement is extended with the @rCountryId placeholder and an ordering
            // clause, so the country id reaches the query as a bound parameter and states come
            // back ordered by Title.
            string selectState = comSqlStates.strSelectStates + "@rCountryId" + " order by Title";
            IEnumerable<SelectListItem> StateResult = await clConnObj.ExecuteSQLAsync<SelectListItem>(selectState, System.Data.CommandType.Text,
                                                                      clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, IsObsolete.ToString()),
                                                                      clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                                                                      clConnObj.GetSqlParam("@rCountryId", System.Data.SqlDbType.Int, CountryId.ToString()));
            return StateResult.ToList();
        }
        /// <summary>
        /// Id decides the path: a positive Id modifies that city, anything else creates one under
        /// the session's OrgId. Every branch returns a dictionary with both keys; for example, a
        /// create whose database call yields -102 returns Id "2" and Tempvalue "Name Already Exists
        /// ".
        /// </summary>
        public async Task<IDictionary<string, string>>? CreateOrUpdateCity(LordeFen.Core.Application.MasterBE.CityMaster CityMasterData)
        {
            long returnValue = 0;
            if (CityMasterData.Id > 0) //always for Modify
            {
                returnValue = await CityDBObject.ModifyCity(CityMasterData, SessionHelper.SecuritySession.UserProfile.UserId);
                // Any non-negative result counts as success, and only then is the change written
                // to the audit log. The audit call is awaited before the reply is built, so an
                // exception there reaches the calling page's catch block instead of the success
                // message.
                if (returnValue >= 0)
                {
                    await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, (int)LordeFen.Core.Framework.BaseFrameworkBE.CommonScreenId.Master.CityMaster, "Update", 0, CityMasterData.Title, 3, 2023, false, false);

                    return new Dictionary<string, string> { { "Id", "1" }, { "Tempvalue", "City Successfully Updated " } };
                }
                else if (returnValue == -102)
                {
                    // -102 is the only result code given its own message; every other negative
                    // value falls to the generic update error below.
                    return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Name Already Exists " } };
                }
                else
                {
                    return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Error in Updation" } };
                }
            }
            else
            {
                // Unlike ModifyCity, CreateCity takes the organisation id as a separate argument,
                // so the caller does not need to set OrgId on a new city.
                returnValue = await CityDBObject.CreateCity(SessionHelper.SecuritySession.UserProfile.OrgId, CityMasterData, SessionHelper.SecuritySession.UserProfile.UserId);
                // Same result mapping as the modify branch: a non-negative result is audited and
                // reported as created, -102 reports a duplicate name, and anything else reports a
                // creation error.
                if (returnValue >= 0)
                {
                    await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, (int)LordeFen.Core.Framework.BaseFrameworkBE.CommonScreenId.Master.CityMaster, "Create", 0, CityMasterData.Title, 3, 2023, false, false);

                    return new Dictionary<string, string> { { "Id", "1" }, { "Tempvalue", "City Successfully Created " } };
                }
                else if (returnValue == -102)
                {
                    return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Name Already Exists " } };
                }
                else
                {
                    return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Error in Creation" } };
                }

            }

        }
    }
}
