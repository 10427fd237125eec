/*
 * Reads and writes an organisation's alert configurations, alert queues and queue details through
 * stored procedures in the sAlert schema. It also looks up events, recipients, contacts, students,
 * employees and templates. Each public method builds its parameters from its arguments or from
 * fields of a passed object, makes one call, or one per list item, through a clConn built from the
 * injected connection strings, and maps the rows to the matching types. Apart from those
 * connection settings, no state is kept between calls. Every method catches any exception, logs it
 * through Serilog and returns a default, so callers see a failure only as false, 0, an empty list
 * or a fresh object.
 */
#region USINGS

using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Components.AlertBE;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
#endregion

namespace LordeFen.Infrastructure.Component.AlertDA
{
    public class AlertDB
    {
        #region CONFIGURATION VALUES
        //CONFIGURATION FROM APPSETTINGS FILE 
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Only stores the options wrapper and opens no connection. A bad connection string
        /// therefore shows up later, as a logged error and a default result from whichever method
        /// first runs a query.
        /// </summary>
        public AlertDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Builds a fresh clConn on every read. A single method that calls GetSqlParam several
        /// times and then executes therefore works with several separate instances, all made from
        /// the same connection settings.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }

        }

        #endregion
        #region QUERY VARIABLES
        /// <summary>
        /// Stored procedure names used by the methods below. Each is passed with
        /// CommandType.StoredProcedure, so these strings must stay schema-qualified procedure names
        /// and not SQL text.
        /// </summary>
        private const string _CreateAlertConfiguration = "sAlert.pAlertConfigurationAdd";
        private const string _CreateAlertQueue = "sAlert.pAlertQueueAdd";
        private const string _CreateAlertQueueDetail = "sAlert.pAlertQueueDetailAdd";
        private const string _GetEventDetails = "sAlert.pEventMasterGet";
        private const string _GetTemplateDetailsForEvent = "sAlert.pAlertConfigurationGetTemplateByEvent";
        private const string _GetAlertQueueInformation = "sAlert.pAlertQueueGet";
        private const string _GetAlertQueueDetailInformation = "sAlert.pAlertQueueDetailGet";
        /// <summary>
        /// Holds the same procedure name as _UpdateAlertConfiguration. Removal, update and
        /// ModifyAlertStatus all run one procedure and differ only in the parameters they send.
        /// </summary>
        private const string _RemoveAlertConfiguration = "sAlert.pAlertConfigurationModify";
        private const string _GetAlertConfigurationInformation = "sAlert.pAlertConfigurationGet";
        private const string _UpdateAlertConfiguration = "sAlert.pAlertConfigurationModify";

        #endregion

