/*
 * Builds the option lists for a history view. These are a fixed type list, a parameter list that
 * depends on the chosen type, a chart-type list, and a combined TestParameter list. The numeric
 * values link the methods: LoadTypeDropDown's values pick the branch in TypeDropDownListChanges,
 * which serves types 1 and 3 from the hard-coded lists in FillTypeDropdownList and any other
 * positive type from a text query filtered by the signed-in user's OrgId. The same 1 and 3
 * reappear as ParameterValueTypeId on the fixed vital and pulmonary entries that GetParameterList
 * appends to the database list. The list builders log errors and return null, except
 * GetParameterList, which falls back to an empty list.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;

namespace LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA
{
    public class ViewHistoryDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettingsProperties;

        public ViewHistoryDB(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSettingsProperties)
        {
            strConnectionString = _strConnectionString;
            appSettingsProperties = _appSettingsProperties;
        }

        /// <summary>
        /// Creates a new clConn on every access. In TypeDropDownListChanges, one instance builds
        /// the parameter and another runs the query.
        /// </summary>
        public clConn clOnnObj { get { return new clConn(strConnectionString); } }

        /// <summary>
        /// Creates a new ExaminationDB on every access, passing it both the connection-string and
        /// app-settings options.
        /// </summary>
        ExaminationDB ExaminationDbClient { get { return new ExaminationDB(strConnectionString, appSettingsProperties); } }
        /// <summary>
        /// Values run from "0" for the placeholder to "3"; TypeDropDownListChanges and
        /// FillTypeDropdownList branch on these same numbers, so renumbering here changes which
        /// list each choice loads.
        /// </summary>
        public List<SelectListItem> LoadTypeDropDown()
        {
            List<SelectListItem> listType = new List<SelectListItem>();

            try
            {
                SelectListItem itemType = new SelectListItem();
                List<SelectListItem> detailType = new List<SelectListItem>();

                itemType.Text = "---Select---";
                itemType.Value = "0";
                detailType.Add(itemType);

                itemType = new SelectListItem();

                itemType.Text = "Vital";
                itemType.Value = "1";
                detailType.Add(itemType);

                itemType = new SelectListItem();
                itemType.Text = "Test";
                itemType.Value = "2";
                detailType.Add(itemType);

                itemType = new SelectListItem();
                itemType.Text = "Pulmonary";
                itemType.Value = "3";
                detailType.Add(itemType);

                listType = detailType;
            }
            catch (Exception Ex)
            {

                Log.Error(Ex, Ex.Message);
                return null;
            }
            return listType;
        }

        /// <summary>
        /// Zero or a negative type gives an empty list. Types 1 and 3 go to the static lists, and
        /// any other positive value runs the database query, so both 2 and 5 reach the query. A
        /// null viewhistorys throws a NullReferenceException on the first check, which is caught,
        /// and the method returns null.
        /// </summary>
        public async Task<List<SelectListItem>> TypeDropDownListChanges(viewhistory viewhistorys)
        {
            List<SelectListItem> temptestparameters = new List<SelectListItem>();
            try
            {
                if (viewhistorys.TypeDropDownList > 0)
                {
                    if (viewhistorys.TypeDropDownList == 1 || viewhistorys.TypeDropDownList == 3)
                    {
                        temptestparameters = FillTypeDropdownList(viewhistorys);
                    }
                    else
                    {
                        // Columns are aliased to match SelectListItem's Value and Text properties.
                        // Only parameters with ParameterValueTypeId 1 for the given OrgId are
                        // listed, sorted by title.
                        string query = "select Id as Value,Title as Text from sOrderEntry.vExtTestParameterMaster where ParameterValueTypeId = 1 and OrgId = @rOrgId ORDER BY Title ASC ";
                        // The organisation comes from the current SecuritySession profile, not
                        // from the viewhistorys argument.
                        var paramList = new[] { clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), };

                        // This branch adds no "---Select---" entry at value 0, unlike the static
                        // lists.
                        temptestparameters = (await clOnnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, paramList)).ToList();
                    }
                }

            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
                return null;
            }
            return temptestparameters;
        }

        /// <summary>
        /// Type 1 yields nine items (the placeholder plus eight vitals), type 3 yields five (the
        /// placeholder plus four pulmonary measures), and any other type yields an empty list.
        /// Values restart at 1 in each list, so a value means something only together with the
        /// type.
        /// </summary>
        public List<SelectListItem> FillTypeDropdownList(viewhistory viewhistorys)
        {

            List<SelectListItem> listType = new List<SelectListItem>();
            try
            {
                if (viewhistorys.TypeDropDownList == 1)
                {
                    SelectListItem itemType = new SelectListItem();
                    List<SelectListItem> detailType = new List<SelectListItem>();

                    itemType.Text = "---Select---";
                    itemType.Value = "0";
                    detailType.Add(itemType);

                    itemType = new SelectListItem();

                    itemType.Text = "Pulse";
                    itemType.Value = "1";
                    detailType.Add(itemType);

                    itemType = new SelectListItem();

                    itemType.Text = "Temperature";
                    itemType.Value = "2";
                    detailType.Add(itemType);

                    itemType = new SelectListItem();
                    itemType.Text = "Respiration";
                    itemType.Value = "3";
                    detailType.Add(itemType);

                    itemType = new SelectListItem();
                    itemType.Text = "Height";
                    itemType.Value = "4";
                    detailType.Add(itemType);

                    itemType = new SelectListItem();
                    itemType.Text = "BodyWeight";
                    itemType.Value = "5";
                    detailType.Add(itemType);

                    itemType = new SelectListItem();
                    itemType.Text = "BMI";
                    itemType.Value = "6";
                    detailType.Add(itemType);

                    itemType = new SelectListItem();
                    // The labels here read "Bp" while GetParameterList uses "BP", so comparing
                    // titles case-sensitively across the two lists would not match.
                    itemType.Text = "Bp Systolic";
                    itemType.Value = "7";
                    detailType.Add(itemType);

                    itemType = new SelectListItem();
                    itemType.Text = "Bp Diastolic";
                    itemType.Value = "8";
                    detailType.Add(itemType);
                    listType = detailType;
                }
                else if (viewhistorys.TypeDropDownList == 3)
                {
                    SelectListItem itemType = new SelectListItem();
                    List<SelectListItem> detailType = new List<SelectListItem>();

                    itemType.Text = "---Select---";
                    itemType.Value = "0";
                    detailType.Add(itemType);

                    itemType = new SelectListItem();

                    itemType.Text = "FVC%";
                    itemType.Value = "1";
                    detailType.Add(itemType);

                    itemType = new SelectListItem();

                    itemType.Text = "FEV1%";
                    itemType.Value = "2";
                    detailType.Add(itemType);
                    itemType = new SelectListItem();
                    itemType.Text = "FEV1/FVC%";
                    itemType.Value = "3";
                    detailType.Add(itemType);

                    itemType = new SelectListItem();
                    itemType.Text = "PEPR";
                    itemType.Value = "4";
                    detailType.Add(itemType);

                    listType = detailType;
                }
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
                return null;
            }
            return listType;
        }


        /// <summary>
        /// Has no placeholder item, so "Line" at value 0 is what a zero or unset selection maps to.
        /// </summary>
        public List<SelectListItem> FillChartTypeDropdownList(viewhistory viewhistorys)
        {

            List<SelectListItem> listType = new List<SelectListItem>();
            try
            {
                SelectListItem itemType = new SelectListItem();
                List<SelectListItem> detailType = new List<SelectListItem>();

                itemType.Text = "Line";
                itemType.Value = "0";
                detailType.Add(itemType);

                itemType = new SelectListItem();

                itemType.Text = "Area";
                itemType.Value = "1";
                detailType.Add(itemType);

                itemType = new SelectListItem();
                itemType.Text = "Bar";
                itemType.Value = "2";
                detailType.Add(itemType);

                itemType = new SelectListItem();
                itemType.Text = "Column";
                itemType.Value = "3";
                detailType.Add(itemType);

                itemType = new SelectListItem();
                itemType.Text = "FastPoint";
                itemType.Value = "4";
                detailType.Add(itemType);

                listType = detailType;

            }
            catch (Exception Ex)
            {

                Log.Error(Ex, Ex.Message);
                return null;
            }
            return listType;
        }

        /// <summary>
        /// Fetches the type-2 test parameters for the user's organisation through ExaminationDB. It
        /// then appends eight vital entries (ParameterValueTypeId 1, ids 1 to 8) and four pulmonary
        /// entries (ParameterValueTypeId 3, ids 1 to 4). TestParameterId alone is not unique: Pulse
        /// and FVC% both carry id 1, so they can only be told apart by ParameterValueTypeId or
        /// Code.
        /// </summary>
        public async Task<List<TestParameter>> GetParameterList()
        {
            List<TestParameter> ListObject = new List<TestParameter>();

            try
            {
                // Cleared before the fetch, so the cached vital history is gone even if the fetch
                // then throws.
                ExaminationSession.VitalHistoryList = null;
                // 2 is the "Test" value from LoadTypeDropDown.
                int TypeDropDownList = 2;
                List<TestParameter> temptestparameters = await ExaminationDbClient.GetTestParameterListForHistoryMultiple(TypeDropDownList, SecuritySession.UserProfile.OrgId);

                //Assign vital and pulmonary static list
                TestParameter test = null;
                // The vital and pulmonary entries are added whenever the database returns a
                // list, even an empty one; a null result is passed back as null.
                if (temptestparameters != null)
                {
                    test = new TestParameter();
                    test.ParameterValueTypeId = 1;
                    test.TestParameterId = 1;
                    test.Code = "Vital";
                    test.Title = "Pulse";
                    temptestparameters.Add(test);
                    test = new TestParameter();
                    test.ParameterValueTypeId = 1;
                    test.TestParameterId = 2;
                    test.Code = "Vital";
                    test.Title = "Temperature";
                    temptestparameters.Add(test);
                    test = new TestParameter();
                    test.ParameterValueTypeId = 1;
                    test.TestParameterId = 3;
                    test.Code = "Vital";
                    test.Title = "Respiration";
                    temptestparameters.Add(test);
                    test = new TestParameter();
                    test.ParameterValueTypeId = 1;
                    test.TestParameterId = 4;
                    test.Code = "Vital";
                    test.Title = "Height";
                    temptestparameters.Add(test);
                    test = new TestParameter();
                    test.ParameterValueTypeId = 1;
                    test.TestParameterId = 5;
                    test.Code = "Vital";
                    test.Title = "BodyWeight";
                    temptestparameters.Add(test);
                    test = new TestParameter();
                    test.ParameterValueTypeId = 1;
                    test.TestParameterId = 6;
                    test.Code = "Vital";
                    test.Title = "BMI";
                    temptestparameters.Add(test);
                    test = new TestParameter();
                    test.ParameterValueTypeId = 1;
                    test.TestParameterId = 7;
                    test.Code = "Vital";
                    test.Title = "BP Systolic";
                    temptestparameters.Add(test);
                    test = new TestParameter();
                    test.ParameterValueTypeId = 1;
                    test.TestParameterId = 8;
                    test.Code = "Vital";
                    test.Title = "BP Diastolic";
                    temptestparameters.Add(test);


                    // Pulmonary ids restart at 1 and are kept apart from the vitals by
                    // ParameterValueTypeId 3.
                    test = new TestParameter();
                    test.ParameterValueTypeId = 3;
                    test.TestParameterId = 1;
                    test.Code = "Pulmonary";
                    test.Title = "FVC%";
                    temptestparameters.Add(test);
                    test = new TestParameter();
                    test.ParameterValueTypeId = 3;
                    test.TestParameterId = 2;
                    test.Code = "Pulmonary";
                    test.Title = "FEV1%";
                    temptestparameters.Add(test);
                    test = new TestParameter();
                    test.ParameterValueTypeId = 3;
                    test.TestParameterId = 3;
                    test.Code = "Pulmonary";
                    test.Title = "FEV1/FVC%";
                    temptestparameters.Add(test);
                    test = new TestParameter();
                    test.ParameterValueTypeId = 3;
                    test.TestParameterId = 4;
                    test.Code = "Pulmonary";
                    test.Title = "PEPR";
                    temptestparameters.Add(test);
                }
                // Assigns null if the database call returned null. If anything above throws, this
                // line is skipped and the empty list created at the start is returned instead.
                ListObject = temptestparameters;
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }
            return ListObject;
        }
    }

}
