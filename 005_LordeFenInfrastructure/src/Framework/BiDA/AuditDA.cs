/*
 * Stores and reads BI audit data: audit headers with their store locations, question responses,
 * findings, actions, documents, export-detail rows and uploaded audit files. Writes use
 * ExecuteSQLScalarAsync and convert the single returned value to a status or id. Reads use
 * ExecuteSQLAsync and return typed rows as a list or as the first row. The only state the methods
 * share is the injected connection-string options, from which a new clConn is built on each use.
 * CreateAudit calls CreateAuditLocation only after the header insert returns a positive id. Every
 * method catches any exception, logs it and returns a fallback value instead of throwing.
 */
using System.Data;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Framework.BIBE;
using LordeFen.Core.Framework.UtilityBE;
using Serilog;
using Action = LordeFen.Core.Framework.BIBE.Action;

namespace LordeFen.Infrastructure.Framework.BiDA;

public class AuditDA
{
    /// <summary>
    /// Connection-string options, used here only to construct clConn instances for each database
    /// call.
    /// </summary>
    private readonly IOptions<ConnectionStrings> strConnectionString;
    /// <summary>
    /// The options object is stored as given, and no connection is opened in the constructor.
    /// </summary>
    public AuditDA(IOptions<ConnectionStrings> _strConnectionString)
    {
        strConnectionString = _strConnectionString;
    }

    /// <summary>
    /// Every read of this property constructs a fresh clConn from the same options, so within one
    /// call expression each GetSqlParam argument and the Execute call run on separate instances,
    /// and nothing is cached between reads.
    /// </summary>
    private Core.Common.clConn clConnObj
    {
        get
        {
            Core.Common.clConn clDbConnection = new Core.Common.clConn(strConnectionString);
            return clDbConnection;
        }
    }
   
