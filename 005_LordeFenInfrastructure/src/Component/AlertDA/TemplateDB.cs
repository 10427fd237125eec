/*
 * Reads and writes alert templates, events, modules and alert values through stored procedures.
 * Each method follows one pattern: pre-fill a default result, run a procedure with typed
 * parameters passed as strings, and map the rows. On any exception a method logs through Serilog
 * and returns its default, so callers cannot tell a failure from an empty, false or zero result.
 * GetAlertValues calls GetAlertMessage once per item. BindEventTemplateGrid adds derived fields to
 * each row: a text lock flag, the message length and an SMS count.
 */
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Infrastructure.Framework;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using System.Data;
using System.Reflection;

namespace LordeFen.Infrastructure.Component.AlertDA
{
    public class TemplateDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// GetTemplateInformation, GetTemplate and GetAllEventsForModule all run this same
        /// procedure.
        /// </summary>
        private const string _TemplateMasterGet = "sAlert.pTemplateMasterGet";
        private const string _TemplateMasterViewColumnsGet = "sAlert.pTemplateMasterViewColumnsGet";
        private const string _AlertGetAlertValue = "sAlert.pAlertGetAlertValue";
        private const string _TemplateMasterAdd = "sAlert.pTemplateMasterAdd";
        private const string _TemplateMasterModify = "sAlert.pTemplateMasterModify";
        private const string _EventTemplateListGet = "sAlert.pEventTemplateListGet";
        private const string _EventTemplateAdd = "sAlert.pEventTemplateAdd";
        public TemplateDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Every read builds a new clConn, so a single method uses one instance for the execute
        /// call and another for each GetSqlParam argument.
        /// </summary>
        clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Method to Get Template Information 
        /// </summary>
        /// <param name="orgId"></param>
        /// <param name="templateId"></param>
        /// <param name="templateCode"></param>
        /// <param name="Search"></param>
        /// <returns></returns>
        public async Task<Template> GetTemplateInformation(int orgId, int templateId, string templateCode, bool Search)
        {
            // The empty Template survives only when an exception is caught. If the procedure
            // returns no rows, FirstOrDefault replaces it with null.
            Template ReturnObject = new Template();
            try
            {
                // Search.ToString() sends "True" or "False" as the bit parameter's text.
                ReturnObject = (await clConnObj.ExecuteSQLAsync<Template>(_TemplateMasterGet, CommandType.StoredProcedure,
                                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                                   clConnObj.GetSqlParam("@rId", SqlDbType.Int, templateId.ToString()),
                                   clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, templateCode),
                                   clConnObj.GetSqlParam("@rSearch", SqlDbType.Bit, Search.ToString())
                                   )).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ReturnObject;
        }

        public async Task<List<Template>> GetTemplate(int orgId, int templateId, string templateCode, bool Search)
        {
            // Takes the same procedure and parameters as GetTemplateInformation but keeps every
            // row instead of the first.
            List<Template> ReturnObject = new List<Template>();
            try
            {
                ReturnObject = (await clConnObj.ExecuteSQLAsync<Template>(_TemplateMasterGet, CommandType.StoredProcedure,
                                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                                   clConnObj.GetSqlParam("@rId", SqlDbType.Int, templateId.ToString()),
                                   clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, templateCode),
                                   clConnObj.GetSqlParam("@rSearch", SqlDbType.Bit, Search.ToString())
                                   )).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ReturnObject;
        }

