/*
 * Renders the search form page. ExecuteAsync sets the layout and title, registers CSS and script
 * sections, and writes the form markup in order through WriteLiteral and Write, so the sequence of
 * calls is the sequence of the HTML. Dropdowns, hidden fields and text boxes bind to IndexModel
 * properties through the typed Html helper. Every dropdown except the report list gets its leading
 * placeholder options from WithFixedOptions. Three TempData keys and two model flags decide which
 * banners, disabled states and optional fields appear, and the buttons post the same form to
 * different handlers on this page.
 */
#pragma warning disable 1591

namespace LordeFen.Web.Pages.Pages.clinicalinformation.MRO.MROSearch
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Builder;
    using Microsoft.AspNetCore.Hosting;
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Routing;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Extensions.Localization;
    using Microsoft.Extensions.Logging;
    using Microsoft.Extensions.Primitives;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.RazorPages;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using LordeFen.Web;
    using LordeFen.Web.Extensions;

    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"9a29dd7b89e72eab6118fb1e1429351a8f7def037f393bf9eb2a0136f3209551", @"/Pages/Pages/clinicalinformation/MRO/MROSearch/Index.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"d5f10f70eea218e5aeae3c2ffe72f3033459267cc2e46f065aa476b1ad254edf", @"/Pages/_ViewImports.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Pages/Pages/clinicalinformation/MRO/MROSearch/Index.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Pages_Pages_clinicalinformation_MRO_MROSearch_Index : global::Microsoft.AspNetCore.Mvc.RazorPages.Page
    {
        #pragma warning disable 1998
        /// <summary>
        /// Builds the whole response body. Model and ViewData are read from PageContext, so this
        /// only works once the page context has been set for the request.
        /// </summary>
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
    // The PageCss and PageScript sections defined below are handed to this layout. This page
    // writes them only through DefineSection, not inline.
    Layout = "~/Pages/Pages/Shared/_Layout.cshtml";
    // The same ScreenName value is written again as the visible heading inside the header.
    ViewData["Title"] = Model.ScreenName;

            // DefineSection only registers this callback, so its links are written wherever the
            // layout renders the section, not at this point. The hrefs are relative
            // ("../app-assets/..."), so they resolve against the current URL's folder.
            DefineSection("PageCss", async() => {
                WriteLiteral(@"
    <link rel=""stylesheet"" type=""text/css"" href=""../app-assets/vendors/iCheck/custom.css"">
    <link rel=""stylesheet"" type=""text/css"" href=""../app-assets/vendors/pickadate/pickadate.css"">
    <link rel=""stylesheet"" type=""text/css"" href=""../app-assets/vendors/date-time-picker/css/bootstrap-datetimepicker.css"">
");
            }
            );
            WriteLiteral(@"
<section id=""navigation"" class=""box-shadow-2 content-header-left "">
    <!--Content Header-->
    <div class=""div_header_1"">
        <!--Back to top Button-->
        <div class=""div_header_1_1"">
");
               // The EmployeeView view component's rendered output is placed in the left header
               // cell before the heading.
               var EmployeeView = await Component.InvokeAsync("EmployeeView");
          Write(EmployeeView);
            WriteLiteral(@"
        </div>
        <!--Back to top Button-->
        <div class=""div_header_1_2"">
            <h5>");
           Write(Model.ScreenName);
            WriteLiteral(@"</h5>
        </div>

    </div>
    <!--Content Header-->
    <form method=""post"" id=""formMroSearch"" autocomplete=""off"" autocompletetype=""disable"" x-autocompletetype=""disable"" novalidate>
");
         // The three TempData checks are independent, so a success, warning and error banner can
         // all show at once. Reading TempData through the indexer marks the entry for removal at
         // the end of the request, so each message shows once.
         if (TempData["Message"] != null)
        {
            WriteLiteral("            <div class=\"alert alert-success alert-dismissible text-center\">\r\n");
               // Write HTML-encodes the message text, so markup stored in TempData is shown as
               // text.
               Write(TempData["Message"]);
            WriteLiteral("            </div>\r\n");
        }

        if (TempData["ValidationMessage"] != null)
        {
            WriteLiteral("            <div class=\"alert alert-warning alert-dismissible text-center\">\r\n");
               Write(TempData["ValidationMessage"]);
            WriteLiteral("            </div>\r\n");
        }
        if (TempData["ErrorMessage"] != null)
        {
            // Only the error banner gets a close button and role="alert"; the success and warning
            // banners have none.
            WriteLiteral(@"            <div class=""alert alert-danger alert-dismissible text-center"" role=""alert"">
                <button type=""button"" class=""close"" data-dismiss=""alert"" aria-label=""Close"">
                    <span aria-hidden=""true"">&times;</span>
                </button>
");
               Write(TempData["ErrorMessage"]);
            WriteLiteral(@"            </div>
");
        }
            WriteLiteral(@"
        <div class=""form-group row"">
            <div class=""col-md-6 mb-3"">
                <label for=""projectinput2"">");
                                     Write(localizer["Source Type"]);
            WriteLiteral("</label>\r\n                <div>\r\n                    ");
            // A dictionary is used instead of an anonymous object so that "disabled" can be added
            // conditionally. An HTML disabled attribute disables the control whatever its value,
            // so leaving the key out is the only way to keep the control enabled.
            var sourceTypeAttributes = new Dictionary<string, object> { { "id", "drpSourceType" }, { "onchange", "OnSourceTypeChange();" }, { "class", "form-control" } };
            if (Model.IsSourceTypeDisabled)
            {
                // Browsers do not submit disabled selects. When this flag is set,
                // SourceTypeSearchId is not posted from this control.
                sourceTypeAttributes.Add("disabled", "disabled");
            }
               // The four fixed options come first, then any items from ddlSourceTypeSearch. With
               // a null model list the dropdown has exactly -Select- (0), Examination (1), OPD (2)
               // and Certificate (3). The option matching SourceTypeSearchId is marked selected.
               Write(Html.DropDownListFor(model => model.SourceTypeSearchId, WithFixedOptions(Model.ddlSourceTypeSearch, new SelectListItem("-Select-", "0"), new SelectListItem("Examination", "1"), new SelectListItem("OPD", "2"), new SelectListItem("Certificate", "3")), sourceTypeAttributes));
            WriteLiteral("\r\n                </div>\r\n            </div>\r\n            <div class=\"col-md-6 mb-3\">\r\n                <label for=\"projectinput2\">");
                                     Write(localizer["Examination Type"]);
            WriteLiteral("</label>\r\n                <div>\r\n                    ");
               // The onchange value names a client-side function that the browser calls with no
               // arguments when the selection changes.
               Write(Html.DropDownListFor(model => model.ExaminationTypeId, WithFixedOptions(Model.ddlExaminationType, new SelectListItem("-Select-", "0")), new { @id = "drpExaminationType", @onchange = "OnExaminationTypeChange();", @class = "form-control" }));
            WriteLiteral("\r\n                </div>\r\n            </div>\r\n        </div>\r\n");
            WriteLiteral("        <div class=\"form-group row\">\r\n            <div class=\"col-md-4 mb-3\">\r\n                <label for=\"projectinput2\">");
                                     Write(localizer["Round Group"]);
            WriteLiteral("</label>\r\n                <div>\r\n                    ");
               // disabled="true" is always written, so this select is always rendered disabled and
               // SetupGroupId is not posted from it unless client script enables it first. It
               // shares the OnExaminationTypeChange handler with the examination type and sub
               // location lists.
               Write(Html.DropDownListFor(model => model.SetupGroupId, WithFixedOptions(Model.ddlSetupGroup, new SelectListItem("-Select-", "0")), new { @id = "drpSetupGroup", @onchange = "OnExaminationTypeChange();", @class = "form-control",disabled="true" }));
            WriteLiteral("\r\n                </div>\r\n            </div>\r\n            <div class=\"col-md-4 mb-3\">\r\n                <label for=\"projectinput2\">");
                                     Write(localizer["Sub Location"]);
            WriteLiteral("</label>\r\n                                                    ");
               // "-ALL-" here and "-Select-" elsewhere both post "0", so the server sees the same
               // value for either placeholder.
               Write(Html.DropDownListFor(model => model.SubLocationId, WithFixedOptions(Model.ddlSubLocation, new SelectListItem("-ALL-", "0")), new { @id = "drpSubLocationId", @onchange = "OnExaminationTypeChange();", @class = "form-control" }));
            WriteLiteral("\r\n            </div>\r\n            <div class=\"col-md-4 mb-3\">\r\n                <label for=\"projectinput2\">");
                                     Write(localizer["Round"]);
            WriteLiteral("</label>\r\n                                                    ");
               // Round has no onchange handler, unlike the three selects before it.
               Write(Html.DropDownListFor(model => model.RoundId, WithFixedOptions(Model.ddlRound, new SelectListItem("-ALL-", "0")), new { @id = "drpRound", @class = "form-control" }));
            WriteLiteral("\r\n            </div>\r\n        </div>\r\n        <div class=\"form-group row\">\r\n            <div class=\"col-md-4 mb-3\">\r\n                <label for=\"projectinput2\">");
                                     Write(localizer["Department"]);
            WriteLiteral("</label>\r\n                                                    ");
               Write(Html.DropDownListFor(model => model.DepartmentId, WithFixedOptions(Model.ddlDepartment, new SelectListItem("-ALL-", "0")), new { @id = "drpDepartmentId", @class = "form-control" }));
            WriteLiteral("\r\n            </div>\r\n            <div class=\"col-md-4 mb-3\">\r\n                <label for=\"projectinput2\">");
                                     Write(localizer["Company"]);
            WriteLiteral("</label>\r\n                                                    ");
               Write(Html.DropDownListFor(model => model.CompanyId, WithFixedOptions(Model.ddlCompany, new SelectListItem("-ALL-", "0")), new { @id = "drpCompanyId", @class = "form-control" }));
            WriteLiteral("\r\n            </div>\r\n            <div class=\"col-md-4 mb-3\">\r\n                <label for=\"projectinput2\">");
                                     Write(localizer["Doctor"]);
            WriteLiteral("</label>\r\n                                                    ");
               Write(Html.DropDownListFor(model => model.DoctorId, WithFixedOptions(Model.ddlDoctor, new SelectListItem("-ALL-", "0")), new { @id = "drpDoctorId", @class = "form-control" }));
            // This block is hidden only by the d-none CSS class. Its inputs are still inside the
            // form and are posted with every submit.
            WriteLiteral(@"
            </div>
        </div>
        <div class=""d-none"">
            <label for=""projectinput2"">");
                                 Write(localizer["Name"]);
            WriteLiteral("</label>\r\n            <div>\r\n                ");
                Write(Html.HiddenFor(model => model.Id, new { @class = "form-control" }));
            WriteLiteral("\r\n                                                        ");
                Write(Html.TextBoxFor(model => model.EmployeeName, new { @id = "txtReferenceName", @class = "form-control", placeholder = "Name" }));
            WriteLiteral("\r\n            </div>\r\n            <label for=\"projectinput2\">");
                                 Write(localizer["Code"]);
            WriteLiteral("</label>\r\n            <div>\r\n                ");
                // The explicit id overrides the id TextBoxFor/HiddenFor would derive from the
                // property name. Client code that looks up these fields must use these ids.
                Write(Html.HiddenFor(model => model.EmployeeId, new { @id = "hdnReferenceEmployeeId" }));
            WriteLiteral("\r\n                ");
                Write(Html.TextBoxFor(model => model.EmployeeCode, new { @id = "txtReference", @class = "form-control", placeholder = "Code" }));
            WriteLiteral("\r\n            </div>\r\n            <label for=\"projectinput2\">");
                                 Write(localizer["Code Like"]);
            WriteLiteral("</label>\r\n            <div>\r\n                ");
                Write(Html.TextBoxFor(model => model.EmpCodeLike, new { @id = "txtCodeLike", @class = "form-control", placeholder = "Code" }));
            WriteLiteral(@"
            </div>
        </div>

        <div class=""form-group row"">
            <div class=""col-md-4 mb-3"">
                <label for=""projectinput2"">");
                                     Write(localizer["Target Group"]);
            WriteLiteral("</label>\r\n                                                    ");
               Write(Html.DropDownListFor(model => model.TargetGroupId, WithFixedOptions(Model.ddlTargetGroup, new SelectListItem("-ALL-", "0")), new { @id = "drpTargetId", @class = "form-control" }));
            WriteLiteral("\r\n                                                    ");
               // CurrentPageIndex sits inside the form, so its value is posted back with each
               // submit.
               Write(Html.HiddenFor(model => model.CurrentPageIndex, new { @id = "CurrentPageIndex" }));
            WriteLiteral("\r\n\r\n                </div>\r\n            </div>\r\n            <div class=\"col-md-4\">\r\n            </div>\r\n            <div class=\"col-md-4 mb-3\">\r\n                <label for=\"projectinput2\">");
                                     Write(localizer["From Date"]);
            WriteLiteral("</label>\r\n                <div>\r\n                    ");
                    // The dd/mm/yyyy placeholder is only a hint. The posted text is parsed by
                    // model binding into FromDate and ToDate.
                    Write(Html.TextBoxFor(model => model.FromDate, new { @id = "IdFromDate", @class = "form-control pickadate-selectors", placeholder = "dd/mm/yyyy" }));
            WriteLiteral("\r\n                </div>\r\n                <label for=\"projectinput2\">");
                                     Write(localizer["To Date"]);
            WriteLiteral("</label>\r\n                <div>\r\n                    ");
                    Write(Html.TextBoxFor(model => model.ToDate, new { @id = "IdToDate", @class = "form-control pickadate-selectors", placeholder = "dd/mm/yyyy" }));
            WriteLiteral(@"
                </div>
            </div>

        </div>

");
         // The UID Number field is written only when divUIDNumber is true. Otherwise the report
         // dropdown follows directly.
         if (Model.divUIDNumber)
        {
            WriteLiteral(@"
            <div class=""form-group row"">

                <div class=""col-md-4 mb-3"">
                    <label for=""projectinput2"">");
                                         Write(localizer["UID Number"]);
            WriteLiteral("</label>\r\n                    <div>\r\n                        ");
                        Write(Html.TextBoxFor(model => model.UIDNumber, new { @id = "txtUIDNumber", @class = "form-control", placeholder = "UID Number" }));
            WriteLiteral("\r\n                    </div>\r\n\r\n                </div>\r\n                <div class=\"col-md-4 mb-3\">\r\n\r\n");
                }
            WriteLiteral("                <div class=\"col-md-4 mb-3\">\r\n                    <label for=\"projectinput2\">");
                                         Write(localizer["Report Name"]);
            WriteLiteral("</label>\r\n                                                    ");
               // The report list uses a fixed array and no model list, so its only choices are
               // -Select- (0) and Last Examination Details (1).
               Write(Html.DropDownListFor(model => model.ReportId, new[] { new SelectListItem("-Select-", "0"), new SelectListItem("Last Examination Details", "1") }, new { @id = "drpReportId", @class = "form-control" }));
            WriteLiteral("\r\n                </div>\r\n            </div>\r\n            <div class=\"form-group row\">\r\n                <div class=\"col-md-12 mb-3 text-center\">\r\n");
            WriteLiteral("                   \r\n                    ");
               // The anti-forgery token is written inside the form, so it is posted with whichever
               // button submits.
               Write(Html.AntiForgeryToken());
            WriteLiteral("\r\n                    <a class=\"btn btn-custom w-85px mb-1 mr-1 btn-sm\" href=\"");
            // Clear is a plain link to ./Index. It issues a GET that reloads the page with a fresh
            // model instead of posting the form.
            Write(Url.Page("./Index"));
            WriteLiteral("\"><i class=\"ft-x-circle mr-1\"></i>Clear</a>");
            WriteLiteral("\r\n                                                ");
            WriteLiteral("<button type=\"submit\" class=\"btn btn-sm btn-custom mr-1 mb-1 w-100px mb-1 mr-1 btn-sm\" hidden formaction=\"");
            // Url.Page(null, "GetData") targets this same page with the GetData handler. The
            // button carries the hidden attribute, so it is not shown.
            Write(Url.Page(null, "GetData"));
            WriteLiteral("\"><i class=\"fa fa-file-excel-o mr-1\"></i>Test</button>");
            WriteLiteral("\r\n                                                ");
            // A button in a form with no type defaults to submit. formaction overrides the form's
            // action, so this posts the form to the Export handler.
            WriteLiteral("<button id=\"btnexport\" class=\"btn btn-sm btn-custom mr-1 mb-1 w-100px mb-1 mr-1 btn-sm\" formaction=\"");
            Write(Url.Page(null, "Export"));
            WriteLiteral("\"><i class=\"fa fa-file-excel-o mr-1\"></i>Export</button>");
            WriteLiteral("\r\n                                                ");
            // View Export starts disabled, so it cannot submit until the disabled attribute is
            // removed on the client.
            WriteLiteral("<button id=\"btnviewexport\" class=\"btn btn-sm btn-custom  mb-1 w-100px mb-1 mr-1 btn-sm\" disabled formaction=\"");
            Write(Url.Page(null, "ViewExport"));
            WriteLiteral("\"><i class=\"ft-eye mr-1\"></i>View Export</button>");
            WriteLiteral("\r\n                </div>\r\n            </div>\r\n        </div>\r\n    </form>\r\n");
            WriteLiteral("                           ");
            // This input is written after the form closes, so it is not part of formMroSearch's
            // post. Its value is fixed at 1, and its name comes from NameFor so it matches the
            // PageIndex property.
            WriteLiteral("<input type=\"hidden\" id=\"hdnPageIndex\" name=\"");
            Write(Html.NameFor(model => model.PageIndex));
            WriteLiteral("\" value=\"1\" />");
            WriteLiteral("\r\n</section>\r\n\r\n");
            // require.js loads first, then loads the module named by data-main (mro-search) as the
            // page's entry script.
            DefineSection("PageScript", async() => {
                WriteLiteral("\r\n    <script data-main=\"");
                 Write(Url.Content("~/JavaScript/rjs/mro-search"));
                WriteLiteral("\"");
                WriteLiteral(" src=\"");
                 Write(Url.Content("~/JavaScript/rjs/require.js"));
                WriteLiteral("\"></script>\r\n");
            }
            );
        }
        #pragma warning restore 1998

        /// <summary>
        /// Puts the fixed placeholder options ahead of the model's list. A null list becomes empty,
        /// so the result is just the fixed options. For example, fixed [-ALL-] with items [A, B]
        /// gives [-ALL-, A, B]. Concat is lazy, so items is only enumerated when the dropdown is
        /// rendered.
        /// </summary>
        private static IEnumerable<SelectListItem> WithFixedOptions(IEnumerable<SelectListItem> items, params SelectListItem[] fixedOptions)
        {
            return fixedOptions.Concat(items ?? Enumerable.Empty<SelectListItem>());
        }

        /// <summary>
        /// All labels are looked up by their English text as the key. IStringLocalizer returns the
        /// key itself when no resource entry exists, so a missing entry shows the English label.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.Extensions.Localization.IStringLocalizer<global::LordeFen.Web.Resources.Resourcefiles.ClinicalResource> localizer { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        /// <summary>
        /// Typed to IndexModel so the lambda expressions in DropDownListFor, TextBoxFor and
        /// HiddenFor resolve to model property names and values.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<IndexModel> Html { get; private set; }
        /// <summary>
        /// If PageContext is null this yields null, and reading Model then throws a
        /// NullReferenceException.
        /// </summary>
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<IndexModel> ViewData => (global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<IndexModel>)PageContext?.ViewData;
        public IndexModel Model => ViewData.Model;
    }
}
#pragma warning restore 1591
