#pragma warning disable 1591

namespace LordeFen.Web.Pages.Pages.FrontOffice.AppointmentScheduling.AppointmentSetup
{
    using System;
    using System.Linq.Expressions;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Html;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.RazorPages;
    using Microsoft.AspNetCore.Mvc.TagHelpers;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using Microsoft.AspNetCore.Razor.Runtime.TagHelpers;
    using Microsoft.AspNetCore.Razor.TagHelpers;

    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute("Sha256", "63205b0488e2ceade80360fed94b7e7c945c712fea9ba42366a88488aa4c0693", "/Pages/Pages/FrontOffice/AppointmentScheduling/AppointmentSetup/Index.cshtml")]
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute("Sha256", "d5f10f70eea218e5aeae3c2ffe72f3033459267cc2e46f065aa476b1ad254edf", "/Pages/_ViewImports.cshtml")]
    [Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Pages/Pages/FrontOffice/AppointmentScheduling/AppointmentSetup/Index.cshtml")]
    [System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class @Pages_Pages_FrontOffice_AppointmentScheduling_AppointmentSetup_Index : global::Microsoft.AspNetCore.Mvc.RazorPages.Page
    {
        private static readonly TagHelperAttribute __tagHelperAttribute_0 = new TagHelperAttribute("class", new HtmlString("btn btn-sm btn-custom mr-1 mb-1 w-85px ClearFormContent"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_1 = new TagHelperAttribute("asp-page", "./Index", HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_2 = new TagHelperAttribute("type", "hidden", HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_3 = new TagHelperAttribute("class", new HtmlString("hdnSelectedCheckbox"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_4 = new TagHelperAttribute("value", "false", HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_5 = new TagHelperAttribute("disabled", new HtmlString("disabled"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_6 = new TagHelperAttribute("class", new HtmlString("savecheckboxstate"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_7 = new TagHelperAttribute("type", "checkbox", HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_8 = new TagHelperAttribute("class", new HtmlString("OfflineCheckbox"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_9 = new TagHelperAttribute("id", new HtmlString("form1"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_10 = new TagHelperAttribute("autocomplete", new HtmlString("off"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_11 = new TagHelperAttribute("method", "post", HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_12 = new TagHelperAttribute("autocompletetype", new HtmlString("disable"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_13 = new TagHelperAttribute("x-autocompletetype", new HtmlString("disable"), HtmlAttributeValueStyle.DoubleQuotes);

        private TagHelperExecutionContext __tagHelperExecutionContext;
        private string __tagHelperStringValueBuffer;
        private TagHelperScopeManager __backed__tagHelperScopeManager;
        private readonly TagHelperRunner __tagHelperRunner = new TagHelperRunner();
        private FormTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper;
        private RenderAtEndOfFormTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper;
        private AnchorTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_AnchorTagHelper;
        private InputTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_InputTagHelper;

        private TagHelperScopeManager __tagHelperScopeManager
        {
            get
            {
                if (__backed__tagHelperScopeManager == null)
                {
                    __backed__tagHelperScopeManager = new TagHelperScopeManager(StartTagHelperWritingScope, EndTagHelperWritingScope);
                }
                return __backed__tagHelperScopeManager;
            }
        }

        #pragma warning disable 1998
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
            Layout = "~/Pages/Pages/Shared/_Layout.cshtml";
            ViewData["Title"] = Model.ScreenName;
            DefineSection("PageCss", async() => {
                WriteLiteral("\r\n    <link rel=\"stylesheet\" type=\"text/css\"");
                BeginWriteAttribute("href", " href=\"", 327, "\"", 404, 1);
                WriteAttributeValue("", 334, Url.Content("~/vendors/css/datatables/dataTables.bootstrap4.min.css"), 334, 70, false);
                EndWriteAttribute();
                WriteLiteral(">\r\n");
            }
            );
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("form", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "63205b0488e2ceade80360fed94b7e7c945c712fea9ba42366a88488aa4c069310124", async() => {
                WriteLiteral(mr.akaa.s);
                Write(Model.ScreenName);
                WriteLiteral("</h6>\r\n                    <p class=\"mb-0 col-md-6 col-lg-6 col-sm-12 col-xs-12 text-center\">\r\n");
                if (Model.AllowEdit)
                {
                    WriteLiteral(mr.aoau.s);
                }
                WriteLiteral("                        ");
                __tagHelperExecutionContext = __tagHelperScopeManager.Begin("a", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "63205b0488e2ceade80360fed94b7e7c945c712fea9ba42366a88488aa4c069312211", async() => {
                    WriteLiteral("<i class=\"ft-x-circle mr-1\"></i>Clear");
                }
                );
                __Microsoft_AspNetCore_Mvc_TagHelpers_AnchorTagHelper = CreateTagHelper<AnchorTagHelper>();
                __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_AnchorTagHelper);
                __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_0);
                __Microsoft_AspNetCore_Mvc_TagHelpers_AnchorTagHelper.Page = (string)__tagHelperAttribute_1.Value;
                __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_1);
                if (__Microsoft_AspNetCore_Mvc_TagHelpers_AnchorTagHelper.RouteValues == null)
                {
                    throw new InvalidOperationException(InvalidTagHelperIndexerAssignment("asp-route-hdnNavId", "Microsoft.AspNetCore.Mvc.TagHelpers.AnchorTagHelper", "RouteValues"));
                }
                BeginWriteTagHelperAttribute();
                WriteLiteral(Model.hdnNavId);
                __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
                __Microsoft_AspNetCore_Mvc_TagHelpers_AnchorTagHelper.RouteValues["hdnNavId"] = __tagHelperStringValueBuffer;
                __tagHelperExecutionContext.AddTagHelperAttribute("asp-route-hdnNavId", __Microsoft_AspNetCore_Mvc_TagHelpers_AnchorTagHelper.RouteValues["hdnNavId"], HtmlAttributeValueStyle.DoubleQuotes);
                await RunTagHelperAsync();
                WriteLiteral(mr.ajlw.s);
                if (Model.hdnNavId != null && Model.hdnNavId > 0)
                {
                    WriteLiteral("                            <a");
                    BeginWriteAttribute("href", " href=\"", 1889, "\"", 1950, 2);
                    WriteAttributeValue("", 1896, "..\\..\\Common/Master/MasterSetup?MenuId=", 1896, 39, true);
                    WriteAttributeValue("", 1935, Model.hdnNavId, 1935, 15, false);
                    EndWriteAttribute();
                    WriteLiteral(" class=\"btn btn-sm btn-custom w-85px mr-1 mb-1\"><i class=\"fa fa-arrow-left mr-1\"></i>Back</a>\r\n");
                }
                WriteLiteral(mr.aooy.s);
                if (TempData["Message"] != null)
                {
                    WriteLiteral(mr.amld.s);
                    Write(TempData["Message"]);
                    WriteLiteral(mr.aexq.s);
                }
                WriteLiteral(mr.amuf.s);
                WriteLiteral(mr.auac.s);
                if (Model.appointmentSetupList != null && Model.appointmentSetupList.Count > 0)
                {
                    for (int i = 0; i < Model.appointmentSetupList.Count; i++)
                    {
                        WriteLiteral(mr.alik.s);
                        BeginInputTagHelper("63205b0488e2ceade80360fed94b7e7c945c712fea9ba42366a88488aa4c069321340");
                        SetHiddenInputType();
                        __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_3);
                        SetInputFor(__model => Model.appointmentSetupList[i].IsSave);
                        __Microsoft_AspNetCore_Mvc_TagHelpers_InputTagHelper.Value = (string)__tagHelperAttribute_4.Value;
                        __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_4);
                        await RunTagHelperAsync();
                        WriteLiteral(mr.adnz.s);

                        BeginInputTagHelper("63205b0488e2ceade80360fed94b7e7c945c712fea9ba42366a88488aa4c069323762");
                        SetHiddenInputType();
                        SetInputFor(__model => Model.appointmentSetupList[i].Id);
                        await RunTagHelperAsync();

                        BeginInputTagHelper("63205b0488e2ceade80360fed94b7e7c945c712fea9ba42366a88488aa4c069325574");
                        SetHiddenInputType();
                        SetInputFor(__model => Model.appointmentSetupList[i].ExamSubTypeId);
                        await RunTagHelperAsync();

                        BeginInputTagHelper("63205b0488e2ceade80360fed94b7e7c945c712fea9ba42366a88488aa4c069327397");
                        SetHiddenInputType();
                        SetInputFor(__model => Model.appointmentSetupList[i].Title);
                        await RunTagHelperAsync();
                        Write(Model.appointmentSetupList[i].Title);
                        WriteLiteral("</td>\r\n                                                                    <td>");

                        BeginInputTagHelper("63205b0488e2ceade80360fed94b7e7c945c712fea9ba42366a88488aa4c069329625");
                        SetHiddenInputType();
                        SetInputFor(__model => Model.appointmentSetupList[i].MainTypeId);
                        await RunTagHelperAsync();

                        BeginInputTagHelper("63205b0488e2ceade80360fed94b7e7c945c712fea9ba42366a88488aa4c069331445");
                        SetHiddenInputType();
                        SetInputFor(__model => Model.appointmentSetupList[i].MainType);
                        await RunTagHelperAsync();
                        Write(Model.appointmentSetupList[i].MainType);
                        WriteLiteral("</td>\r\n                                                                    <td>");

                        BeginInputTagHelper("63205b0488e2ceade80360fed94b7e7c945c712fea9ba42366a88488aa4c069333679");
                        SetInputFor(__model => Model.appointmentSetupList[i].IsActive);
                        __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_5);
                        await RunTagHelperAsync();
                        WriteLiteral("</td>\r\n                                                                    <td>");

                        BeginInputTagHelper("63205b0488e2ceade80360fed94b7e7c945c712fea9ba42366a88488aa4c069335483");
                        SetInputFor(__model => Model.appointmentSetupList[i].IsDirectApproved);
                        __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_5);
                        await RunTagHelperAsync();
                        WriteLiteral("</td>\r\n                                                                    <td>");

                        BeginInputTagHelper("63205b0488e2ceade80360fed94b7e7c945c712fea9ba42366a88488aa4c069337295");
                        SetInputFor(__model => Model.appointmentSetupList[i].IsOnline);
                        __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_5);
                        await RunTagHelperAsync();
                        WriteLiteral(mr.arun.s);

                        BeginInputTagHelper("63205b0488e2ceade80360fed94b7e7c945c712fea9ba42366a88488aa4c069339175");
                        SetHiddenInputType();
                        __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_6);
                        SetInputFor(__model => Model.appointmentSetupList[i].IsOfflineSaveState);
                        await RunTagHelperAsync();
                        WriteLiteral("\r\n                                                                        ");

                        BeginInputTagHelper("63205b0488e2ceade80360fed94b7e7c945c712fea9ba42366a88488aa4c069341201");
                        SetInputFor(__model => Model.appointmentSetupList[i].IsOffline);
                        __Microsoft_AspNetCore_Mvc_TagHelpers_InputTagHelper.InputTypeName = (string)__tagHelperAttribute_7.Value;
                        __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_7);
                        __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_8);
                        __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_5);
                        await RunTagHelperAsync();
                        WriteLiteral(mr.adpl.s);
                    }
                }
                WriteLiteral(mr.alzn.s);
            }
            );
            __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper = CreateTagHelper<FormTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper);
            __Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper = CreateTagHelper<RenderAtEndOfFormTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper);
            __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_9);
            __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_10);
            __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper.Method = (string)__tagHelperAttribute_11.Value;
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_11);
            __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_12);
            __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_13);
            BeginWriteTagHelperAttribute();
            __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
            __tagHelperExecutionContext.AddHtmlAttribute("novalidate", Html.Raw(__tagHelperStringValueBuffer), HtmlAttributeValueStyle.Minimized);
            await RunTagHelperAsync();
            WriteLiteral("\r\n<script>\r\n    var require = { urlArgs: \"v=1.0.0.0\" };\r\n</script>\r\n\r\n");
            DefineSection("PageScript", async() => {
                WriteLiteral("\r\n    <script data-main=\"");
                Write(Url.Content("~/JavaScript/rjs/appointment-setup"));
                WriteLiteral("\"");
                BeginWriteAttribute("src", " src=\"", 8868, "\"", 8917, 1);
                WriteAttributeValue("", 8874, Url.Content("~/JavaScript/rjs/require.js"), 8874, 43, false);
                EndWriteAttribute();
                WriteLiteral("></script>\r\n");
            }
            );
            WriteLiteral("\r\n");
        }
        #pragma warning restore 1998

        private void BeginInputTagHelper(string uniqueId)
        {
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("input", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, uniqueId, () => Task.CompletedTask);
            __Microsoft_AspNetCore_Mvc_TagHelpers_InputTagHelper = CreateTagHelper<InputTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_InputTagHelper);
        }

        private void SetHiddenInputType()
        {
            __Microsoft_AspNetCore_Mvc_TagHelpers_InputTagHelper.InputTypeName = (string)__tagHelperAttribute_2.Value;
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_2);
        }

        private void SetInputFor<TValue>(Expression<Func<LordeFen.Web.Pages.Pages.FrontOffice.AppointmentScheduling.AppointmentSetup.IndexModel, TValue>> expression)
        {
            __Microsoft_AspNetCore_Mvc_TagHelpers_InputTagHelper.For = ModelExpressionProvider.CreateModelExpression(ViewData, expression);
            __tagHelperExecutionContext.AddTagHelperAttribute("asp-for", __Microsoft_AspNetCore_Mvc_TagHelpers_InputTagHelper.For, HtmlAttributeValueStyle.DoubleQuotes);
        }

        private async Task RunTagHelperAsync()
        {
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
        }

        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IJsonHelper Json { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IHtmlHelper<LordeFen.Web.Pages.Pages.FrontOffice.AppointmentScheduling.AppointmentSetup.IndexModel> Html { get; private set; }
        public ViewDataDictionary<LordeFen.Web.Pages.Pages.FrontOffice.AppointmentScheduling.AppointmentSetup.IndexModel> ViewData => (ViewDataDictionary<LordeFen.Web.Pages.Pages.FrontOffice.AppointmentScheduling.AppointmentSetup.IndexModel>)PageContext?.ViewData;
        public LordeFen.Web.Pages.Pages.FrontOffice.AppointmentScheduling.AppointmentSetup.IndexModel Model => ViewData.Model;
    }
}
#pragma warning restore 1591