        #region INSERT METHODS
        //METHOD TO CREATE ALERT CONFIGURATION RECORD
        public async Task<bool> CreateAlertConfiguration(int orgId, AlertConfiguration AlertConfigurationObject)
        {
            // Stays false if the call throws, so a logged exception and a rejected write look the
            // same to the caller.
            bool ReturnValue = false;
            try
            {
                //CREATE ALERT CONFIGURATION TO BE SAVED
                if (await clConnObj.ExecuteDMLSQLAsync(_CreateAlertConfiguration, CommandType.StoredProcedure,
                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(orgId)),
                         clConnObj.GetSqlParam("@rEventId", SqlDbType.BigInt,
                         Convert.ToString(AlertConfigurationObject.EventId)),
                         clConnObj.GetSqlParam("@rRecipientTypeId", SqlDbType.BigInt,
                         Convert.ToString(AlertConfigurationObject.RecipientTypeId)),
                         clConnObj.GetSqlParam("@rRecipientId", SqlDbType.BigInt,
                         Convert.ToString(AlertConfigurationObject.RecipientId)),
                         clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar,
                         Convert.ToString(AlertConfigurationObject.TemplateName)),
                         clConnObj.GetSqlParam("@rDuration", SqlDbType.BigInt,
                         Convert.ToString(AlertConfigurationObject.DurationValue)),
                         clConnObj.GetSqlParam("@rDurationUnitId", SqlDbType.BigInt,
                         Convert.ToString(AlertConfigurationObject.DurationFormatId)),
                         clConnObj.GetSqlParam("@rAlertModeId", SqlDbType.BigInt,
                         Convert.ToString(AlertConfigurationObject.ModeId)),
                         clConnObj.GetSqlParam("@rTriggerId", SqlDbType.BigInt,
                         Convert.ToString(AlertConfigurationObject.TriggerId)),
                         clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,
                         Convert.ToString(AlertConfigurationObject.IsObsolete)),
                         clConnObj.GetSqlParam("@rCreatedBy", SqlDbType.BigInt,
                         Convert.ToString(AlertConfigurationObject.CreatedBy)),
                         clConnObj.GetSqlParam("@rAttachmentTypeId", SqlDbType.BigInt,
                         Convert.ToString(AlertConfigurationObject.AttachmentTypeId))
                         ) >= 0)
                {
                    // Any result of zero or more counts as success, so a call that reports 0
                    // affected rows still returns true. Only a negative result, such as -1,
                    // reaches the false branch below.
                    ReturnValue = true;
                }
                else
                {
                    ReturnValue = false;
                }
            }
            catch (Exception ex)
            {
                // Logs the exception with its own message and does not rethrow. Execution
                // continues to the return with whatever ReturnValue held, which is false here
                // because the assignment inside the if never ran.
                Log.Error(ex, ex.Message);
            }
            return ReturnValue;
        }

        //METHOD TO CREATE ALERT QUEUE RECORD
        public async Task<long> CreateAlertQueue(int orgId, AlertQueue AlertQueueObject)
        {
            // Returned when the insert throws or its scalar cannot be converted, so 0 means "no
            // id" to callers.
            long AlertQueueId = 0;
            try
            {
                // EXECUTE SQL COMMAND TO INSERT ALERT QUEUE RECORD TO DATABASE
                string AlertQueueIdStr = await clConnObj.ExecuteSQLScalarAsync(_CreateAlertQueue,
                         CommandType.StoredProcedure,
                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(orgId)),
                         clConnObj.GetSqlParam("@rEventId", SqlDbType.BigInt,
                         Convert.ToString(AlertQueueObject.EventId)),
                         clConnObj.GetSqlParam("@rRecipientTypeId", SqlDbType.BigInt,
                         Convert.ToString(AlertQueueObject.RecipientTypeId)),
                         clConnObj.GetSqlParam("@rIdentifierId", SqlDbType.BigInt,
                         Convert.ToString(AlertQueueObject.IdentifierId)),
                         clConnObj.GetSqlParam("@rCreatedBy", SqlDbType.NVarChar,
                         Convert.ToString(AlertQueueObject.CreatedBy))
                         );
                //CONVERT ALERT QUEUE ID STR TO LONG
                AlertQueueId = Convert.ToInt64(AlertQueueIdStr);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Convert.ToInt64 turns a scalar of "42" into 42 and a null string into 0. Text that
            // is not a number, such as an empty string, throws FormatException; that is caught and
            // logged above, so 0 is returned as well.
            return AlertQueueId;
        }

        //METHOD TO CREATE ALERT QUEUE DETAIL RECORD
        public async Task<long> CreateAlertQueueDetail(int orgId, AlertQueueDetail AlertQueueDetailObject)
        {
            // Holds the new detail id read from the procedure's scalar result. It stays 0 when the
            // call throws or the scalar is null, following the same conversion rules as
            // CreateAlertQueue.
            long AlertQueueDetailId = 0;
            try
            {
                // EXECUTE SQL COMMAND TO INSERT ALERT QUEUE DETAIL RECORD TO DATABASE
                string AlertQueueDetailIdStr = await clConnObj.ExecuteSQLScalarAsync(_CreateAlertQueueDetail,
                         CommandType.StoredProcedure,
                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(orgId)),
                         clConnObj.GetSqlParam("@rAlertQueueId", SqlDbType.BigInt,
                         Convert.ToString(AlertQueueDetailObject.AlertQueueId)),
                         clConnObj.GetSqlParam("@rAlertConfigurationId", SqlDbType.BigInt,
                         Convert.ToString(AlertQueueDetailObject.AlertConfigurationId)),
                         clConnObj.GetSqlParam("@rAlertModeId", SqlDbType.BigInt,
                         Convert.ToString(AlertQueueDetailObject.AlertModeId)),
                         clConnObj.GetSqlParam("@rDurationUnitId", SqlDbType.BigInt,
                         Convert.ToString(AlertQueueDetailObject.DurationFormatId)),
                         clConnObj.GetSqlParam("@rDuration", SqlDbType.BigInt,
                         Convert.ToString(AlertQueueDetailObject.DurationValue)),
                         clConnObj.GetSqlParam("@rMessageToSend", SqlDbType.NVarChar,
                         Convert.ToString(AlertQueueDetailObject.MessageToSend)),
                         clConnObj.GetSqlParam("@rContact", SqlDbType.NVarChar,
                         Convert.ToString(AlertQueueDetailObject.ContactAddress)),
                         clConnObj.GetSqlParam("@rAttachment", SqlDbType.NVarChar,
                         Convert.ToString(AlertQueueDetailObject.Attachment)),
                         clConnObj.GetSqlParam("@rIsSent", SqlDbType.Bit,
                         Convert.ToString(AlertQueueDetailObject.IsSent)),
                         clConnObj.GetSqlParam("@rCreatedBy", SqlDbType.BigInt,
                         Convert.ToString(AlertQueueDetailObject.CreatedBy))
                         );
                //CONVERT ALERT QUEUE DETAIL ID STR TO LONG
                AlertQueueDetailId = Convert.ToInt64(AlertQueueDetailIdStr);
            }
            catch (Exception ex)
            {
                // A failure is only logged. The caller gets 0 and must treat that as "not
                // inserted", because no exception reaches it.
                Log.Error(ex, ex.Message);
            }
            return AlertQueueDetailId;
        }

        //METHOD TO CREATE ALERT QUEUE DETAIL RECORD
        public async Task<long> CreateAlertQueueDetail(int orgId, List<AlertQueueDetail> lstAlertQueueDetailListObject)
        {
            // Runs before the try, so a null list throws ArgumentNullException to the caller
            // instead of being logged. An empty list yields null here, the loop below never runs,
            // and 0 is returned without touching the database.
            AlertQueueDetail AlertQueueDetailObject = lstAlertQueueDetailListObject.FirstOrDefault();
            long AlertQueueDetailId = 0;
            try
            {
                // Inserts the items one at a time in list order, each with its own procedure call,
                // and this method opens no transaction around them. If the third of five items
                // throws, the first two stay written, the last three are skipped, and the id of
                // the second is returned.
                foreach (AlertQueueDetail AlertQueueDetailItem in lstAlertQueueDetailListObject)
                {
                // Each item replaces the variable that the parameter list below reads, so every
                // call sends the current item's fields and not the first item's.
                AlertQueueDetailObject = AlertQueueDetailItem;
                // EXECUTE SQL COMMAND TO INSERT ALERT QUEUE DETAIL RECORD TO DATABASE
                string AlertQueueDetailIdStr = await clConnObj.ExecuteSQLScalarAsync(_CreateAlertQueueDetail,
                         CommandType.StoredProcedure,
                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(orgId)),
                         clConnObj.GetSqlParam("@rAlertQueueId", SqlDbType.BigInt,
                         Convert.ToString(AlertQueueDetailObject.AlertQueueId)),
                         clConnObj.GetSqlParam("@rAlertConfigurationId", SqlDbType.BigInt,
                         Convert.ToString(AlertQueueDetailObject.AlertConfigurationId)),
                         clConnObj.GetSqlParam("@rAlertModeId", SqlDbType.BigInt,
                         Convert.ToString(AlertQueueDetailObject.AlertModeId)),
                         clConnObj.GetSqlParam("@rDurationUnitId", SqlDbType.BigInt,
                         Convert.ToString(AlertQueueDetailObject.DurationFormatId)),
                         clConnObj.GetSqlParam("@rDuration", SqlDbType.BigInt,
                         Convert.ToString(AlertQueueDetailObject.DurationValue)),
                         clConnObj.GetSqlParam("@rMessageToSend", SqlDbType.NVarChar,
                         Convert.ToString(AlertQueueDetailObject.MessageToSend)),
                         clConnObj.GetSqlParam("@rContact", SqlDbType.NVarChar,
                         Convert.ToString(AlertQueueDetailObject.ContactAddress)),
                         clConnObj.GetSqlParam("@rAttachment", SqlDbType.NVarChar,
                         Convert.ToString(AlertQueueDetailObject.Attachment)),
                         clConnObj.GetSqlParam("@rIsSent", SqlDbType.Bit,
                         Convert.ToString(AlertQueueDetailObject.IsSent)),
                         clConnObj.GetSqlParam("@rCreatedBy", SqlDbType.BigInt,
                         Convert.ToString(AlertQueueDetailObject.CreatedBy))
                         );
                //CONVERT ALERT QUEUE DETAIL ID STR TO LONG
                AlertQueueDetailId = Convert.ToInt64(AlertQueueDetailIdStr);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Holds only the id of the last detail inserted. For example, three items that receive
            // ids 101, 102 and 103 return 103, and the earlier ids are not reported back.
            return AlertQueueDetailId;
        }
        #endregion

        #region SELECT METHODS
        //METHOD TO GET ALERT CONFIGURATION
        public async Task<AlertConfiguration> GetAlertConfigurationInformation(int orgId, int AlertConfigurationId)
        {
            // Returned unchanged only when the query throws. When the query succeeds with no rows,
            // FirstOrDefault below replaces it with null, so callers get an empty object on error
            // but null on "not found".
            AlertConfiguration AlertConfigurationObject = new AlertConfiguration();
            // Both filters are sent as zero, so only orgId and AlertConfigurationId vary between
            // calls of this method. GetAllAlertConfigurations uses the same procedure with @rId at
            // zero and one of these filters filled in instead.
            short EventId = 0;
            short ModuleId = 0;
            try
            {
                // RUN SQL TO GET ALERT CONFIGURATION RECORD
                IEnumerable<AlertConfiguration> AlertConfigurationEnumerable =
                await clConnObj.ExecuteSQLAsync<AlertConfiguration>(_GetAlertConfigurationInformation,
                CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(orgId)),
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, Convert.ToString(AlertConfigurationId)),
                clConnObj.GetSqlParam("@rModuleId", SqlDbType.TinyInt, Convert.ToString(ModuleId)),
                clConnObj.GetSqlParam("@rEventId", SqlDbType.SmallInt, Convert.ToString(EventId))
                );
                //GET VALUE FROM ENUMERABLE OBJECT
                AlertConfigurationObject = AlertConfigurationEnumerable.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return AlertConfigurationObject;
        }

        //METHOD TO GET ALERT QUEUE
        public async Task<AlertQueue> GetAlertQueueInformation(int orgId, long AlertQueueId)
        {
            // Same rule as GetAlertConfigurationInformation: no matching row gives null, while an
            // exception leaves this new, empty instance.
            AlertQueue AlertQueueObject = new AlertQueue();
            try
            {
                // RUN SQL TO GET ALERT QUEUE RECORD
                IEnumerable<AlertQueue> AlertQueueEnumerable =
                await clConnObj.ExecuteSQLAsync<AlertQueue>(_GetAlertQueueInformation,
                CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(orgId)),
                clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, Convert.ToString(AlertQueueId)));
                //GET VALUE FROM ENUMERABLE OBJECT
                AlertQueueObject = AlertQueueEnumerable.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return AlertQueueObject;
        }

        //METHOD TO GET ALERT QUEUE DETAIL
        public async Task<List<AlertQueueDetail>> GetAlertQueueDetailInformation(int orgId, long AlertQueueId)
        {
            // The queue id travels as @rId. The list comes back empty both on error and when the
            // queue has no details, so callers cannot tell those two cases apart.
            List<AlertQueueDetail> AlertQueueDetailList = new List<AlertQueueDetail>();
            try
            {
                // RUN SQL TO GET ALERT QUEUE DETAIL RECORD
                IEnumerable<AlertQueueDetail> AlertQueueDetailEnumerable =
                await clConnObj.ExecuteSQLAsync<AlertQueueDetail>(_GetAlertQueueDetailInformation,
                CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(orgId)),
                clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, Convert.ToString(AlertQueueId)));
                //GET VALUE FROM ENUMERABLE OBJECT
                AlertQueueDetailList = AlertQueueDetailEnumerable.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return AlertQueueDetailList;
        }

        //METHOD TO GET ALL ALERT CONFIGURATION
        public async Task<List<AlertConfiguration>> GetAllAlertConfigurations(int orgId,
                                                                              GetAllAlertsByType GetAllAlertsByTypeObject,
                                                                              int IdentiferId)
        {
            List<AlertConfiguration> AlertConfigurationList = new List<AlertConfiguration>();
            // AlertId stays zero in both branches below. Exactly one of ModuleId or EventId takes
            // IdentiferId, and the other is sent as zero.
            int AlertId = 0;
            int ModuleId = 0;
            int EventId = 0;
            try
            {
                switch (GetAllAlertsByTypeObject)
                {
                    // Example: GetByModule with IdentiferId 5 sends @rId 0, @rModuleId 5 and
                    // @rEventId 0. The module id is typed TinyInt in the parameter.
                    case GetAllAlertsByType.GetByModule:
                        // ASSIGN MODULEID
                        ModuleId = IdentiferId;
                        // RUN SQL TO GET ALERT CONFIGURATION RECORD
                        IEnumerable<AlertConfiguration> AlertConfigurationModuleEnumerable =
                        await clConnObj.ExecuteSQLAsync<AlertConfiguration>(_GetAlertConfigurationInformation,
                        CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(orgId)),
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, Convert.ToString(AlertId)),
                        clConnObj.GetSqlParam("@rModuleId", SqlDbType.TinyInt, Convert.ToString(ModuleId)),
                        clConnObj.GetSqlParam("@rEventId", SqlDbType.SmallInt,
                        Convert.ToString(EventId))
                        );
                        //GET VALUE FROM ENUMERABLE OBJECT
                        AlertConfigurationList = AlertConfigurationModuleEnumerable.ToList();
                        break;

                    // Example: GetByEvent with IdentiferId 12 sends @rId 0, @rModuleId 0 and
                    // @rEventId 12. The event id is typed SmallInt in the parameter.
                    case GetAllAlertsByType.GetByEvent:
                        // ASSIGN EVENTID
                        EventId = IdentiferId;
                        // RUN SQL TO GET ALERT CONFIGURATION RECORD
                        IEnumerable<AlertConfiguration> AlertConfigurationEventEnumerable =
                        await clConnObj.ExecuteSQLAsync<AlertConfiguration>(_GetAlertConfigurationInformation,
                        CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(orgId)),
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, Convert.ToString(AlertId)),
                        clConnObj.GetSqlParam("@rModuleId", SqlDbType.TinyInt, Convert.ToString(ModuleId)),
                        clConnObj.GetSqlParam("@rEventId", SqlDbType.SmallInt,
                        Convert.ToString(EventId))
                        );
                        //GET VALUE FROM ENUMERABLE OBJECT
                        AlertConfigurationList = AlertConfigurationEventEnumerable.ToList();
                        break;

                    // Any other GetAllAlertsByType value runs no query and returns the empty list
                    // created above.
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return AlertConfigurationList;
        }

        //METHOD TO GET ALL TEMPLATES FOR EVENT
        public async Task<List<AlertConfiguration>> GetAllTemplatesForEvent(int orgId, int EventId)
        {
            // The event id is passed as @rId to the template-by-event procedure, and every
            // returned row is kept. An empty list means no templates or a failed call.
            List<AlertConfiguration> AlertConfigurationList = new List<AlertConfiguration>();
            try
            {
                // RUN SQL TO GET TEMPLATES FOR EVENT RECORD
                IEnumerable<AlertConfiguration> AlertConfigurationEnumerable =
                await clConnObj.ExecuteSQLAsync<AlertConfiguration>(_GetTemplateDetailsForEvent,
                CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(orgId)),
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, Convert.ToString(EventId)));
                //GET VALUE FROM ENUMERABLE OBJECT
                AlertConfigurationList = AlertConfigurationEnumerable.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return AlertConfigurationList;
        }

        //METHOD TO GET IF ROLE BASED ON FUNCTIONALITY FOR EVENT IS ACTIVE
        public async Task<bool> IsRoleBasedOnFunctionalityOptionAvailableForEvent(int EventId)
        {
            // No organisation is sent, so the answer depends only on the event id passed to the
            // event lookup.
            bool ReturnValue = false;
            Event EventObject = new Event();
            try
            {
                // RUN SQL TO GET EVENT DETAILS
                IEnumerable<Event> EventDetailsEnumerable =
                await clConnObj.ExecuteSQLAsync<Event>(_GetEventDetails,
                CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, Convert.ToString(EventId)));
                // FirstOrDefault gives null when the event id matches no row, and the null check
                // below handles that case.
                EventObject = EventDetailsEnumerable.FirstOrDefault();
                // A missing event leaves ReturnValue false, the same as an event whose flag is off
                // or a failed query. True therefore means only that the event exists and has
                // IsShowRoleBasedOnFunctionality set.
                if (EventObject != null)
                {
                    if (EventObject.IsShowRoleBasedOnFunctionality)
                    {
                        ReturnValue = true;
                    }
                    else
                    {
                        ReturnValue = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnValue;
        }

        // METHOD TO GET RECIPIENT LIST FOR DROPDOWN
        public async Task<List<Recipient>> LoadRecipientDropDownList(int orgId, int EventId)
        {
            // Filled from sAlert.pEventAlertRoleGet, a procedure named inline and not among the
            // constants above, using the organisation and event ids.
            List<Recipient> RecipientList = new List<Recipient>();
            Recipient RecipientObject = new Recipient();
            try
            {
                //EXECUTE SQL REQUEST TO GET ALL ROLES
                IEnumerable<Recipient> RecipientListEnumerable = await
                clConnObj.ExecuteSQLAsync<Recipient>(
                "sAlert.pEventAlertRoleGet", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(orgId)),
                clConnObj.GetSqlParam("@rEventId", SqlDbType.Int, Convert.ToString(EventId))
                );

                RecipientList = RecipientListEnumerable.ToList();
                //CREATE EMPTY LIST IF NULL
                if (RecipientList == null)
                {
                    RecipientList = new List<Recipient>();
                }
                //ADD DEFAULT DROPDOWN VALUE WITH ID -1
                RecipientObject = new Recipient();
                // The placeholder carries id -1 so a selection list can tell "nothing chosen"
                // apart from any real recipient id. It is inserted at index 0 ahead of the
                // database rows; for example, three roles from the query give four entries, with
                // the placeholder first.
                RecipientObject.RecipientId = -1;
                RecipientObject.RecipientName = "- Select -";
                RecipientList.Insert(0, RecipientObject);
            }
            catch (Exception ex)
            {
                // If the query throws, the insertion above is skipped, so the caller gets an empty
                // list without the placeholder.
                Log.Error(ex, ex.Message);
            }
            return RecipientList;
        }
        #endregion
        #region UPDATE METHODS
        //METHOD TO UPDATE ALERT CONFIGURATION RECORD
        public async Task<bool> ModifyAlertConfiguration(AlertConfiguration AlertConfigurationObject)
        {
            // Follows the same success rule as CreateAlertConfiguration: any result of zero or
            // more from the procedure gives true, and a negative result or an exception gives
            // false.
            bool ReturnValue = false;
            try
            {
                //MODIFY ALERT CONFIGURATION TO BE SAVED
                if (await clConnObj.ExecuteDMLSQLAsync(_UpdateAlertConfiguration, CommandType.StoredProcedure,
                         clConnObj.GetSqlParam("@rId", SqlDbType.BigInt,
                         Convert.ToString(AlertConfigurationObject.AlertId)),
                         clConnObj.GetSqlParam("@rEventId", SqlDbType.BigInt,
                         Convert.ToString(AlertConfigurationObject.EventId)),
                         clConnObj.GetSqlParam("@rRecipientTypeId", SqlDbType.BigInt,
                         Convert.ToString(AlertConfigurationObject.RecipientTypeId)),
                         clConnObj.GetSqlParam("@rRecipientId", SqlDbType.BigInt,
                         Convert.ToString(AlertConfigurationObject.RecipientId)),
                         clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar,
                         Convert.ToString(AlertConfigurationObject.TemplateName)),
                         clConnObj.GetSqlParam("@rDuration", SqlDbType.BigInt,
                         Convert.ToString(AlertConfigurationObject.DurationValue)),
                         clConnObj.GetSqlParam("@rDurationUnitId", SqlDbType.BigInt,
                         Convert.ToString(AlertConfigurationObject.DurationFormatId)),
                         clConnObj.GetSqlParam("@rAlertModeId", SqlDbType.BigInt,
                         Convert.ToString(AlertConfigurationObject.ModeId)),
                         clConnObj.GetSqlParam("@rTriggerId", SqlDbType.BigInt,
                         Convert.ToString(AlertConfigurationObject.TriggerId)),
                         clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,
                         Convert.ToString(AlertConfigurationObject.IsObsolete)),
                         clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt,
                         Convert.ToString(AlertConfigurationObject.UpdatedBy)),
                         clConnObj.GetSqlParam("@rAttachmentTypeId", SqlDbType.BigInt,
                         Convert.ToString(AlertConfigurationObject.AttachmentTypeId))
                         ) >= 0)
                {
                    // This update is keyed by AlertId, sent as @rId, and records the editor
                    // through @rUpdatedUserId from UpdatedBy rather than CreatedBy. No
                    // organisation id is sent in this call.
                    ReturnValue = true;
                }
                else
                {
                    ReturnValue = false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnValue;
        }

        //METHOD TO MODIFY ALERT QUEUE DETAIL RECORD
        public async Task<bool> ModifyAlertStatus(long AlertQueueDetailId, bool IsSent)
        {
            // Sends only two parameters, @rId taken from the queue detail id and @rIsSent, to the
            // procedure held in _UpdateAlertConfiguration. True follows the same zero-or-above
            // rule as the other writes.
            bool ReturnValue = false;
            try
            {
                //MODIFY ALERT CONFIGURATION TO BE SAVED
                if (await clConnObj.ExecuteDMLSQLAsync(_UpdateAlertConfiguration, CommandType.StoredProcedure,
                         clConnObj.GetSqlParam("@rId", SqlDbType.BigInt,
                         Convert.ToString(AlertQueueDetailId)),
                         clConnObj.GetSqlParam("@rIsSent", SqlDbType.Bit,
                         Convert.ToString(IsSent))) >= 0)
                {
                    ReturnValue = true;
                }
                else
                {
                    ReturnValue = false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnValue;
        }
        #endregion
        #region DELETE METHODS
        //METHOD TO REMOVE ALERT CONFIGURATION RECORD
        public async Task<bool> RemoveAlertConfiguration(AlertConfiguration AlertConfigurationObject)
        {
            // Sends the same procedure and the same twelve parameters as ModifyAlertConfiguration,
            // and no separate delete procedure is called. What the call changes therefore depends
            // entirely on the values the caller set on the object, such as IsObsolete and
            // UpdatedBy.
            bool ReturnValue = false;
            try
            {
                //MODIFY ALERT CONFIGURATION TO BE SAVED
                if (await clConnObj.ExecuteDMLSQLAsync(_RemoveAlertConfiguration, CommandType.StoredProcedure,
                         clConnObj.GetSqlParam("@rId", SqlDbType.BigInt,
                         Convert.ToString(AlertConfigurationObject.AlertId)),
                         clConnObj.GetSqlParam("@rEventId", SqlDbType.BigInt,
                         Convert.ToString(AlertConfigurationObject.EventId)),
                         clConnObj.GetSqlParam("@rRecipientTypeId", SqlDbType.BigInt,
                         Convert.ToString(AlertConfigurationObject.RecipientTypeId)),
                         clConnObj.GetSqlParam("@rRecipientId", SqlDbType.BigInt,
                         Convert.ToString(AlertConfigurationObject.RecipientId)),
                         clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar,
                         Convert.ToString(AlertConfigurationObject.TemplateName)),
                         clConnObj.GetSqlParam("@rDuration", SqlDbType.BigInt,
                         Convert.ToString(AlertConfigurationObject.DurationValue)),
                         clConnObj.GetSqlParam("@rDurationUnitId", SqlDbType.BigInt,
                         Convert.ToString(AlertConfigurationObject.DurationFormatId)),
                         clConnObj.GetSqlParam("@rAlertModeId", SqlDbType.BigInt,
                         Convert.ToString(AlertConfigurationObject.ModeId)),
                         clConnObj.GetSqlParam("@rTriggerId", SqlDbType.BigInt,
                         Convert.ToString(AlertConfigurationObject.TriggerId)),
                         clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,
                         Convert.ToString(AlertConfigurationObject.IsObsolete)),
                         clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt,
                         Convert.ToString(AlertConfigurationObject.UpdatedBy)),
                         clConnObj.GetSqlParam("@rAttachmentTypeId", SqlDbType.BigInt,
                         Convert.ToString(AlertConfigurationObject.AttachmentTypeId))
                         ) >= 0)
                {
                    ReturnValue = true;
                }
                else
                {
                    ReturnValue = false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnValue;
        }
        #endregion

        #region ALERT SERVICE METHODS

        // METHOD TO GET CONTACT ROLE BASED ON FUNCTIONALITY
        public async Task<List<AlertQueueDetail>> GetContactRoleBasedOnFunctionality(int orgId, int eventId,int eventAlertRoleId, int modeId, int identifierId)
        {
            string GetContactRoleBasedOnFunctionalityquery = "[sAlert].[pContactRoleBasedOnFunctionalityGet]";
            // Returned empty when the lookup throws or finds no contacts for the given event,
            // role, mode and identifier.
            List<AlertQueueDetail> AlertQueueDetailList = new List<AlertQueueDetail>();
            try
            {
                // INITIALIZE MAPPING COLLECTION
                Dictionary<string, string> mappedColumns =
                new Dictionary<string, string>();
                // SET CONTACT DETAIL AS VALUE BASED ON MODE
                if (modeId == 1)
                {
                    // Mode 1 reads the Email column into ContactAddress. Any other value, for
                    // example 2, falls to the branch below and reads Mobile instead, so supporting
                    // a further mode means adding a branch here.
                    mappedColumns.Add("Email", "ContactAddress");
                }
                else
                {
                    mappedColumns.Add("Mobile", "ContactAddress");
                }
                // Maps the row's Id column into SenderId. Keys of this dictionary are column names
                // and values are property names of AlertQueueDetail. The mapping is handed to
                // clConn before the query runs, and identifierId is then sent as NVarChar text, so
                // 42 travels as "42".
                mappedColumns.Add("Id", "SenderId");

                // SET COLUMN TO PROPERTY NAME MAPPER
                clConnObj.customMapper<AlertQueueDetail>(mappedColumns);


                // RUN SQL TO GET CONTACT DETAILS FOR SELECTED ROLE BASED ON FUNCTIONALITY
                IEnumerable<AlertQueueDetail>
                AlertQueueDetailEnumerable = await
                clConnObj.ExecuteSQLAsync<AlertQueueDetail>(
                GetContactRoleBasedOnFunctionalityquery, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(orgId)),
                clConnObj.GetSqlParam("@rEventId", SqlDbType.Int, Convert.ToString(eventId)),
                clConnObj.GetSqlParam("@rEventAlertRoleId", SqlDbType.Int, Convert.ToString(eventAlertRoleId)),
                clConnObj.GetSqlParam("@rModeId", SqlDbType.Int, Convert.ToString(modeId)),
                clConnObj.GetSqlParam("@rIdentifierId", SqlDbType.NVarChar, Convert.ToString(identifierId)));
                //GET VALUE FROM ENUMERABLE OBJECT
                AlertQueueDetailList = AlertQueueDetailEnumerable.ToList();

            }
            catch (Exception ex)
            {
                // On error, the caller receives the empty list created above, with no contacts to
                // alert.
                Log.Error(ex, ex.Message);
            }
            return AlertQueueDetailList;
        }

        // METHOD TO GET CONTACT EXTERNAL RECIPIENT
        public async Task<List<ExternalRecipient>> GetContactExternalRecipient(int orgId,
                                                                    long recipientId, int modeId)
        {

            string GetContactExternalRecipientquery = "[sAlert].[pContactExternalRecipientGet]";
            // Returned empty on error or when the external recipient has no contact for the chosen
            // mode.
            List<ExternalRecipient> ExternalRecipientList = new List<ExternalRecipient>();
            try
            {
                // INITIALIZE MAPPING COLLECTION
                Dictionary<string, string> mappedColumns =
                new Dictionary<string, string>();
                // SET CONTACT DETAIL AS VALUE BASED ON MODE
                if (modeId == 1)
                {
                    // Mode 1 maps the Email column to ContactAddress, and every other mode maps
                    // Mobile. Unlike GetContactRoleBasedOnFunctionality, no Id mapping is added,
                    // so ExternalRecipient's properties are matched by column name apart from this
                    // one.
                    mappedColumns.Add("Email", "ContactAddress");
                }
                else
                {
                    mappedColumns.Add("Mobile", "ContactAddress");
                }
                // SET COLUMN TO PROPERTY NAME MAPPER
                clConnObj.customMapper<ExternalRecipient>(mappedColumns);

                // RUN SQL TO GET CONTACT DETAILS FOR SELECTED EXTERNAL RECIPIENT
                IEnumerable<ExternalRecipient> ExternalRecipientListEnumerable =
                await clConnObj.ExecuteSQLAsync<ExternalRecipient>(GetContactExternalRecipientquery,
                CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(orgId)),
                clConnObj.GetSqlParam("@rRecipientId", SqlDbType.BigInt, Convert.ToString(recipientId)),
                clConnObj.GetSqlParam("@rModeId", SqlDbType.Int, Convert.ToString(modeId)));
                //GET VALUE FROM ENUMERABLE OBJECT
                ExternalRecipientList = ExternalRecipientListEnumerable.ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ExternalRecipientList;
        }


        // METHOD TO GET STUDENT DETAIL LIST
        public async Task<List<StudentDetail>> GetStudentDetailList(StudentDetail SetupObject)
        {
            // Filters come only from the passed object's ClassId, DivisionId, OrgId and BatchId.
            // Any other fields it carries are not sent.
            List<StudentDetail> StudentDetailList = new List<StudentDetail>();
            string GetStudentDetailListquery = "sAlert.pStudentDetailGet";
            try
            {
                IEnumerable<StudentDetail> StudentDetailEnumerable =
                await clConnObj.ExecuteSQLAsync<StudentDetail>(GetStudentDetailListquery,
                CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rClassId", SqlDbType.Int, Convert.ToString(SetupObject.ClassId)),
                clConnObj.GetSqlParam("@rDivisionId", SqlDbType.Int, Convert.ToString(SetupObject.DivisionId)),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(SetupObject.OrgId)),
                 clConnObj.GetSqlParam("@rBatchId", SqlDbType.Int, Convert.ToString(SetupObject.BatchId)));
                // Materialises every returned row. The list stays empty when the procedure returns
                // nothing or the call fails.
                StudentDetailList = StudentDetailEnumerable.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StudentDetailList;
        }

        // METHOD TO GET CONTACT NO LIST
        public async Task<System.Data.DataSet> GetContactNoList(string Sql)
        {

            // Returned empty when the call throws, so callers should check for tables before
            // reading rows.
            System.Data.DataSet DataSetObject = new System.Data.DataSet();
            try
            {
                // Runs the caller's string as command text with no bound parameters. The whole
                // statement, including any filter values, therefore comes from the caller.
                DataSetObject = await clConnObj.getDataSetAsync(Sql, System.Data.CommandType.Text);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return DataSetObject;
        }

        // METHOD TO GET STAFF DETAIL LIST
        public async Task<List<EmployeeDetail>> GetEmployeeDetailList(EmployeeDetail SetupObject)
        {
            // Filters come from the passed object's DepartmentId, LocationId and OrgId. The
            // location parameter is named @LocationId without the @r prefix used elsewhere, and
            // each name must match the procedure's parameter exactly.
            List<EmployeeDetail> EmployeeDetailList = new List<EmployeeDetail>();
            string GetEmployeeDetailListquery = "sAlert.pEmployeeDetailGet";
            try
            {
                IEnumerable<EmployeeDetail> EmployeeDetailEnumerable =
                await clConnObj.ExecuteSQLAsync<EmployeeDetail>(GetEmployeeDetailListquery,
                CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, Convert.ToString(SetupObject.DepartmentId)),
                clConnObj.GetSqlParam("@LocationId", SqlDbType.Int, Convert.ToString(SetupObject.LocationId)),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(SetupObject.OrgId)));
                // Materialises every returned row. The list is empty when nothing matches or the
                // call fails.
                EmployeeDetailList = EmployeeDetailEnumerable.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EmployeeDetailList;
        }

        /// <summary>
        /// Looks up templates for the object's EventId and OrgId through
        /// sAlert.pCheckEventTemplateGet and returns every row. An empty list comes back when none
        /// match or the call fails, so a caller checking whether an event has a template sees both
        /// cases as "no template".
        /// </summary>
        public async Task<List<EventTemplate>> CheckEventTemplate( EventTemplate SetupObject)
        {
            List<EventTemplate> EventTemplateList = new List<EventTemplate>();
            string CheckEventTemplatequery = "sAlert.pCheckEventTemplateGet";
            try
            {
                IEnumerable<EventTemplate> EventTemplateEnumerable =
                 await clConnObj.ExecuteSQLAsync<EventTemplate>(CheckEventTemplatequery,
                 CommandType.StoredProcedure,
                 clConnObj.GetSqlParam("@rEventId", SqlDbType.Int, Convert.ToString(SetupObject.EventId)),
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(SetupObject.OrgId)));
                // The other fields of SetupObject are not sent, so only its EventId and OrgId
                // affect the result.
                EventTemplateList = EventTemplateEnumerable.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EventTemplateList;
        }
        #endregion
    }
}
