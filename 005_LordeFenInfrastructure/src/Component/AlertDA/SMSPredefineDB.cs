/*
 * Fetches alert recipients and message text from stored procedures for SMS and mail alerts, with
 * one procedure per alert kind. Each public method packs fields of an SMSPredefine, or plain
 * arguments, into SQL parameters and runs one procedure through a clConn built from the injected
 * connection-string options. It returns either a list of SMSPredefine or the raw DataSet. Every
 * list method except GetEventTemplateList copies a fixed set of columns per row and works out the
 * message length and the number of 160-character SMS parts from the template text. Errors raised
 * inside a method's try block are logged through Serilog, and the empty or partly filled result is
 * returned instead of an exception.
 */
using System;
using Microsoft.Data.SqlClient;
using System.Data;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.Core;
using LordeFen.Core.Components.AlertBE;
using Serilog;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using System.Threading.Tasks;


namespace LordeFen.Infrastructure.Component.AlertDA
{
    /// <summary>
    /// Data access for alert templates and recipient lists. Apart from the options it holds no
    /// state, so its methods are independent of each other and can be called in any order or
    /// concurrently without sharing results.
    /// </summary>
    public class SMSPredefineDB
    {
        /// <summary>
        /// Wrapped connection-string settings, handed unchanged to every clConn this class creates;
        /// it is the only instance state and is never replaced after construction.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        /// <summary>
        /// Only stores the options; no connection is opened here, so configuration problems surface
        /// on the first query, inside that method's try block.
        /// </summary>
        public SMSPredefineDB(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each read builds a brand-new clConn from the stored options. A single method call
        /// therefore creates several instances: one for each GetSqlParam call, one for
        /// ExecuteSQLAsync or getDataSetAsync, and one for customMapper where used. Nothing held in
        /// instance fields of one of them is seen by another, and none is kept after the call.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Runs sAlert.pEventTemplateGet filtered by OrgId, Id and AlertModeId, and returns the
        /// rows exactly as ExecuteSQLAsync maps them into SMSPredefine. Unlike the other list
        /// methods it does not rebuild each row, so MessageLength and SMSCount are whatever the
        /// mapping produced and are not computed from the template here.
        /// </summary>
        public async Task<List<SMSPredefine>> GetEventTemplateList(SMSPredefine SetupObject)
        {
            // Starts as an empty list so that a failed query yields an empty list, never null;
            // callers can treat the result as enumerable without a null check.
            List<SMSPredefine> SMSPredefineList = new List<SMSPredefine>();
            string SqlQuery = "sAlert.pEventTemplateGet";


            try
            {
                // Each value is turned into text with ToString and tagged with its SqlDbType, so
                // GetSqlParam receives strings. Id and AlertModeId go in as SmallInt, whose range
                // is -32768 to 32767, while OrgId goes in as Int.
                var results = await clConnObj.ExecuteSQLAsync<SMSPredefine>(SqlQuery, CommandType.StoredProcedure, new[]
                {

                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.SmallInt, SetupObject.Id.ToString()),
                    clConnObj.GetSqlParam("@rAlertModeId", SqlDbType.SmallInt, SetupObject.AlertModeId.ToString())
                });
                // The list is replaced only after the await has completed successfully, so an
                // exception during the query leaves the empty list from above in place rather than
                // a partly filled one.
                SMSPredefineList = results.ToList();
                
            }
            catch (Exception ex)
            {
                // The exception and its message are written to the Serilog static logger and then
                // swallowed. A caller sees an empty list both when no template matches and when
                // the query fails.
                Log.Error(ex, ex.Message);
            }

            return SMSPredefineList;
        }