        /// <summary>
        /// Method to get all events for a selected module
        /// </summary>
        /// <param name="ModuleId"></param>
        /// <returns></returns>
        public async Task<List<Event>> GetAllEventsForModule(int ModuleId)
        {
            List<Event> ReturnListObject = new List<Event>();
            try
            {
                // Passes only @rId, holding the module id, to the template procedure and maps the
                // rows onto Event.
                ReturnListObject = (await clConnObj.ExecuteSQLAsync<Event>(_TemplateMasterGet, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rId", SqlDbType.Int, ModuleId.ToString())
                                   )).ToList();

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ReturnListObject;
        }
        /// <summary>
        /// Method to get all Columns/Variable for a selected Event
        /// </summary>
        /// <param name="EventId"></param>
        /// <returns></returns>
        public async Task<List<Template>> GetAllColumnsForEvent(int EventId)
        {
            List<Template> ReturnListObject = new List<Template>();
            try
            {
                // The int event id is sent with SqlDbType.SmallInt.
                ReturnListObject = (await clConnObj.ExecuteSQLAsync<Template>(_TemplateMasterViewColumnsGet, CommandType.StoredProcedure,
                                   clConnObj.GetSqlParam("@rEventId", SqlDbType.SmallInt, EventId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ReturnListObject;
        }

        /// <summary>
        /// Method to Get Alert Messages
        /// </summary>
        /// <param name="TemplateObjList"></param>
        /// <returns></returns>
        public async Task<List<Template>> GetAlertValues(List<Template> TemplateObjList)
        {
            List<Template> ReturnListObject = new List<Template>();
            try
            {
                // Items are awaited one after another, so results keep the input order.
                // GetAlertMessage catches its own errors, so a failing item adds an empty
                // Template, or null when no row comes back. A null TemplateObjList throws inside
                // the try and returns an empty list.
                foreach (var item in TemplateObjList)
                {
                    ReturnListObject.Add(await GetAlertMessage(item.OrgId, item.TemplateId, item.IdentifierId, item.AlertId));
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ReturnListObject;
        }

        /// <summary>
        /// Method To Get Alert Messages
        /// </summary>
        /// <param name="orgId"></param>
        /// <param name="templateId"></param>
        /// <param name="identifierId"></param>
        /// <param name="alertId"></param>
        /// <returns></returns>
        public async Task<Template> GetAlertMessage(int orgId, int templateId, int identifierId, int alertId)
        {
            Template ReturnObject = new Template();
            try
            {
                // All four ids are sent as SmallInt. FirstOrDefault keeps only the first row and
                // yields null when there is none.
                ReturnObject = (await clConnObj.ExecuteSQLAsync<Template>(_AlertGetAlertValue, CommandType.StoredProcedure,
                                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, orgId.ToString()),
                                   clConnObj.GetSqlParam("@rTemplateId", SqlDbType.SmallInt, templateId.ToString()),
                                   clConnObj.GetSqlParam("@rId", SqlDbType.SmallInt, identifierId.ToString()),
                                   clConnObj.GetSqlParam("@rAlertId", SqlDbType.SmallInt, alertId.ToString())
                                   )).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ReturnObject;
        }
        /// <summary>
        /// Method to get all Modules
        /// </summary>
        /// <returns></returns>
        public async Task<List<Module>> GetAllModules()
        {
            // On failure the empty list is returned.
            List<Module> ReturnListObject = new List<Module>();
            try
            {
                // Runs the named procedure with no parameters and maps every row to Module.
                ReturnListObject = (await clConnObj.ExecuteSQLAsync<Module>("MyStoredProc", CommandType.StoredProcedure)).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ReturnListObject;
        }

        /// <summary>
        /// Method to save template 
        /// </summary>
        /// <param name="orgId"></param>
        /// <param name="TemplateObject"></param>
        /// <returns></returns>
        public async Task<bool> SaveTemplate(int orgId, Template TemplateObject)
        {
            // Stays false unless the procedure's scalar converts to true.
            bool ReturnCode = false;
            try
            {
                // The scalar comes back as a string. Convert.ToBoolean accepts "True" or "False"
                // in any case and maps null to false. A value such as "1" throws FormatException,
                // which is logged, and the method returns false.
                string g = await clConnObj.ExecuteSQLScalarAsync(_TemplateMasterAdd, CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                     clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, TemplateObject.Title),
                      clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, TemplateObject.Remark),
                      clConnObj.GetSqlParam("@rAlertModeId", SqlDbType.BigInt, TemplateObject.AlertModeId.ToString()),
                      clConnObj.GetSqlParam("@rEventId", SqlDbType.BigInt, TemplateObject.EventId.ToString()),
                      clConnObj.GetSqlParam("@rContentValue", SqlDbType.NVarChar, TemplateObject.ContentValue),
                      clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, TemplateObject.IsObsolete.ToString()),
                      clConnObj.GetSqlParam("@rCreatedBy", SqlDbType.BigInt, TemplateObject.CreatedUserId.ToString())
                     );

                ReturnCode = Convert.ToBoolean(g);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ReturnCode;
        }

        /// <summary>
        /// Method to update template
        /// </summary>
        /// <param name="TemplateObject"></param>
        /// <returns></returns>
        public async Task<bool> UpdateTemplate(Template TemplateObject)
        {
            bool ReturnCode = false;
            try
            {
                // Identifies the row by TemplateId and sends @rUpdatedUserId where SaveTemplate
                // sends org id and creator.
                string g = await clConnObj.ExecuteSQLScalarAsync(_TemplateMasterModify, CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rId", SqlDbType.Int, TemplateObject.TemplateId.ToString()),
                     clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, TemplateObject.Title),
                      clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, TemplateObject.Remark),
                      clConnObj.GetSqlParam("@rAlertModeId", SqlDbType.BigInt, TemplateObject.AlertModeId.ToString()),
                      clConnObj.GetSqlParam("@rEventId", SqlDbType.BigInt, TemplateObject.EventId.ToString()),
                      clConnObj.GetSqlParam("@rContentValue", SqlDbType.NVarChar, TemplateObject.ContentValue),
                      clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, TemplateObject.IsObsolete.ToString()),
                      clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, TemplateObject.UpdatedUserId.ToString())
                     );

                // Same conversion rules as in SaveTemplate: null gives false, and non-boolean text
                // is logged and gives false.
                ReturnCode = Convert.ToBoolean(g);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ReturnCode;
        }

        /// <summary>
        /// Method To Bind Event Template Grid
        /// </summary>
        /// <param name="EventTemplateData"></param>
        /// <returns></returns>
        public async Task<List<Template>> BindEventTemplateGrid(Template EventTemplateData)
        {
            List<Template> EventTemplateList = new List<Template>();
            try
            {
                // Each returned row is copied field by field into a new Template, so fields not
                // copied keep their defaults.
                foreach (var item in await clConnObj.ExecuteSQLAsync<Template>(_EventTemplateListGet, CommandType.StoredProcedure,
                                   clConnObj.GetSqlParam("@rAlertModeId", SqlDbType.Int, EventTemplateData.AlertModeId.ToString()),
                                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, EventTemplateData.OrgId.ToString()),
                                   clConnObj.GetSqlParam("@rIsAutoSend", SqlDbType.Bit, EventTemplateData.IsAutoSend.ToString())))
                {
                    Template TempList = new Template();
                    TempList.EventId = item.EventId;
                    ((Event)TempList).EventName = ((Event)item).EventName;
                    TempList.MailSubject = item.MailSubject;
                    TempList.TemplateName = item.TemplateName;
                    TempList.IsAutoSend = item.IsAutoSend;
                    TempList.FieldName = item.FieldName;
                    TempList.ModuleName = item.ModuleName;
                    TempList.ModuleId = item.ModuleId;
                    TempList.IsAllowAutoSend = item.IsAllowAutoSend;
                    // Rows whose EventId is one of these ten values get isTextDisabled set; all
                    // other rows keep the default.
                    if (item.EventId == 19 || item.EventId == 20 || item.EventId == 21 || item.EventId == 22 || item.EventId == 23 || item.EventId == 24 || item.EventId == 25 || item.EventId == 26 || item.EventId == 17 || item.EventId == 53)
                    {
                        TempList.isTextDisabled = true;
                    }
                    // A null TemplateName throws NullReferenceException here. The outer catch then
                    // ends the loop and returns only the rows built so far.
                    int MSGLENGTH = item.TemplateName.Length;
                    TempList.MessageLength = Convert.ToInt64(MSGLENGTH);
                    // SMSCount is the length divided by 160, rounded up. For example, 320 gives 2,
                    // 321 gives 320/160 + 1 = 3, and 0 gives 0.
                    if (MSGLENGTH % 160 == 0)
                    {
                        TempList.SMSCount = Convert.ToInt64(MSGLENGTH / 160);
                    }
                    else
                    {
                        TempList.SMSCount = Convert.ToInt64(Convert.ToInt64(MSGLENGTH / 160) + 1);
                    }
                    EventTemplateList.Add(TempList);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return EventTemplateList;
        }

        /// <summary>
        /// Method To Save Event Template
        /// </summary>
        /// <param name="EventTemplateData"></param>
        /// <returns></returns>
        public async Task<int> CreateEventTemplate(Template EventTemplateData)
        {
            int StatusCode = 0;    // 0 = Event Template Not Updated.
            try
            {
                // The event-template details travel as one XML string in an NVarChar parameter.
                string g = await clConnObj.ExecuteSQLScalarAsync(_EventTemplateAdd, CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rEventTemplateDetailXml", SqlDbType.NVarChar, EventTemplateData.EvtTmpXML),
                     clConnObj.GetSqlParam("@rAlertModeId", SqlDbType.Int, EventTemplateData.AlertModeId.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, EventTemplateData.OrgId.ToString())
                     );

                // A null scalar converts to 0. Non-numeric text throws, is logged, and also leaves
                // 0.
                StatusCode = Convert.ToInt32(g);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
    }
}