    /// <summary>
    /// Inserts an audit header, then its store-location rows. When the header insert returns zero
    /// or less, that value is returned. When it is positive, it is treated as the new audit id and
    /// the return becomes whatever CreateAuditLocation returns.
    /// </summary>
    public async Task<long> CreateAudit(Audit Audit, List<Audit> AuditDatalist)
    {
        long StatusCode = 0;
        try
        {
            // Each property is turned into text for GetSqlParam. Dates are formatted with a fixed
            // year-month-day pattern rather than the culture's default date pattern.
            string retStatusCode = await clConnObj.ExecuteSQLScalarAsync(
              "sBi.pAuditAdd",
              CommandType.StoredProcedure,
              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Audit.OrgId.ToString()),
              clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, Audit.Id.ToString()),
              clConnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, Audit.Number),
              clConnObj.GetSqlParam("@rFunctionalityId", SqlDbType.Int, Audit.FunctionalityId.ToString()),
              clConnObj.GetSqlParam("@rAuditTypeId", SqlDbType.Int, Audit.AuditTypeId.ToString()),
              clConnObj.GetSqlParam("@rAuditStatusId", SqlDbType.Int, Audit.AuditStatusId.ToString()),
              clConnObj.GetSqlParam("@rStartDate", SqlDbType.Date, Audit.StartDate.ToString("yyyy-MM-dd")),
              clConnObj.GetSqlParam("@rEndDate", SqlDbType.Date, Audit.EndDate.ToString("yyyy-MM-dd")),
              clConnObj.GetSqlParam("@rAuditReasonId", SqlDbType.Int, Audit.AuditReasonId.ToString()),
              clConnObj.GetSqlParam("@rLeadAuditorEmployeeId", SqlDbType.BigInt, Audit.LeadAuditorEmployeeId.ToString()),
              clConnObj.GetSqlParam("@rGuestAuditor", SqlDbType.NVarChar, Audit.GuestAuditor ?? Convert.ToString(null)),
              clConnObj.GetSqlParam("@rBackupAuditorEmployeeId", SqlDbType.BigInt, Audit.BackupAuditorEmployeeId.ToString()),
              clConnObj.GetSqlParam("@rQuestionnairesId", SqlDbType.Int, Audit.QuestionnairesId.ToString()),
              clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, Audit.Remark ?? Convert.ToString(null)),
              clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, Audit.StoreLocationId.ToString()),
              clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, Audit.IsObsolete.ToString()),
              clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, Audit.CreatedUserId.ToString()));

            // Convert.ToInt64 turns a null string into 0 and throws on non-numeric text, which the
            // catch below turns into a return of 0.
            StatusCode = Convert.ToInt64(retStatusCode);

            // A positive value is taken as the new audit id. Example: the procedure returns 57, so
            // 57 is passed as AuditId to CreateAuditLocation and StatusCode is replaced by that
            // method's result; with an empty AuditDatalist that result is 0.
            if (StatusCode > 0 )
            {
                StatusCode = await CreateAuditLocation(StatusCode, AuditDatalist);
            }
        }
        catch (Exception ex)
        {
            // Location errors are handled inside CreateAuditLocation, so reaching this catch means
            // the header insert or its conversion failed, and StatusCode is still 0.
            Log.Error(ex, ex.Message);
        }
        return StatusCode;
    }

    public async Task<int> InsertExportDetail(CommonExportDetail _commonObj, string strJson)
    {
        int StatusCode = 0;
        try
        {
            string retStatusCode = await clConnObj.ExecuteSQLScalarAsync(
               "[sSetup].[pInsertExportDetail]",
               CommandType.StoredProcedure,
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, _commonObj.OrgId.ToString()),
               clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, _commonObj.FileName),
               clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, _commonObj.StatusId.ToString()),
               clConnObj.GetSqlParam("@rScreenId", SqlDbType.Int, _commonObj.ScreenId.ToString()),
               clConnObj.GetSqlParam("@rEventName", SqlDbType.VarChar, _commonObj.EventName),
               clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, _commonObj.UserId.ToString()),
               clConnObj.GetSqlParam("@rstrParams", SqlDbType.NVarChar, strJson));

            // Convert.ToInt32 throws on non-numeric text or values beyond int range, and either
            // case ends in the catch with a return of 0.
            StatusCode = Convert.ToInt32(retStatusCode);
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
        return StatusCode;
    }


    /// <summary>
    /// Updates the file name and status of the export-detail row identified by Id, returning the
    /// procedure's scalar, or 0 on any failure.
    /// </summary>
    public async Task<int> UpdateExportDetail(CommonExportDetail _commonObj)
    {
        int StatusCode = 0;
        try
        {
            string retStatusCode = await clConnObj.ExecuteSQLScalarAsync(
               "[sSetup].[pUpdateExportDetail]",
               CommandType.StoredProcedure,
               clConnObj.GetSqlParam("@rId", SqlDbType.Int, _commonObj.Id.ToString()),
               clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, _commonObj.FileName),
               clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, _commonObj.StatusId.ToString()));

            StatusCode = Convert.ToInt32(retStatusCode);
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
        return StatusCode;
    }

    /// <summary>
    /// Writes one location row per list item against the given AuditId, each as a separate
    /// procedure call. Only the item's StoreLocationId and IsChecked are read from each item.
    /// </summary>
    public async Task<long> CreateAuditLocation(long AuditId, List<Audit> AuditDatalist)
    {
        long Result = 0;
        try
        {
            foreach (Audit item in AuditDatalist)
            {
                // AuditId is a long but is sent with SqlDbType.NVarChar, so the procedure receives
                // its decimal text.
                string retStatusCode = await clConnObj.ExecuteSQLScalarAsync(
              "sBi.pAuditLocationAdd",
              CommandType.StoredProcedure,
             
              clConnObj.GetSqlParam("@rAuditId", SqlDbType.NVarChar, AuditId.ToString()),
               clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, item.StoreLocationId.ToString()),
               clConnObj.GetSqlParam("@rIsChecked", SqlDbType.Bit, item.IsChecked.ToString()));
                // Result is overwritten on each pass, so only the scalar from the last item is
                // returned. If an item throws, the loop stops, rows already written stay, and the
                // value from the previous item comes back.
                Result = Convert.ToInt64(retStatusCode);
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
        // An empty list skips the loop, giving 0.
        return Result;
    }

    /// <summary>
    /// Method to get Audit list
    /// </summary>
    /// <param name="setupObject"></param>
    /// <returns></returns>
    public async Task<List<Audit>> GetAuditList(Audit setupObject)
    {
        // The list starts empty, so a failed query returns an empty list rather than null.
        List<Audit> AuditList = new List<Audit>();
        try
        {
            // This name pair is given to customMapper for Audit before the query runs. The
            // dictionary is rebuilt on every call.
            var propMappingAppType = new Dictionary<string, string>() { { "Questionnaires", "Questionnaire" } };
            clConnObj.customMapper<Audit>(propMappingAppType);
            // A StartDate or EndDate whose year is 1, as in an unset default(DateTime), is
            // replaced by the fixed fallback date written in the code. Any other date is sent as
            // year-month-day text. Status and type ids travel as NVarChar text, while the other
            // filters use numeric types.
            var auditTypes = await clConnObj.ExecuteSQLAsync<Audit>(
               "[sBi].[pAuditListGet]",
               CommandType.StoredProcedure,
               clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, setupObject.Id.ToString()),
               clConnObj.GetSqlParam("@rAuditStatusId", SqlDbType.NVarChar, setupObject.AuditStatusId.ToString()),
               clConnObj.GetSqlParam("@rAuditTypeId", SqlDbType.NVarChar, setupObject.AuditTypeId.ToString()),
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, setupObject.OrgId.ToString()),
               clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, setupObject.StoreLocationId.ToString()),
               clConnObj.GetSqlParam("@rStartDate", SqlDbType.NVarChar, setupObject.StartDate.Year.ToString() == "1" ? "1900-01-01" : setupObject.StartDate.ToString("yyyy-MM-dd")),
               clConnObj.GetSqlParam("@rEndDate", SqlDbType.NVarChar, setupObject.EndDate.Year.ToString() == "1" ? "1900-01-01" : setupObject.EndDate.ToString("yyyy-MM-dd")));

            AuditList = auditTypes.ToList();
           
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
        return AuditList;
    }

    /// <summary>
    /// Method to get Audit
    /// </summary>
    /// <returns></returns>
    public async Task<Audit> GetAudit(long Id, int StoreLocationId, int OrgId, string AuditNumber)
    {
        // Starts as null, so both "no matching row" and any failure give the caller null.
        Audit AuditData = null;
        try
        {
            // Two name pairs for the lead-auditor fields are given to customMapper for Audit
            // before pAuditGet runs.
            var propMappingAppType = new Dictionary<string, string>() { { "LeadAudiotorEmployeeId", "LeadAuditorEmployeeId" }, { "LeadAudiotorEmployeeCode", "LeadAuditorEmployeeCode" } };
            clConnObj.customMapper<Audit>(propMappingAppType);
            var Audit = await clConnObj.ExecuteSQLAsync<Audit>(
               "[sBi].[pAuditGet]",
               CommandType.StoredProcedure,
               clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, Id.ToString()),
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
               clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
               clConnObj.GetSqlParam("@rAuditNumber", SqlDbType.NVarChar, AuditNumber));

            // Only the first row is kept, and any further rows the procedure returns are dropped.
            AuditData = Audit.FirstOrDefault();
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
        return AuditData;
    }

    /// <summary>
    /// Method to get QuestionResponce
    /// </summary>
    /// <returns></returns>
    public async Task<List<QuestionResponse>> GetQuestionResponseList(int QuestionnairesId, long AuditId, int StoreLocationId, string AuditNumber, string AuditType, string Functionality, string Questionnaire)
    {
        // An empty list is returned both when no responses match and when the query fails.
        List<QuestionResponse> QuestionResponseList = new List<QuestionResponse>();
        try
        {

            // Three name pairs for QuestionResponse, touching the Id, QuestionAnswer and SubGroup
            // properties, are handed to customMapper before the query.
            var propMappingAppType = new Dictionary<string, string>() { { "QuestionResponseId", "Id" }, { "Answer", "QuestionAnswer" }, { "subgroup", "SubGroup" } };
            clConnObj.customMapper<QuestionResponse>(propMappingAppType);
            // The audit is identified by ids and also by text values (number, type, functionality
            // and questionnaire), all forwarded to the procedure as given.
            var QnData = await clConnObj.ExecuteSQLAsync<QuestionResponse>(
               "[sBi].[pQuestionResponseDetailGet]",
               CommandType.StoredProcedure,
               clConnObj.GetSqlParam("@rQuestionnairesId", SqlDbType.Int, QuestionnairesId.ToString()),
               clConnObj.GetSqlParam("@rAuditId", SqlDbType.BigInt, AuditId.ToString()),
               clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
               clConnObj.GetSqlParam("@rAuditNumber", SqlDbType.NVarChar, AuditNumber),
               clConnObj.GetSqlParam("@rAuditType", SqlDbType.NVarChar, AuditType),
               clConnObj.GetSqlParam("@rFunctionality", SqlDbType.NVarChar, Functionality),
               clConnObj.GetSqlParam("@rQuestionnaires", SqlDbType.NVarChar, Questionnaire));
            QuestionResponseList = QnData.ToList();
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
        return QuestionResponseList;
    }

    /// <summary>
    /// Saves each response in the list with its own procedure call and returns the scalar from the
    /// last one, or 0 for an empty list or a failure on the first item.
    /// </summary>
    public async Task<long> CreateQuestionResponse(List<QuestionResponse> QuestionResponseList)
    {
        long StatusCode = 0;
        try
        {
            foreach (QuestionResponse QuestionResponse in QuestionResponseList)
            {
                // Nullable answer fields fall back to zero text: a missing QuestionAnswerListId is
                // sent as "0" and a missing QuestionAnswerNumericValue as "0.0".
                // QuestionAnswerFreeText is passed as it is.
                long retStatusCode = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(
                 "sBi.pQuestionResponseAdd",
                 CommandType.StoredProcedure,
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, QuestionResponse.OrgId.ToString()),
                 clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, QuestionResponse.Id.ToString()),
                 clConnObj.GetSqlParam("@rQuestionId", SqlDbType.Int, QuestionResponse.QuestionId.ToString()),
                 clConnObj.GetSqlParam("@rDocumentSourceId", SqlDbType.BigInt, QuestionResponse.DocumentSourceId.ToString()),
                  clConnObj.GetSqlParam("@rDocumentSourceTypeId", SqlDbType.Int, QuestionResponse.DocumentSourceTypeId.ToString()),
                 clConnObj.GetSqlParam("@rResponseSourceId", SqlDbType.BigInt, QuestionResponse.ResponseSourceId.ToString()),
                  clConnObj.GetSqlParam("@rResponseSourceTypeId", SqlDbType.Int, QuestionResponse.ResponseSourceTypeId.ToString()),
                 clConnObj.GetSqlParam("@rQuestionAnswerListId", SqlDbType.Int, QuestionResponse.QuestionAnswerListId == null ? "0" : QuestionResponse.QuestionAnswerListId.ToString()),
                 clConnObj.GetSqlParam("@rQuestionAnswerNumericValue", SqlDbType.Decimal, QuestionResponse.QuestionAnswerNumericValue == null ? "0.0" : QuestionResponse.QuestionAnswerNumericValue.ToString()),
                 clConnObj.GetSqlParam("@rQuestionAnswerFreeText", SqlDbType.NVarChar, QuestionResponse.QuestionAnswerFreeText),
                 clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, QuestionResponse.CreatedUserId.ToString()),
                 clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, QuestionResponse.StoreLocationId.ToString())));

                // Overwritten on each pass. If one item throws, later items are skipped, earlier
                // saves remain, and the previous item's code is returned.
                StatusCode = retStatusCode;
            }

        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
        return StatusCode;
    }

    /// <summary>
    /// Removes question responses for a document source at one store location, returning the
    /// procedure's scalar as an int, or 0 if the call fails.
    /// </summary>
    public async Task<int> DeleteQuestionResponse(long DocumentSourceId, int StoreLocationId)
    {
        int ReturnCode = 0;
        try
        {
            ReturnCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(
  "[sBi].[pQuestionResponseRemove]",
  CommandType.StoredProcedure,
             clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
                       clConnObj.GetSqlParam("@rDocumentSourceId", SqlDbType.BigInt, DocumentSourceId.ToString())));
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
        return ReturnCode;
    }


    /// <summary>
    /// Inserts a finding linked to its source by DocumentSourceTypeId and DocumentSourceId,
    /// returning the procedure's scalar as a long, or 0 on failure.
    /// </summary>
    public async Task<long> CreateFinding(Finding FindingObject)
    {
        long StatusCode = 0;
        try
        {
            // FindingDate goes out as year-month-day text for a Date parameter, and a null
            // FindingDetail is passed through the null-coalescing expression.
            string retStatusCode = await clConnObj.ExecuteSQLScalarAsync(
              "sBi.pFindingAdd",
              CommandType.StoredProcedure,
              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, FindingObject.OrgId.ToString()),
              clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, FindingObject.Id.ToString()),
              clConnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, FindingObject.Number),
              clConnObj.GetSqlParam("@rDocumentSourceTypeId", SqlDbType.BigInt, FindingObject.DocumentSourceTypeId.ToString()),
              clConnObj.GetSqlParam("@rDocumentSourceId", SqlDbType.BigInt, FindingObject.DocumentSourceId.ToString()),
              clConnObj.GetSqlParam("@rFindingDate", SqlDbType.Date, FindingObject.FindingDate.ToString("yyyy-MM-dd")),
              clConnObj.GetSqlParam("@rFindingDetail", SqlDbType.NVarChar, FindingObject.FindingDetail ?? Convert.ToString(null)),
              clConnObj.GetSqlParam("@rFindingTypeId", SqlDbType.Int, FindingObject.FindingTypeId.ToString()),
              clConnObj.GetSqlParam("@rSeverityId", SqlDbType.Int, FindingObject.SeverityId.ToString()),
              clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, FindingObject.StoreLocationId.ToString()),
              clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, FindingObject.CreatedUserId.ToString()));

            // A null scalar converts to 0 and non-numeric text throws into the catch, so 0 covers
            // both an empty result and a failure.
            StatusCode = Convert.ToInt64(retStatusCode);

        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
        return StatusCode;
    }

    /// <summary>
    /// Method to get Finding
    /// </summary>
    /// <returns></returns>

    public async Task<Finding> GetFinding(long Id, int StoreLocationId, int OrgId, string FindingNumber, long DocumentSourceId)
    {
        // Stays null unless a row comes back. The lookup combines id, finding number and document
        // source with location and organization.
        Finding? FindingData = null;
        try
        {
            var Injurylist = await clConnObj.ExecuteSQLAsync<Finding>(
                "sBi.pFindingGet",
                CommandType.StoredProcedure,
                 clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, Id.ToString()),
              clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                        clConnObj.GetSqlParam("@rFindingNumber", SqlDbType.NVarChar, FindingNumber),
                        clConnObj.GetSqlParam("@rDocumentSourceId", SqlDbType.BigInt, DocumentSourceId.ToString()));
            // Returns the first matching finding, or null when the procedure returns no rows.
            FindingData = Injurylist.FirstOrDefault();
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }

        return FindingData;
    }

    public async Task<List<Finding>> GetFindingDetail(long AuditId, int StoreLocationId, int OrgId, string AuditNumber, string AuditType)
    {
        // Lists findings for one audit, keyed by id and by number and type text. The list is empty
        // when there are no rows or on failure.
        List<Finding> FindigDataList = new List<Finding>();
        try
        {
            var Damagelist = await clConnObj.ExecuteSQLAsync<Finding>(
                "sBi.pFindingDetailGet",
                CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rAuditId", SqlDbType.BigInt, AuditId.ToString()),
              clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                        clConnObj.GetSqlParam("@rAuditNumber", SqlDbType.NVarChar, AuditNumber),
                         clConnObj.GetSqlParam("@rAuditType", SqlDbType.NVarChar, AuditType));
            FindigDataList = Damagelist.ToList();
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
        return FindigDataList;
    }

    /// <summary>
    /// Inserts an action with its due date and action date, both sent as year-month-day text, and
    /// returns the scalar as a long, or 0 on failure.
    /// </summary>
    public async Task<long> CreateAction(Action ActionObject)
    {
        long StatusCode = 0;
        try
        {
            // AssignedToEmployeeId and ActionStatusId are sent with the insert, so the new record
            // carries its assignee and status from the start.
            string retStatusCode = await clConnObj.ExecuteSQLScalarAsync(
              "sBi.pActionAdd",
              CommandType.StoredProcedure,
              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ActionObject.OrgId.ToString()),
              clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, ActionObject.Id.ToString()),
              clConnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, ActionObject.Number),
              clConnObj.GetSqlParam("@rDocumentSourceTypeId", SqlDbType.BigInt, ActionObject.DocumentSourceTypeId.ToString()),
              clConnObj.GetSqlParam("@rDocumentSourceId", SqlDbType.BigInt, ActionObject.DocumentSourceId.ToString()),
              clConnObj.GetSqlParam("@rActionDetail", SqlDbType.NVarChar, ActionObject.ActionDetail ?? Convert.ToString(null)),
              clConnObj.GetSqlParam("@rActionTypeId", SqlDbType.Int, ActionObject.ActionTypeId.ToString()),
              clConnObj.GetSqlParam("@rAssignedToEmployeeId", SqlDbType.BigInt, ActionObject.AssignedToEmployeeId.ToString()),
              clConnObj.GetSqlParam("@rActionDueDate", SqlDbType.Date, ActionObject.ActionDueDate.ToString("yyyy-MM-dd")),
              clConnObj.GetSqlParam("@rActionStatusId", SqlDbType.Int, ActionObject.ActionStatusId.ToString()),
              clConnObj.GetSqlParam("@rActionDate", SqlDbType.Date, ActionObject.ActionDate.ToString("yyyy-MM-dd")),
              clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, ActionObject.StoreLocationId.ToString()),
              clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, ActionObject.CreatedUserId.ToString()));

            StatusCode = Convert.ToInt64(retStatusCode);

        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
        return StatusCode;
    }

    public async Task<Action> GetAction(long Id, int StoreLocationId, int OrgId, string ActionNumber, long DocumentSourceId, int DocumentSourceTypeId)
    {
        // Stays null unless a row matches. In this lookup, DocumentSourceId and
        // DocumentSourceTypeId are sent as NVarChar text.
        Action? ActionData = null;
        try
        {
            var Actionlist = await clConnObj.ExecuteSQLAsync<Action>(
                "sBi.pActionGet",
                CommandType.StoredProcedure,
                 clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, Id.ToString()),
              clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                        clConnObj.GetSqlParam("@rActionNumber", SqlDbType.NVarChar, ActionNumber),
                        clConnObj.GetSqlParam("@rDocumentSourceId", SqlDbType.NVarChar, DocumentSourceId.ToString()),
                        clConnObj.GetSqlParam("@rDocumentSourceTypeId", SqlDbType.NVarChar, DocumentSourceTypeId.ToString()));
            // Only the first row returned by pActionGet is used.
            ActionData = Actionlist.FirstOrDefault();
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }

        return ActionData;
    }

    /// <summary>
    /// Lists actions for a document source. IsView is forwarded as a Bit parameter, and any effect
    /// it has is decided inside the procedure.
    /// </summary>
    public async Task<List<Action>> GetActionDetail(long DocumentSourceId, int DocumentSourceTypeId, int StoreLocationId, int OrgId, bool IsView, string AuditNumber, string AuditType)
    {
        List<Action> ActionDataList = new List<Action>();
        try
        {
            var Damagelist = await clConnObj.ExecuteSQLAsync<Action>(
                "sBi.pActionDetailGet",
                CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rDocumentSourceId", SqlDbType.BigInt, DocumentSourceId.ToString()),
              clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
              clConnObj.GetSqlParam("@rDocumentSourceTypeId", SqlDbType.Int, DocumentSourceTypeId.ToString()),
               clConnObj.GetSqlParam("@rIsView", SqlDbType.Bit, IsView.ToString()),
                        clConnObj.GetSqlParam("@rAuditNumber", SqlDbType.NVarChar, AuditNumber),
                        clConnObj.GetSqlParam("@rAuditType", SqlDbType.NVarChar, AuditType));
            ActionDataList = Damagelist.ToList();
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
        return ActionDataList;
    }

    /// <summary>
    /// Inserts a document record and returns the procedure's scalar as a long, or 0 on failure.
    /// </summary>
    public async Task<long> CreateDocument(Document DocumentObject)
    {
        long StatusCode = 0;
        try
        {
            // FileName and FilePath are only values stored on the record; this method neither
            // reads nor writes any file.
            string retStatusCode = await clConnObj.ExecuteSQLScalarAsync(
              "sBi.pDocumentAdd",
              CommandType.StoredProcedure,
              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, DocumentObject.OrgId.ToString()),
              clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, DocumentObject.Id.ToString()),
              clConnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, DocumentObject.Number),
               clConnObj.GetSqlParam("@rDocumentSourceTypeId", SqlDbType.BigInt, DocumentObject.DocumentSourceTypeId.ToString()),
              clConnObj.GetSqlParam("@rDocumentSourceId", SqlDbType.BigInt, DocumentObject.DocumentSourceId.ToString()),
              clConnObj.GetSqlParam("@rDocumentTypeId", SqlDbType.Int, DocumentObject.DocumentTypeId.ToString()),
              clConnObj.GetSqlParam("@rDocumentDate", SqlDbType.Date, DocumentObject.DocumentDate.ToString("yyyy-MM-dd")),
              clConnObj.GetSqlParam("@rDocumentDetail", SqlDbType.NVarChar, DocumentObject.DocumentDetail ?? Convert.ToString(null)),
              clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, DocumentObject.FileName ?? Convert.ToString(null)),
              clConnObj.GetSqlParam("@rFilePath", SqlDbType.NVarChar, DocumentObject.FilePath ?? Convert.ToString(null)),
              clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, DocumentObject.Remark ?? Convert.ToString(null)),
              clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, DocumentObject.StoreLocationId.ToString()),
              clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, DocumentObject.CreatedUserId.ToString()));

            StatusCode = Convert.ToInt64(retStatusCode);

        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
        return StatusCode;
    }
    /// <summary>
    /// Fetches one document by id, number and source, returning null for no rows or on failure.
    /// </summary>
    public async Task<Document> GetDocument(long Id, int StoreLocationId, int OrgId, string DocumentNumber, long DocumentSourceId)
    {
        Document? DocumentData = null;
        try
        {
            var Documentlist = await clConnObj.ExecuteSQLAsync<Document>(
                "sBi.pDocumentGet",
                CommandType.StoredProcedure,
                 clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, Id.ToString()),
              clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                        clConnObj.GetSqlParam("@rDocumentNumber", SqlDbType.NVarChar, DocumentNumber),
                        clConnObj.GetSqlParam("@rDocumentSourceId", SqlDbType.BigInt, DocumentSourceId.ToString()));
            DocumentData = Documentlist.FirstOrDefault();
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }

        return DocumentData;
    }

    public async Task<List<Document>> GetDocumentDetail(long AuditId, int StoreLocationId, int OrgId, string AuditNumber, string AuditType)
    {
        List<Document> DocumentDataList = new List<Document>();
        try
        {
            // Two name pairs for Document, touching the DocumentType and FileName properties, are
            // given to customMapper before the query.
            var propMappingAppType = new Dictionary<string, string>() { { "DocumentTypeName", "DocumentType" }, { "DocumentFileName", "FileName" } };
            clConnObj.customMapper<Document>(propMappingAppType);
            var Damagelist = await clConnObj.ExecuteSQLAsync<Document>(
                "sBi.pDocumentDetailGet",
                CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rAuditId", SqlDbType.BigInt, AuditId.ToString()),
              clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
              clConnObj.GetSqlParam("@rAuditNumber", SqlDbType.NVarChar, AuditNumber),
                         clConnObj.GetSqlParam("@rAuditType", SqlDbType.NVarChar, AuditType));
            DocumentDataList = Damagelist.ToList();
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
        return DocumentDataList;
    }

    /// <summary>
    /// Lists the store locations recorded for the audit with the given number, as Audit objects.
    /// The list is empty when there are no rows or on failure.
    /// </summary>
    public async Task<List<Audit>> GetAuditStoreLocation(string Number)
    {
        List<Audit> AuditDataList = new List<Audit>();
        try
        {
            var auditTypes = await clConnObj.ExecuteSQLAsync<Audit>(
             "sBi.pAuditLocationGet",
             CommandType.StoredProcedure,
              clConnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, Number));
            AuditDataList = auditTypes.ToList();

        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
        return AuditDataList;
    }

     public async Task<int> DeleteAuditLocation(Audit AuditData)
    {
        int ReturnCode = 0;
        try
        {
            string retStatusCode = await clConnObj.ExecuteSQLScalarAsync(
                "[sBi].[pAuditLocationRemove]",
                CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rAuditId", SqlDbType.BigInt, AuditData.Id.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, AuditData.StoreLocationId.ToString()),
                 clConnObj.GetSqlParam("@rCheck", SqlDbType.Bit, AuditData.IsChecked.ToString()));

            ReturnCode = Convert.ToInt32(retStatusCode);
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
        return ReturnCode;
    }
    /// <summary>
    /// Records an uploaded file name against the document id held in SatusCode, with
    /// configurationTypeId as its type. The creating user comes from the current security session,
    /// and IsObsolete is always sent as false.
    /// </summary>
    public async Task<int> AuditDocumentSave(string fileName, long SatusCode, int configurationTypeId)
    {
        int result = 0;
        try
        {
            // SessionHelper.SecuritySession must have a user profile when this runs; if reading it
            // throws, the catch returns 0.
            string retStatusCode = await clConnObj.ExecuteSQLScalarAsync(
                "[sBi].[pAuditDocumentSave]",
                CommandType.StoredProcedure,
                 clConnObj.GetSqlParam("@rDocumentId", SqlDbType.BigInt, SatusCode.ToString()),
                 clConnObj.GetSqlParam("@rFileName", SqlDbType.VarChar, fileName),
                 clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, configurationTypeId.ToString()),
                 clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                  clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()));
            result = Convert.ToInt32(retStatusCode);

            

        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }

        return result;
    }



    /// <summary>
    /// Returns the single scalar from pAuditDocumentGet for one id. That value depends on the
    /// caller's read and delete permissions and on the upload-configuration setting. Returns null
    /// on any failure.
    /// </summary>
    public async Task<string> GetHAuditDocuments(long AuditId)
    {
        try
        {
            // The upload configuration is read from the user configuration on each call and mapped
            // to a numeric code below.
            string ConfType = Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
            // Both permission flags are checked against the BI Document task and forwarded to the
            // procedure, which decides what to return with them.
            bool isReadAllowed = Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.BI.Document, Core.Framework.BaseFrameworkBE.PermissionType.ReadAllowed);
            bool isDeleteAllowed = Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.BI.Document, Core.Framework.BaseFrameworkBE.PermissionType.DeleteAllowed);
            string retStr;
            // Example: a setting of "Local Drive" sends 1 and "Different Drive" sends 2. Any other
            // text, including the same words in different casing, sends 3, because the comparisons
            // are exact and case-sensitive.
            if (ConfType == "Local Drive")
            {
                retStr = "1";
            }
            else if (ConfType == "Different Drive")
            {
                retStr = "2";
            }
            else
            {
                retStr = "3";
            }

            // AuditId is bound to @rDocumentId, and the organization id comes from the session
            // profile rather than from a method parameter.
            var dt = await clConnObj.ExecuteSQLScalarAsync(
                "sBi.pAuditDocumentGet",
                CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rDocumentId", SqlDbType.BigInt, AuditId.ToString()),
                clConnObj.GetSqlParam("@rReadPermission", SqlDbType.Bit, isReadAllowed.ToString()),
                clConnObj.GetSqlParam("@rDeletePermission", SqlDbType.Bit, isDeleteAllowed.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rConfVal", SqlDbType.Int, retStr.ToString()));


            return dt;





        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
            // The caller gets null when configuration, permission or query work throws.
            return null;
        }
    }


    /// <summary>
    /// Reads one row of the audit-document table by its own id and configuration type, returning
    /// FileName and DocumentId as an Audit, or null if nothing matches or the query fails.
    /// </summary>
    public async Task<Audit> GetAuditDocument(int docId, int confId)
    {
        try
        {
            string strSql;
            // Inline SQL text is used instead of a stored procedure. The values travel as the @rId
            // and @rConfId parameters and are not spliced into the string.
            strSql = "select FileName,DocumentId from  [sBi].[tAuditDocuments] where id = @rId and ConfigurationTypeId = @rConfId";
            var Damagelist = await clConnObj.ExecuteSQLAsync<Audit>(
                strSql, 
                 System.Data.CommandType.Text,
                 clConnObj.GetSqlParam("@rId", SqlDbType.Int, docId.ToString()),
                 clConnObj.GetSqlParam("@rConfId", SqlDbType.Int, confId.ToString())
                );
            var dt = Damagelist.FirstOrDefault();
            return dt;





        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
            return null;
        }
    }

    /// <summary>
    /// Deletes one audit-document row by id. The trailing "select 1" makes the scalar 1 whenever
    /// the batch runs without error, whether or not a row matched, so 1 means no error and -1 means
    /// the call threw.
    /// </summary>
    public async Task<int>DeleteAuditDocument(int docId)
    {
        try
        {
            string strSql;
            strSql = "Delete from sBi.tAuditDocuments where Id = @rId select 1" ;
            var dt = await clConnObj.ExecuteSQLScalarAsync(
                strSql,
                 System.Data.CommandType.Text,
                           clConnObj.GetSqlParam("@rId", SqlDbType.Int, docId.ToString())
                ); 
            return Convert.ToInt32(dt);
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
            // -1 keeps failure distinct from the success value 1.
            return -1;
        }
    }

}
