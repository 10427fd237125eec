namespace LordeFen.Web.Pages.Pages.MIS.HealthIndexParameterMaster
{
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.Options;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using LordeFen.Core;
    using LordeFen.Core.Business.ClinicalInformationBE;
    using LordeFen.Core.Framework.BaseFrameworkBE;
    using LordeFen.Infrastructure.Helper;
    using Serilog;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Threading.Tasks;
    /// <summary>
    /// API model class for handling POST requests in the create module.
    /// Inherits from <see cref="MasterPageModel"/>.
    /// </summary>
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Injection of interface
        /// </summary>

        private readonly IOptions<ConnectionStrings> strConnectionString;

        private readonly IConfiguration configuration;
        /// <summary>
        /// Gets or sets the screen name.
        /// </summary>
        public string ScreenName { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether to allow edit.
        /// /// </summary>
        public bool AllowEdit { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether to allow delete.
        /// /// </summary>
        public bool AllowDelete { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether to allow create.
        /// /// </summary>
        public bool AllowCreate { get; set; }


        /// <summary>
        /// Gets or sets the Code property value.
        /// </summary>
        [BindProperty]
        [System.ComponentModel.DataAnnotations.Required]
        public string Code { get; set; } = null!;
        /// <summary>
        /// Gets or sets the Title property value.
        /// </summary>
        [BindProperty]
        [System.ComponentModel.DataAnnotations.Required]
        public string Title { get; set; } = null!;
        /// <summary>
        /// Gets or sets the parameter type id.
        /// </summary>
        [BindProperty]
        [System.ComponentModel.DataAnnotations.Required]
        public int ParameterTypeId { get; set; }

        /// <summary>
        /// Gets or sets the mandatory text span.
        /// </summary>
        [BindProperty]
        public string? MandatoryTextSpan { get; set; }

        /// <summary>
        /// Gets or sets the parameter type list.
        /// </summary>
        [BindProperty]
        [System.ComponentModel.DataAnnotations.Required]
        public List<SelectListItem> ParameterTypeList { get; set; } = null!;

        /// <summary>
        /// Gets or sets the field name id.
        /// </summary>
        [BindProperty]
        [System.ComponentModel.DataAnnotations.Required]
        public int FieldNameId { get; set; }

        /// <summary>
        /// Gets or sets the field name list.
        /// </summary>
        [BindProperty]
        [System.ComponentModel.DataAnnotations.Required]
        public List<SelectListItem> FieldNameList { get; set; } = null!;
        /// <summary>
        /// Gets or sets a value indicating whether hdnNavId.
        /// </summary>
        public int? hdnNavId { get; private set; }
        /// <summary>
        /// Gets or sets the hidden field value.
        /// </summary>
        [BindProperty]
        public int IdHiddenField { get; set; }
        /// <summary>
        /// Gets or sets the from value.
        /// </summary>
        [BindProperty]
        public string? FromValue { get; set; }
        /// <summary>
        /// Gets or sets the to value.
        /// </summary>
        [BindProperty]
        public string? ToValue { get; set; }
        /// <summary>
        /// Gets or sets the gender id.
        /// </summary>
        [BindProperty]
        public int GenderId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether GenderList.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> GenderList { get; set; } = null!;
        /// <summary>
        /// Gets or sets the points.
        /// </summary>
        [BindProperty]
        [System.ComponentModel.DataAnnotations.Required]
        public string Points { get; set; } = null!;
        /// <summary>
        /// Gets or sets the diagnosis remark.
        /// </summary>
        [BindProperty]
        public string? DiagnosisRemark { get; set; }
        /// <summary>
        /// Gets or sets the health index parameter list.
        /// </summary>

        [BindProperty]
        public List<HealthIndexParameter> HealthIndexParameterList { get; set; } = null!;

        /// <summary>
        /// Gets the health index parameter master helper based on the connection string and configuration.
        /// </summary>
        public CommonHealthIndexParameterMaster _Common
        {
            get
            {
                // Each read of _Common builds a new helper from the current strConnectionString
                // and configuration, so it always uses the connection string assigned in the
                // constructor.
                return new CommonHealthIndexParameterMaster(strConnectionString, configuration);
            }
        }

        Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();


        /// <summary>
        /// Initializes a new instance of the <see cref="CreateModel"/> class.
        /// /// </summary>
        /// <param name="_strConnectionString">The connection string.</param>
        /// <param name="configuration">The configuration</param>
        /// <param name="httpContextAccessor">The HTTP context accessor.</param>
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                this.configuration = configuration;
                // This replaces the injected options with the value from getconnectionstring. Only
                // the base class receives the injected _strConnectionString unchanged.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(MISScreenId.Master.HealthIndexParameter, strConnectionString);
                // If anything from here on throws, the catch below logs it and GetPermission never
                // runs, so AllowCreate stays false.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (Exception ex)
            {
                // Exceptions are only logged, so the page is still constructed. ScreenName,
                // hdnNavId or AllowCreate may then keep their defaults.
                Log.Error(ex, ex.Message);
            }
        }


        /// <summary>
        /// Loads the create permission for the screen.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                // This is the only place AllowCreate is set. AllowEdit and AllowDelete are never
                // assigned in this class.
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(MISScreenId.Master.HealthIndexParameter, PermissionType.Create);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Handles the GET request and loads the dropdowns.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                // Any failure while loading, such as a missing result table, is logged and the
                // page renders with whatever lists were assigned before it.
                await DropDowns();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Loads dropdown data for the page.
        /// </summary>
        public async Task DropDowns()
        {
            List<SelectListItem> listName = new List<SelectListItem>();
            List<SelectListItem> PermanentcountryListName = new List<SelectListItem>();
            List<SelectListItem> CountryListName = new List<SelectListItem>();
            // The result set is read by position: table 0 gives parameter types, table 2 genders
            // and table 3 field names. Table 1 is not read here. Each row needs "Value" and "Text"
            // columns.
            var dropdowns = await _Common.LoadAllDropDown(null);
            for (int i = 0; i < dropdowns.Tables[0].Rows.Count; i++)
            {
                listName.Add(new SelectListItem { Value = dropdowns.Tables[0].Rows[i]["Value"].ToString(), Text = dropdowns.Tables[0].Rows[i]["Text"].ToString() });
            }
            ParameterTypeList = listName;
            for (int i = 0; i < dropdowns.Tables[2].Rows.Count; i++)
            {
                PermanentcountryListName.Add(new SelectListItem { Value = dropdowns.Tables[2].Rows[i]["Value"].ToString(), Text = dropdowns.Tables[2].Rows[i]["Text"].ToString() });
            }
            // The list filled from table 2 becomes GenderList, whatever its local name says.
            GenderList = PermanentcountryListName;
            for (int i = 0; i < dropdowns.Tables[3].Rows.Count; i++)
            {
                CountryListName.Add(new SelectListItem { Value = dropdowns.Tables[3].Rows[i]["Value"].ToString(), Text = dropdowns.Tables[3].Rows[i]["Text"].ToString() });
            }
            FieldNameList = CountryListName;
        }

        /// <summary>
        /// Handles the POST request for a parameter type change and returns its fields.
        /// </summary>
        /// <param name="Obj">The object.</param>
        public async Task<IActionResult> OnPostParameterTypeChanged([FromBody] object Obj)
        {
            // There is no catch in this handler. A malformed body, a missing ddlParameterTypeId or
            // a non-numeric value throws out of the handler instead of returning JSON.
            dynamic objChange = JObject.Parse(Obj.ToString());
            var ddlParameterTypeId = Convert.ToInt32(objChange.ddlParameterTypeId.ToString());
            List<SelectListItem> fieldList = await _Common.LoadddlField(Convert.ToInt32(ddlParameterTypeId));
            await DropDowns();
            return new JsonResult(fieldList);
        }
        /// <summary>
        /// Handles the POST request for a code change and checks whether the code already exists.
        /// </summary>
        /// <param name="Obj">The object.</param>
        public async Task<IActionResult> OnPostCodeChanged([FromBody] object Obj)
        {
            try
            {
                Dictionary<string, object> result = new Dictionary<string, object>();
                dynamic objChange = JObject.Parse(Obj.ToString());
                string codeValue = objChange.Code.Value;
                // The lookup filters by code only, with an empty title, 0 and false. Any match
                // means the code is already taken.
                List<HealthIndexParameter> codedt = await _Common.GetHealthIndexParameterMasterdata(Convert.ToString(objChange.Code.Value), "", 0, false);
                if (codedt.Count > 0)
                {
                    Code = codeValue;
                    // The client tells the outcomes apart by key: "Error" means a duplicate and
                    // "Code" means the code is free. Both carry the submitted code.
                    result.Add("Error", Code);
                }
                else
                {
                    Code = codeValue;
                    result.Add("Code", Code);

                }
                return new JsonResult(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // On failure the response is an empty JSON string rather than a dictionary, so
                // callers see neither key.
                return new JsonResult("");
            }
        }
        /// <summary>
        /// Method To save the data .
        /// </summary>
        /// <returns> IActionResult.</returns>
        public async Task<IActionResult> OnPostSaveDatas([FromBody] object formData)
        {
            try
            {
                // The payload is expected as an array. Element 0 holds header rows, the first item
                // of element 1 carries IdHiddenField, and element 2 holds detail rows.
                dynamic Values = JsonConvert.DeserializeObject(formData.ToString());
                // Id is read as a double and passed to SaveOrUpdate as is. The entity gets
                // Convert.ToInt32(Id), which rounds to even, so 2.5 becomes 2 and 3.5 becomes 4.
                double Id = Values[1][0]["IdHiddenField"];
                HealthIndexParameter Entity = new HealthIndexParameter();
                List<HealthIndexParameter> lstEntity = new List<HealthIndexParameter>();
                // Every iteration overwrites the same Entity, so only the last header row
                // survives. If element 0 is empty, Entity keeps its defaults.
                foreach (var item in Values[0])
                {
                    Entity.Id = Convert.ToInt32(Id);
                    Entity.FieldName = item["FieldName"];
                    Entity.Code = item["Code"];
                    Entity.Name = item["Title"];
                    Entity.HealthIndexParameterTypeId = item["ddlParameterType"];
                    Entity.IsObsolete = item["IsObsolete"];
                }
                // Each detail row gets its own instance. An empty element 2 sends an empty list to
                // SaveOrUpdate.
                foreach (var item in Values[2])
                {
                    HealthIndexParameter ListEntity = new HealthIndexParameter();
                    ListEntity.FieldName = item["FieldName"];
                    ListEntity.GenderId = item["Gender"];
                    ListEntity.FromValue = item["FromValue"];
                    ListEntity.ToValue = item["ToValue"];
                    ListEntity.Points = item["Points"];
                    ListEntity.DiagnosisRemark = item["DiagnosisRemark"];
                    ListEntity.HealthIndexParameterDetailId = Convert.ToInt32(item["DetailDatasId"]);
                    ListEntity.HealthIndexParameterId = Convert.ToInt32(item["ParameterId"]);
                    lstEntity.Add(ListEntity);
                }
                // The save result is kept in the keyValuePairs field and returned unchanged as
                // JSON.
                keyValuePairs = await _Common.SaveOrUpdate(Id, Entity, lstEntity);
                return new JsonResult(keyValuePairs);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Any parse or save error is logged and answered with an empty JSON string, so
                // nothing signals partial input to the caller.
                return new JsonResult("");
            }
        }
    }
}
