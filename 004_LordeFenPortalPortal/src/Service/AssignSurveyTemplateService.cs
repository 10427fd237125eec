/*
 * Reads and saves which health survey templates are assigned to an organisation, using stored
 * procedures run through a clConn built from the injected connection strings. The two read methods
 * map the returned rows into entity lists. They return an empty list when the call yields null or
 * throws, so callers cannot tell a failure from having no data. The save method reports its
 * outcome through status codes rather than exceptions, and all errors are logged with Serilog.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using System.Data;

namespace LordeFen.Portal.Portal.Service
{
    public class AssignSurveyTemplateService
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IOptions<AppSettings> _appSetting;

        /// <summary>
        /// Each access builds a new clConn from the stored options, so every GetSqlParam and
        /// Execute call below gets its own instance.
        /// </summary>
        public clConn clOnnObj => new clConn(_strConnectionString);

        public AssignSurveyTemplateService(IOptions<ConnectionStrings> strConnectionString, IOptions<AppSettings> appSetting)
        {
            _strConnectionString = strConnectionString;
            _appSetting = appSetting;
        }

        /// <summary>
        /// Only OrgId is read from the argument, and it is sent as SmallInt.
        /// </summary>
        public async Task<List<AssignTypeList>> GetAssignTypeListDropdown(AssignTypeList assignType)
        {
            List<AssignTypeList> assignTypeLists = new List<AssignTypeList>();
            try
            {
                var res = await clOnnObj.ExecuteSQLAsync<AssignTypeList>(
                    "[sSupport].[pGetAssignTypeList]",
                    CommandType.StoredProcedure,
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, assignType.OrgId)
                );

                if (res != null)
                {
                    assignTypeLists = res.ToList();
                }
            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so the method returns the empty list created
                // above. A database error therefore looks the same as an organisation with no
                // assign types.
                Log.Error(ex, ex.Message);
            }
            return assignTypeLists;
        }

        /// <summary>
        /// Filters on both AssignTypeId and OrgId. OrgId is sent as Int here, unlike the SmallInt
        /// used by the type list above.
        /// </summary>
        public async Task<List<AssignHealthSurveyTemplate>> GetAssignHealthSurveyTemplateListByTypeId(AssignHealthSurveyTemplate healthSurveyTemplate)
        {
            List<AssignHealthSurveyTemplate> healthSurveyTemplates = new List<AssignHealthSurveyTemplate>();
            try
            {
                var res = await clOnnObj.ExecuteSQLAsync<AssignHealthSurveyTemplate>(
                    "[sSupport].[pGetAssignHealthSurveyTemplateListByTypeId]",
                    CommandType.StoredProcedure,
                    clOnnObj.GetSqlParam("@rAssignTypeId", SqlDbType.Int, healthSurveyTemplate.AssignTypeId),
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, healthSurveyTemplate.OrgId)
                );

                if (res != null)
                {
                    healthSurveyTemplates = res.ToList();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return healthSurveyTemplates;
        }

        /// <summary>
        /// Sends the selected templates as one CSV string in HealthSurveyCSV, together with the
        /// type, org and user, and turns the scalar the procedure returns into a status code.
        /// </summary>
        public async Task<AssignHealthSurveyTemplateOut> SaveAssignHealthSurveyTemplateMaster(AssignHealthSurveyTemplate assignHealthSurveyTemplate)
        {
            AssignHealthSurveyTemplateOut healthSurveyResponseOut = new AssignHealthSurveyTemplateOut();
            try
            {
                int result = Convert.ToInt32(await clOnnObj.ExecuteSQLScalarAsync(
                    "[sSupport].[pUpsertAssignHealthSurveyTemplate]",
                    CommandType.StoredProcedure,
                    clOnnObj.GetSqlParam("@rAssignTypeId", SqlDbType.Int, assignHealthSurveyTemplate.AssignTypeId),
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, assignHealthSurveyTemplate.OrgId),
                    clOnnObj.GetSqlParam("@rHealthSurveyCSV", SqlDbType.NVarChar, assignHealthSurveyTemplate.HealthSurveyCSV),
                    clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, assignHealthSurveyTemplate.UserId.ToString())
                ));

                // Any positive scalar counts as success: for example, 3 gives StatuCode 1, while 0
                // or a negative value gives -103. A null scalar converts to 0 through
                // Convert.ToInt32, so it also ends in -103.
                if (result > 0)
                {
                    healthSurveyResponseOut.StatuCode = 1;
                    healthSurveyResponseOut.StatusMessage = "Success";
                }
                else
                {
                    healthSurveyResponseOut.StatuCode = -103;
                    healthSurveyResponseOut.StatusMessage = "Error in saving data";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // -101 marks an exception and is kept separate from -103, so callers can tell a
                // failed call from a procedure that did not report a save.
                healthSurveyResponseOut.StatuCode = -101;
                healthSurveyResponseOut.StatusMessage = "Something went wrong, Please contact to administrator";
            }
            return healthSurveyResponseOut;
        }
    }
}
