/*
 * Builds the data behind an incident log form: option lists read from master tables, filtered to
 * rows that are not obsolete and, for most lists, to the signed-in user's organisation, plus lists
 * of configurable form fields with any answers already saved for an incident. IncidentLogCommon
 * receives connection settings by injection and creates a fresh connection helper each time
 * clConnObj is read. Every query runs through that helper's ExecuteSQLAsync, which maps result
 * columns by alias onto SelectListItem or IncidentGridModel. The two field methods read label
 * definitions, join saved answers when an incident id above zero is given, then attach an option
 * list to each row by field type, keeping FieldOrder. The dropdown methods read the organisation
 * from SecuritySession, so a user profile must be in the session before they are called.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.SessionHelper;
using System.Globalization;
using LordeFen.Core;
namespace LordeFen.Web.Pages.Pages.Safety.Incident.IncidentLog
{
    /// <summary>
    /// Holds no state beyond the injected connection settings, so one instance can serve every
    /// method call of a request.
    /// </summary>
    public class IncidentLogCommon
    {
        /// <summary>
        /// Connection settings passed unchanged to each new connection helper built by clConnObj.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public IncidentLogCommon(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Returns a new helper on every read, so each dropdown method, which reads clConnObj three
        /// times in one statement, works with three separate helper instances built from the same
        /// settings.
        /// </summary>
        public Core.Common.clConn clConnObj { get { return new Core.Common.clConn(strConnectionString); } }

        /// <summary>
        /// Reads transportation options for the current organisation; the aliases Value and Text
        /// line up with SelectListItem's property names so rows map directly onto list items.
        /// </summary>
        public List<SelectListItem> BindTransportationDropDownList()
        {
            bool rIsObsolete = false;

            // Only rows with IsObsolete equal to false and OrgId equal to the session user's
            // organisation are returned.
            string strQry = @"Select Id as Value,Title as Text from sSafety.tTransportationMaster where IsObsolete =@rIsObsolete and OrgId = @rOrgId";

            // Result blocks the calling thread until the query finishes, which is why this method
            // can return a plain list instead of a Task.
            IEnumerable<SelectListItem> monitorProcess = clConnObj.ExecuteSQLAsync<SelectListItem>(strQry, CommandType.Text, new SqlParameter[]{
                                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())}).Result;

            return monitorProcess.ToList();
        }

        /// <summary>
        /// Same pattern as the transportation list, reading cause options from tCauseMaster for the
        /// current organisation.
        /// </summary>
        public List<SelectListItem> BindCauseDropDownList()
        {
            bool rIsObsolete = false;

            string strQry = @"Select Id as Value,Title as Text from sSafety.tCauseMaster where IsObsolete =@rIsObsolete and OrgId = @rOrgId";

            IEnumerable<SelectListItem> monitorProcess = clConnObj.ExecuteSQLAsync<SelectListItem>(strQry, CommandType.Text, new SqlParameter[]{
                                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())}).Result;

            return monitorProcess.ToList();
        }

        /// <summary>
        /// Same pattern, reading body part options for the current organisation.
        /// </summary>
        public List<SelectListItem> BindBodyPartDropDownList()
        {
            bool rIsObsolete = false;

            string strQry = @"Select Id as Value,Title as Text from sSafety.tBodyPartMaster where IsObsolete =@rIsObsolete and OrgId = @rOrgId";

            IEnumerable<SelectListItem> monitorProcess = clConnObj.ExecuteSQLAsync<SelectListItem>(strQry, CommandType.Text, new SqlParameter[]{
                                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())}).Result;

            return monitorProcess.ToList();
        }

        /// <summary>
        /// Same pattern, reading incident type options for the current organisation.
        /// </summary>
        public List<SelectListItem> BindIncidentTypeDropDownList()
        {
            bool rIsObsolete = false;

            string strQry = @"Select Id as Value,Title as Text from sSafety.tIncidentTypeMaster where IsObsolete =@rIsObsolete and OrgId = @rOrgId";

            IEnumerable<SelectListItem> monitorProcess = clConnObj.ExecuteSQLAsync<SelectListItem>(strQry, CommandType.Text, new SqlParameter[]{
                                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())}).Result;

            return monitorProcess.ToList();
        }

        /// <summary>
        /// Same pattern, reading legal point options for the current organisation.
        /// </summary>
        public List<SelectListItem> BindLegalPointDropDownList()
        {
            bool rIsObsolete = false;

            string strQry = @"Select Id as Value,Title as Text from sSafety.tLegalPointMaster where IsObsolete =@rIsObsolete and OrgId = @rOrgId";

            IEnumerable<SelectListItem> monitorProcess = clConnObj.ExecuteSQLAsync<SelectListItem>(strQry, CommandType.Text, new SqlParameter[]{
                                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())}).Result;

            return monitorProcess.ToList();
        }

        /// <summary>
        /// Same pattern, reading shift options for the current organisation.
        /// </summary>
        public List<SelectListItem> BindShiftDropDownList()
        {
            bool rIsObsolete = false;

            string strQry = @"Select Id as Value,Title as Text from sSafety.tShiftMaster where IsObsolete =@rIsObsolete and OrgId = @rOrgId";

            IEnumerable<SelectListItem> monitorProcess = clConnObj.ExecuteSQLAsync<SelectListItem>(strQry, CommandType.Text, new SqlParameter[]{
                                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())}).Result;

            return monitorProcess.ToList();
        }

        /// <summary>
        /// Same pattern, reading further action options for the current organisation.
        /// </summary>
        public List<SelectListItem> BindFurtherActionDropDownList()
        {
            bool rIsObsolete = false;

            string strQry = @"Select Id as Value,Title as Text from sSafety.tFurtherActionMaster where IsObsolete =@rIsObsolete and OrgId = @rOrgId";

            IEnumerable<SelectListItem> monitorProcess = clConnObj.ExecuteSQLAsync<SelectListItem>(strQry, CommandType.Text, new SqlParameter[]{
                                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())}).Result;

            return monitorProcess.ToList();
        }

        /// <summary>
        /// Unlike most lists here, this query filters only on IsObsolete, so body side options from
        /// every organisation are returned.
        /// </summary>
        public List<SelectListItem> BindBodySideDropDownList()
        {
            bool rIsObsolete = false;

            string strQry = @"select Id as Value,Title as Text from sSafety.tBodySideMaster where IsObsolete = @rIsObsolete";

            IEnumerable<SelectListItem> monitorProcess = clConnObj.ExecuteSQLAsync<SelectListItem>(strQry, CommandType.Text, new SqlParameter[]{
                                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())}).Result;

            return monitorProcess.ToList();
        }
        /// <summary>
        /// Same pattern as the organisation-filtered lists, reading patient condition options.
        /// </summary>
        public List<SelectListItem> BindPatientConditionDropDownList()
        {
            bool rIsObsolete = false;

            string strQry = @"Select Id as Value,Title as Text from sSafety.tPatientConditionMaster where IsObsolete =@rIsObsolete and OrgId = @rOrgId";

            IEnumerable<SelectListItem> monitorProcess = clConnObj.ExecuteSQLAsync<SelectListItem>(strQry, CommandType.Text, new SqlParameter[]{
                                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())}).Result;

            return monitorProcess.ToList();
        }
        /// <summary>
        /// Filters only on IsObsolete, so treatment types are not limited to the user's
        /// organisation.
        /// </summary>
        public List<SelectListItem> BindTreatmentTypeDropDownList()
        {
            bool rIsObsolete = false;

            string strQry = @"select Id as Value,Title as Text from sSafety.tTreatmentTypeMaster where IsObsolete = @rIsObsolete";

            IEnumerable<SelectListItem> monitorProcess = clConnObj.ExecuteSQLAsync<SelectListItem>(strQry, CommandType.Text, new SqlParameter[]{
                                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())}).Result;

            return monitorProcess.ToList();
        }
        /// <summary>
        /// Same pattern as the organisation-filtered lists, reading incident location options.
        /// </summary>
        public List<SelectListItem> BindIncidentLocationDropDownList()
        {
            bool rIsObsolete = false;

            string strQry = @"Select Id as Value,Title as Text from sSafety.tIncidentLocationMaster where IsObsolete =@rIsObsolete and OrgId = @rOrgId";

            IEnumerable<SelectListItem> monitorProcess = clConnObj.ExecuteSQLAsync<SelectListItem>(strQry, CommandType.Text, new SqlParameter[]{
                                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())}).Result;

            return monitorProcess.ToList();
        }
        /// <summary>
        /// Reads from the sHrm schema instead of sSafety and filters only on IsObsolete, so
        /// companies from every organisation are returned.
        /// </summary>
        public List<SelectListItem> BindEmployeeCompanyDropDownList()
        {
            bool rIsObsolete = false;

            string strQry = @"select Id as Value,Title as Text from sHrm.tEmployeeCompanyMaster where IsObsolete = @rIsObsolete";

            IEnumerable<SelectListItem> monitorProcess = clConnObj.ExecuteSQLAsync<SelectListItem>(strQry, CommandType.Text, new SqlParameter[]{
                                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())}).Result;

            return monitorProcess.ToList();
        }

        /// <summary>
        /// Returns the general (cause-free) form fields; with id above zero it merges saved answers
        /// for that incident and marks the matching options, otherwise it returns blank definitions
        /// with option lists only.
        /// </summary>
        public async Task<List<IncidentGridModel>> getavilablefields(long id)
        {
            var IncidentGridModelObj = new List<IncidentGridModel>();

            var IncidentGridModelObj_New = new List<IncidentGridModel>();
           
            // A positive id means an existing incident whose saved answers must be shown; zero or
            // a negative id takes the blank-form branch.
            if (id > 0)
            {
                // The left join keeps every label even when nothing is saved; when a saved row
                // exists its own FieldTypeId, FieldList and IsFieldMandatory win over the label
                // master's, and when none exists coalesce falls back to 0 and the master values
                // are used. The filter is on the joined row's CauseId, so a label with no saved
                // row becomes 0 and passes.
                string strquery = " SELECT 'New' as BackendStatus, true As IsFieldAvailable,"
                                  + " coalesce(InS.CustomFieldId,F.Id) Id, FieldGroup, "
                                  + " FieldRemark, case when coalesce(InS.CustomFieldId, 0) = 0 then F.FieldTypeId else InS.FieldTypeId end FieldTypeId, "
                                  + " case when coalesce(InS.CustomFieldId, 0) = 0 then F.FieldList else InS.FieldList  end FieldList, "
                                  + " case when coalesce(InS.CustomFieldId, 0) = 0 then F.IsFieldMandatory else InS.IsFieldMandatory end IsFieldMandatory, "
                                  + " FieldOrder,"
                                  + " InS.AccidentFieldResponse, InS.LabelDateTime,null FieldList,null FieldListId,null FieldListText FROM sSafety.tLabelMaster F "
                                  + " left join sSafety.tIncidentInspectionSheet InS on F.Id = InS.CustomFieldId "
                                  + " and InS.RecordIsObsolete = 0 and InS.AccidentId = " + id.ToString()
                                  + " Where Isnull(InS.CauseId, 0) = 0 ORDER BY FieldOrder"
                                  ;

                var c = new DataSet();

                IEnumerable<IncidentGridModel> inspectionList = await clConnObj.ExecuteSQLAsync<IncidentGridModel>(strquery, CommandType.Text);

                // When the helper returns null the list stays empty, so the loop below runs zero
                // times and an empty list is returned.
                if (inspectionList != null)
                {
                    IncidentGridModelObj = inspectionList.ToList();
                }
                // Every row is visited once in query order and ends up in the result list, with
                // options built according to FieldTypeId.
                using (var enumerator = IncidentGridModelObj.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        IncidentGridModel obj = enumerator.Current;

                        // Type 1 is a fixed yes/no choice and type 2 a single choice from a custom
                        // list; both get a "-Select-" placeholder with value 0.
                        if (obj.FieldTypeId == 1 || obj.FieldTypeId == 2) //yes/no, custommulti
                        {
                            if (obj.FieldTypeId == 1)
                            {
                                // The saved answer is stored as text, so selection compares it to
                                // "Yes" or "No", while the posted values are "1" and "2".
                                List<SelectListItem> MonitorOption = new List<SelectListItem>(){

                                                           new SelectListItem{ Text = "-Select-", Value ="0"},
                                                           new SelectListItem{ Text="Yes", Value = "1",Selected = obj.AccidentFieldResponse == "Yes" ? true : false},
                                                           new SelectListItem{ Text="No", Value = "2",Selected = obj.AccidentFieldResponse == "No" ? true : false}};


                                obj.ddlFieldList = MonitorOption;
                            }
                            else if (obj.FieldTypeId == 2)
                            {
                                // FieldList is split on commas without trimming, so values are
                                // 1-based positions; for "Low,Medium,High" the list is -Select-/0,
                                // Low/1, Medium/2, High/3, and a stored answer of "Medium" selects
                                // value 2. An entry written as "Low, Medium" yields " Medium",
                                // which will not match "Medium".
                                string[] textOption = obj.FieldList.Split(',');

                                List<SelectListItem> OptionChoiceTypeList = new List<SelectListItem>(){   new SelectListItem{ Text = "-Select-", Value ="0"}};

                                for (int r = 0; r < textOption.Length; r++)
                                {
                                    OptionChoiceTypeList.Add(new SelectListItem { Text = textOption[r].ToString(), Value = (r + 1).ToString(), Selected = obj.AccidentFieldResponse == textOption[r].ToString() ? true : false });
                                }

                                obj.ddlFieldList = OptionChoiceTypeList;
                            }

                            // Looks up the option whose Text equals the saved answer and copies
                            // its value and text onto the row; for the "Medium" example
                            // FieldListId becomes "2" and FieldListText "Medium". With no match
                            // both keep whatever the query supplied.
                            if (!string.IsNullOrEmpty(obj.AccidentFieldResponse))
                            {
                                var obj_SelectedMonitorOption = obj.ddlFieldList.FirstOrDefault(x => x.Text == obj.AccidentFieldResponse);

                                if (obj_SelectedMonitorOption != null)
                                {
                                    obj_SelectedMonitorOption.Selected = true;

                                    obj.FieldListId = obj_SelectedMonitorOption.Value;

                                    obj.FieldListText = obj_SelectedMonitorOption.Text;
                                }

                            }
                        }
                        else if (obj.FieldTypeId == 5) // Date and time
                        {
                            // Type 5 answers are kept as text and must have the exact shape
                            // year-month-day, a literal T, then hours:minutes with no seconds.
                            string inputDateTime = obj.AccidentFieldResponse;
                            DateTime dateTime;

                            if (!DateTime.TryParseExact(inputDateTime, "yyyy-MM-ddTHH:mm",
                                                        CultureInfo.InvariantCulture,
                                                        DateTimeStyles.None, out dateTime))
                            {
                                // On a failed parse, including a null answer, the response is
                                // cleared and the raw text moves to LabelDateTime, replacing the
                                // value read from the sheet; on success both fields stay as read.
                                obj.AccidentFieldResponse = null;
                                obj.LabelDateTime = inputDateTime;
                            }

                        }
                        else if (obj.FieldTypeId == 6)
                        {
                            // Type 6 allows several choices: no placeholder is added and each
                            // option's value equals its text, so the saved answer can be stored as
                            // a comma list of texts.
                            string[] textOption = obj.FieldList.Split(',');

                            List<SelectListItem> OptionChoiceTypeList = new List<SelectListItem>();

                            for (int r = 0; r < textOption.Length; r++)
                            {
                                OptionChoiceTypeList.Add(new SelectListItem { Text = textOption[r].ToString(), Value = textOption[r].ToString(), Selected = obj.AccidentFieldResponse == textOption[r].ToString() ? true : false });
                            }

                            obj.ddlFieldList = OptionChoiceTypeList;

                            // A null answer becomes an empty array, so no option is marked; empty
                            // pieces such as those from a trailing comma are dropped.
                            string[] selectedValues = (obj.AccidentFieldResponse ?? "")
                                                        .Split(',', StringSplitOptions.RemoveEmptyEntries);


                            // Selected is recomputed here by membership, replacing the equality
                            // test above; with options "A,B,C" and a saved answer "A,C", the
                            // equality test marks none but this pass marks A and C.
                            obj.ddlFieldList.ForEach(x =>
                            {
                                x.Selected = selectedValues.Contains(x.Value);

                                obj.FieldListId = x.Value;

                                obj.FieldListText = x.Text;
                            });
                        }

                        // Rows of any other type pass through unchanged, with no option list
                        // attached.
                        IncidentGridModelObj_New.Add(obj);
                    }
                }
            }
            else
            {
                // Without an incident there are no saved answers, so the answer columns are
                // returned as null and the cause filter applies to the label master's own CauseId.
                string strquery = @"SELECT 'New' as BackendStatus, true As IsFieldAvailable,F.Id,"
                                  + " FieldGroup, FieldRemark, FieldTypeId, FieldList,"
                                  + " IsFieldMandatory,FieldOrder,"
                                  + " null AccidentFieldResponse, null LabelDateTime,null FieldList,null FieldListId,null FieldListText "
                                  + " FROM sSafety.tLabelMaster F Where Isnull(CauseId, 0) = 0"
                                  + " ORDER BY FieldOrder";

                var c = new DataSet();

                IEnumerable<IncidentGridModel> inspectionList = await clConnObj.ExecuteSQLAsync<IncidentGridModel>(strquery, CommandType.Text);

                if (inspectionList != null)
                {
                    IncidentGridModelObj = inspectionList.ToList();
                }
                using (var enumerator = IncidentGridModelObj.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        IncidentGridModel obj = enumerator.Current;

                        // Same option building as the saved-incident branch, but with no Selected
                        // flags and no lookup of the chosen option, since nothing has been
                        // answered yet.
                        if (obj.FieldTypeId == 1 || obj.FieldTypeId == 2) //yes/no, custommulti
                        {
                            if (obj.FieldTypeId == 1)
                            {
                                List<SelectListItem> MonitorOption = new List<SelectListItem>(){

                                                           new SelectListItem{ Text = "-Select-", Value ="0"},
                                                           new SelectListItem{ Text="Yes", Value = "1"},
                                                           new SelectListItem{ Text="No", Value = "2"}};

                                obj.ddlFieldList = MonitorOption;
                            }
                            else if (obj.FieldTypeId == 2)
                            {
                                string[] textOption = obj.FieldList.Split(',');

                                List<SelectListItem> OptionChoiceTypeList = new List<SelectListItem>(){   

                                    new SelectListItem{ Text = "-Select-", Value ="0"}};

                                for (int r = 0; r < textOption.Length; r++)
                                {
                                    // Uses the SelectListItem (text, value) constructor, giving
                                    // the same 1-based values as the saved-incident branch so
                                    // posted values mean the same in both cases.
                                    OptionChoiceTypeList.Add(new SelectListItem(textOption[r].ToString(), (r + 1).ToString()));
                                }

                                obj.ddlFieldList = OptionChoiceTypeList;
                            }   
                        }
                        else if (obj.FieldTypeId == 5)
                        {
                            // The query returns a null answer here, so the parse always fails and
                            // both AccidentFieldResponse and LabelDateTime end up null.
                            string inputDateTime = obj.AccidentFieldResponse;
                            DateTime dateTime;

                            if (!DateTime.TryParseExact(inputDateTime, "yyyy-MM-ddTHH:mm",
                                                        CultureInfo.InvariantCulture,
                                                        DateTimeStyles.None, out dateTime))
                            {
                                obj.AccidentFieldResponse = null;
                                obj.LabelDateTime = inputDateTime;
                            }

                        }
                        else if (obj.FieldTypeId == 6)
                        {
                            // Options are built the same way as for a saved incident; with a null
                            // answer the selected set is empty and no option is marked.
                            string[] textOption = obj.FieldList.Split(',');

                            List<SelectListItem> OptionChoiceTypeList = new List<SelectListItem>();

                            for (int r = 0; r < textOption.Length; r++)
                            {
                                OptionChoiceTypeList.Add(new SelectListItem { Text = textOption[r].ToString(), Value = textOption[r].ToString(), Selected = obj.AccidentFieldResponse == textOption[r].ToString() ? true : false });
                            }

                            obj.ddlFieldList = OptionChoiceTypeList;

                            string[] selectedValues = (obj.AccidentFieldResponse ?? "")
                                                        .Split(',', StringSplitOptions.RemoveEmptyEntries);


                            obj.ddlFieldList.ForEach(x =>
                            {
                                x.Selected = selectedValues.Contains(x.Value);

                                obj.FieldListId = x.Value;

                                obj.FieldListText = x.Text;
                            });

                        }

                        IncidentGridModelObj_New.Add(obj);
                    }
                }
            }
            // Holds the rows in query order, each with options attached according to its type.
            return IncidentGridModelObj_New;
        }
        /// <summary>
        /// Returns the fields tied to one cause; it handles only types 1 and 2, so date and
        /// multi-select rows come back without option lists or date handling.
        /// </summary>
        public async Task<List<IncidentGridModel>> getavilablecustomfields(long id, int causeId)
        {
            var IncidentGridModelObj = new List<IncidentGridModel>();

            var IncidentGridModelObj_New = new List<IncidentGridModel>();

            // Chooses between merging saved answers for an existing incident and returning blank
            // definitions, as in getavilablefields.
            if (id > 0)

            {
                // Same join and override rules as the general query, but the filter compares the
                // joined row's CauseId with causeId; for causeId 3 a label without a saved row
                // gets 0 and is left out, so only labels already answered under that cause appear.
                string strquery = " SELECT 'New' as BackendStatus, true As IsFieldAvailable,"
                                  + " coalesce(InS.CustomFieldId,F.Id) Id, FieldGroup, "
                                  + " FieldRemark, case when coalesce(InS.CustomFieldId, 0) = 0 then F.FieldTypeId else InS.FieldTypeId end FieldTypeId, "
                                  + " case when coalesce(InS.CustomFieldId, 0) = 0 then F.FieldList else InS.FieldList  end FieldList, "
                                  + " case when coalesce(InS.CustomFieldId, 0) = 0 then F.IsFieldMandatory else InS.IsFieldMandatory end IsFieldMandatory, "
                                  + " FieldOrder,"
                                  + " InS.AccidentFieldResponse, InS.LabelDateTime FROM sSafety.tLabelMaster F "
                                  + " left join sSafety.tIncidentInspectionSheet InS on F.Id = InS.CustomFieldId "
                                  + " and InS.RecordIsObsolete = 0 and InS.AccidentId = " + id.ToString()
                                  + " Where Isnull(InS.CauseId, 0) = " + causeId.ToString()
                                  + " ORDER BY FieldOrder"
                                  ;

                var c = new DataSet();

                IEnumerable<IncidentGridModel> inspectionList = await clConnObj.ExecuteSQLAsync<IncidentGridModel>(strquery, CommandType.Text);

                if (inspectionList != null)
                {
                    IncidentGridModelObj = inspectionList.ToList();
                }
                using (var enumerator = IncidentGridModelObj.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        IncidentGridModel obj = enumerator.Current;

                        // Yes/no and custom-list options are built exactly as in
                        // getavilablefields, including marking the saved answer.
                        if (obj.FieldTypeId == 1 || obj.FieldTypeId == 2) //yes/no, custommulti
                        {
                            if (obj.FieldTypeId == 1)
                            {
                                List<SelectListItem> MonitorOption = new List<SelectListItem>(){

                                                           new SelectListItem{ Text = "-Select-", Value ="0"},
                                                           new SelectListItem{ Text="Yes", Value = "1",Selected = obj.AccidentFieldResponse == "Yes" ? true : false},
                                                           new SelectListItem{ Text="No", Value = "2",Selected = obj.AccidentFieldResponse == "No" ? true : false}};


                                obj.ddlFieldList = MonitorOption;
                            }
                            else if (obj.FieldTypeId == 2)
                            {
                                string[] textOption = obj.FieldList.Split(',');

                                List<SelectListItem> OptionChoiceTypeList = new List<SelectListItem>(){   new SelectListItem{ Text = "-Select-", Value ="0"}};

                                for (int r = 0; r < textOption.Length; r++)
                                {
                                    OptionChoiceTypeList.Add(new SelectListItem { Text = textOption[r].ToString(), Value = (r + 1).ToString(), Selected = obj.AccidentFieldResponse == textOption[r].ToString() ? true : false });
                                }

                                obj.ddlFieldList = OptionChoiceTypeList;
                            }

                            // Matches by option text, so FieldListId receives "1" or "2" for
                            // yes/no, or the 1-based position for a custom list.
                            if (!string.IsNullOrEmpty(obj.AccidentFieldResponse))
                            {
                                var obj_SelectedMonitorOption = obj.ddlFieldList.FirstOrDefault(x => x.Text == obj.AccidentFieldResponse);

                                if (obj_SelectedMonitorOption != null)
                                {
                                    obj_SelectedMonitorOption.Selected = true;

                                    obj.FieldListId = obj_SelectedMonitorOption.Value;

                                    obj.FieldListText = obj_SelectedMonitorOption.Text;
                                }

                            }
                        }

                        // Every row from the query is returned, whether or not it received an
                        // option list.
                        IncidentGridModelObj_New.Add(obj);
                    }
                }
            }
            else
            {
                // Without an incident the label master's own CauseId selects the fields, so labels
                // defined for that cause are listed even though nothing is saved.
                string strquery = @"SELECT 'New' as BackendStatus, true As IsFieldAvailable,F.Id,"
                                  + " FieldGroup, FieldRemark, FieldTypeId, FieldList,"
                                  + " IsFieldMandatory,FieldOrder"
                                  + " FROM sSafety.tLabelMaster F Where Isnull(CauseId, 0) = " + causeId.ToString()
                                  + " ORDER BY FieldOrder";

                var c = new DataSet();

                IEnumerable<IncidentGridModel> inspectionList = await clConnObj.ExecuteSQLAsync<IncidentGridModel>(strquery, CommandType.Text);

                if (inspectionList != null)
                {
                    IncidentGridModelObj = inspectionList.ToList();
                }

                // Same handling as the other blank branch: yes/no and custom lists get options
                // with nothing selected.
                foreach (var obj in IncidentGridModelObj)
                {
                    if (obj.FieldTypeId == 1 || obj.FieldTypeId == 2) //yes/no, custommulti
                    {
                        if (obj.FieldTypeId == 1)
                        {
                            List<SelectListItem> MonitorOption = new List<SelectListItem>(){

                                                           new SelectListItem{ Text = "-Select-", Value ="0"},
                                                           new SelectListItem{ Text="Yes", Value = "1"},
                                                           new SelectListItem{ Text="No", Value = "2"}};

                            obj.ddlFieldList = MonitorOption;
                        }
                        else if (obj.FieldTypeId == 2)
                        {
                            string[] textOption = obj.FieldList.Split(',');

                            List<SelectListItem> OptionChoiceTypeList = new List<SelectListItem>(){

                                                           new SelectListItem{ Text = "-Select-", Value ="0"}};

                            // Values follow the 1-based position in FieldList, matching those used
                            // when answers are saved.
                            for (int r = 0; r < textOption.Length; r++)
                            {
                                OptionChoiceTypeList.Add(new SelectListItem(textOption[r].ToString(), (r + 1).ToString()));
                            }

                            obj.ddlFieldList = OptionChoiceTypeList;

                        }
                    }
                    IncidentGridModelObj_New.Add(obj);
                }
            }
            return IncidentGridModelObj_New;
        }

    }
    /// <summary>
    /// One form field row: definition columns and saved answer filled by column-alias mapping, and
    /// option list plus chosen option filled afterwards by the field methods.
    /// </summary>
    public class IncidentGridModel
    {
        public int Id { get; set; }

        public string FieldRemark { get; set; }

        /// <summary>
        /// 1 yes/no, 2 single custom choice, 5 date and time, 6 multi-choice; other values get no
        /// special handling here.
        /// </summary>
        public int FieldTypeId { get; set; }

        /// <summary>
        /// Comma-separated option texts, used by types 2 and 6 to build ddlFieldList.
        /// </summary>
        public string FieldList { get; set; }

        /// <summary>
        /// Text of the option matched to the saved answer.
        /// </summary>
        public string FieldListText { get; set; }

        public bool IsFieldMandatory { get; set; }

        public string FieldGroup { get; set; }

        public int FieldOrder { get; set; }

        /// <summary>
        /// Saved answer as text: "Yes"/"No", an option text, a comma list of texts for type 6, or a
        /// date-time string for type 5.
        /// </summary>
        public string AccidentFieldResponse { get; set; }

        /// <summary>
        /// Comes from the inspection sheet, and for type 5 is replaced with the raw answer text
        /// when that answer does not parse.
        /// </summary>
        public string LabelDateTime { get; set; }

        public string[] AccidentFieldResponseArr { get; set; }

        /// <summary>
        /// Value of the matched option, such as "1" for Yes or the 1-based position within
        /// FieldList.
        /// </summary>
        public string FieldListId { get; set; }

        /// <summary>
        /// Options for the field's dropdown, left null for types that build no list.
        /// </summary>
        public List<SelectListItem> ddlFieldList { get; set; }
    }
}
