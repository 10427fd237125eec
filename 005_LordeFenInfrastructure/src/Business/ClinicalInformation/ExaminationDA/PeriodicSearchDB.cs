/*
 * Backs the periodic examination screens: it loads the lookup lists used as filters, the
 * department list for chosen department groups, and alert template text. It also adds selected
 * employees to a setup's freeze list and sends custom email or SMS to selected employees or email
 * to their department heads. The class keeps only the injected connection strings, app settings
 * and configuration. Every helper object is built from these on each property read, and the user's
 * org, location, store location and user id come from the session helper at call time. The
 * department-head path queries ExaminationDB, then calls SendExternalEmail once per returned row,
 * which reads mail settings and event recipients through PMESchedulingEventDetailGet. Failures are
 * logged with Serilog and turned into null, a partly filled object or a status-code dictionary
 * rather than thrown.
 */
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Component.Alert.AlertNotification;
using LordeFen.Infrastructure.Component.Alert.AlertProcessor;
using LordeFen.Infrastructure.Helper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    /// <summary>
    /// Each public method opens its own connection helper through clConnObj, so calls share no
    /// state beyond the three injected values.
    /// </summary>
    public class PeriodicSearchDB
    {
        //Data Variables
        #region DataVariables

        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Passed on to the helper objects built below; no method reads it directly.
        /// </summary>
        private readonly IOptions<AppSettings> appSettingsProperties;
        /// <summary>
        /// Used only when building AlertNotification.
        /// </summary>
        private readonly IConfiguration configuration;

        #endregion
        /// <summary>
        /// Stores the injected values as given; nothing is read or checked until a method runs.
        /// </summary>
        public PeriodicSearchDB(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options, Microsoft.Extensions.Configuration.IConfiguration _configuration)
        {
            strConnectionString = _strConnectionString;
            appSettingsProperties = options;
            configuration = _configuration;
        }
        /// <summary>
        /// Each read constructs a new clConn from the stored connection strings, so two uses of
        /// clConnObj in one method work on separate objects.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        public CriteriaGroupDB criteriaGroupDB
        {
            get { return new CriteriaGroupDB(strConnectionString, appSettingsProperties); }
        }

        public ExaminationDB examinationDB
        {
            get { return new ExaminationDB(strConnectionString, appSettingsProperties); }
        }

        /// <summary>
        /// A new SendAlertRecipient per read, so every queued email and log task in
        /// LoadMailtoEmployeeClicked gets its own instance.
        /// </summary>
        public SendAlertRecipient _sendAlertRecipient
        {
            get { return new SendAlertRecipient(strConnectionString, appSettingsProperties); }
        }
        /// <summary>
        /// A new AlertNotification per read; each SMS task below builds its own when it runs.
        /// </summary>
        public AlertNotification _AlertNotification
        {
            get { return new AlertNotification(strConnectionString, configuration, appSettingsProperties); }
        }

        /// <summary>
        /// Fills the ten lookup lists of a CriteriaGroup from one batched query. On any failure the
        /// error is logged and the object is still returned: lists filled before the failure are
        /// kept, and later ones keep whatever a new CriteriaGroup gives them.
        /// </summary>
        public async Task<CriteriaGroup> GetCheckBoxListsData()
        {
            CriteriaGroup criteriaGroup = new CriteriaGroup();
            try
            {
                #region Dropdown Setups
                string strSQL = string.Empty;
                // Default form of the first statement: every non-obsolete department group of the
                // user's org, ordered by title.
                strSQL = "Select Id ,Title from sCommon.tDepartmentGroupMaster WHERE IsObsolete=@rIsObsolete AND OrgId=@rOrgId order by title";
                // bool.Parse throws unless the configured text is true or false (in any case), and
                // that exception ends in the catch below, leaving every list unfilled.
                if (bool.Parse(ConfigurationHelper.GetUserConfigurationValue("sHrm.DepartmentGroupLocationWise")))
                {
                    // Location-wise form keeps only groups linked to the user's LocationId through
                    // tLocationDepartmentGroup. It must stay the first statement, because the
                    // first result set is read as department groups.
                    strSQL = @" Select Id ,Title from sCommon.tDepartmentGroupMaster DGM inner join sHrm.tLocationDepartmentGroup LDG On LDG.DepartmentGroupId=DGM.id and LDG.LocationId=@rLocationId WHERE IsObsolete=@rIsObsolete AND OrgId=@rOrgId order by title";
                }
                // The remaining nine statements are appended into the same batch, separated by
                // spaces. Their order decides which result each ObjectN holds: 2 target groups, 3
                // process types, 4 genders, 5 employee types, 6 grades, 7 designations, 8 store
                // locations, 9 companies, 10 rounds.
                strSQL = strSQL + " select Id ,Title from sHrm.tTargetGroupMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";
                strSQL = strSQL + " select Id ,Title from sCommon.tProcessTypeMaster where IsObsolete = @rIsObsolete";
                strSQL = strSQL + " select Id ,Title from sCommon.tGenderMaster where IsObsolete = @rIsObsolete";
                strSQL = strSQL + " select Id ,Title from sHrm.tEmployeeTypeMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";
                strSQL = strSQL + " select Id,Title from sHrm.tGradeMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";
                strSQL = strSQL + " select Id,Title from sHrm.tEmployeeDesignationMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";
                // Store locations are limited to the user's LocationId, not to the org.
                strSQL = strSQL + " select Id,Title from sIp.tStoreLocationMaster where IsObsolete = @rIsObsolete and LocationId = @rLocationId ORDER BY Title";
                strSQL = strSQL + " SELECT Id,Title from sHrm.tEmployeeCompanyMaster WHERE IsObsolete = @rIsObsolete AND OrgId = @rOrgId  order by Title";
                // @rIsObsolete also fills the IsClosed test, so only open, non-obsolete setups
                // with SubTypeId 1 at the user's store location are listed, highest RoundNumber
                // first.
                strSQL = strSQL + " select Id,Title from sExamination.tSetupMaster where IsObsolete = @rIsObsolete and IsClosed = @rIsObsolete AND SubTypeId=1 and StoreLocationId = @rStoreLocationId order by RoundNumber desc";

                // One MapItem per result set, named Object1 to Object10, each turning rows into
                // CommonIDTitle<int, String> through "ToList". Keep the loop bound equal to the
                // number of SELECT statements, because each ObjectN below is read by position.
                List<MapItem> lstMapItem = new List<MapItem>();
                for (int i = 1; i <= 10; i++)
                {
                    lstMapItem.Add(new MapItem(typeof(CommonIDTitle<int, String>), "ToList", "Object" + i.ToString()));
                }
                // The result is dynamic, so ObjectN members are resolved only when read, and a
                // missing one throws at that point into the catch. All four parameters are shared
                // by every statement in the batch. @rIsObsolete is "0", and the session ids are
                // converted to text.
                dynamic ds = await clConnObj.ExecuteQueryMultipleAsync(strSQL, CommandType.Text, lstMapItem, new SqlParameter[] {
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                 clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "0"),
                 clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId.ToString()),
                 clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString())
                });

                // Copies each row's Id and Title into a fresh list. The same copy repeats for the
                // other nine result sets, each replacing the property with a new list.
                criteriaGroup.DepartmentGroupList = new List<CommonIDTitle<int, String>>();
                foreach (var item in ds.Object1)
                {
                    criteriaGroup.DepartmentGroupList.Add(new CommonIDTitle<int, String>
                    {
                        Id = item.Id,
                        Title = item.Title,
                    });
                }

                criteriaGroup.TargetGroup = new List<CommonIDTitle<int, String>>();
                foreach (var item in ds.Object2)
                {
                    criteriaGroup.TargetGroup.Add(new CommonIDTitle<int, String>
                    {
                        Id = item.Id,
                        Title = item.Title,
                    });
                }

                criteriaGroup.ProcessType = new List<CommonIDTitle<int, String>>();
                foreach (var item in ds.Object3)
                {
                    criteriaGroup.ProcessType.Add(new CommonIDTitle<int, String>
                    {
                        Id = item.Id,
                        Title = item.Title,
                    });
                }

                criteriaGroup.Gender = new List<CommonIDTitle<int, String>>();
                foreach (var item in ds.Object4)
                {
                    criteriaGroup.Gender.Add(new CommonIDTitle<int, String>
                    {
                        Id = item.Id,
                        Title = item.Title,
                    });
                }

                criteriaGroup.EmployeeType = new List<CommonIDTitle<int, String>>();
                foreach (var item in ds.Object5)
                {
                    criteriaGroup.EmployeeType.Add(new CommonIDTitle<int, String>
                    {
                        Id = item.Id,
                        Title = item.Title,
                    });
                }

                criteriaGroup.Grade = new List<CommonIDTitle<int, String>>();
                foreach (var item in ds.Object6)
                {
                    criteriaGroup.Grade.Add(new CommonIDTitle<int, String>
                    {
                        Id = item.Id,
                        Title = item.Title,
                    });
                }

                criteriaGroup.Designation = new List<CommonIDTitle<int, String>>();
                foreach (var item in ds.Object7)
                {
                    criteriaGroup.Designation.Add(new CommonIDTitle<int, String>
                    {
                        Id = item.Id,
                        Title = item.Title,
                    });
                }

                criteriaGroup.SubLocation = new List<CommonIDTitle<int, String>>();
                foreach (var item in ds.Object8)
                {
                    criteriaGroup.SubLocation.Add(new CommonIDTitle<int, String>
                    {
                        Id = item.Id,
                        Title = item.Title,
                    });
                }

                criteriaGroup.Company = new List<CommonIDTitle<int, String>>();
                foreach (var item in ds.Object9)
                {
                    criteriaGroup.Company.Add(new CommonIDTitle<int, String>
                    {
                        Id = item.Id,
                        Title = item.Title,
                    });
                }

                // Keeps the query's order, so the highest round number comes first.
                criteriaGroup.RoundList = new List<CommonIDTitle<int, String>>();
                foreach (var item in ds.Object10)
                {
                    criteriaGroup.RoundList.Add(new CommonIDTitle<int, String>
                    {
                        Id = item.Id,
                        Title = item.Title,
                    });
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Only logged: the caller gets the same object type back and cannot tell a failure
                // from empty tables.
                Log.Error(ex, ex.Message);
            }
            return criteriaGroup;
        }
        /// <summary>
        /// Standalone form of the third batch statement. It returns an empty list when no rows
        /// match and null when the query fails.
        /// </summary>
        public async Task<List<LordeFen.Core.Business.ClinicalInformationBE.DDlRoundDropDownList>> LoadProcessType()
        {
            try
            {
                #region ProcessType

                string strSQL = @"select Id ,Title from sCommon.tProcessTypeMaster where IsObsolete = @rIsObsolete";

                // The bit parameter is given the text "False" here, while the batch above uses
                // "0".
                return System.Linq.Enumerable.ToList(await clConnObj.ExecuteSQLAsync<LordeFen.Core.Business.ClinicalInformationBE.DDlRoundDropDownList>(strSQL, 
                    CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString())));
                #endregion
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Reads the mail subject and template of the org's auto-send event templates for event id
        /// criteriaGroup.Mode and alert mode criteriaGroup.AlertMode, mapped onto DDlRoundDropDown.
        /// More than one row can come back; null on failure.
        /// </summary>
        public async Task<List<CriteriaGroup.DDlRoundDropDown>> RadioButton(CriteriaGroup criteriaGroup)
        {
            try
            {
                #region SourceTypeDropdownValue
                string strSQL = "select MailSubject,Template from sAlert.tEventTemplate where OrgId=@rOrgId"
                                + " and EventId = @rEventId and AlertModeId = @rAlertModeId and Isautosend=1";
                return System.Linq.Enumerable.ToList(await clConnObj.ExecuteSQLAsync<CriteriaGroup.DDlRoundDropDown>(strSQL, CommandType.Text,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rEventId", SqlDbType.Int, criteriaGroup.Mode),
                    clConnObj.GetSqlParam("@rAlertModeId", SqlDbType.Int, criteriaGroup.AlertMode)));
                #endregion
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Adds each listed employee to the periodic freeze table of its setup, unless the employee
        /// is already there. The whole call stops with status -1 if the round-group check flags an
        /// employee.
        /// </summary>
        public async Task<CommonDataOut> AddToFreezeList(List<CriteriaGroup> criteriaGroupList)
        {
            try
            {
                CommonDataOut commonDataOut = new CommonDataOut();
                ExaminationSetupDB examinationSetupDB = new ExaminationSetupDB(strConnectionString);
                // Items are handled in input order and no transaction is opened here. For example,
                // with three items where the second is flagged, the first may already be inserted,
                // the call returns -1, and the third is never looked at.
                foreach (var item in criteriaGroupList)
                {
                    // Stored procedure that checks the employee code against the setup; only a
                    // returned flag of 1 blocks the item.
                    string strSQLEmployeeGruopCheck = "[sExamination].[pGetFlagEmployeesBySetupGroupByCodeN]";
                    SqlParameter[] lstParamEmployeeGruopCheck = { clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, 300, item.EmployeeCode), clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, 300, item.SetupId.ToString()) };
                    // Reads "flag" from the first row of the first table. If the procedure returns
                    // no row, or a value that is not an integer, the exception ends in the catch
                    // and the method returns null.
                    int intEmployeeGruopCheckFlag =  int.Parse((await clConnObj.getDataSetAsync(strSQLEmployeeGruopCheck, CommandType.StoredProcedure,lstParamEmployeeGruopCheck)).Tables[0].Rows[0]["flag"].ToString());
                    if (intEmployeeGruopCheckFlag == 1)
                    {
                        commonDataOut.StatusCode = -1;
                        commonDataOut.StatusMessage = "You cannot create examination of employee(" + item.EmployeeCode + ") in different round of same round group";
                        // Early return: the message names the blocked employee, and later items
                        // are not processed.
                        return commonDataOut;
                    }


                    #region CheckEmployeeInFreezeList
                    string strSQLCheckEmployeeInFreezeList = "sExamination.pPeriodicFreezeGet";
                    var mapper = new Dictionary<string, string>
                    {
                        { "Id", "SetupEmployeeId"}
                    };
                    clConnObj.customMapper<Setup>(mapper);
                    // Loads the setup's current freeze rows to test whether this employee is
                    // already frozen.
                    List<Setup> CheckEmployeeInFreezeList = (await clConnObj.ExecuteSQLAsync<Setup>(strSQLCheckEmployeeInFreezeList, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, Common.CheckNullInt(item.SetupId)))).ToList();
                    Setup employeeId = new Setup();
                    if (CheckEmployeeInFreezeList != null)
                    {
                        // List.Find returns null when no row carries this EmployeeId, and that
                        // null is what leads to the insert below.
                        employeeId = CheckEmployeeInFreezeList.Find(data => data.EmployeeId == item.EmployeeId);
                    }

                    // Employees already in the freeze list are skipped silently, so repeating the
                    // call for the same employees adds nothing.
                    if (employeeId == null || CheckEmployeeInFreezeList == null)
                    {
                        // The new row takes the setup, employee, criteria group and target group
                        // from the item and the OrgId from the session. Id keeps the value a new
                        // Setup has.
                        employeeId = new Setup();
                        employeeId.SetupId = item.SetupId;
                        employeeId.EmployeeId = item.EmployeeId;
                        employeeId.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                        employeeId.CriteriaGroupId = item.CriteriaGroupId;
                        employeeId.TargetGroupId = item.TargetGroupId;
                        // DateTime.MinValue marks "no planned date" and is turned into a null
                        // parameter when saving.
                        employeeId.PlannedExaminationDate = DateTime.MinValue;
                        //Save Employee To Periodic Freeze Table
                        #region savePeriodicFreeze
                        string strSQLsavePeriodicFreeze = "sExamination.pPeriodicFreezeEmployeeAdd";
                        // Convert.ToInt64 gives 0 for a null scalar but throws for non-numeric
                        // text, which would make the whole method return null.
                        Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(strSQLsavePeriodicFreeze, CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, employeeId.SetupId.ToString()),
                            clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, employeeId.EmployeeId.ToString()),
                            clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, employeeId.Id.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, employeeId.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, employeeId.TargetGroupId.ToString()),
                            clConnObj.GetSqlParam("@rPlannedExaminationDate", SqlDbType.DateTime, employeeId.PlannedExaminationDate == DateTime.MinValue ? null : employeeId.PlannedExaminationDate.ToString())
                        ));
                        #endregion
                    }
                    #endregion
                }
                // Status 1 is set only after every item has passed the check and any needed
                // insert.
                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Null signals an exception, unlike the -1 status used for a flagged employee.
                return null;
            }


        }
        /// <summary>
        /// Sends a custom email (SourceType 2) or SMS (SourceType 1) to each checked row and
        /// returns status entries keyed by code. Any other SourceType returns an empty dictionary.
        /// </summary>
        public async Task<Dictionary<string, string>> LoadMailtoEmployeeClicked(PeriodicFreeze periodicFreeze)
        {
            Common common = new Common(strConnectionString, null);
            var errorDisplayDict = new Dictionary<string, string>();
            try
            {
                int SourceTypeCheckBoxValue = periodicFreeze.SourceType;
                string MessageTextBox = periodicFreeze.Message;
                string SubjectTextBox = periodicFreeze.Subject;

                // str1 collects ids of rows a message was queued for, and str2 collects codes of
                // rows with no address. Both end with a trailing comma, for example "E01,E02,".
                string str1 = "";
                string str2 = "";

                // OrgId and UserId are read once here so the email log tasks use these captured
                // values.
                int orgId = Int32.Parse(SessionHelper.SecuritySession.UserProfile.OrgId.ToString());
                long userId = SessionHelper.SecuritySession.UserProfile.UserId;

                if (SourceTypeCheckBoxValue == 2)
                {
                    // Email needs a subject. The message is not checked on this path, and a null
                    // message makes the Replace calls below throw, ending in the -101 entry.
                    if (string.IsNullOrEmpty(SubjectTextBox))
                    {
                        errorDisplayDict.Add("-1", "Please enter subject");
                    }
                    else if (periodicFreeze.PeriodicFreezeList.Count <= 0)
                    {
                        errorDisplayDict.Add("-4", "No Record in this round please select another");
                    }
                    else
                    {
                        string FromMail, APIKey, SecretKey;
                        int SMTPPort;
                        string SMTPServer, SendPassword;
                        bool IsEnable;
                        string SendUserName;
                        int mTypeID = 0;
                        int mConfigID = 0;
                        DataSet ds = new DataSet();
                        IDictionary<string, int> clMailValue = null;
                        // The provider name comes from user configuration. Mail settings are
                        // fetched only after that, otherwise ds stays an empty DataSet.
                        string emailProvider = ConfigurationHelper.GetUserConfigurationValue("Alert.EMailProvider").ToString();
                        if (emailProvider != null)
                        {
                            // CheckMailConfiguration must return the keys MailTypeId and Id; a
                            // missing key throws KeyNotFoundException and ends in -101.
                            clMailValue = common.CheckMailConfiguration(emailProvider);
                            mTypeID = (int)clMailValue["MailTypeId"];
                            mConfigID = (int)clMailValue["Id"];
                            ds = await common.GetMailConfiguration(SessionHelper.SecuritySession.UserProfile.OrgId.ToString(), mTypeID, mConfigID);
                        }
                        // Settings rows are read only when CheckDsIsNull returns true. Otherwise
                        // no row is processed, str1 stays empty, and the result is "-2" even when
                        // rows were checked.
                        if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                        {
                            SMTPPort = int.Parse(ds.Tables[0].Rows[0]["SMTPPort"].ToString());
                            FromMail = ds.Tables[0].Rows[0]["FromMail"].ToString();
                            SendPassword = ds.Tables[0].Rows[0]["SendPassword"].ToString();
                            SendUserName = ds.Tables[0].Rows[0]["SendUserName"].ToString();
                            SMTPServer = ds.Tables[0].Rows[0]["SMTPServer"].ToString();
                            APIKey = ds.Tables[0].Rows[0]["APIKey"].ToString();
                            SecretKey = ds.Tables[0].Rows[0]["SecretKey"].ToString();
                            // bool.Parse needs the EnableSSL column to read as true or false text.
                            IsEnable = bool.Parse(ds.Tables[0].Rows[0]["EnableSSL"].ToString());
                            foreach (var drrr in periodicFreeze.PeriodicFreezeList)
                            {
                                // Unchecked rows are ignored and appear in neither str1 nor str2.
                                if (drrr.IsChecked)
                                {
                                    string CompanyEmail = "";
                                    long EmployeeId = 0;
                                    string EmployeeCode = "";
                                    string EmployeeName = "";
                                    string MaiBody;
                                    string Message = "";

                                    EmployeeId = drrr.EmployeeId;
                                    if (!String.IsNullOrEmpty(drrr.CompanyEmail))
                                    {
                                        CompanyEmail = drrr.CompanyEmail;
                                    }
                                    if (!String.IsNullOrEmpty(drrr.ParticipantCode))
                                    {
                                        EmployeeCode = drrr.ParticipantCode;
                                    }
                                    if (!String.IsNullOrEmpty(drrr.ParticipantName))
                                    {
                                        EmployeeName = drrr.ParticipantName;
                                    }
                                    MaiBody = MessageTextBox;
                                    // Replace is case-sensitive and swaps every occurrence, so
                                    // "[code]" in lower case stays in the text.
                                    Message = MaiBody.Replace("[Code]", EmployeeCode);
                                    Message = Message.Replace("[Name]", EmployeeName);
                                    Message = Message.Replace("[DueDate]", drrr.DueDate.ToString("dd/MM/yyyy"));
                                    // LastDate is DueDate minus 20 days in dd/MM/yyyy, for example
                                    // a due date of 25/06/2024 gives 05/06/2024.
                                    Message = Message.Replace("[LastDate]", Convert.ToDateTime(drrr.DueDate).AddDays(-20).ToString("dd/MM/yyyy"));
                                    string Subject = SubjectTextBox;
                                    if (!string.IsNullOrEmpty(CompanyEmail))
                                    {
                                        // The send is started on a task and not awaited, so "Email
                                        // Send Successfully" means the messages were queued, not
                                        // delivered. CompanyEmail, Message and Subject are
                                        // declared inside the loop, so each task captures its own
                                        // employee's values.
                                        Task.Factory.StartNew(() => _sendAlertRecipient.SendExternalEmail(mConfigID, CompanyEmail, FromMail, Subject, Message, "", "", "", APIKey, SecretKey,
                                            SMTPPort, SMTPServer, SendPassword, false, IsEnable, SendUserName));
                                        // The email log entry is written by a separate task,
                                        // independent of whether the send succeeds.
                                        Task.Factory.StartNew(() => _sendAlertRecipient.CreateEmailLogs(CompanyEmail, Message, Subject, "Custom", 9, orgId, userId, 0, 0));
                                        str1 = str1 + EmployeeId + ",";
                                    }
                                    else
                                    {
                                        str2 = str2 + EmployeeCode + ",";
                                    }
                                }
                            }
                        }
                        // Adds "1" if at least one email was queued, otherwise "-2". "-3" can be
                        // added beside either, listing the codes that had no email.
                        if (!string.IsNullOrEmpty(str1))
                        {
                            errorDisplayDict.Add("1", "Email Send Successfully");
                        }
                        else
                        {
                            errorDisplayDict.Add("-2", "Please Select Employee Checkbox");
                        }
                        if (!string.IsNullOrEmpty(str2))
                        {
                            errorDisplayDict.Add("-3", "EmailId not exists for following employee " + str2);
                        }
                    }
                }
                // A separate if, but SourceType holds a single value, so only one of the two paths
                // runs per call.
                if (SourceTypeCheckBoxValue == 1)
                {
                    // SMS needs a message; the subject may be empty and is only copied into the
                    // SMS row.
                    if (string.IsNullOrEmpty(MessageTextBox))
                    {
                        errorDisplayDict.Add("-1", "Please enter Message");
                    }
                    else if (periodicFreeze.PeriodicFreezeList.Count <= 0)
                    {
                        errorDisplayDict.Add("-4", "No Record in this round please select another");
                    }
                    else
                    {
                        foreach (LordeFen.Core.Business.ClinicalInformationBE.Examination exam in periodicFreeze.PeriodicFreezeList)
                        {
                            if (exam.IsChecked)
                            {
                                string MobileNo = "";
                                string EmployeeCode = "";
                                string EmployeeName = "";
                                string Message;

                                long EmployeeId = exam.EmployeeId;
                                if (!String.IsNullOrEmpty(exam.MobileNo))
                                {
                                    MobileNo = exam.MobileNo;
                                }
                                if (!String.IsNullOrEmpty(exam.ParticipantCode))
                                {
                                    EmployeeCode = exam.ParticipantCode;
                                }
                                if (!String.IsNullOrEmpty(exam.ParticipantName))
                                {
                                    EmployeeName = exam.ParticipantName;
                                }
                                Message = MessageTextBox;
                                Message = Message.Replace("[Code]", EmployeeCode);
                                Message = Message.Replace("[Name]", EmployeeName);
                                Message = Message.Replace("[DueDate]", exam.DueDate.ToString("dd/MM/yyyy"));
                                Message = Message.Replace("[LastDate]", Convert.ToDateTime(exam.DueDate).AddDays(-20).ToString("dd/MM/yyyy"));
                                string Subject = SubjectTextBox;
                                // A one-row table with MobileNo, MsgText and Subject is built for
                                // each checked employee, as SendSMS input. It is built even when
                                // MobileNo is empty but is sent only when it is not.
                                System.Data.DataTable dt = new DataTable();
                                dt.Columns.Add("MobileNo", typeof(string));
                                dt.Columns.Add("MsgText", typeof(string));
                                dt.Columns.Add("Subject", typeof(string));
                                dt.Rows.Add(MobileNo, Message, Subject);
                                DataSet ds = new DataSet();
                                ds.Tables.Add(dt);
                                if (!String.IsNullOrEmpty(MobileNo))
                                {
                                    // Unlike the email path, this task reads OrgId and UserId from
                                    // the session when it runs instead of capturing them first.
                                    Task.Factory.StartNew(() => _AlertNotification.SendSMS(ds, "Custom", 9, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId));
                                    str1 = str1 + EmployeeId + ",";
                                }
                                else
                                {
                                    str2 = str2 + EmployeeCode + ",";
                                }
                            }
                        }
                        // "2" marks SMS success, so the caller can tell it from the email "1".
                        if (!string.IsNullOrEmpty(str1))
                        {
                            errorDisplayDict.Add("2", "SMS Send Successfully");
                        }
                        else
                        {
                            errorDisplayDict.Add("-2", "Please Select Employee Checkbox");
                        }
                        if (!string.IsNullOrEmpty(str2))
                        {
                            errorDisplayDict.Add("-3", "MobileNo not exists for following employee " + str2);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Entries added before the exception stay in the dictionary alongside "-101".
                errorDisplayDict.Add("-101", "Error on loading page");
            }
            return errorDisplayDict;
        }
        /// <summary>
        /// Emails the department heads of the checked rows, using recipients and templates chosen
        /// by ExaminationDB for the first row's setup. It returns only the outcome of the last
        /// send, or a code explaining why nothing was sent.
        /// </summary>
        public async Task<Dictionary<string, string>> LoadMailtoDepartmentHeadClicked(PeriodicFreeze periodicFreeze)
        {
            var errorDisplayDict = new Dictionary<string, string>();
            try
            {
                string EmployeeIDs = "";
                if (periodicFreeze.PeriodicFreezeList.Count > 0)
                {
                    foreach(var exam in periodicFreeze.PeriodicFreezeList)
                    {
                        if (exam.IsChecked)
                        {
                            // Takes the row's Id, not its EmployeeId. For example, checked rows
                            // with Id 11 and 14 give "11,14,".
                            long EmployeeId = exam.Id;
                            EmployeeIDs = EmployeeIDs + EmployeeId + ",";
                        }
                    }
                    
                }
                // No checked row means nothing is queried and an empty dictionary is returned.
                if (EmployeeIDs != "")
                {
                    // The SetupId of the first list entry is used for every checked row; the list
                    // has at least one entry here because EmployeeIDs is not empty.
                    DataSet Ds = await examinationDB.PeriodicFreezeEmployeeDepartmentHeadList(EmployeeIDs, periodicFreeze.PeriodicFreezeList[0].SetupId,periodicFreeze.Message);
                    // Emails are sent only when the first table has rows and no "Result" column. A
                    // "Result" column carries the code handled in the else branch.
                    if (Ds != null && Ds.Tables.Count > 0 && Ds.Tables[0] != null && Ds.Tables[0].Rows.Count > 0 && !Ds.Tables[0].Columns.Contains("Result"))
                    {
                        for (int i = 0; i < Ds.Tables[0].Rows.Count; i++)
                        {
                            // The dictionary is replaced on every row. For example, if three heads
                            // fail, fail and succeed, only {"1": "Email Successfully Sent"} is
                            // returned.
                            errorDisplayDict = new Dictionary<string, string>();
                            // A subject from the caller wins over the row's own "Sub" column.
                            if (!string.IsNullOrEmpty(periodicFreeze.Subject))
                            {
                                errorDisplayDict = await SendExternalEmail(Ds.Tables[0].Rows[i]["EmailAdd"].ToString(),periodicFreeze.Subject, Ds.Tables[0].Rows[i]["EmailTemplate"].ToString(), periodicFreeze.Message, periodicFreeze.FrequencyDays);
                            }
                            else
                            {
                                errorDisplayDict = await SendExternalEmail(Ds.Tables[0].Rows[i]["EmailAdd"].ToString(),Ds.Tables[0].Rows[i]["Sub"].ToString(), Ds.Tables[0].Rows[i]["EmailTemplate"].ToString(), periodicFreeze.Message,periodicFreeze.FrequencyDays);
                            }
                        }

                    }
                    else
                    {
                        // This branch is also reached when Ds is null or its first table is empty.
                        // Then this read throws and the method returns the empty dictionary after
                        // logging. Result "-101" means no department head is set, and any other
                        // value means a head lacks an email.
                        if (Ds.Tables[0].Rows[0]["Result"].ToString() == "-101")
                        {
                            errorDisplayDict.Add("-101", "Department Head is not mentioned.");
                        }
                        else
                        {
                            errorDisplayDict.Add("-102", "Some of the department heads do not have email. Please verify");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including those thrown inside SendExternalEmail before its own try
                // block, are logged and the dictionary is returned as it stood.
                Log.Error(ex, ex.Message);
            }
            return errorDisplayDict;
        }
        /// <summary>
        /// Lists the org's non-obsolete departments whose group is in
        /// criteriaGroup.DepartmentGroup; null on failure.
        /// </summary>
        public async Task<List<LordeFen.Core.Business.ClinicalInformationBE.DDlRoundDropDownList>> LoadDepartment(CriteriaGroup criteriaGroup)
        {
            try
            {
                #region Department

                string strSQL = @"select ODM.Id ,ODM.Title from sCommon.tOrganizationDepartmentMaster ODM inner join sCommon.tDepartmentGroupMaster DGM on DGm.Id=ODM.DepartmentGroupId
                                where ODM.IsObsolete = @rIsObsolete and ODM.OrgId = @rOrgId 
                                 AND (ISNULL(ODM.DepartmentGroupId,0) IN(SELECT item FROM sCommon.fnsplit(@rDepartmentGroupIds,',')) 
                                OR ISNULL(@rDepartmentGroupIds,'')='')
                                 order by ODM.Title";

                return System.Linq.Enumerable.ToList(await clConnObj.ExecuteSQLAsync<LordeFen.Core.Business.ClinicalInformationBE.DDlRoundDropDownList>(strSQL, 
                    CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentGroupIds", SqlDbType.NVarChar, criteriaGroup.DepartmentGroup)));

                #endregion
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Returns an empty DataSet rather than null when the procedure fails, so callers checking
        /// Tables.Count see no data.
        /// </summary>
        public async Task<DataSet> PMESchedulingEventDetailGet(int EventId, int StorelocationId)
        {
            DataSet Ds = new DataSet();
            try
            {
                Ds = await clConnObj.getDataSetAsync("[sExamination].[pPMESchedulingEventDetailGet]", CommandType.StoredProcedure,
               clConnObj.GetSqlParam("@rEventId", SqlDbType.Int, EventId.ToString()),
               clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StorelocationId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Ds;
        }

        /// <summary>
        /// Sends one HTML email to ToEmail plus the extra recipients of the scheduling event, and
        /// returns "1" on success or "-1" on failure. It returns an empty dictionary when no mail
        /// settings are found.
        /// </summary>
        public async Task<Dictionary<string, string>> SendExternalEmail(string ToEmail,string Subject, string MaiBody, string Message, string FrequencyDays)
        {
            Common common = new Common(strConnectionString, null);
            var errorDisplayDict = new Dictionary<string, string>();
            int mTypeID = 0;
            int mConfigID = 0;
            DataSet ds = new DataSet();

            // The same provider lookup as the employee mail path. Exceptions here are not caught
            // inside this method and reach the caller.
            string emailProvider = ConfigurationHelper.GetUserConfigurationValue("Alert.EMailProvider").ToString();
            if (emailProvider != null)
            {
               IDictionary<string, int> clMailValue = common.CheckMailConfiguration(emailProvider);
                mTypeID = (int)clMailValue["MailTypeId"];
                mConfigID = (int)clMailValue["Id"];
                ds = await common.GetMailConfiguration(SessionHelper.SecuritySession.UserProfile.OrgId.ToString(), mTypeID, mConfigID);
            }
            // Fetched even when the mail settings turn out to be missing. Its first row's Emailids
            // become extra recipients.
            DataSet tableData = await PMESchedulingEventDetailGet(28, SessionHelper.SecuritySession.UserProfile.StoreLocationId);
            // Without mail settings nothing is sent and the dictionary stays empty.
            if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
            {
                int SMTPPort = int.Parse(ds.Tables[0].Rows[0]["SMTPPort"].ToString());
                string FromMail = ds.Tables[0].Rows[0]["FromMail"].ToString();
                string SendPassword = ds.Tables[0].Rows[0]["SendPassword"].ToString();
                string SMTPServer = ds.Tables[0].Rows[0]["SMTPServer"].ToString();
                string APIKey = ds.Tables[0].Rows[0]["APIKey"].ToString();
                string SecretKey = ds.Tables[0].Rows[0]["SecretKey"].ToString();
                bool IsEnable = bool.Parse(ds.Tables[0].Rows[0]["EnableSSL"].ToString());
                string welcome_List = ToEmail;
                // Extra recipients are appended with a comma, for example ToEmail "A" and Emailids
                // "B,C" give "A,B,C".
                if(tableData != null && tableData.Tables.Count > 0 && tableData.Tables[0].Rows.Count > 0 &&!string.IsNullOrEmpty(tableData.Tables[0].Rows[0]["Emailids"].ToString()))
                {
                    welcome_List = welcome_List + "," + tableData.Tables[0].Rows[0]["Emailids"].ToString();
                }
                // MailMessage accepts a comma-separated list in the recipient text. A malformed
                // address throws here, outside the inner try, so the exception reaches the caller.
                MailMessage mail = new MailMessage(FromMail, welcome_List);
                string MailBody = MaiBody;

                if (!string.IsNullOrEmpty(Subject))    
                {
                    mail.Subject = Subject;
                }
                else
                {
                    // Default subject keeps its leading space. For example, FrequencyDays "30"
                    // gives " EXAMINATION DUE LIST FOR 30 Days".
                    mail.Subject = " EXAMINATION DUE LIST";
                    if (!string.IsNullOrEmpty(FrequencyDays))
                    {
                        mail.Subject += " FOR "+ FrequencyDays + " Days";  
                    }
                }
                // The template text from the caller is the whole body, sent as UTF-8 HTML.
                mail.Body = MailBody;
                mail.BodyEncoding = Encoding.UTF8;
                mail.IsBodyHtml = true;
                SmtpClient smtp = new SmtpClient(SMTPServer, SMTPPort);
                smtp.DeliveryMethod = SmtpDeliveryMethod.Network;
                smtp.EnableSsl = IsEnable;
                smtp.UseDefaultCredentials = false;
                // The credentials come from the APIKey and SecretKey columns; SendUserName is not
                // read on this path.
                smtp.Credentials = new NetworkCredential(APIKey, SecretKey);
                try
                {
                    // A synchronous send that blocks until the server responds. Only exceptions
                    // from this call become the "-1" entry.
                    smtp.Send(mail);
                    errorDisplayDict.Add("1", "Email Successfully Sent");
                }
                catch (Exception smtpEx)
                {
                    errorDisplayDict.Add("-1", "Sent Email Failed");
                    Log.Error(smtpEx, smtpEx.Message);
                }
            }
            return errorDisplayDict;
        }
    }
}