        /// <summary>
        /// Lists newly admitted students for one class, division, organisation and batch within a
        /// date range, together with the template text, and computes SMS length and part count for
        /// each row.
        /// </summary>
        public async Task<List<SMSPredefine>> GetNewAdmissionList(SMSPredefine SetupObject)
        {
            List<SMSPredefine> SMSPredefineList = new List<SMSPredefine>();
            string SqlQuery = "sAlert.pNewAdmissionGet";

            try
            {
                // Dates are sent as "yyyy-MM-dd" text typed as Date, so only the calendar day
                // reaches the procedure; for example, a FromDate holding 2:30 PM still sends just
                // its day. Template is passed as is, without ToString, so a null Template is
                // handed to GetSqlParam unchanged.
                var results = await clConnObj.ExecuteSQLAsync<SMSPredefine>(SqlQuery, CommandType.StoredProcedure, new[]
                {

                    clConnObj.GetSqlParam("@rClassId", SqlDbType.Int, SetupObject.ClassId.ToString()),
                    clConnObj.GetSqlParam("@rDivisionId", SqlDbType.Int, SetupObject.DivisionId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rBatchId", SqlDbType.Int, SetupObject.BatchId.ToString()),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, SetupObject.Template),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date, SetupObject.FromDate.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.Date, SetupObject.ToDate.ToString("yyyy-MM-dd"))
                });
                // Each result row is copied into a fresh SMSPredefine holding only the identity,
                // contact and template fields set below. Any other column the mapping filled, such
                // as class or batch ids, is not carried into the returned list.
                foreach (var li in results)
                {
                    SMSPredefine SMSPredefineObj = new SMSPredefine();
                    // The value goes through ToString and back through long.Parse. Text that is
                    // not a whole number, or a null AcademicId, throws; the catch then returns
                    // only the rows added before that one.
                    SMSPredefineObj.AcademicId = long.Parse(li.AcademicId.ToString());
                    SMSPredefineObj.Code = li.Code;
                    SMSPredefineObj.Name = li.Name;
                    SMSPredefineObj.MobileNo = li.MobileNo;
                    SMSPredefineObj.EmailId = li.EmailId;
                    SMSPredefineObj.Template = li.Template;
                    // Length counts UTF-16 code units, not bytes or GSM characters.
                    // Convert.ToInt16 throws OverflowException above 32767 characters, and a null
                    // Template throws NullReferenceException; both end the loop through the catch
                    // below.
                    short msgLen = Convert.ToInt16(li.Template.Length);
                    SMSPredefineObj.MessageLength = msgLen;

                    // Any exact multiple of 160 divides evenly, so the part count is the plain
                    // quotient. For example, 320 characters gives 2 parts, and an empty template
                    // gives 0 parts.
                    if (msgLen % 160 == 0)
                    {
                        SMSPredefineObj.SMSCount = Convert.ToInt16(msgLen / 160);
                    }
                    else
                    {
                        // Integer division drops the remainder and the +1 rounds up, so 161
                        // characters gives 161 / 160 = 1, plus 1, which is 2 parts. Together with
                        // the branch above this is ceiling(length / 160).
                        SMSPredefineObj.SMSCount = Convert.ToInt16(Convert.ToInt16(msgLen / 160) + 1);
                    }
                    SMSPredefineList.Add(SMSPredefineObj);
                }
            }
            catch (Exception ex)
            {
                // Because rows are appended inside the loop, a failure part-way through leaves the
                // list holding every row mapped before the failing one, and that partial list is
                // returned.
                Log.Error(ex, ex.Message);
            }

            return SMSPredefineList;
        }

        /// <summary>
        /// Lists absent students for a class, division, batch, attendance type and subject between
        /// two dates, with presence flag and mail subject, and derives SMS length and part count
        /// for each returned row.
        /// </summary>
        public async Task<List<SMSPredefine>> GetAbsentStudentList(SMSPredefine SetupObject)
        {
            List<SMSPredefine> SMSPredefineList = new List<SMSPredefine>();
            string SqlQuery = "sAlert.pAbsentStudentGet";

            try
            {
                // Pairs the name MsgText with Template and hands the pair to customMapper for
                // SMSPredefine before the query runs. This is the column pairing the shown code
                // sets up for this procedure.
                Dictionary<string, string> replaceAliasesWith = new Dictionary<string, string>();
                replaceAliasesWith.Add("MsgText", "Template");
                // customMapper is called on its own freshly created clConn. Whatever it sets must
                // outlast that instance for the following ExecuteSQLAsync call, which runs on
                // another new instance, to see it.
                clConnObj.customMapper<SMSPredefine>(replaceAliasesWith);
                // IsPresent is sent as its ToString text under Bit. The date range uses the same
                // "yyyy-MM-dd" day-only format as the other range queries, and MailSubject is
                // passed without conversion.
                var results = await clConnObj.ExecuteSQLAsync<SMSPredefine>(SqlQuery, CommandType.StoredProcedure, new[]
                {

                    clConnObj.GetSqlParam("@rClassId", SqlDbType.Int, SetupObject.ClassId.ToString()),
                    clConnObj.GetSqlParam("@rDivisionId", SqlDbType.Int, SetupObject.DivisionId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rBatchId", SqlDbType.Int, SetupObject.BatchId.ToString()),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, SetupObject.Template),
                    clConnObj.GetSqlParam("@rAttendanceTypeId", SqlDbType.SmallInt, SetupObject.AttendanceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rSubjectId", SqlDbType.Int, SetupObject.SubjectId.ToString()),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date, SetupObject.FromDate.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.Date, SetupObject.ToDate.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rIsPresent", SqlDbType.Bit, SetupObject.IsPresent.ToString()),
                    clConnObj.GetSqlParam("@rMailSubject", SqlDbType.NVarChar, SetupObject.MailSubject)
                });
                // Per-row copy identical in shape to the other list methods. Only AcademicId,
                // Code, Name, MobileNo, EmailId and Template survive, plus the two computed
                // message figures.
                foreach (var li in results)
                {
                    SMSPredefine SMSPredefineObj = new SMSPredefine();
                    SMSPredefineObj.AcademicId = long.Parse(li.AcademicId.ToString());
                    SMSPredefineObj.Code = li.Code;
                    SMSPredefineObj.Name = li.Name;
                    SMSPredefineObj.MobileNo = li.MobileNo;
                    SMSPredefineObj.EmailId = li.EmailId;
                    SMSPredefineObj.Template = li.Template;
                    // A 170-character template gives msgLen 170, which is stored as MessageLength
                    // and then drives the part count below.
                    short msgLen = Convert.ToInt16(li.Template.Length);
                    SMSPredefineObj.MessageLength = msgLen;

                    // With msgLen 170, the remainder is 10, so this branch is skipped and the else
                    // path is taken.
                    if (msgLen % 160 == 0)
                    {
                        SMSPredefineObj.SMSCount = Convert.ToInt16(msgLen / 160);
                    }
                    else
                    {
                        // With msgLen 170, the quotient 170 / 160 is 1, and adding 1 gives an
                        // SMSCount of 2.
                        SMSPredefineObj.SMSCount = Convert.ToInt16(Convert.ToInt16(msgLen / 160) + 1);
                    }
                    SMSPredefineList.Add(SMSPredefineObj);
                }
            }
            catch (Exception ex)
            {
                // Logged and swallowed. Rows already appended stay in the list, so a parse or
                // length failure on row five still returns rows one to four.
                Log.Error(ex, ex.Message);
            }

            return SMSPredefineList;
        }


        /// <summary>
        /// Lists monthly attendance messages for a class, division, batch, attendance type and
        /// subject in one year and month, with the MsgText-to-Template pairing registered first.
        /// </summary>
        public async Task<List<SMSPredefine>> GetMonthlyAttendanceList(SMSPredefine SetupObject)
        {
            List<SMSPredefine> SMSPredefineList = new List<SMSPredefine>();
            string SqlQuery = "sAlert.pMonthlyAttendanceGet";

            try
            {
                Dictionary<string, string> replaceAliasesWith = new Dictionary<string, string>();
                replaceAliasesWith.Add("MsgText", "Template");
                // Same alias registration as in the absent-student query, done again here because
                // each method builds its own dictionary and its own clConn.
                clConnObj.customMapper<SMSPredefine>(replaceAliasesWith);
                // ForYear and ForMonth are sent as SmallInt text instead of a date range, so the
                // procedure receives, for example, "2" for February without a day.
                var results = await clConnObj.ExecuteSQLAsync<SMSPredefine>(SqlQuery, CommandType.StoredProcedure, new[]
                {
                    clConnObj.GetSqlParam("@rClassId", SqlDbType.Int, SetupObject.ClassId.ToString()),
                    clConnObj.GetSqlParam("@rDivisionId", SqlDbType.Int, SetupObject.DivisionId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rBatchId", SqlDbType.Int, SetupObject.BatchId.ToString()),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, SetupObject.Template),
                    clConnObj.GetSqlParam("@rAttendanceTypeId", SqlDbType.SmallInt, SetupObject.AttendanceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rSubjectId", SqlDbType.Int, SetupObject.SubjectId.ToString()),
                    clConnObj.GetSqlParam("@rForYear", SqlDbType.SmallInt, SetupObject.ForYear.ToString()),
                    clConnObj.GetSqlParam("@rForMonth", SqlDbType.SmallInt, SetupObject.ForMonth.ToString()),
                    clConnObj.GetSqlParam("@rMailSubject", SqlDbType.NVarChar, SetupObject.MailSubject)
                });
                // Rebuilds each row into a new object. Columns besides the copied ones, for
                // example attendance totals if the procedure returns any, are not kept in the
                // returned list.
                foreach (var li in results)
                {
                    SMSPredefine SMSPredefineObj = new SMSPredefine();
                    SMSPredefineObj.AcademicId = long.Parse(li.AcademicId.ToString());
                    SMSPredefineObj.Code = li.Code;
                    SMSPredefineObj.Name = li.Name;
                    SMSPredefineObj.MobileNo = li.MobileNo;
                    SMSPredefineObj.EmailId = li.EmailId;
                    SMSPredefineObj.Template = li.Template;
                    // A 480-character template becomes msgLen 480.
                    short msgLen = Convert.ToInt16(li.Template.Length);
                    SMSPredefineObj.MessageLength = msgLen;

                    // 480 % 160 is 0, so this exact-multiple branch runs.
                    if (msgLen % 160 == 0)
                    {
                        // The quotient 480 / 160 gives an SMSCount of 3.
                        SMSPredefineObj.SMSCount = Convert.ToInt16(msgLen / 160);
                    }
                    else
                    {
                        SMSPredefineObj.SMSCount = Convert.ToInt16(Convert.ToInt16(msgLen / 160) + 1);
                    }
                    SMSPredefineList.Add(SMSPredefineObj);
                }
            }
            catch (Exception ex)
            {
                // Failure is only logged; the caller gets the rows copied so far and no indication
                // that the list is incomplete.
                Log.Error(ex, ex.Message);
            }

            return SMSPredefineList;
        }


        /// <summary>
        /// Lists fee receipt messages for a class, division and batch, narrowed by receipt book, a
        /// date range and a receipt id, and computes message length and SMS part count for each
        /// row.
        /// </summary>
        public async Task<List<SMSPredefine>> GetFeeReceiptEntryList(SMSPredefine SetupObject)
        {
            List<SMSPredefine> SMSPredefineList = new List<SMSPredefine>();
            string SqlQuery = "sAlert.pFeeReceiptEntryGet";

            try
            {
                Dictionary<string, string> replaceAliasesWith = new Dictionary<string, string>();
                replaceAliasesWith.Add("MsgText", "Template");
                // Registers the MsgText-to-Template pairing before the query, as the attendance
                // and hostel list methods do.
                clConnObj.customMapper<SMSPredefine>(replaceAliasesWith);
                // MailSubject is passed under the name @rSubject here, not @rMailSubject as in
                // most other methods. ReceiptId goes in as BigInt, so it may exceed the Int range
                // used for the other ids.
                var results = await clConnObj.ExecuteSQLAsync<SMSPredefine>(SqlQuery, CommandType.StoredProcedure, new[]
                {
                    clConnObj.GetSqlParam("@rClassId", SqlDbType.Int, SetupObject.ClassId.ToString()),
                    clConnObj.GetSqlParam("@rDivisionId", SqlDbType.Int, SetupObject.DivisionId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rBatchId", SqlDbType.Int, SetupObject.BatchId.ToString()),
                    clConnObj.GetSqlParam("@rSubject", SqlDbType.NVarChar, SetupObject.MailSubject),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, SetupObject.Template),
                    clConnObj.GetSqlParam("@rReceiptBookId", SqlDbType.Int, SetupObject.ReceiptBookId.ToString()),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date, SetupObject.FromDate.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.Date, SetupObject.ToDate.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rReceiptId", SqlDbType.BigInt, SetupObject.ReceiptId.ToString())
                });
                // Each returned receipt row becomes a new SMSPredefine with only contact details,
                // Template and the computed figures.
                foreach (var li in results)
                {
                    SMSPredefine SMSPredefineObj = new SMSPredefine();
                    SMSPredefineObj.AcademicId = long.Parse(li.AcademicId.ToString());
                    SMSPredefineObj.Code = li.Code;
                    SMSPredefineObj.Name = li.Name;
                    SMSPredefineObj.MobileNo = li.MobileNo;
                    SMSPredefineObj.EmailId = li.EmailId;
                    SMSPredefineObj.Template = li.Template;
                    // A 159-character template gives msgLen 159.
                    short msgLen = Convert.ToInt16(li.Template.Length);
                    SMSPredefineObj.MessageLength = msgLen;

                    // 159 % 160 is 159, not 0, so the else branch runs.
                    if (msgLen % 160 == 0)
                    {
                        SMSPredefineObj.SMSCount = Convert.ToInt16(msgLen / 160);
                    }
                    else
                    {
                        // The quotient 159 / 160 is 0, and adding 1 gives a single SMS part for
                        // any template of 1 to 160 characters.
                        SMSPredefineObj.SMSCount = Convert.ToInt16(Convert.ToInt16(msgLen / 160) + 1);
                    }
                    SMSPredefineList.Add(SMSPredefineObj);
                }
            }
            catch (Exception ex)
            {
                // Logs and continues to the return, handing back whatever was collected before the
                // failure.
                Log.Error(ex, ex.Message);
            }

            return SMSPredefineList;
        }

        /// <summary>
        /// Same parameter set as the fee receipt query, sent to the charge receipt procedure, and
        /// post-processed the same way into SMSPredefine rows with length and part count.
        /// </summary>
        public async Task<List<SMSPredefine>> GetChargeReceiptEntryList(SMSPredefine SetupObject)
        {
            List<SMSPredefine> SMSPredefineList = new List<SMSPredefine>();
            string SqlQuery = "sAlert.pChargeReceiptEntryGet";

            try
            {
                Dictionary<string, string> replaceAliasesWith = new Dictionary<string, string>();
                replaceAliasesWith.Add("MsgText", "Template");
                // Pairing of MsgText with Template is registered on a separate fresh clConn before
                // the query.
                clConnObj.customMapper<SMSPredefine>(replaceAliasesWith);
                // Parameter names and order match the fee receipt method, including @rSubject for
                // the mail subject and a BigInt receipt id, so both procedures are fed from the
                // same SMSPredefine fields.
                var results = await clConnObj.ExecuteSQLAsync<SMSPredefine>(SqlQuery, CommandType.StoredProcedure, new[]
                {
                    clConnObj.GetSqlParam("@rClassId", SqlDbType.Int, SetupObject.ClassId.ToString()),
                    clConnObj.GetSqlParam("@rDivisionId", SqlDbType.Int, SetupObject.DivisionId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rBatchId", SqlDbType.Int, SetupObject.BatchId.ToString()),
                    clConnObj.GetSqlParam("@rSubject", SqlDbType.NVarChar, SetupObject.MailSubject),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, SetupObject.Template),
                    clConnObj.GetSqlParam("@rReceiptBookId", SqlDbType.Int, SetupObject.ReceiptBookId.ToString()),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date, SetupObject.FromDate.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.Date, SetupObject.ToDate.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rReceiptId", SqlDbType.BigInt, SetupObject.ReceiptId.ToString())
                });
                // Builds the returned list row by row. The list order follows the order in which
                // the procedure returns rows.
                foreach (var li in results)
                {
                    SMSPredefine SMSPredefineObj = new SMSPredefine();
                    SMSPredefineObj.AcademicId = long.Parse(li.AcademicId.ToString());
                    SMSPredefineObj.Code = li.Code;
                    SMSPredefineObj.Name = li.Name;
                    SMSPredefineObj.MobileNo = li.MobileNo;
                    SMSPredefineObj.EmailId = li.EmailId;
                    SMSPredefineObj.Template = li.Template;
                    // For a 1,000-character template, msgLen is 1000.
                    short msgLen = Convert.ToInt16(li.Template.Length);
                    SMSPredefineObj.MessageLength = msgLen;

                    // 1000 % 160 is 40, so rounding up is needed.
                    if (msgLen % 160 == 0)
                    {
                        SMSPredefineObj.SMSCount = Convert.ToInt16(msgLen / 160);
                    }
                    else
                    {
                        // The quotient 1000 / 160 is 6, and adding 1 gives 7 SMS parts.
                        SMSPredefineObj.SMSCount = Convert.ToInt16(Convert.ToInt16(msgLen / 160) + 1);
                    }
                    SMSPredefineList.Add(SMSPredefineObj);
                }
            }
            catch (Exception ex)
            {
                // Swallowed after logging; a partly built list is a possible result.
                Log.Error(ex, ex.Message);
            }

            return SMSPredefineList;
        }

        /// <summary>
        /// Lists fee-due messages for a class, division and batch up to one date, filtered by
        /// receipt book. No MsgText pairing is registered before this query.
        /// </summary>
        public async Task<List<SMSPredefine>> GetFeeDueList(SMSPredefine SetupObject)
        {
            List<SMSPredefine> SMSPredefineList = new List<SMSPredefine>();
            string SqlQuery = "sAlert.pFeeDueGet";

            try
            {
                // Only ToDate is sent, as "yyyy-MM-dd", so FromDate on the input object is ignored
                // by this query.
                var results = await clConnObj.ExecuteSQLAsync<SMSPredefine>(SqlQuery, CommandType.StoredProcedure, new[]
                {
                    clConnObj.GetSqlParam("@rClassId", SqlDbType.Int, SetupObject.ClassId.ToString()),
                    clConnObj.GetSqlParam("@rDivisionId", SqlDbType.Int, SetupObject.DivisionId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rBatchId", SqlDbType.Int, SetupObject.BatchId.ToString()),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, SetupObject.Template),
                    clConnObj.GetSqlParam("@rReceiptBookId", SqlDbType.Int, SetupObject.ReceiptBookId.ToString()),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.Date, SetupObject.ToDate.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rMailSubject", SqlDbType.NVarChar, SetupObject.MailSubject)
                });
                // Each row becomes a new object carrying contact fields, Template and computed
                // figures; other columns are dropped.
                foreach (var li in results)
                {
                    SMSPredefine SMSPredefineObj = new SMSPredefine();
                    SMSPredefineObj.AcademicId = long.Parse(li.AcademicId.ToString());
                    SMSPredefineObj.Code = li.Code;
                    SMSPredefineObj.Name = li.Name;
                    SMSPredefineObj.MobileNo = li.MobileNo;
                    SMSPredefineObj.EmailId = li.EmailId;
                    SMSPredefineObj.Template = li.Template;
                    // A template of exactly 160 characters gives msgLen 160.
                    short msgLen = Convert.ToInt16(li.Template.Length);
                    SMSPredefineObj.MessageLength = msgLen;

                    // 160 % 160 is 0, so this branch runs and the result is exactly 1 part, not 2.
                    if (msgLen % 160 == 0)
                    {
                        SMSPredefineObj.SMSCount = Convert.ToInt16(msgLen / 160);
                    }
                    else
                    {
                        SMSPredefineObj.SMSCount = Convert.ToInt16(Convert.ToInt16(msgLen / 160) + 1);
                    }
                    SMSPredefineList.Add(SMSPredefineObj);
                }
            }
            catch (Exception ex)
            {
                // Logged; the method still returns normally with what it has.
                Log.Error(ex, ex.Message);
            }

            return SMSPredefineList;
        }


        /// <summary>
        /// Lists student birthday greetings for a class, division and batch on one date of birth,
        /// and computes SMS length and part count from each row's template.
        /// </summary>
        public async Task<List<SMSPredefine>> GetStudentBirthdayWishList(SMSPredefine SetupObject)
        {
            List<SMSPredefine> SMSPredefineList = new List<SMSPredefine>();
            string SqlQuery = "sAlert.pStudentBirthdayWishGet";

            try
            {
                // DateOfBirth is sent as day-only text; any time of day on the input value is
                // discarded by the "yyyy-MM-dd" format.
                var results = await clConnObj.ExecuteSQLAsync<SMSPredefine>(SqlQuery, CommandType.StoredProcedure, new[]
                {
                    clConnObj.GetSqlParam("@rClassId", SqlDbType.Int, SetupObject.ClassId.ToString()),
                    clConnObj.GetSqlParam("@rDivisionId", SqlDbType.Int, SetupObject.DivisionId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rBatchId", SqlDbType.Int, SetupObject.BatchId.ToString()),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, SetupObject.Template),
                    clConnObj.GetSqlParam("@rDateOfBirth", SqlDbType.Date, SetupObject.DateOfBirth.ToString("yyyy-MM-dd"))
                });
                // Rebuilds each greeting row into a new SMSPredefine.
                foreach (var li in results)
                {
                    SMSPredefine SMSPredefineObj = new SMSPredefine();
                    SMSPredefineObj.AcademicId = long.Parse(li.AcademicId.ToString());
                    SMSPredefineObj.Code = li.Code;
                    SMSPredefineObj.Name = li.Name;
                    SMSPredefineObj.MobileNo = li.MobileNo;
                    SMSPredefineObj.EmailId = li.EmailId;
                    SMSPredefineObj.Template = li.Template;
                    // A 40-character greeting gives msgLen 40.
                    short msgLen = Convert.ToInt16(li.Template.Length);
                    SMSPredefineObj.MessageLength = msgLen;

                    // 40 % 160 is 40, so the else branch is taken.
                    if (msgLen % 160 == 0)
                    {
                        SMSPredefineObj.SMSCount = Convert.ToInt16(msgLen / 160);
                    }
                    else
                    {
                        // 40 / 160 truncates to 0, and adding 1 gives 1 part.
                        SMSPredefineObj.SMSCount = Convert.ToInt16(Convert.ToInt16(msgLen / 160) + 1);
                    }
                    SMSPredefineList.Add(SMSPredefineObj);
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and the collected rows are returned.
                Log.Error(ex, ex.Message);
            }

            return SMSPredefineList;
        }

        /// <summary>
        /// Lists employee birthday greetings by department, organisation and date of birth. It is
        /// built like the student variant but filtered by DepartmentId instead of class, division
        /// and batch.
        /// </summary>
        public async Task<List<SMSPredefine>> GetEmployeeBirthdayWishList(SMSPredefine SetupObject)
        {
            List<SMSPredefine> SMSPredefineList = new List<SMSPredefine>();
            string SqlQuery = "sAlert.pEmployeeBirthdayWishGet";

            try
            {
                // Only four parameters are sent: department, organisation, template and day-only
                // date of birth.
                var results = await clConnObj.ExecuteSQLAsync<SMSPredefine>(SqlQuery, CommandType.StoredProcedure, new[]
                {
                    clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, SetupObject.DepartmentId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, SetupObject.Template),
                    clConnObj.GetSqlParam("@rDateOfBirth", SqlDbType.Date, SetupObject.DateOfBirth.ToString("yyyy-MM-dd"))
                });
                // Rows are copied the same way as for students, including AcademicId, which this
                // method also reads from each employee row.
                foreach (var li in results)
                {
                    SMSPredefine SMSPredefineObj = new SMSPredefine();
                    // AcademicId is parsed from its text form, so a non-numeric or null value in
                    // an employee row throws and stops the loop through the catch.
                    SMSPredefineObj.AcademicId = long.Parse(li.AcademicId.ToString());
                    SMSPredefineObj.Code = li.Code;
                    SMSPredefineObj.Name = li.Name;
                    SMSPredefineObj.MobileNo = li.MobileNo;
                    SMSPredefineObj.EmailId = li.EmailId;
                    SMSPredefineObj.Template = li.Template;
                    // A 300-character greeting gives msgLen 300.
                    short msgLen = Convert.ToInt16(li.Template.Length);
                    SMSPredefineObj.MessageLength = msgLen;

                    // 300 % 160 is 140, so this is not an exact multiple.
                    if (msgLen % 160 == 0)
                    {
                        SMSPredefineObj.SMSCount = Convert.ToInt16(msgLen / 160);
                    }
                    else
                    {
                        // The quotient 300 / 160 is 1, and adding 1 gives 2 parts.
                        SMSPredefineObj.SMSCount = Convert.ToInt16(Convert.ToInt16(msgLen / 160) + 1);
                    }
                    SMSPredefineList.Add(SMSPredefineObj);
                }
            }
            catch (Exception ex)
            {
                // Logged; partial results are returned.
                Log.Error(ex, ex.Message);
            }

            return SMSPredefineList;
        }

        /// <summary>
        /// Returns the raw DataSet from the student birthday scheduler procedure for one
        /// organisation, mail subject and template. No per-row processing or SMS counting is done
        /// here.
        /// </summary>
        public async Task<DataSet> GetStudentBirthdayWishSchedulerDataSet(SMSPredefine SetupObject)
        {
            // The initial empty DataSet is what the caller receives if the query throws, so the
            // result is never null from this method.
            DataSet DataSetObject = new DataSet();
            string SqlQuery = "sAlert.pStudentBirthdayWishSchedulerGet";

            try
            {

                // The DataSet is replaced only when getDataSetAsync completes. Its table layout is
                // whatever the procedure returns.
                DataSetObject = await clConnObj.getDataSetAsync(SqlQuery, CommandType.StoredProcedure, new[]
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rMailSubject", SqlDbType.NVarChar,SetupObject.MailSubject),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar,SetupObject.Template)

                });

            }
            catch (Exception ex)
            {
                // The exception is logged and the empty DataSet from above is returned.
                Log.Error(ex, ex.Message);
            }

            return DataSetObject;
        }
        /// <summary>
        /// Same shape as the student scheduler method, calling the employee birthday scheduler
        /// procedure with organisation, mail subject and template.
        /// </summary>
        public async Task<DataSet> GetEmployeeBirthdayWishSchedulerDataSet(SMSPredefine SetupObject)
        {
            DataSet DataSetObject = new DataSet();
            string SqlQuery = "sAlert.pEmployeeBirthdayWishSchedulerGet";

            try
            {

                // On success the procedure's tables replace the empty DataSet; on failure the
                // empty one stays.
                DataSetObject = await clConnObj.getDataSetAsync(SqlQuery, CommandType.StoredProcedure, new[]
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rMailSubject", SqlDbType.NVarChar,SetupObject.MailSubject),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar,SetupObject.Template)

                });

            }
            catch (Exception ex)
            {
                // Logged and swallowed; callers should check Tables.Count before indexing.
                Log.Error(ex, ex.Message);
            }

            return DataSetObject;
        }

        /// <summary>
        /// Lists exam result messages for a class, division and batch for one exam, and computes
        /// SMS length and part count for each row.
        /// </summary>
        public async Task<List<SMSPredefine>> GetResultList(SMSPredefine SetupObject)
        {
            List<SMSPredefine> SMSPredefineList = new List<SMSPredefine>();
            string SqlQuery = "sAlert.pResultGet";

            try
            {
                // ExamId is sent as Int text alongside the usual class, division, organisation and
                // batch filters.
                var results = await clConnObj.ExecuteSQLAsync<SMSPredefine>(SqlQuery, CommandType.StoredProcedure, new[]
                {

                    clConnObj.GetSqlParam("@rClassId", SqlDbType.Int, SetupObject.ClassId.ToString()),
                    clConnObj.GetSqlParam("@rDivisionId", SqlDbType.Int, SetupObject.DivisionId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rBatchId", SqlDbType.Int, SetupObject.BatchId.ToString()),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, SetupObject.Template),
                    clConnObj.GetSqlParam("@rExamId", SqlDbType.Int, SetupObject.ExamId.ToString())
                }) ;
                // Each result row is reduced to contact details, Template and the two computed
                // figures.
                foreach (var li in results)
                {
                    SMSPredefine SMSPredefineObj = new SMSPredefine();
                    SMSPredefineObj.AcademicId = long.Parse(li.AcademicId.ToString());
                    SMSPredefineObj.Code = li.Code;
                    SMSPredefineObj.Name = li.Name;
                    SMSPredefineObj.MobileNo = li.MobileNo;
                    SMSPredefineObj.EmailId = li.EmailId;
                    SMSPredefineObj.Template = li.Template;
                    // A 500-character result message gives msgLen 500.
                    short msgLen = Convert.ToInt16(li.Template.Length);
                    SMSPredefineObj.MessageLength = msgLen;

                    // 500 % 160 is 20, so the rounding-up branch is used.
                    if (msgLen % 160 == 0)
                    {
                        SMSPredefineObj.SMSCount = Convert.ToInt16(msgLen / 160);
                    }
                    else
                    {
                        // The quotient 500 / 160 is 3, and adding 1 gives 4 parts.
                        SMSPredefineObj.SMSCount = Convert.ToInt16(Convert.ToInt16(msgLen / 160) + 1);
                    }
                    SMSPredefineList.Add(SMSPredefineObj);
                }
            }
            catch (Exception ex)
            {
                // Failure leaves the rows collected so far in the returned list.
                Log.Error(ex, ex.Message);
            }

            return SMSPredefineList;
        }

        /// <summary>
        /// Like GetResultList but adds SubjectId, so the procedure can narrow results to one
        /// subject of the exam.
        /// </summary>
        public async Task<List<SMSPredefine>> GetResultWithSubjectList(SMSPredefine SetupObject)
        {
            List<SMSPredefine> SMSPredefineList = new List<SMSPredefine>();
            string SqlQuery = "sAlert.pResultWithSubjectGet";

            try
            {
                // Same parameters as the plain result query plus @rSubjectId as Int.
                var results = await clConnObj.ExecuteSQLAsync<SMSPredefine>(SqlQuery, CommandType.StoredProcedure, new[]
                {

                    clConnObj.GetSqlParam("@rClassId", SqlDbType.Int, SetupObject.ClassId.ToString()),
                    clConnObj.GetSqlParam("@rDivisionId", SqlDbType.Int, SetupObject.DivisionId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rBatchId", SqlDbType.Int, SetupObject.BatchId.ToString()),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, SetupObject.Template),
                    clConnObj.GetSqlParam("@rExamId", SqlDbType.Int, SetupObject.ExamId.ToString()),
                    clConnObj.GetSqlParam("@rSubjectId", SqlDbType.Int, SetupObject.SubjectId.ToString())
                });
                // Rows are rebuilt into new objects as in the other list methods.
                foreach (var li in results)
                {
                    SMSPredefine SMSPredefineObj = new SMSPredefine();
                    SMSPredefineObj.AcademicId = long.Parse(li.AcademicId.ToString());
                    SMSPredefineObj.Code = li.Code;
                    SMSPredefineObj.Name = li.Name;
                    SMSPredefineObj.MobileNo = li.MobileNo;
                    SMSPredefineObj.EmailId = li.EmailId;
                    SMSPredefineObj.Template = li.Template;
                    // A 640-character message gives msgLen 640.
                    short msgLen = Convert.ToInt16(li.Template.Length);
                    SMSPredefineObj.MessageLength = msgLen;

                    // 640 % 160 is 0, so this is an exact multiple.
                    if (msgLen % 160 == 0)
                    {
                        // 640 / 160 gives exactly 4 parts.
                        SMSPredefineObj.SMSCount = Convert.ToInt16(msgLen / 160);
                    }
                    else
                    {
                        SMSPredefineObj.SMSCount = Convert.ToInt16(Convert.ToInt16(msgLen / 160) + 1);
                    }
                    SMSPredefineList.Add(SMSPredefineObj);
                }
            }
            catch (Exception ex)
            {
                // Logged; whatever was built is returned.
                Log.Error(ex, ex.Message);
            }

            return SMSPredefineList;
        }


        /// <summary>
        /// Lists address book contacts for one organisation and contact type with the template, and
        /// computes SMS length and part count for each row.
        /// </summary>
        public async Task<List<SMSPredefine>> GetAddressBookList(SMSPredefine SetupObject)
        {
            List<SMSPredefine> SMSPredefineList = new List<SMSPredefine>();
            string SqlQuery = "sAlert.pAddressBookGet";

            try
            {
                // Only organisation, template and ContactTypeId are sent; no class, batch or date
                // filters apply.
                var results = await clConnObj.ExecuteSQLAsync<SMSPredefine>(SqlQuery, CommandType.StoredProcedure, new[]
                {

                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, SetupObject.Template),
                    clConnObj.GetSqlParam("@rContactTypeId", SqlDbType.Int, SetupObject.ContactTypeId.ToString())
                });
                // Each contact row becomes a new SMSPredefine. AcademicId is still read and
                // parsed, so the procedure must return a column that maps to it.
                foreach (var li in results)
                {
                    SMSPredefine SMSPredefineObj = new SMSPredefine();
                    SMSPredefineObj.AcademicId = long.Parse(li.AcademicId.ToString());
                    SMSPredefineObj.Code = li.Code;
                    SMSPredefineObj.Name = li.Name;
                    SMSPredefineObj.MobileNo = li.MobileNo;
                    SMSPredefineObj.EmailId = li.EmailId;
                    SMSPredefineObj.Template = li.Template;
                    // A 1-character template gives msgLen 1.
                    short msgLen = Convert.ToInt16(li.Template.Length);
                    SMSPredefineObj.MessageLength = msgLen;

                    // 1 % 160 is 1, so the else branch runs.
                    if (msgLen % 160 == 0)
                    {
                        SMSPredefineObj.SMSCount = Convert.ToInt16(msgLen / 160);
                    }
                    else
                    {
                        // 1 / 160 truncates to 0, and adding 1 gives a single part.
                        SMSPredefineObj.SMSCount = Convert.ToInt16(Convert.ToInt16(msgLen / 160) + 1);
                    }
                    SMSPredefineList.Add(SMSPredefineObj);
                }
            }
            catch (Exception ex)
            {
                // Logged; partial list returned.
                Log.Error(ex, ex.Message);
            }

            return SMSPredefineList;
        }

        /// <summary>
        /// Lists bus route messages for a class, division and batch on one route and organisation
        /// group batch, and computes SMS length and part count.
        /// </summary>
        public async Task<List<SMSPredefine>> GetBusRouteList(SMSPredefine SetupObject)
        {
            List<SMSPredefine> SMSPredefineList = new List<SMSPredefine>();
            string SqlQuery = "sAlert.pBusRouteGet";

            try
            {
                // BusRouteId and OrgGroupBatchId are added as Int text to the standard class,
                // division, organisation and batch filters.
                var results = await clConnObj.ExecuteSQLAsync<SMSPredefine>(SqlQuery, CommandType.StoredProcedure, new[]
                {

                    clConnObj.GetSqlParam("@rClassId", SqlDbType.Int, SetupObject.ClassId.ToString()),
                    clConnObj.GetSqlParam("@rDivisionId", SqlDbType.Int, SetupObject.DivisionId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rBatchId", SqlDbType.Int, SetupObject.BatchId.ToString()),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, SetupObject.Template),
                    clConnObj.GetSqlParam("@rBusRouteId", SqlDbType.Int, SetupObject.BusRouteId.ToString()),
                    clConnObj.GetSqlParam("@rOrgGroupBatchId", SqlDbType.Int, SetupObject.OrgGroupBatchId.ToString())
                });
                // Rebuilds each route row into a new SMSPredefine.
                foreach (var li in results)
                {
                    SMSPredefine SMSPredefineObj = new SMSPredefine();
                    SMSPredefineObj.AcademicId = long.Parse(li.AcademicId.ToString());
                    SMSPredefineObj.Code = li.Code;
                    SMSPredefineObj.Name = li.Name;
                    SMSPredefineObj.MobileNo = li.MobileNo;
                    SMSPredefineObj.EmailId = li.EmailId;
                    SMSPredefineObj.Template = li.Template;
                    // A 161-character template gives msgLen 161.
                    short msgLen = Convert.ToInt16(li.Template.Length);
                    SMSPredefineObj.MessageLength = msgLen;

                    // 161 % 160 is 1, so this is not a multiple.
                    if (msgLen % 160 == 0)
                    {
                        SMSPredefineObj.SMSCount = Convert.ToInt16(msgLen / 160);
                    }
                    else
                    {
                        // 161 / 160 is 1, and adding 1 gives 2 parts. A single character over 160
                        // adds a whole part.
                        SMSPredefineObj.SMSCount = Convert.ToInt16(Convert.ToInt16(msgLen / 160) + 1);
                    }
                    SMSPredefineList.Add(SMSPredefineObj);
                }
            }
            catch (Exception ex)
            {
                // Logged; rows already added are kept.
                Log.Error(ex, ex.Message);
            }

            return SMSPredefineList;
        }


        /// <summary>
        /// Lists overdue-book messages by class, division, department and batch up to a due date.
        /// It is the only list method that also copies SourceTypeId for each row.
        /// </summary>
        public async Task<List<SMSPredefine>> GetBookDueList(SMSPredefine SetupObject)
        {
            List<SMSPredefine> SMSPredefineList = new List<SMSPredefine>();
            string SqlQuery = "sAlert.pBookDueGet";

            try
            {
                // DueDate is sent day-only, and DepartmentId lets the same procedure cover staff
                // as well as class-based filters.
                var results = await clConnObj.ExecuteSQLAsync<SMSPredefine>(SqlQuery, CommandType.StoredProcedure, new[]
                {
                    clConnObj.GetSqlParam("@rClassId", SqlDbType.Int, SetupObject.ClassId.ToString()),
                    clConnObj.GetSqlParam("@rDivisionId", SqlDbType.Int, SetupObject.DivisionId.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, SetupObject.DepartmentId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rBatchId", SqlDbType.Int, SetupObject.BatchId.ToString()),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, SetupObject.Template),
                    clConnObj.GetSqlParam("@rDueDate", SqlDbType.Date, SetupObject.DueDate.ToString("yyyy-MM-dd"))
                });
                // Copies the usual fields and SourceTypeId into a new object per row.
                foreach (var li in results)
                {
                    SMSPredefine SMSPredefineObj = new SMSPredefine();
                    SMSPredefineObj.AcademicId = long.Parse(li.AcademicId.ToString());
                    SMSPredefineObj.Code = li.Code;
                    SMSPredefineObj.Name = li.Name;
                    SMSPredefineObj.MobileNo = li.MobileNo;
                    SMSPredefineObj.EmailId = li.EmailId;
                    SMSPredefineObj.Template = li.Template;
                    // An 800-character template gives msgLen 800.
                    short msgLen = Convert.ToInt16(li.Template.Length);
                    SMSPredefineObj.MessageLength = msgLen;

                    // 800 % 160 is 0, so this branch is used.
                    if (msgLen % 160 == 0)
                    {
                        // 800 / 160 gives exactly 5 parts.
                        SMSPredefineObj.SMSCount = Convert.ToInt16(msgLen / 160);
                    }
                    else
                    {
                        SMSPredefineObj.SMSCount = Convert.ToInt16(Convert.ToInt16(msgLen / 160) + 1);
                    }
                    // SourceTypeId is parsed from its text form as a short. Values outside -32768
                    // to 32767, non-numeric text or null stop the loop through the catch.
                    SMSPredefineObj.SourceTypeId = short.Parse(li.SourceTypeId.ToString());
                    SMSPredefineList.Add(SMSPredefineObj);
                }
            }
            catch (Exception ex)
            {
                // Logged; the list so far is returned.
                Log.Error(ex, ex.Message);
            }

            return SMSPredefineList;
        }
        /// <summary>
        /// Calls the same sAlert.pBookDueGet procedure with the same parameters as GetBookDueList,
        /// but returns its raw tables without copying rows or counting SMS parts.
        /// </summary>
        public async Task<DataSet> GetBookDueDataSet(SMSPredefine SetupObject)
        {
            DataSet DataSetObject = new DataSet();
            string SqlQuery = "sAlert.pBookDueGet";

            try
            {

                // Parameters mirror GetBookDueList one for one, so both methods see the same rows
                // for the same input.
                DataSetObject = await clConnObj.getDataSetAsync(SqlQuery, CommandType.StoredProcedure, new[]
                {
                    clConnObj.GetSqlParam("@rClassId", SqlDbType.Int, SetupObject.ClassId.ToString()),
                    clConnObj.GetSqlParam("@rDivisionId", SqlDbType.Int, SetupObject.DivisionId.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, SetupObject.DepartmentId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rBatchId", SqlDbType.Int, SetupObject.BatchId.ToString()),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, SetupObject.Template),
                    clConnObj.GetSqlParam("@rDueDate", SqlDbType.Date, SetupObject.DueDate.ToString("yyyy-MM-dd"))
                });

            }
            catch (Exception ex)
            {
                // On failure the empty DataSet created above is returned.
                Log.Error(ex, ex.Message);
            }
            return DataSetObject;
        }

        /// <summary>
        /// Lists hostel admission messages for a batch, class, division, hostel and organisation
        /// group on one admission date, with the MsgText-to-Template pairing registered first.
        /// </summary>
        public async Task<List<SMSPredefine>> GetHostelAdmissionList(SMSPredefine SetupObject)
        {
            List<SMSPredefine> SMSPredefineList = new List<SMSPredefine>();
            string SqlQuery = "sAlert.pHostelAdmissionGet";

            try
            {
                Dictionary<string, string> replaceAliasesWith = new Dictionary<string, string>();
                replaceAliasesWith.Add("MsgText", "Template");
                // Alias registration happens before ExecuteSQLAsync and runs on its own new
                // clConn.
                clConnObj.customMapper<SMSPredefine>(replaceAliasesWith);
                // ForHostelDate is sent under the name @rAdmissionDate. The other hostel methods
                // send the same field under their own date names.
                var results = await clConnObj.ExecuteSQLAsync<SMSPredefine>(SqlQuery, CommandType.StoredProcedure, new[]
                {

                    clConnObj.GetSqlParam("@rBatchId", SqlDbType.Int, SetupObject.BatchId.ToString()),
                    clConnObj.GetSqlParam("@rClassId", SqlDbType.Int, SetupObject.ClassId.ToString()),
                    clConnObj.GetSqlParam("@rDivisionId", SqlDbType.Int, SetupObject.DivisionId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, SetupObject.Template),
                    clConnObj.GetSqlParam("@rHostelId", SqlDbType.Int, SetupObject.HostelId.ToString()),
                    clConnObj.GetSqlParam("@rOrgGroupId", SqlDbType.Int, SetupObject.OrgGroupId.ToString()),
                    clConnObj.GetSqlParam("@rAdmissionDate", SqlDbType.Date, SetupObject.ForHostelDate.ToString("yyyy-MM-dd"))
                });
                // Each admission row is reduced to the copied fields plus the computed figures.
                foreach (var li in results)
                {
                    SMSPredefine SMSPredefineObj = new SMSPredefine();
                    SMSPredefineObj.AcademicId = long.Parse(li.AcademicId.ToString());
                    SMSPredefineObj.Code = li.Code;
                    SMSPredefineObj.Name = li.Name;
                    SMSPredefineObj.MobileNo = li.MobileNo;
                    SMSPredefineObj.EmailId = li.EmailId;
                    SMSPredefineObj.Template = li.Template;
                    // A 250-character message gives msgLen 250.
                    short msgLen = Convert.ToInt16(li.Template.Length);
                    SMSPredefineObj.MessageLength = msgLen;

                    // 250 % 160 is 90, so the remainder path is taken.
                    if (msgLen % 160 == 0)
                    {
                        SMSPredefineObj.SMSCount = Convert.ToInt16(msgLen / 160);
                    }
                    else
                    {
                        // The quotient 250 / 160 is 1, and adding 1 gives 2 parts.
                        SMSPredefineObj.SMSCount = Convert.ToInt16(Convert.ToInt16(msgLen / 160) + 1);
                    }
                    SMSPredefineList.Add(SMSPredefineObj);
                }
            }
            catch (Exception ex)
            {
                // Logged; partial list returned.
                Log.Error(ex, ex.Message);
            }

            return SMSPredefineList;
        }
        public async Task<List<SMSPredefine>> GetHostelChangeRoomList(SMSPredefine SetupObject)
        {
            List<SMSPredefine> SMSPredefineList = new List<SMSPredefine>();
            string SqlQuery = "sAlert.pHostelChangeRoomGet";

            try
            {
                Dictionary<string, string> replaceAliasesWith = new Dictionary<string, string>();
                replaceAliasesWith.Add("MsgText", "Template");
                // The MsgText-to-Template pairing is registered again here, since nothing is
                // shared between method calls.
                clConnObj.customMapper<SMSPredefine>(replaceAliasesWith);
                // Parameter order and types match the admission method apart from the date
                // parameter's name.
                var results = await clConnObj.ExecuteSQLAsync<SMSPredefine>(SqlQuery, CommandType.StoredProcedure, new[]
                {

                    clConnObj.GetSqlParam("@rBatchId", SqlDbType.Int, SetupObject.BatchId.ToString()),
                    clConnObj.GetSqlParam("@rClassId", SqlDbType.Int, SetupObject.ClassId.ToString()),
                    clConnObj.GetSqlParam("@rDivisionId", SqlDbType.Int, SetupObject.DivisionId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, SetupObject.Template),
                    clConnObj.GetSqlParam("@rHostelId", SqlDbType.Int, SetupObject.HostelId.ToString()),
                    clConnObj.GetSqlParam("@rOrgGroupId", SqlDbType.Int, SetupObject.OrgGroupId.ToString()),
                    clConnObj.GetSqlParam("@rLogDate", SqlDbType.Date, SetupObject.ForHostelDate.ToString("yyyy-MM-dd"))
                });
                // Builds one new SMSPredefine per returned row.
                foreach (var li in results)
                {
                    SMSPredefine SMSPredefineObj = new SMSPredefine();
                    SMSPredefineObj.AcademicId = long.Parse(li.AcademicId.ToString());
                    SMSPredefineObj.Code = li.Code;
                    SMSPredefineObj.Name = li.Name;
                    SMSPredefineObj.MobileNo = li.MobileNo;
                    SMSPredefineObj.EmailId = li.EmailId;
                    SMSPredefineObj.Template = li.Template;
                    // A 350-character message gives msgLen 350.
                    short msgLen = Convert.ToInt16(li.Template.Length);
                    SMSPredefineObj.MessageLength = msgLen;

                    // 350 % 160 is 30, so this is not a multiple.
                    if (msgLen % 160 == 0)
                    {
                        SMSPredefineObj.SMSCount = Convert.ToInt16(msgLen / 160);
                    }
                    else
                    {
                        // 350 / 160 is 2, and adding 1 gives 3 parts.
                        SMSPredefineObj.SMSCount = Convert.ToInt16(Convert.ToInt16(msgLen / 160) + 1);
                    }
                    SMSPredefineList.Add(SMSPredefineObj);
                }
            }
            catch (Exception ex)
            {
                // Logged; rows gathered so far are returned.
                Log.Error(ex, ex.Message);
            }

            return SMSPredefineList;
        }



        /// <summary>
        /// Fetches username and password message rows for one user and organisation, then writes
        /// the supplied password and mail subject into the first returned table before handing the
        /// DataSet back.
        /// </summary>
        public async Task<DataSet> GetManageEmployeePasswordDataSet(SMSPredefine SetupObject)
        {
            DataSet DataSetObject = new DataSet();
            // This procedure lives in the sSecurity schema, unlike most of the others here, which
            // are in sAlert.
            string SqlQuery = "[sSecurity].[pUsernamePasswordTemplateGetById]";

            try
            {

                // Template is converted with ToString inside the try, so a null Template throws
                // NullReferenceException here and the method returns the empty DataSet. OrgId is
                // typed BigInt here, not Int.
                DataSetObject = await clConnObj.getDataSetAsync(SqlQuery, CommandType.StoredProcedure, new[]
                {
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SetupObject.UserId.ToString()),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, SetupObject.Template.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SetupObject.OrgId.ToString()),
                });
                // Guards against an empty result: with no tables or no rows in table 0, nothing is
                // rewritten and the DataSet is returned as the procedure produced it.
                if (DataSetObject != null && DataSetObject.Tables.Count > 0 && DataSetObject.Tables[0].Rows.Count > 0)
                {
                    // Walks every row of the first table only; any further tables are returned
                    // untouched.
                    for (int i = 0; i < DataSetObject.Tables[0].Rows.Count; i++)
                    {
                        // Null is turned into an empty string so that the check below treats a
                        // missing password and an empty one alike.
                        string passwordValue = SetupObject.Password ?? "";
                        if (!string.IsNullOrEmpty(passwordValue))
                        {
                            // Column 3 of each row is overwritten by position with the supplied
                            // password, so the procedure's column order must keep the password at
                            // index 3.
                            DataSetObject.Tables[0].Rows[i][3] = passwordValue;
                            // Convert.ToString turns a DBNull or null cell into an empty string,
                            // so a row with no message text skips the replacement below.
                            string MessageString = Convert.ToString(DataSetObject.Tables[0].Rows[i][5]);
                            if (!string.IsNullOrEmpty(MessageString))
                            {
                                // Every "[Password]" token is replaced, matching case exactly. For
                                // example, "Login: ravi, Password: [Password]" with password "Xy9"
                                // becomes "Login: ravi, Password: Xy9", while "[password]" is left
                                // as is.
                                DataSetObject.Tables[0].Rows[i][5] = MessageString.Replace("[Password]", passwordValue);
                            }
                        }
                        // Column 6 is overwritten by position with the subject only when one is
                        // supplied; otherwise the procedure's own subject is kept.
                        if (!string.IsNullOrEmpty(SetupObject.MailSubject))
                        {
                            DataSetObject.Tables[0].Rows[i][6] = SetupObject.MailSubject;
                        }
                    }
                    // Marks the edited rows as unchanged, so the DataSet reports no pending
                    // modifications and later change-tracking code sees the new values as
                    // original.
                    DataSetObject.Tables[0].AcceptChanges();
                }
            }
            catch (Exception ex)
            {
                // If the failure happens mid-loop, the DataSet is returned with earlier rows
                // already rewritten.
                Log.Error(ex, ex.Message);
            }
            return DataSetObject;
        }


        /// <summary>
        /// Gets the event template rows for a provider appointment. FirstAppointmentId is passed as
        /// the appointment id, together with UserId and the caller's EventId.
        /// </summary>
        public async Task<DataSet> GetEventTemplateForProviderAppointment(SMSPredefine SetupObject, int EventId)
        {
            DataSet DataSetObject = new DataSet();
            string SqlQuery = "[sAlert].[pEventTemplateGetForProviderAppointment]";

            try
            {

                // EventId is handed to GetSqlParam as an int rather than as text and is tagged
                // NVarChar. The other values are converted to strings first.
                DataSetObject = await clConnObj.getDataSetAsync(SqlQuery, CommandType.StoredProcedure, new[]
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rProviderAppointmentId", SqlDbType.BigInt, SetupObject.FirstAppointmentId.ToString()),
                    clConnObj.GetSqlParam("@rMailSubject", SqlDbType.NVarChar, SetupObject.MailSubject),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, SetupObject.Template),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SetupObject.UserId.ToString()),
                    clConnObj.GetSqlParam("@rEventId", SqlDbType.NVarChar, EventId),
                });
            }
            catch (Exception ex)
            {
                // On failure the empty DataSet is returned and the error is only logged.
                Log.Error(ex, ex.Message);
            }

            return DataSetObject;
        }
        /// <summary>
        /// Gets event template rows for further action on an examination. The sub-location comes
        /// from the logged-in user's session profile, not from SetupObject.
        /// </summary>
        public async Task<DataSet> GetEventTemplateForFurtherAction(SMSPredefine SetupObject, int EventId)
        {
            DataSet DataSetObject = new DataSet();
            string SqlQuery = "[sAlert].[pEventTemplateGetForFurtherAction]";

            try
            {

                // StoreLocationId is read through LordeFen.SessionHelper.SecuritySession when the
                // parameters are built. The result depends on the current session, and any
                // exception while reading it is caught below.
                DataSetObject = await clConnObj.getDataSetAsync(SqlQuery, CommandType.StoredProcedure, new[]
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, SetupObject.ExaminationId.ToString()),
                    clConnObj.GetSqlParam("@rMailSubject", SqlDbType.NVarChar, SetupObject.MailSubject),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, SetupObject.Template),
                    clConnObj.GetSqlParam("@rEventId", SqlDbType.NVarChar, EventId),
                    clConnObj.GetSqlParam("@rSubLocationId", SqlDbType.NVarChar, LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString()),
                });
            }
            catch (Exception ex)
            {
                // Logged; the empty DataSet is returned.
                Log.Error(ex, ex.Message);
            }

            return DataSetObject;
        }
        /// <summary>
        /// Gets follow-up event template rows for one examination, with the same parameters as the
        /// further-action method minus the sub-location.
        /// </summary>
        public async Task<DataSet> GetEventTemplateForFollowUp(SMSPredefine SetupObject, int EventId)
        {
            DataSet DataSetObject = new DataSet();
            string SqlQuery = "[sAlert].[pEventTemplateGetForFollowUp]";

            try
            {

                // ExaminationId is sent as BigInt text, and EventId is passed as an int under
                // NVarChar, as in the other event template calls.
                DataSetObject = await clConnObj.getDataSetAsync(SqlQuery, CommandType.StoredProcedure, new[]
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, SetupObject.ExaminationId.ToString()),
                    clConnObj.GetSqlParam("@rMailSubject", SqlDbType.NVarChar, SetupObject.MailSubject),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, SetupObject.Template),
                    clConnObj.GetSqlParam("@rEventId", SqlDbType.NVarChar, EventId),
                });
            }
            catch (Exception ex)
            {
                // Logged; the caller receives an empty DataSet on failure.
                Log.Error(ex, ex.Message);
            }

            return DataSetObject;
        }
        /// <summary>
        /// Lists hostel vacancy messages for a batch, class, division, hostel and organisation
        /// group on one date, with the MsgText-to-Template pairing registered first, and computes
        /// SMS figures.
        /// </summary>
        public async Task<List<SMSPredefine>> GetHostelVacantList(SMSPredefine SetupObject)
        {
            List<SMSPredefine> SMSPredefineList = new List<SMSPredefine>();
            string SqlQuery = "sAlert.pHostelVacantGet";

            try
            {
                Dictionary<string, string> replaceAliasesWith = new Dictionary<string, string>();
                replaceAliasesWith.Add("MsgText", "Template");
                // The pairing is registered on its own clConn just before the query, as in the
                // other hostel list methods.
                clConnObj.customMapper<SMSPredefine>(replaceAliasesWith);
                // ForHostelDate is sent as @rVacantDate, day-only.
                var results = await clConnObj.ExecuteSQLAsync<SMSPredefine>(SqlQuery, CommandType.StoredProcedure, new[]
                {

                    clConnObj.GetSqlParam("@rBatchId", SqlDbType.Int, SetupObject.BatchId.ToString()),
                    clConnObj.GetSqlParam("@rClassId", SqlDbType.Int, SetupObject.ClassId.ToString()),
                    clConnObj.GetSqlParam("@rDivisionId", SqlDbType.Int, SetupObject.DivisionId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, SetupObject.Template),
                    clConnObj.GetSqlParam("@rHostelId", SqlDbType.Int, SetupObject.HostelId.ToString()),
                    clConnObj.GetSqlParam("@rOrgGroupId", SqlDbType.Int, SetupObject.OrgGroupId.ToString()),
                    clConnObj.GetSqlParam("@rVacantDate", SqlDbType.Date, SetupObject.ForHostelDate.ToString("yyyy-MM-dd"))
                });
                // Each vacancy row becomes a new SMSPredefine with the usual subset of fields.
                foreach (var li in results)
                {
                    SMSPredefine SMSPredefineObj = new SMSPredefine();
                    SMSPredefineObj.AcademicId = long.Parse(li.AcademicId.ToString());
                    SMSPredefineObj.Code = li.Code;
                    SMSPredefineObj.Name = li.Name;
                    SMSPredefineObj.MobileNo = li.MobileNo;
                    SMSPredefineObj.EmailId = li.EmailId;
                    SMSPredefineObj.Template = li.Template;
                    // A 1,600-character message gives msgLen 1600.
                    short msgLen = Convert.ToInt16(li.Template.Length);
                    SMSPredefineObj.MessageLength = msgLen;

                    // 1600 % 160 is 0.
                    if (msgLen % 160 == 0)
                    {
                        // 1600 / 160 gives 10 parts.
                        SMSPredefineObj.SMSCount = Convert.ToInt16(msgLen / 160);
                    }
                    else
                    {
                        // If the message were 1,601 characters instead, this branch would give
                        // 1601 / 160 = 10, plus 1, which is 11 parts.
                        SMSPredefineObj.SMSCount = Convert.ToInt16(Convert.ToInt16(msgLen / 160) + 1);
                    }
                    SMSPredefineList.Add(SMSPredefineObj);
                }
            }
            catch (Exception ex)
            {
                // Logged; partial list returned.
                Log.Error(ex, ex.Message);
            }

            return SMSPredefineList;
        }

        /// <summary>
        /// Returns the raw DataSet for employee appointments, sending FirstAppointmentId and
        /// LastAppointmentId as two BigInt values along with the template.
        /// </summary>
        public async Task<DataSet> GetAppointmentList(SMSPredefine SetupObject)
        {
            DataSet DataSetObject = new DataSet();
            string SqlQuery = "sAlert.pAppointmentEmployeeGet";

            try
            {

                // No OrgId is sent here; the two appointment ids and the template are the only
                // inputs.
                DataSetObject = await clConnObj.getDataSetAsync(SqlQuery, CommandType.StoredProcedure, new[]
                {
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar,SetupObject.Template),
                    clConnObj.GetSqlParam("@rFirstAppointmentId", SqlDbType.BigInt, SetupObject.FirstAppointmentId.ToString()),
                    clConnObj.GetSqlParam("@rLastAppointmentId", SqlDbType.BigInt, SetupObject.LastAppointmentId.ToString())
                });

            }
            catch (Exception ex)
            {
                // On failure the empty DataSet is returned.
                Log.Error(ex, ex.Message);
            }

            return DataSetObject;
        }
        /// <summary>
        /// Runs the PME due-list procedure with a caller-supplied string and the template from
        /// SMSPredefineData; the string is passed through unchanged as NVarChar.
        /// </summary>
        public async Task<DataSet> GetPMEDueList(string str, SMSPredefine SMSPredefineData)
        {
            DataSet DataSetObject = new DataSet();
            string SqlQuery = "sAlert.pGetPMEDueListById";

            try
            {
                // str is not parsed or checked here, so its format must be whatever
                // sAlert.pGetPMEDueListById expects.
                DataSetObject = await clConnObj.getDataSetAsync(SqlQuery, CommandType.StoredProcedure, new[]
                {
                    clConnObj.GetSqlParam("@rStr", SqlDbType.NVarChar,str),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar,SMSPredefineData.Template)
                });

            }
            catch (Exception ex)
            {
                // Logged; the empty DataSet stands in for any failure.
                Log.Error(ex, ex.Message);
            }

            return DataSetObject;
        }

        /// <summary>
        /// Returns the scheduler DataSet for employee appointments on one date, taken from ToDate,
        /// for an organisation, mail subject and template.
        /// </summary>
        public async Task<DataSet> GetAppointmentEmployeeSchedulerDataSet(SMSPredefine SetupObject)
        {
            DataSet DataSetObject = new DataSet();
            string SqlQuery = "sAlert.pAppointmentEmployeeSchedulerGet";

            try
            {

                // ToDate is sent day-only as @rAppointmentDate, so all appointments on that
                // calendar day are in scope for the procedure.
                DataSetObject = await clConnObj.getDataSetAsync(SqlQuery, CommandType.StoredProcedure, new[]
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rMailSubject", SqlDbType.NVarChar,SetupObject.MailSubject),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar,SetupObject.Template),
                    clConnObj.GetSqlParam("@rAppointmentDate", SqlDbType.Date,SetupObject.ToDate.ToString("yyyy-MM-dd"))
                });
            }
            catch (Exception ex)
            {
                // Logged; the empty DataSet is returned.
                Log.Error(ex, ex.Message);
            }

            return DataSetObject;
        }
        /// <summary>
        /// Returns template rows for one employee examination. ExaminationId is typed Int here,
        /// while the event template methods type it BigInt.
        /// </summary>
        public async Task<DataSet> GetEmployeeExamination(SMSPredefine SetupObject)
        {
            DataSet DataSetObject = new DataSet();
            string SqlQuery = "sAlert.pEmployeeExaminationGet";

            try
            {

                // MailSubject is sent under the name @rSubject for this procedure.
                DataSetObject = await clConnObj.getDataSetAsync(SqlQuery, CommandType.StoredProcedure, new[]
                {
                    clConnObj.GetSqlParam("@rExaminationId", SqlDbType.Int, SetupObject.ExaminationId.ToString()),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar,SetupObject.Template),
                    clConnObj.GetSqlParam("@rSubject", SqlDbType.NVarChar,SetupObject.MailSubject)
                });
            }
            catch (Exception ex)
            {
                // Logged; the empty DataSet is returned on failure.
                Log.Error(ex, ex.Message);
            }

            return DataSetObject;
        }
        /// <summary>
        /// Gets event template rows for a fitness certificate. SourceId is passed as the
        /// certificate id.
        /// </summary>
        public async Task<DataSet> GetEventTemplateForFitnessCertificate(SMSPredefine SetupObject, int EventId)
        {
            DataSet DataSetObject = new DataSet();
            string SqlQuery = "[sAlert].[pEventTemplateGetForFitnessCertificate]";

            try
            {

                // SourceId becomes @rFitnessCertificateId as BigInt text; no user id is sent for
                // this event.
                DataSetObject = await clConnObj.getDataSetAsync(SqlQuery, CommandType.StoredProcedure, new[]
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rFitnessCertificateId", SqlDbType.BigInt, SetupObject.SourceId.ToString()),
                    clConnObj.GetSqlParam("@rMailSubject", SqlDbType.NVarChar, SetupObject.MailSubject),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, SetupObject.Template),
                    clConnObj.GetSqlParam("@rEventId", SqlDbType.NVarChar, EventId),
                });
            }
            catch (Exception ex)
            {
                // Logged; the empty DataSet is returned.
                Log.Error(ex, ex.Message);
            }

            return DataSetObject;
        }

        /// <summary>
        /// Gets mail rows for a newly added incident report. SourceId is passed as the report id,
        /// together with the acting user.
        /// </summary>
        public async Task<DataSet> GetEventTemplateForInitialIncidentReportADD(SMSPredefine SetupObject, int EventId)
        {
            DataSet DataSetObject = new DataSet();
            string SqlQuery = "[sAlert].[pIncidentReportSubmissionADDTimeMAil]";

            try
            {

                // Report id comes from SourceId here, whereas the edit variants below take it from
                // IIRNo.
                DataSetObject = await clConnObj.getDataSetAsync(SqlQuery, CommandType.StoredProcedure, new[]
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rIncidentReportId", SqlDbType.BigInt, SetupObject.SourceId.ToString()),
                    clConnObj.GetSqlParam("@rMailSubject", SqlDbType.NVarChar, SetupObject.MailSubject),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, SetupObject.Template),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SetupObject.UserId.ToString()),
                    clConnObj.GetSqlParam("@rEventId", SqlDbType.NVarChar, EventId),
                });
            }
            catch (Exception ex)
            {
                // Logged; the empty DataSet is returned.
                Log.Error(ex, ex.Message);
            }

            return DataSetObject;
        }

        /// <summary>
        /// Gets mail rows for an edited incident report, using IIRNo as the report id.
        /// </summary>
        public async Task<DataSet> GetEventTemplateForInitialIncidentReportEdit(SMSPredefine SetupObject, int EventId)
        {
            DataSet DataSetObject = new DataSet();
            string SqlQuery = "[sAlert].[PincidentreportsubmissionEdittimemail]";

            try
            {

                // Same parameter set as the add variant, except that @rIncidentReportId is filled
                // from IIRNo.
                DataSetObject = await clConnObj.getDataSetAsync(SqlQuery, CommandType.StoredProcedure, new[]
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rIncidentReportId", SqlDbType.BigInt, SetupObject.IIRNo.ToString()),
                    clConnObj.GetSqlParam("@rMailSubject", SqlDbType.NVarChar, SetupObject.MailSubject),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, SetupObject.Template),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SetupObject.UserId.ToString()),
                    clConnObj.GetSqlParam("@rEventId", SqlDbType.NVarChar, EventId),
                });
            }
            catch (Exception ex)
            {
                // Logged; the empty DataSet is returned.
                Log.Error(ex, ex.Message);
            }

            return DataSetObject;
        }

        /// <summary>
        /// Same inputs as the edit variant, sent to the edit-or-update mail procedure.
        /// </summary>
        public async Task<DataSet> GetEventTemplateForInitialIncidentReportEditorUpdate(SMSPredefine SetupObject, int EventId)
        {
            DataSet DataSetObject = new DataSet();
            string SqlQuery = "[sAlert].[PincidentreportsubmissionEditmailorupdate]";

            try
            {

                // IIRNo, UserId and EventId identify the report, actor and event.
                DataSetObject = await clConnObj.getDataSetAsync(SqlQuery, CommandType.StoredProcedure, new[]
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rIncidentReportId", SqlDbType.BigInt, SetupObject.IIRNo.ToString()),
                    clConnObj.GetSqlParam("@rMailSubject", SqlDbType.NVarChar, SetupObject.MailSubject),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, SetupObject.Template),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SetupObject.UserId.ToString()),
                    clConnObj.GetSqlParam("@rEventId", SqlDbType.NVarChar, EventId),
                });
            }
            catch (Exception ex)
            {
                // Logged; the empty DataSet is returned.
                Log.Error(ex, ex.Message);
            }

            return DataSetObject;
        }

        /// <summary>
        /// Gets mail rows for assigning an investigation team. The team member and reviewer id
        /// collections are flattened to comma-separated strings before being sent.
        /// </summary>
        public async Task<DataSet> GetEventTemplateForAssignInvestigationTeam(SMSPredefine SetupObject, int EventId)
        {
            DataSet DataSetObject = new DataSet();
            string SqlQuery = "[sAlert].[PAssignInvestigationTeamMail]";

            try
            {
                // string.Join with "," turns, for example, ids 12, 40 and 7 into "12,40,7". An
                // empty collection becomes "", and a single id has no comma.
                string TeamMembersEmployeeIdsCommaSeparated = string.Join(",", SetupObject.TeamMembersEmployeeIds);
                // Reviewer ids are joined the same way and sent as a separate parameter.
                string ReviewersEmployeeIdsCommaSeparated = string.Join(",", SetupObject.ReviewersEmployeeIds);
                // The team leader code and escalation point go in as VarChar, while the joined id
                // lists go in as NVarChar.
                DataSetObject = await clConnObj.getDataSetAsync(SqlQuery, CommandType.StoredProcedure, new[]
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rIncidentReportId", SqlDbType.BigInt, SetupObject.IIRNo.ToString()),
                    clConnObj.GetSqlParam("@rMailSubject", SqlDbType.NVarChar, SetupObject.MailSubject),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, SetupObject.Template),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SetupObject.UserId.ToString()),
                    clConnObj.GetSqlParam("@rEventId", SqlDbType.NVarChar, EventId),
                    clConnObj.GetSqlParam("@rCFTLeaderEmployeeCode", SqlDbType.VarChar, SetupObject.CFTLeaderEmployeeCode),
                    clConnObj.GetSqlParam("@rEscalationPoint", SqlDbType.VarChar, SetupObject.EscalationPoint),
                    clConnObj.GetSqlParam("@rTeamMembersEmployeeIds", SqlDbType.NVarChar, TeamMembersEmployeeIdsCommaSeparated),
                    clConnObj.GetSqlParam("@rReviewersEmployeeIds", SqlDbType.NVarChar, ReviewersEmployeeIdsCommaSeparated),
                });
            }
            catch (Exception ex)
            {
                // Logged; the empty DataSet is returned.
                Log.Error(ex, ex.Message);
            }

            return DataSetObject;
        }

        /// <summary>
        /// Gets recipient rows for an issued permit. It takes plain arguments instead of an
        /// SMSPredefine: template id, template text, subject and domain name.
        /// </summary>
        public async Task<DataSet> GetAllEmailForIssuePermit(long templateId, string template, string mailSubject, string domainName)
        {
            DataSet DataSetObject = new DataSet();
            string SqlQuery = "[sPermit].[pGetAllEmailForIssuePermit]";

            try
            {

                // templateId is sent as BigInt text, and domainName is passed through unchanged.
                DataSetObject = await clConnObj.getDataSetAsync(SqlQuery, CommandType.StoredProcedure, new[]
                {
                    clConnObj.GetSqlParam("@rTemplateId", SqlDbType.BigInt, templateId.ToString()),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, template),
                    clConnObj.GetSqlParam("@rMailSubject", SqlDbType.NVarChar, mailSubject),
                    clConnObj.GetSqlParam("@rDomainName", SqlDbType.NVarChar, domainName),
                });
            }
            catch (Exception ex)
            {
                // Logged; the empty DataSet is returned.
                Log.Error(ex, ex.Message);
            }

            return DataSetObject;
        }

        /// <summary>
        /// Same four inputs as the issue-permit method, sent to the update-request procedure.
        /// </summary>
        public async Task<DataSet> GetEmailUpdateRequestPermit(long templateId, string template, string mailSubject, string domainName)
        {
            DataSet DataSetObject = new DataSet();
            string SqlQuery = "[sPermit].[pGetEmailUpdateRequestPermit]";

            try
            {

                // The parameter list matches the issue-permit call, so both procedures receive the
                // same template data.
                DataSetObject = await clConnObj.getDataSetAsync(SqlQuery, CommandType.StoredProcedure, new[]
                {
                    clConnObj.GetSqlParam("@rTemplateId", SqlDbType.BigInt, templateId.ToString()),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, template),
                    clConnObj.GetSqlParam("@rMailSubject", SqlDbType.NVarChar, mailSubject),
                    clConnObj.GetSqlParam("@rDomainName", SqlDbType.NVarChar, domainName),
                });
            }
            catch (Exception ex)
            {
                // Logged; the empty DataSet is returned.
                Log.Error(ex, ex.Message);
            }

            return DataSetObject;
        }

        //pGetAllEmailForStage1Approval
        public async Task<DataSet> GetAllEmailForStageOneApproval(long templateId, string template, string mailSubject, string domainName, int step)
        {
            // Adds an integer step to the usual permit inputs, so the stage-one procedure receives
            // which approval step is being mailed.
            DataSet DataSetObject = new DataSet();
            string SqlQuery = "[sPermit].[pGetAllEmailForStage1Approval]";

            try
            {

                // step is sent as Int text alongside the template id, template, subject and
                // domain.
                DataSetObject = await clConnObj.getDataSetAsync(SqlQuery, CommandType.StoredProcedure, new[]
                {
                    clConnObj.GetSqlParam("@rTemplateId", SqlDbType.BigInt, templateId.ToString()),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, template),
                    clConnObj.GetSqlParam("@rMailSubject", SqlDbType.NVarChar, mailSubject),
                    clConnObj.GetSqlParam("@rDomainName", SqlDbType.NVarChar, domainName),
                    clConnObj.GetSqlParam("@rStep", SqlDbType.Int, step.ToString()),
                });
            }
            catch (Exception ex)
            {
                // Logged; the empty DataSet is returned.
                Log.Error(ex, ex.Message);
            }

            return DataSetObject;
        }

        //pGetAllEmailForStageTwoApproval
        public async Task<DataSet> GetAllEmailForStageTwoApproval(long templateId, string template, string mailSubject, string domainName, int step)
        {
            // Same five inputs as the stage-one method, sent to the stage-two approval procedure.
            DataSet DataSetObject = new DataSet();
            string SqlQuery = "[sPermit].[pGetAllEmailForStageTwoApproval]";

            try
            {

                // The parameter list matches stage one, including @rStep.
                DataSetObject = await clConnObj.getDataSetAsync(SqlQuery, CommandType.StoredProcedure, new[]
                {
                    clConnObj.GetSqlParam("@rTemplateId", SqlDbType.BigInt, templateId.ToString()),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, template),
                    clConnObj.GetSqlParam("@rMailSubject", SqlDbType.NVarChar, mailSubject),
                    clConnObj.GetSqlParam("@rDomainName", SqlDbType.NVarChar, domainName),
                    clConnObj.GetSqlParam("@rStep", SqlDbType.Int, step.ToString()),
                });
            }
            catch (Exception ex)
            {
                // Logged; the empty DataSet is returned.
                Log.Error(ex, ex.Message);
            }

            return DataSetObject;
        }

        //pGetAllEmailForFinalStageApproval
        public async Task<DataSet> GetAllEmailForFinalStageApproval(long templateId, string template, string mailSubject, string domainName)
        {
            // Final-stage approval mail rows. No step parameter is sent here, unlike the stage-one
            // and stage-two calls.
            DataSet DataSetObject = new DataSet();
            string SqlQuery = "[sPermit].[pGetAllEmailForFinalStageApproval]";

            try
            {

                // Sends only template id, template, subject and domain.
                DataSetObject = await clConnObj.getDataSetAsync(SqlQuery, CommandType.StoredProcedure, new[]
                {
                    clConnObj.GetSqlParam("@rTemplateId", SqlDbType.BigInt, templateId.ToString()),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, template),
                    clConnObj.GetSqlParam("@rMailSubject", SqlDbType.NVarChar, mailSubject),
                    clConnObj.GetSqlParam("@rDomainName", SqlDbType.NVarChar, domainName),
                });
            }
            catch (Exception ex)
            {
                // Logged; the empty DataSet is returned.
                Log.Error(ex, ex.Message);
            }

            return DataSetObject;
        }

        //pGetAllExtendPermitRequestMail
        public async Task<DataSet> GetAllExtendPermitRequestMail(long templateId, string template, string mailSubject, string domainName)
        {
            // Mail rows for a permit extension request, with the same four inputs as the
            // issue-permit call.
            DataSet DataSetObject = new DataSet();
            string SqlQuery = "[sPermit].[pGetAllExtendPermitRequestMail]";

            try
            {

                // The parameter list is identical to the final-stage call.
                DataSetObject = await clConnObj.getDataSetAsync(SqlQuery, CommandType.StoredProcedure, new[]
                {
                    clConnObj.GetSqlParam("@rTemplateId", SqlDbType.BigInt, templateId.ToString()),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, template),
                    clConnObj.GetSqlParam("@rMailSubject", SqlDbType.NVarChar, mailSubject),
                    clConnObj.GetSqlParam("@rDomainName", SqlDbType.NVarChar, domainName),
                });
            }
            catch (Exception ex)
            {
                // Logged; the empty DataSet is returned.
                Log.Error(ex, ex.Message);
            }

            return DataSetObject;
        }

        /// <summary>
        /// Mail rows for approving a sick-leave request, keyed by SickleaveRequestId.
        /// </summary>
        public async Task<DataSet> sAlertpEventTemplateGetForApprovesickleave(SMSPredefine SetupObject, int EventId)
        {
            DataSet DataSetObject = new DataSet();
            string SqlQuery = "[sAlert].[pEventTemplateGetForApprovesickleave]";

            try
            {

                // SickleaveRequestId is sent as BigInt text; no user id is passed.
                DataSetObject = await clConnObj.getDataSetAsync(SqlQuery, CommandType.StoredProcedure, new[]
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSickleaveRequestId", SqlDbType.BigInt, SetupObject.SickleaveRequestId.ToString()),
                    clConnObj.GetSqlParam("@rMailSubject", SqlDbType.NVarChar, SetupObject.MailSubject),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, SetupObject.Template),
                    clConnObj.GetSqlParam("@rEventId", SqlDbType.NVarChar, EventId),
                });
            }
            catch (Exception ex)
            {
                // Logged; the empty DataSet is returned.
                Log.Error(ex, ex.Message);
            }

            return DataSetObject;
        }

        /// <summary>
        /// Same inputs as the approval method, sent to the one-month sick-leave request procedure.
        /// </summary>
        public async Task<DataSet> sAlertpEventTemplateOnemonthsickleaveRequest(SMSPredefine SetupObject, int EventId)
        {
            DataSet DataSetObject = new DataSet();
            string SqlQuery = "[sAlert].[pEventTemplateOnemonthsickleaveRequest]";

            try
            {

                // The parameter set matches the approval call exactly.
                DataSetObject = await clConnObj.getDataSetAsync(SqlQuery, CommandType.StoredProcedure, new[]
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSickleaveRequestId", SqlDbType.BigInt, SetupObject.SickleaveRequestId.ToString()),
                    clConnObj.GetSqlParam("@rMailSubject", SqlDbType.NVarChar, SetupObject.MailSubject),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, SetupObject.Template),
                    clConnObj.GetSqlParam("@rEventId", SqlDbType.NVarChar, EventId),
                });
            }
            catch (Exception ex)
            {
                // Logged; the empty DataSet is returned.
                Log.Error(ex, ex.Message);
            }

            return DataSetObject;
        }

        /// <summary>
        /// One-month sick-leave request mail for the department admin, with the same sick-leave
        /// inputs.
        /// </summary>
        public async Task<DataSet> sAlertpEventTemplateOnemonthsickleaveRequestToDepartmentAdmin(SMSPredefine SetupObject, int EventId)
        {
            DataSet DataSetObject = new DataSet();
            string SqlQuery = "[sAlert].[pEventTemplateOnemonthsickleaveRequestToDepartmentAdmin]";

            try
            {

                // Only the procedure differs from the previous method; the parameters are the
                // same.
                DataSetObject = await clConnObj.getDataSetAsync(SqlQuery, CommandType.StoredProcedure, new[]
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSickleaveRequestId", SqlDbType.BigInt, SetupObject.SickleaveRequestId.ToString()),
                    clConnObj.GetSqlParam("@rMailSubject", SqlDbType.NVarChar, SetupObject.MailSubject),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, SetupObject.Template),
                    clConnObj.GetSqlParam("@rEventId", SqlDbType.NVarChar, EventId),
                });
            }
            catch (Exception ex)
            {
                // Logged; the empty DataSet is returned.
                Log.Error(ex, ex.Message);
            }

            return DataSetObject;
        }

        /// <summary>
        /// Sick-leave approval mail for the department admin, with the same sick-leave inputs.
        /// </summary>
        public async Task<DataSet> sAlertpEventTemplateApprovesickleaveToDepartmentAdmin(SMSPredefine SetupObject, int EventId)
        {
            DataSet DataSetObject = new DataSet();
            string SqlQuery = "[sAlert].[pEventTemplateApprovesickleaveToDepartmentAdmin]";

            try
            {

                // The parameters match the other three sick-leave methods.
                DataSetObject = await clConnObj.getDataSetAsync(SqlQuery, CommandType.StoredProcedure, new[]
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSickleaveRequestId", SqlDbType.BigInt, SetupObject.SickleaveRequestId.ToString()),
                    clConnObj.GetSqlParam("@rMailSubject", SqlDbType.NVarChar, SetupObject.MailSubject),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, SetupObject.Template),
                    clConnObj.GetSqlParam("@rEventId", SqlDbType.NVarChar, EventId),
                });
            }
            catch (Exception ex)
            {
                // Logged; the empty DataSet is returned.
                Log.Error(ex, ex.Message);
            }

            return DataSetObject;
        }
        /// <summary>
        /// Mail rows for survey assignments. strAssignSurveyDetailXml is passed through as NVarChar
        /// text.
        /// </summary>
        public async Task<DataSet> sAlertpEventTemplateAssignSurveyMaster(SMSPredefine SetupObject, int EventId)
        {
            DataSet DataSetObject = new DataSet();
            string SqlQuery = "[sAlert].[pEventTemplateAssignSurveyMaster]";

            try
            {

                // The detail string is not built or checked here; its content must match what the
                // procedure parses.
                DataSetObject = await clConnObj.getDataSetAsync(SqlQuery, CommandType.StoredProcedure, new[]
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, SetupObject.Template),
                    clConnObj.GetSqlParam("@rstrAssignSurveyDetailXml", SqlDbType.NVarChar, SetupObject.strAssignSurveyDetailXml),
                    clConnObj.GetSqlParam("@rMailSubject", SqlDbType.NVarChar, SetupObject.MailSubject),
                    clConnObj.GetSqlParam("@rEventId", SqlDbType.NVarChar, EventId),
                });
            }
            catch (Exception ex)
            {
                // Logged; the empty DataSet is returned.
                Log.Error(ex, ex.Message);
            }

            return DataSetObject;
        }
        /// <summary>
        /// Mail rows for a stock inward request, using the sProcurement schema. FirstAppointmentId
        /// is passed as the request id.
        /// </summary>
        public async Task<DataSet> sAlertpEventTemplateStockInwardRequest(SMSPredefine SetupObject, int EventId)
        {
            DataSet DataSetObject = new DataSet();
            string SqlQuery = "[sProcurement].[pStockInwardRequestGetForEventTempate]";

            try
            {

                // Username and VendorId are converted with ToString inside the try. A null
                // Username throws, and the empty DataSet is returned.
                DataSetObject = await clConnObj.getDataSetAsync(SqlQuery, CommandType.StoredProcedure, new[]
                {
                    clConnObj.GetSqlParam("@rid", SqlDbType.Int, SetupObject.FirstAppointmentId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, SetupObject.Template),
                    clConnObj.GetSqlParam("@rMailSubject", SqlDbType.NVarChar, SetupObject.MailSubject),
                    clConnObj.GetSqlParam("@rEventId", SqlDbType.NVarChar, EventId),
                    clConnObj.GetSqlParam("@rUsername", SqlDbType.NVarChar, SetupObject.Username.ToString()),
                    clConnObj.GetSqlParam("@rVendorId", SqlDbType.NVarChar, SetupObject.VendorId.ToString()),
                });
            }
            catch (Exception ex)
            {
                // Logged; the empty DataSet is returned.
                Log.Error(ex, ex.Message);
            }

            return DataSetObject;
        }
        /// <summary>
        /// Picks one of two hospitalisation doctor mail procedures by the hospitalAssignbutton
        /// flag: true uses the assign-button variant, false the assignment variant.
        /// </summary>
        public async Task<DataSet> sAlertpEventTemplateDoctorAssign(SMSPredefine SetupObject, int EventId)
        {
            DataSet DataSetObject = new DataSet();
            // The choice is made before the try; reading a bool cannot throw, so the procedure
            // name is always set.
            var query = (SetupObject.hospitalAssignbutton)? "[sHospitalization].[pHospitalizationDoctorMailGetAssignButton]":"[sHospitalization].[pHospitalizationDoctorAssignmentMailGet]";

            try
            {
                // Null Template and MailSubject become empty strings. OrgId and EventId are passed
                // without ToString, and MultipleIds is converted with ToString as the intimation
                // detail id list.
                DataSetObject = await clConnObj.getDataSetAsync(query, CommandType.StoredProcedure, new[]
               {
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SetupObject.OrgId),
                        clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, SetupObject.Template ?? string.Empty),
                        clConnObj.GetSqlParam("@rMailSubject", SqlDbType.NVarChar, SetupObject.MailSubject ?? string.Empty),
                        clConnObj.GetSqlParam("@rIntimationDetailIds", SqlDbType.NVarChar, SetupObject.MultipleIds.ToString()),
                        clConnObj.GetSqlParam("@rEventId", SqlDbType.Int, EventId)
                });
            }
            catch (Exception ex)
            {
                 // The log message carries the method name ahead of the exception message.
                 Log.Error(ex, $"Error in sAlertpEventTemplateDoctorAssign: {ex.Message}");
            }

            return DataSetObject;
        }

        /// <summary>
        /// Chooses between two annual health check-up ticket procedures: the all-doctor variant
        /// when SourceEvent is "scheduler" in any letter case, otherwise the single variant.
        /// </summary>
        public async Task<DataSet> GetAnnualHealthCheckupTicketAssigned(SMSPredefine SetupObject, int EventId)
        {
            DataSet DataSetObject = new DataSet();
            // This runs outside the try, so a null SourceEvent throws NullReferenceException
            // straight to the caller instead of being logged. "Scheduler" and "SCHEDULER" both
            // select the all-doctor procedure.
            var query = (SetupObject.SourceEvent.ToLower() =="scheduler") ? "[sExamination].[pGetAnnualHealthCheckupTicketAssignedAllDoctor]" : "[sExamination].[pGetAnnualHealthCheckupTicketAssigned]";

            try
            {
                // MultipleIds is sent as text under @rProviderAppointmentIds. Null Template and
                // MailSubject are replaced by empty strings.
                DataSetObject = await clConnObj.getDataSetAsync(query, CommandType.StoredProcedure, new[]
               {
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SetupObject.OrgId),
                        clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, SetupObject.Template ?? string.Empty),
                        clConnObj.GetSqlParam("@rMailSubject", SqlDbType.NVarChar, SetupObject.MailSubject ?? string.Empty),
                        clConnObj.GetSqlParam("@rProviderAppointmentIds", SqlDbType.NVarChar, SetupObject.MultipleIds.ToString()),
                        clConnObj.GetSqlParam("@rEventId", SqlDbType.Int, EventId)
                });
            }
            catch (Exception ex)
            {
                 // The log message names this method before the exception text.
                 Log.Error(ex, $"Error in GetAnnualHealthCheckupTicketAssigned: {ex.Message}");
            }

            return DataSetObject;
        }


        /// <summary>
        /// Gets the requested-appointment mail details from plain arguments. OrgId and EventId are
        /// shorts, sent as SmallInt.
        /// </summary>
        public async Task<DataSet> GetAppointmentRequestedMailDetail(long appointmentId,short OrgId,short EventId)
        {
            DataSet DataSetObject = new DataSet();
            string Query = "[sExamination].[pGetAppointmentRequestedMailDetail]";

            try
            {
                // Each argument is sent as its ToString text, and the appointment id as BigInt.
                DataSetObject = await clConnObj.getDataSetAsync(Query, CommandType.StoredProcedure, new[]
               {
                        clConnObj.GetSqlParam("@rAppointmentId", SqlDbType.BigInt, appointmentId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId.ToString()),
                       clConnObj.GetSqlParam("@rEventId", SqlDbType.SmallInt, EventId.ToString())
                });
            }
            catch (Exception ex)
            {
                 // Logged with the method name; the empty DataSet is returned.
                 Log.Error(ex, $"Error in GetAppointmentRequestedMailDetail: {ex.Message}");
            }

            return DataSetObject;
        }


        /// <summary>
        /// Mail rows for consultation feedback. SourceId is passed as the consultation id, together
        /// with the acting user.
        /// </summary>
        public async Task<DataSet> GetEventTemplateForConsultationFeedback(SMSPredefine SetupObject, int EventId)
        {
            DataSet DataSetObject = new DataSet();
            string SqlQuery = "[sAlert].[pEventTemplateGetForConsultationFeedback]";

            try
            {

                // SourceId becomes @rConsultationId as BigInt text, and EventId is passed as an
                // int under NVarChar.
                DataSetObject = await clConnObj.getDataSetAsync(SqlQuery, CommandType.StoredProcedure, new[]
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rConsultationId", SqlDbType.BigInt, SetupObject.SourceId.ToString()),
                    clConnObj.GetSqlParam("@rMailSubject", SqlDbType.NVarChar, SetupObject.MailSubject),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, SetupObject.Template),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SetupObject.UserId.ToString()),
                    clConnObj.GetSqlParam("@rEventId", SqlDbType.NVarChar, EventId),
                });
            }
            catch (Exception ex)
            {
                // Logged; the empty DataSet is returned.
                Log.Error(ex, ex.Message);
            }

            return DataSetObject;
        }


        /// <summary>
        /// Mail rows for an observation submission. SourceId, user and event are passed under
        /// generic names.
        /// </summary>
        public async Task<DataSet> GetEventTemplateObservationSubmissionEmail(SMSPredefine SetupObject, int EventId)
        {
            DataSet DataSetObject = new DataSet();
            string SqlQuery = "[sAlert].[pEventTemplateObservationSubmissionEmail]";

            try
            {

                // SourceId is sent as @rSourceId rather than under a named entity id.
                DataSetObject = await clConnObj.getDataSetAsync(SqlQuery, CommandType.StoredProcedure, new[]
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, SetupObject.SourceId.ToString()),
                    clConnObj.GetSqlParam("@rMailSubject", SqlDbType.NVarChar, SetupObject.MailSubject),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, SetupObject.Template),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SetupObject.UserId.ToString()),
                    clConnObj.GetSqlParam("@rEventId", SqlDbType.NVarChar, EventId),
                });
            }
            catch (Exception ex)
            {
                // Logged; the empty DataSet is returned.
                Log.Error(ex, ex.Message);
            }

            return DataSetObject;
        }


        /// <summary>
        /// Closure counterpart of the observation submission method, with identical parameters sent
        /// to the closure procedure.
        /// </summary>
        public async Task<DataSet> GetEventTemplateObservationClosureEmail(SMSPredefine SetupObject, int EventId)
        {
            DataSet DataSetObject = new DataSet();
            string SqlQuery = "[sAlert].[pEventTemplateObservationClosureEmail]";

            try
            {

                // The parameters match the submission call one for one.
                DataSetObject = await clConnObj.getDataSetAsync(SqlQuery, CommandType.StoredProcedure, new[]
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, SetupObject.SourceId.ToString()),
                    clConnObj.GetSqlParam("@rMailSubject", SqlDbType.NVarChar, SetupObject.MailSubject),
                    clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, SetupObject.Template),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SetupObject.UserId.ToString()),
                    clConnObj.GetSqlParam("@rEventId", SqlDbType.NVarChar, EventId),
                });
            }
            catch (Exception ex)
            {
                // Logged; the empty DataSet is returned on failure.
                Log.Error(ex, ex.Message);
            }

            return DataSetObject;
        }
    }
}
