/*
 * Supplies the health index parameter master pages with dropdown lists and passes search, detail
 * and save requests on to HealthParameterMasterDB. Dropdown data comes either from SQL run through
 * clConn or from lists built in code, and LoadddlField picks between them by a parameter type
 * number. Searches and saves copy the caller's fields into a HealthIndexParameter object, add the
 * organisation and user from the session, and hand it on. SaveOrUpdate turns the numeric result of
 * the database call into a two-entry dictionary and writes an audit record only after a successful
 * save. Apart from the injected settings, no state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Configuration;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;

namespace LordeFen.Web.Pages.Pages.MIS.HealthIndexParameterMaster
{
    /// <summary>
    /// Built with the injected connection settings and configuration, which are only passed on to
    /// the helper objects below.
    /// </summary>
    public class CommonHealthIndexParameterMaster
    {

        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;

        public CommonHealthIndexParameterMaster(IOptions<ConnectionStrings> strConnectionString, IConfiguration _configuration)
        {
            this.strConnectionString = strConnectionString;
            configuration = _configuration;
        }
        /// <summary>
        /// Each access builds a new clConn from the stored settings, so one method call can create
        /// several instances, one for each use of the property.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(this.strConnectionString);
            }
        }
        /// <summary>
        /// Likewise, a new HealthParameterMasterDB is created on every access.
        /// </summary>
        private HealthParameterMasterDB HealthIndexParameterServiceClient
        {
            get
            {
                return new HealthParameterMasterDB(strConnectionString,configuration);
            }
        }
        /// <summary>
        /// Returns rows with Value and Text columns read from sCommon.tGenderMaster where
        /// IsObsolete matches the bit parameter, sorted by Value. On any failure the error is
        /// logged and the new, empty DataSet is returned; it has no tables, so callers that read
        /// Tables[0] will throw.
        /// </summary>
        public async Task<DataSet> LoadAllDropDown(int? TypeId)
        {
            DataSet ds = new DataSet();
            try
            {
                string query = @"select Value, Text from (";
                query += " select Id as Value,Title as Text from sCommon.tGenderMaster where IsObsolete = @rIsObSolete ";
                query += @")A order by Value";
                // false.ToString() yields "False", which is handed over as the bit value.
                ds = await clConnObj.getDataSetAsync(query, CommandType.Text, new SqlParameter[] {
                        clConnObj.GetSqlParam("@rIsObSolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rParameterValueTypeId", SqlDbType.Int, !TypeId.HasValue?"0":TypeId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                        });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Reads Id/Title pairs from sMaster.tMaster rows tagged with table
        /// tmpHealthIndexParameterMaster and column ParameterTypeId, keeps only those whose Id is
        /// at least TypeId, and sorts them by Id. For example, TypeId 3 keeps Ids 3, 4, 5 and
        /// upward. There is no catch here, so a database error reaches the caller.
        /// </summary>
        public async Task<List<SelectListItem>> LoadFieldNameTestDropDownStatic(int TypeId)
        {

            string query = @"select Value, Text from (";
            query += " select Id as Value,Title as Text from sMaster.tMaster where TableName ='tmpHealthIndexParameterMaster' and ColumnName ='ParameterTypeId' and IsActive = @rIsObSolete";
            query += @") A where A.Value >=@rParameterValueTypeId order by Value";

            var selectlList = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, new SqlParameter[] {
                        clConnObj.GetSqlParam("@rIsObSolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rParameterValueTypeId", SqlDbType.Int, TypeId.ToString())
                        });
            // The result is copied into a new List so callers get a List whatever collection
            // ExecuteSQLAsync hands back.
            IEnumerable<SelectListItem> retVal = selectlList;
            List<SelectListItem> newretVal = retVal.ToList();
            return newretVal;
        }
        /// <summary>
        /// Maps a parameter type number to its field dropdown. 1 gives the vital sign list, and 2
        /// and 3 query the database with that number as the lower bound. 4 and 5 share the numeric
        /// list, and 11 to 14 each give a placeholder plus one fixed entry. Any other number,
        /// including 0 and 6 to 10, yields only the placeholder.
        /// </summary>
        public async Task<List<SelectListItem>> LoadddlField(int ddlParameterTypeId)
        {
            List<SelectListItem> ddlValue = new List<SelectListItem>();
            if (ddlParameterTypeId == 1)
            {
                ddlValue = LoadFieldNameVitalDropDownList();
            }
            else if (ddlParameterTypeId == 2)
            {
                // Passing 2 lists the tMaster entries with Id 2 and above.
                List<SelectListItem> TestTypeBoolean = await LoadFieldNameTestDropDownStatic(2);
                ddlValue = TestTypeBoolean;
            }
            else if (ddlParameterTypeId == 3)
            {
                List<SelectListItem> TestTypeLookup = await LoadFieldNameTestDropDownStatic(3);
                ddlValue = TestTypeLookup;
            }
            else if (ddlParameterTypeId == 4 || ddlParameterTypeId == 5)
            {
                ddlValue = LoadFieldNameNumberDropDownList();
            }
            else if (ddlParameterTypeId == 11)
            {
                SelectListItem item1 = new SelectListItem();
                item1.Text = "Shift Duty";
                item1.Value = "1";
                // This placeholder uses value "0", while the in-code lists below use "-1", so a
                // check for an unselected field has to allow for both.
                SelectListItem SelectParameterType = new SelectListItem("---Select---", "0");
                ddlValue.Add(SelectParameterType);
                ddlValue.Add(item1);
            }
            else if (ddlParameterTypeId == 12)
            {
                SelectListItem item1 = new SelectListItem();
                item1.Text = "Hazard Processs";
                item1.Value = "1";
                SelectListItem SelectParameterType = new SelectListItem("---Select---", "0");
                ddlValue.Add(SelectParameterType);
                ddlValue.Add(item1);
            }
            else if (ddlParameterTypeId == 13)
            {
                SelectListItem item1 = new SelectListItem();
                item1.Text = "AUDIOMETRY";
                // Unlike 11 and 12, the single entries for 13 and 14 carry values 25 and 26 rather
                // than 1.
                item1.Value = "25"; ;
                SelectListItem SelectParameterType = new SelectListItem("---Select---", "0");
                ddlValue.Add(SelectParameterType);
                ddlValue.Add(item1);
            }
            else if (ddlParameterTypeId == 14)
            {
                SelectListItem item1 = new SelectListItem();
                item1.Text = "PULMONARY";
                item1.Value = "26"; ;
                SelectListItem SelectParameterType = new SelectListItem("---Select---", "0");
                ddlValue.Add(SelectParameterType);
                ddlValue.Add(item1);
            }
            else
            {

                SelectListItem SelectParameterType = new SelectListItem("---Select---", "0");
                ddlValue.Add(SelectParameterType);
            }


            return ddlValue;

        }
        /// <summary>
        /// Builds a placeholder with value "-1", then six entries whose shown text is one less than
        /// their value: text "0" has value "1", up to text "5" with value "6". A form that submits
        /// the selected value therefore sends 1 to 6, not the displayed digit.
        /// </summary>
        public List<SelectListItem> LoadFieldNameNumberDropDownList()
        {
            List<SelectListItem> Radio = new List<SelectListItem>();
            Microsoft.AspNetCore.Mvc.Rendering.SelectListItem SelectValue = new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem("---Select---", "-1");
            Radio.Add(SelectValue);

            Microsoft.AspNetCore.Mvc.Rendering.SelectListItem SelectValue1 = new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem();
            SelectValue1.Text = "0";
            SelectValue1.Value = "1";
            Radio.Add(SelectValue1);

            SelectValue1 = new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem();
            SelectValue1.Text = "1";
            SelectValue1.Value = "2";
            Radio.Add(SelectValue1);

            SelectValue1 = new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem();
            SelectValue1.Text = "2";
            SelectValue1.Value = "3";
            Radio.Add(SelectValue1);

            SelectValue1 = new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem();
            SelectValue1.Text = "3";
            SelectValue1.Value = "4";
            Radio.Add(SelectValue1);

            SelectValue1 = new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem();
            SelectValue1.Text = "4";
            SelectValue1.Value = "5";
            Radio.Add(SelectValue1);

            SelectValue1 = new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem();
            SelectValue1.Text = "5";
            SelectValue1.Value = "6";
            Radio.Add(SelectValue1);

            return Radio;
        }
        /// <summary>
        /// Returns the placeholder with value "-1" and eight vital sign entries numbered 1 to 8 in
        /// the order listed. The numbers are what a form submits, so reordering or renumbering
        /// changes what a stored selection means.
        /// </summary>
        public List<SelectListItem> LoadFieldNameVitalDropDownList()
        {
            List<SelectListItem> Radio = new List<SelectListItem>();
            Microsoft.AspNetCore.Mvc.Rendering.SelectListItem SelectValue = new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem("---Select---", "-1");
            Radio.Add(SelectValue);
            Microsoft.AspNetCore.Mvc.Rendering.SelectListItem SelectValue1 = new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem();
            SelectValue1.Text = "Pulse";
            SelectValue1.Value = "1";
            Radio.Add(SelectValue1);

            SelectValue1 = new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem();
            SelectValue1.Text = "Temperature";
            SelectValue1.Value = "2";
            Radio.Add(SelectValue1);

            SelectValue1 = new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem();
            SelectValue1.Text = "BloodPressureSystolic";
            SelectValue1.Value = "3";
            Radio.Add(SelectValue1);

            SelectValue1 = new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem();
            SelectValue1.Text = "BloodPressureDiastolic";
            SelectValue1.Value = "4";
            Radio.Add(SelectValue1);

            SelectValue1 = new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem();
            SelectValue1.Text = "Respiration";
            SelectValue1.Value = "5";
            Radio.Add(SelectValue1);

            SelectValue1 = new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem();
            SelectValue1.Text = "Height";
            SelectValue1.Value = "6";
            Radio.Add(SelectValue1);

            SelectValue1 = new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem();
            SelectValue1.Text = "BodyWeight";
            SelectValue1.Value = "7";
            Radio.Add(SelectValue1);

            SelectValue1 = new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem();
            SelectValue1.Text = "BMI";
            SelectValue1.Value = "8";
            Radio.Add(SelectValue1);

            return Radio;
        }
        /// <summary>
        /// Wraps the search fields in a HealthIndexParameter, adds the current user's OrgId from
        /// the session, and returns the master search result unchanged.
        /// </summary>
        public async Task<List<HealthIndexParameter>> GetHealthIndexParameterMasterdata( string Code, string Name, int ParameterTypeId, Boolean IsWildCardSearch)
        {
            HealthIndexParameter HealthIndexParameterObj = new HealthIndexParameter();
            string PatientCode1 = Code;
            HealthIndexParameterObj.Code = Code;
            HealthIndexParameterObj.Name = Name;
            HealthIndexParameterObj.HealthIndexParameterTypeId = ParameterTypeId;
            HealthIndexParameterObj.IsWildCardSearch = IsWildCardSearch;
            HealthIndexParameterObj.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;

            List<HealthIndexParameter> retVal = await HealthIndexParameterServiceClient.GetHealthIndexParameterMaster(HealthIndexParameterObj);
            return retVal;
        }
        /// <summary>
        /// Passes the id straight through; nothing is checked here.
        /// </summary>
        public async Task<List<HealthIndexParameter>> GetHealthIndexParameterDetail(int Id)
        {

            List<HealthIndexParameter> retVal = await HealthIndexParameterServiceClient.GetHealthIndexParameterDetail(Id);
            return retVal;
        }
        /// <summary>
        /// Copies Code, Name and type from the posted object into a new HealthIndexParameter,
        /// stamps it with the session's UserId and OrgId, and maps IsObsolete onto IsDelete. It
        /// then sends this object together with the detail list to CreateHealthIndexParameterAdd. A
        /// positive result gives "Id" "1"; -200 reports that the field name already exists, and
        /// anything else reports a creation error, both with "Id" "2".
        /// </summary>
        public async Task<Dictionary<string, string>> SaveOrUpdate(double IdHiddenField, HealthIndexParameter HealthIndexParameter,List<HealthIndexParameter> HealthIndexParameterdataList)
        {
            HealthIndexParameter HealthIndexParameterData = new HealthIndexParameter();
            // A positive hidden id means an existing record is updated; zero or negative starts a
            // new one. Convert.ToInt32 rounds a double to the nearest integer, ties to even, so
            // 12.0 becomes 12.
            if (IdHiddenField > 0)
            {
                HealthIndexParameterData.Id = Convert.ToInt32(IdHiddenField);
            }
            else
            {
                HealthIndexParameterData.Id = 0;
            }
            HealthIndexParameterData.Code = HealthIndexParameter.Code;
            HealthIndexParameterData.Name = HealthIndexParameter.Name;
            HealthIndexParameterData.HealthIndexParameterTypeId = HealthIndexParameter.HealthIndexParameterTypeId;
           
            HealthIndexParameterData.CreatedUserId = SessionHelper.SecuritySession.UserProfile.UserId;
            HealthIndexParameterData.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
            HealthIndexParameterData.IsDelete = HealthIndexParameter.IsObsolete;
            long Id = await HealthIndexParameterServiceClient.CreateHealthIndexParameterAdd(HealthIndexParameterdataList, HealthIndexParameterData);
            if (Id > 0)
            {
                // The returned id replaces the hidden field value locally, so the Save audit entry
                // below records the id the database assigned, for example "Id-57".
                IdHiddenField = Convert.ToInt32(Id);
                // The id that was sent, not the one returned, decides between Update and Save, for
                // both the audit action and the message.
                if (HealthIndexParameterData.Id > 0)
                {
                    await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId,(int)LordeFen.Core.Framework.BaseFrameworkBE.MISScreenId.Master.HealthIndexParameterMaster, "Update", 0, "Id-" + HealthIndexParameterData.Id);
                    return new Dictionary<string, string>
                    {
                       { "Id", "1" },
                       {"Tempvalue", "Updated SuccessFully" }
                    };
                }
                else
                {
                    await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, (int)LordeFen.Core.Framework.BaseFrameworkBE.MISScreenId.Master.HealthIndexParameterMaster, "Save", 0, "Id-" + IdHiddenField);
                    return new Dictionary<string, string>
                    {
                       { "Id", "1"},
                       {"Tempvalue", "Create Successfully" }
                    };
                }
            }
            else if (Id == -200)
            {
                // Only -200 is singled out; any other zero or negative result falls through to the
                // generic error below. Neither failure path writes an audit entry.
                return new Dictionary<string, string>
                    {
                      {"Id", "2" },
                    {"Tempvalue", "Field Name Already Exists" }
                    };
            }
            else
            {
                return new Dictionary<string, string>
                    {
                       {"Id", "2" },
                       {"Tempvalue", "Error On Creation" }
                    };
            }
        }
    }
}
