/*
 * Renders the permit request Create page as HTML, writing literal markup and model values in call
 * order, so the output order is the code order. ExecuteAsync first registers a "scripts" section,
 * then writes the _CreateOrUpdate partial, then a modal container whose data attributes carry
 * endpoint URLs and model values for client-side code. Model collections drive the repeated
 * markup: SelectList grouped by PermitSectionId builds the section dropdown, PerPagesSelectList
 * builds the rows-per-page options, and FilterList builds both filter dropdowns and the columns of
 * the knockout-bound results table. Client modules are requested only when PermitTemplateList has
 * at least one entry.
 */
#nullable disable
#pragma warning disable 1591

namespace LordeFen.Web.Pages.Pages.Safety.Permit.PermitRequest
{
    #line hidden
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Threading.Tasks;
    using global::Microsoft.AspNetCore.Mvc;
    using global::Microsoft.AspNetCore.Mvc.Rendering;
    using global::Microsoft.AspNetCore.Mvc.ViewFeatures;
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"b26b41e9c8650f4c8ca2ff7ae24f97272b5fa717e12c8d2ccf2efdc7e09f56e6", @"/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"d5f10f70eea218e5aeae3c2ffe72f3033459267cc2e46f065aa476b1ad254edf", @"/Pages/_ViewImports.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed partial class Pages_Pages_Safety_Permit_PermitRequest_Create : global::Microsoft.AspNetCore.Mvc.RazorPages.Page
    {
        #pragma warning disable 219
        private void __RazorDirectiveTokenHelpers__() {
        }
        #pragma warning restore 219
        #pragma warning disable 0169
        /// <summary>
        /// Buffer for tag helper attribute values; the body shown here writes plain markup through
        /// WriteLiteral and Write.
        /// </summary>
        private string __tagHelperStringValueBuffer;
        #pragma warning restore 0169
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext;
        /// <summary>
        /// Each page instance gets its own runner, so tag helper execution state is never shared
        /// between concurrent requests.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
        /// <summary>
        /// The scope manager takes this page's StartTagHelperWritingScope and
        /// EndTagHelperWritingScope, so any buffered tag helper content is captured into and
        /// released from this page's writer.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __tagHelperScopeManager = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager(StartTagHelperWritingScope, EndTagHelperWritingScope);
        #pragma warning disable 1998
        /// <summary>
        /// Produces the whole response body in one pass, top to bottom. The scripts section is
        /// registered first, but its lambda only runs when the layout renders that section.
        /// Everything after it writes straight to the page output in document order.
        /// </summary>
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
#nullable restore
#line 1 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
// The lambda is stored, not run here, so its Url and Model reads happen when the layout asks for
// the "scripts" section. Without a matching section render in the layout, none of these script
// tags appear.
DefineSection("scripts", async () => {
                // The global require object is defined before the require.js tag further down.
                // RequireJS reads such an object as its configuration, here appending urlArgs to
                // module URLs.
                WriteLiteral("\r\n    <script>\r\n        var require = { urlArgs: \"v=1.0.0.0\" };\r\n    </script>\r\n    <script");
                // The attribute is written in three steps: BeginWriteAttribute emits the prefix `
                // src="`, WriteAttributeValue emits the resolved path, and EndWriteAttribute
                // closes the quote.
                BeginWriteAttribute("src", " src=\"", 67344, "\"", 67395, 1);
#nullable restore
#line 4 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
// Url.Content turns the app-relative "~/" path into one rooted at the application base. The false
// flag means the value is HTML-encoded rather than written verbatim.
WriteAttributeValue("", 67350, Url.Content("~/vendors/js/jquery-ui.min.js"), 67350, 45, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                // The script tags for jQuery UI, select2 and the local select2 script come before
                // the inline block, so those files are requested first.
                WriteLiteral("></script>\r\n    <script");
                BeginWriteAttribute("src", " src=\"", 67419, "\"", 67473, 1);
#nullable restore
#line 5 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
WriteAttributeValue("", 67425, Url.Content("~/vendors/js/select2.full.min.js"), 67425, 48, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                WriteLiteral("></script>\r\n    <script");
                BeginWriteAttribute("src", " src=\"", 67497, "\"", 67534, 1);
#nullable restore
#line 6 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
WriteAttributeValue("", 67503, Url.Content("~/js/select2.js"), 67503, 31, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                // The inline script starts an if whose condition is finished by the count written
                // next. The template count is what gates the client module loading.
                WriteLiteral("></script>\r\n    <script>\r\n        if (");
#nullable restore
#line 9 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
     // Writes the server-side count as a JavaScript number literal. With 0 templates the client
     // sees `if (0 > 0)` and loads nothing; with 3 it sees `if (3 > 0)` and runs both require
     // calls.
     Write(Model.PermitTemplateList.Count);

#line default
#line hidden
#nullable disable
                // The first require call uses the 'sharepoint' context, waits up to 100 seconds
                // and loads jQuery and Permit. Its callback body is entirely commented-out
                // JavaScript, so it has no effect beyond loading those modules.
                WriteLiteral(@" > 0)
        {
            require(
                {
                    waitSeconds: 100
                    , context: 'sharepoint'
                    , baseUrl: document.location.origin
                }
                , ['jQuery', 'Permit']
                , function ($) {
                    //var permitRequestSubmitted = ko.computed(function () {
                    //    if (viewModel.IsCreateCompleted() && viewModel.ListPermitIsSaved().length) {;
                    //        if (window.grecaptcha) {
                    //            return
                    //        }
                    //        var script = document.createElement('script');
                    //        script.src = 'https://www.google.com/recaptcha/api.js?onload=onSuccessCaptchaCallback'
                    //        script.type = 'text/javascript';
                    //        document.getElementsByTagName('head')[0].appendChild(script);
                    //    }
                    //});
                });");
                // The second require call in the same 'sharepoint' context also loads
                // Add-Attachment. Sharing the context lets it reuse modules already loaded by the
                // first call.
                WriteLiteral("\r\n            require(\r\n                {\r\n                    waitSeconds: 100\r\n                    , context : \'sharepoint\'");
                WriteLiteral("\r\n                    , baseUrl: document.location.origin\r\n                }\r\n                , [\'jQuery\', \'Add-Attachment\', \'Permit\']");
                // The callback waits for DOM ready through $(function…) before querying
                // `.create-permit-request-page`. That class is on the modal container written
                // later in the body, so it exists by then.
                WriteLiteral("\r\n                , function($){\r\n                    $(function(){\r\n                        " +
                "var $scope = $(\'.create-permit-request-page\');");
                // Hands the modal container as $scope to permitPages.permitRequestPage. The data-*
                // attributes written on that container are within reach of the page logic through
                // this scope.
                WriteLiteral("\r\n                        permitPages.permitRequestPage($scope);");
                WriteLiteral("\r\n                    });");
                WriteLiteral("\r\n                });\r\n            ");
                // Closes the template-count if and the inline script. It then opens the RequireJS
                // loader tag, whose data-main names the safety-permissions entry module.
                WriteLiteral("\r\n        }\r\n    </script>\r\n    <script data-main=\"");
#nullable restore
#line 53 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
           // data-main is written with Write inside literal quotes rather than the attribute API,
           // so this attribute is always emitted.
           Write(Url.Content("~/JavaScript/rjs/safety-permissions"));

#line default
#line hidden
#nullable disable
                WriteLiteral("\"");
                BeginWriteAttribute("src", " src=\"", 67812, "\"", 67861, 1);
#nullable restore
#line 53 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
// require.js comes last in the section, so the config object and the earlier script tags are
// already in place when it loads.
WriteAttributeValue("", 67818, Url.Content("~/JavaScript/rjs/require.js"), 67818, 43, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                WriteLiteral("></script>\r\n");
            }
            );
#nullable restore
#line 55 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                      // The shared _CreateOrUpdate partial is rendered with the same Model and
                      // written synchronously, before the modal container. Its markup therefore
                      // precedes the template-selection UI in the output.
                      Html.RenderPartial("_CreateOrUpdate", Model);

#line default
#line hidden
#nullable disable
            // Opens the modal container. The class create-permit-request-page is the hook the
            // inline script queries, and the data-* attributes carry the values the client code
            // needs.
            WriteLiteral("<div class=\"ms-dlgContent create-permit-request-page\" w5g-control=\"template-select-modal\" data-save-permit-request=\"");
#nullable restore
#line 57 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                                                                                  // Url.Action builds the route URL for the
                                                                                                  // SavePermitRequest action on the Permit controller.
                                                                                                  // The draft and custom-property endpoints are built
                                                                                                  // the same way.
                                                                                                  Write(Url.Action("SavePermitRequest", "Permit"));

#line default
#line hidden
#nullable disable
            WriteLiteral("\" data-save-draft-permit-request=\"");
#nullable restore
#line 57 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                                                                                                                                                     Write(Url.Action("SaveDraftPermitRequest", "Permit"));

#line default
#line hidden
#nullable disable
            WriteLiteral("\" data-update-custom-properties=\"");
#nullable restore
#line 57 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                                                                                                                                                                                                                          Write(Url.Action("UpdateCustomProperties", "Permit"));

#line default
#line hidden
#nullable disable
            WriteLiteral("\" data-permit-prefix=\"");
#nullable restore
#line 57 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                                                                                                                                                                                                                                                                        // The model's permit prefix, category and current
                                                                                                                                                                                                                                                                                        // site id are written as text inside the quoted data
                                                                                                                                                                                                                                                                                        // attributes and are HTML-encoded by Write.
                                                                                                                                                                                                                                                                                        Write(Model.PrefixPermitId);

#line default
#line hidden
#nullable disable
            WriteLiteral("\" data-category=\"");
#nullable restore
#line 57 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                                                                                                                                                                                                                                                                                                     Write(Model.PermitCategory);

#line default
#line hidden
#nullable disable
            WriteLiteral("\" data-site=\"");
#nullable restore
#line 57 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                                                                                                                                                                                                                                                                                                                                    Write(Model.CurrSiteId);

#line default
#line hidden
#nullable disable
            WriteLiteral("\" data-permit-type=\"");
#nullable restore
#line 57 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                                                                                                                                                                                                                                                                                                                                                              // PermitTypeId comes from the dynamic ViewBag, not
                                                                                                                                                                                                                                                                                                                                                                              // the model. If nothing was set, Write receives null
                                                                                                                                                                                                                                                                                                                                                                              // and the attribute value stays empty.
                                                                                                                                                                                                                                                                                                                                                                              Write(ViewBag.PermitTypeId);

#line default
#line hidden
#nullable disable
            WriteLiteral("\" data-user-has-permission=\"");
#nullable restore
#line 57 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                                                                                                                                                                                                                                                                                                                                                                                              // The boolean is written through its string form, so
                                                                                                                                                                                                                                                                                                                                                                                                              // the client sees "True" or "False" rather than a
                                                                                                                                                                                                                                                                                                                                                                                                              // JavaScript boolean.
                                                                                                                                                                                                                                                                                                                                                                                                              Write(Model.UserHasPermission);

#line default
#line hidden
#nullable disable
            WriteLiteral("\">\r\n");
            WriteLiteral("    <div class=\"mn-15 mt-3 mb-2 horizontalSplitLine\"></div>\r\n    <div class=\"ms-dlgContent row flex-row-reverse\">\r\n        <div class=\"page-4\">\r\n            <div class=\"ac-row-group\">\r\n");
#nullable restore
#line 63 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                 // The warning block is emitted only when Flow holds exactly one entry. Its label
                 // carries the hidden class, so it is present in the DOM but not visible by that
                 // class alone.
                 if (Model.Flow.Count == 1)
                {

#line default
#line hidden
#nullable disable
                WriteLiteral("                    <div>\r\n                        <label class=\"label-warning hidden\">There are no valid workflows for this site. Please create a valid workflow before submitting a request.</label>\r\n                    </div>\r\n");
#nullable restore
#line 67 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                }

#line default
#line hidden
#nullable disable
                // The Section(s) filter: a checkbox dropdown whose panel group is filled below
                // from SelectList.
                WriteLiteral(@"                <section class=""d-flex align-items-center custom-multi-column-filter secondary-filter"">
                        <label class=""pr-15"">Section(s):</label>
                        <div class=""dropdown-checkbox-list pr-15"">
                        <a class=""dropdown-toggle cp"" href=""#"">
                        </a>
                        <div class=""dropdown-menu w-100"">
                            <div class=""multi-level-panel-group Site-PermitSection"">
");
#nullable restore
#line 74 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                 // If SelectList is empty, no multi-level-panel is written and the
                                 // dropdown menu stays an empty container.
                                 if (Model.SelectList.Any())
                                {
                                    // Counter used to give each section group a running anchor id,
                                    // starting at 1 for the first group.
                                    var index = 0;

#line default
#line hidden
#nullable disable
                WriteLiteral("                                    <div class=\"multi-level-panel\">");
#nullable restore
#line 77 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                                             // GroupBy yields one group per distinct
                                                             // PermitSectionId, in order of first appearance. For
                                                             // items with section ids A, B, A this gives groups A
                                                             // then B, and index 1 then 2.
                                                             foreach (var permitSection in Model.SelectList.GroupBy(o => o.PermitSectionId))
                                        {
                                            index++;
                                            // Produces anchor ids such as "Permit-1" and
                                            // "Permit-2". The header link's href points at them.
                                            var permitSectionId = $"Permit-{index}";
                                            var permitSectionValue = permitSection.Key;
                                            // This takes the first SelectList item whose
                                            // PermitSectionId equals the current group key.
                                            var section = Model.SelectList.First(ps => ps.PermitSectionId == permitSectionValue);
                                            // checkMark is computed from the full SelectList and
                                            // is not written into the markup below.
                                            var checkMark = Model.SelectList.All(ps => ps.PermitSectionId == permitSectionValue && ps.PermitSectionDisplayStatus) ? "modal-checkmark" : "";

#line default
#line hidden
#nullable disable
                WriteLiteral("                                            <div class=\"control-dropdown-submenu\"");
                // With a single value part, a null PermitSectionId makes the
                // data-permit-section-id attribute be left out; any other value is encoded into
                // it.
                BeginWriteAttribute("data-permit-section-id", " data-permit-section-id=\"", 5392, "\"", 5433, 1);
#nullable restore
#line 83 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
WriteAttributeValue("", 5419, section.PermitSectionId, 5419, 14, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
#nullable restore
#line 83 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                                                                                                       // Writes "hidden" when the section's first item has
                                                                                                                       // PermitSectionDisplayStatus false, and nothing
                                                                                                                       // otherwise. The text lands directly after the
                                                                                                                       // attribute inside the opening tag.
                                                                                                                       Write(section.PermitSectionDisplayStatus ? "" : "hidden");

#line default
#line hidden
#nullable disable
                WriteLiteral(">");
#nullable restore
#line 83 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                                                                                                                                                                Write(section.PermitSectionDisplayStatus ? "" : "hidden");

#line default
#line hidden
#nullable disable
                WriteLiteral(" ");
#nullable restore
#line 83 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                                                                                                                                                                                                      // Counts the items of the current section over the
                                                                                                                                                                                                                      // whole SelectList. A section with exactly one item
                                                                                                                                                                                                                      // gets "hidden" written; sections with two or more
                                                                                                                                                                                                                      // items get an empty string.
                                                                                                                                                                                                                      Write(Model.SelectList.Count(ps => ps.PermitSectionId == permitSectionValue) == 1 ? "hidden" : "");

#line default
#line hidden
#nullable disable
                WriteLiteral(">");
#nullable restore
#line 83 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                                                                                                                                                                                                                  Write(Model.SelectList.Count(ps => ps.PermitSectionId == permitSectionValue) == 1 ? "hidden" : "");

#line default
#line hidden
#nullable disable
                WriteLiteral(">\r\n                                                <a class=\"dropdown-header pr-2 wmn150\"");
                // The href is two parts, the literal "#" written verbatim and the encoded section
                // id, giving for example "#Permit-2".
                BeginWriteAttribute("href", " href=\"", 5788, "\"", 5805, 2);
                WriteAttributeValue("", 5795, "#", 5795, 1, true);
#nullable restore
#line 84 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
WriteAttributeValue("", 5796, permitSectionId, 5796, 9, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                // The title attribute's prefix includes a line break and indentation, so the
                // attribute appears on its own line in the HTML.
                BeginWriteAttribute("title", "\r\n                                                title=\"", 5806, "\"", 5863, 1);
#nullable restore
#line 85 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
WriteAttributeValue("", 5869, section.PermitSectionDescription, 5869, 26, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                WriteLiteral(">");
#nullable restore
#line 85 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                                                                                  // The section description is written both as the
                                                                                                  // title tooltip and as the visible link text.
                                                                                                  Write(section.PermitSectionDescription);

#line default
#line hidden
#nullable disable
                WriteLiteral("</a>\r\n                                                <ul class=\"dropdown-menu pn\"");
                // The nested list records its parent section id, which ties the item list back to
                // its header in the DOM.
                BeginWriteAttribute("data-parent-permit-section-id", " data-parent-permit-section-id=\"", 6000, "\"", 6055, 1);
#nullable restore
#line 86 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
WriteAttributeValue("", 6042, section.PermitSectionId, 6042, 13, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                WriteLiteral(">\r\n                                                    <li>\r\n                                                        <a class=\"btn-check select-all p-0\"");
                // The Select All link carries the section id in data-section, so a click can be
                // scoped to that section's items.
                BeginWriteAttribute("data-section", " data-section=\"", 6305, "\"", 6330, 1);
#nullable restore
#line 88 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
WriteAttributeValue("", 6319, section.PermitSectionId, 6319, 11, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                WriteLiteral(">Select All</a>\r\n                                                    </li>\r\n");
#nullable restore
#line 90 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                                       // Iterates over every item in SelectList, not only
                                                       // the current group. Each section's list therefore
                                                       // gets one li per item overall, and items of other
                                                       // sections are marked hidden; with 3 sections and 10
                                                       // items, 30 li elements are written.
                                                       foreach (var selectListItem in Model.SelectList)
                                                        {
                                                            // An item is visible only when it belongs to the
                                                            // current section and its SelectorDisplayStatus is
                                                            // true. Every other case gets the class "hidden".
                                                            var toggle = selectListItem.PermitSectionId == permitSectionValue && selectListItem.SelectorDisplayStatus ? "" : "hidden";
                                                            // The header prefix is "ST-SAFETY -" when the
                                                            // upper-cased header equals "SAFETY", otherwise
                                                            // "LOC-" plus the upper-cased header. For example,
                                                            // "Zone a" gives "LOC-ZONE A -".
                                                            // SelectorDisplayHeader must not be null, since
                                                            // ToUpper is called on it directly.
                                                            var selectorDisplayHeader = $"{((selectListItem.SelectorDisplayHeader.ToUpper() ?? string.Empty) == "SAFETY" ? $"ST-{selectListItem.SelectorDisplayHeader.ToUpper()}" : $"LOC-{selectListItem.SelectorDisplayHeader.ToUpper()}") } -";
                                                            // Joins the prefix with the classification code,
                                                            // location and asset name using spaces. For example,
                                                            // "LOC-ZONE A - C12 North Pump-3"; a null part
                                                            // leaves an extra gap.
                                                            var displayString = $"{selectorDisplayHeader} {selectListItem.ClassificationCode} {selectListItem.LocationName} {selectListItem.AssetName}";
                                                            var i = 1;

#line default
#line hidden
#nullable disable
                WriteLiteral("\r\n                                                            <li");
                BeginWriteAttribute("class", " class=\"", 7163, "\"", 7173, 1);
                // Writes the visibility class computed above. An empty toggle yields class=""
                // rather than dropping the attribute, because the value is an empty string and not
                // null.
                WriteAttributeValue("", 7171, toggle, 7171, 6, false);
                EndWriteAttribute();
                WriteLiteral(">\r\n                                                                <div class=\"inputGroup\">\r\n");
#nullable restore
#line 96 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                                                     // A section with exactly one item renders a radio
                                                                     // button fixed to the value true. Sections with more
                                                                     // items render a checkbox with a label.
                                                                     if (Model.SelectList.Count(ps => ps.PermitSectionId == permitSectionValue) == 1)
                                                                    {

#line default
#line hidden
#nullable disable
                WriteLiteral("                                                                        ");
#nullable restore
#line 97 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                                                   // The field name and value come from the lambda over
                                                                   // the loop variable and its SelectorDisplayStatus
                                                                   // value, not from the page model.
                                                                   Write(Html.RadioButtonFor(m => selectListItem.SelectorDisplayStatus, true));

#line default
#line hidden
#nullable disable
                WriteLiteral("\r\n");
#nullable restore
#line 98 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                                                    }
                                                                    else
                                                                    {

#line default
#line hidden
#nullable disable
                WriteLiteral("                                                                        ");
#nullable restore
#line 100 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                                                   // CheckBoxFor emits the checkbox along with its
                                                                   // companion hidden input for the unchecked value.
                                                                   Write(Html.CheckBoxFor(m => selectListItem.SelectorDisplayStatus));

#line default
#line hidden
#nullable disable
                WriteLiteral(" <label for=\"");
#nullable restore
#line 100 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                                                                                                                      // IdFor returns the id CheckBoxFor generated from
                                                                                                                                      // the same expression, so the label's for attribute
                                                                                                                                      // points at the checkbox just written.
                                                                                                                                      Write(Html.IdFor(m => selectListItem.SelectorDisplayStatus));

#line default
#line hidden
#nullable disable
                WriteLiteral("\"> -->\r\n                                                                        <!-- ");
#nullable restore
#line 101 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                                                        Write(displayString);

#line default
#line hidden
#nullable disable
                WriteLiteral(" --> </label>\r\n");
#nullable restore
#line 102 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                                                    }

#line default
#line hidden
#nullable disable
                // Closes the input group and the li for one item. The loop then continues with the
                // next SelectList item.
                WriteLiteral("\r\n                                                                </div>\r\n                                                            </li>\r\n");
#nullable restore
#line 105 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                                        }
                                                        

#line default
#line hidden
#nullable disable
                // Closes the per-section list and submenu before the next section group starts.
                WriteLiteral(@"
                                                </ul>
                                            </div>
");
#nullable restore
#line 108 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                        }

#line default
#line hidden
#nullable disable
                WriteLiteral("                                    </div>\r\n");
#nullable restore
#line 110 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                }

#line default
#line hidden
#nullable disable
                // The secondary filter area: a read-only style text box for the chosen panels,
                // backed by a hidden multi-select that holds the selected panel values, and a
                // clickable icon that opens the template selector.
                WriteLiteral("                            </div>\r\n                        </div>\r\n                        </div>\r\n                    </section>\r\n                <section class=\"secondary-filter\">\r\n                    <div class=\"d-flex w-75\">\r\n                        <div class=\"d-block multi-panel-modal-select wmn150 px-2\">\r\n                            <label for=\"selected-panels\" class=\"mb-0\">Selected:</label>\r\n                            <div class=\"modal-control d-flex align-items-center j-center\">\r\n                                <div class=\"wmn150 px-2\">\r\n                                    <input type=\"text\" id=\"selected-panels\" class=\"k-control modal-textbox form-control px-0 disabled\">\r\n                                    <select multiple id=\"selected-panel-container\" class=\"hidden\">\r\n                                    </select>\r\n                                </div>\r\n                                <div class=\"modal-container cp\">\r\n");
                WriteLiteral("                                    <span id=\"open-template-selector-modal\" class=\"k-icon modal-icon cp mx-2\">\r\n                                        <img class=\"icon\"");
                BeginWriteAttribute("src", " src=\"", 8779, "\"", 8827, 1);
#nullable restore
#line 124 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
// The icon path is resolved like the script paths, relative to the application base.
WriteAttributeValue("", 8785, Url.Content("~/Images/permit/select-icon.svg"), 8785, 42, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                // Opens the rows-per-page select. It always starts with a "-Select-" option whose
                // value is -1, before any model-driven options.
                WriteLiteral(@" />
                                    </span>
                                </div>
                            </div>
                        </div>
                        <div class=""d-flex align-items-center"">
                            <label for=""data-row-per-page"" class=""mb-0 pr-2"">Rows per page:</label>
                            <select id=""data-row-per-page"" class=""form-control wmn150 px-2"">
                                <option value=""-1"">-Select-</option>

");
#nullable restore
#line 134 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                 // With an empty PerPagesSelectList, only the "-Select-" option is
                                 // rendered.
                                 if (Model.PerPagesSelectList.Any())
                                {
                                    // count and i are kept as loop bookkeeping; neither is written
                                    // into the option markup.
                                    var count = Model.PerPagesSelectList.Count;
                                    var i = 0;
                                    foreach (var perPage in Model.PerPagesSelectList)
                                    {
                                        // Each PerPagesSelectList entry is itself a sequence,
                                        // copied to a list so its first and second elements can be
                                        // indexed.
                                        var perPageList = perPage.ToList();
                                        var lower = perPageList[0];
                                        // If the first element equals PermitTemplate.AllRows, the
                                        // entry needs only one element. Otherwise it must have at
                                        // least two, or indexing [1] throws. For example, entry
                                        // [1, 25] gives lower 1 and higher 25.
                                        var higher = lower == PermitTemplate.AllRows ? lower : perPageList[1];

#line default
#line hidden
#nullable disable
                WriteLiteral("                                        <option");
                BeginWriteAttribute("value", " value=\"", 10270, "\"", 10294, 1);
#nullable restore
#line 141 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
// The option value is AllRows when higher is AllRows, otherwise lower. Entry [1, 25] gives value
// "1"; an entry whose second element is AllRows gets value AllRows.
WriteAttributeValue("", 10278, higher == PermitTemplate.AllRows ? higher : lower, 10278, 16, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                WriteLiteral(">\r\n");
#nullable restore
#line 142 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                             // The same AllRows test picks the option text: "Show
                                             // All" for the all-rows entry, otherwise a range.
                                             if (higher == PermitTemplate.AllRows)
                                            {

#line default
#line hidden
#nullable disable
                WriteLiteral("                                                Show All\r\n");
#nullable restore
#line 144 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                            }
                                            else
                                            {

#line default
#line hidden
#nullable disable
                WriteLiteral("                                                ");
#nullable restore
#line 147 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                            // Writes the range text, for example "1 - 25" for
                                            // entry [1, 25], followed by a br tag inside the
                                            // option.
                                            Write(lower);

#line default
#line hidden
#nullable disable
                WriteLiteral(" - ");
#nullable restore
#line 147 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                                     Write(higher);

#line default
#line hidden
#nullable disable
                WriteLiteral("<br />\r\n");
#nullable restore
#line 148 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                            }

#line default
#line hidden
#nullable disable
                WriteLiteral("                                        </option>\r\n");
#nullable restore
#line 150 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                        i++;
                                    }
                                }

#line default
#line hidden
#nullable disable
                // The Filter By block: a name text box, then a validated field selector whose
                // data-val-mode comes from the model.
                WriteLiteral("                            </select>\r\n                        </div>\r\n                    </div>\r\n                    <div class=\"d-flex align-items-center\">\r\n                        <label class=\"pr-15\">Filter By:</label>\r\n                        <div class=\"d-flex align-items-center invalid\">\r\n                            <div class=\"d-flex align-items-center pr-10\">\r\n                                <label for=\"data-name-filter\" class=\"mb-0 pr-2\">Name:</label>\r\n                                <input type=\"text\" id=\"data-name-filter\" class=\"form-control wmn150\" />\r\n                            </div>\r\n                            <div class=\"d-flex align-items-center j-start validSelectListGroup\" data-val=\"true\"");
                BeginWriteAttribute("data-val-mode", " data-val-mode=\"", 11082, "\"", 11100, 1);
#nullable restore
#line 160 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
// ValidationMode is encoded into data-val-mode. A null value would leave the attribute out, since
// it is the only value part.
WriteAttributeValue("", 11096, Model.ValidationMode, 11096, 4, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                // The select2 container starts with the hidden class, and the native multi-select
                // after it carries the fsl-enabled and validSelectList classes.
                WriteLiteral(@">
                                <label for=""data-basic-filter"" class=""mb-0 pr-5"">Select Field: </label>
                                <div class=""select2-container multiple metadata hidden"" id=""data-basic-filter-container"">
                                    <ul class=""select2-choices select2-sortable-choices"">
                                    </ul>
                                </div>
                                <select multiple=""multiple"" name=""basic-filter"" id=""data-basic-filter"" class=""form-control fsl-enabled mw350 validSelectList"">

");
#nullable restore
#line 167 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                     // Writes one option per FilterList entry. An empty list
                                     // leaves the select with no options.
                                     if (Model.FilterList.Any())
                                    {
                                        var j = 0;
                                        foreach (var filter in Model.FilterList)
                                        {
                                            // The generated id, such as "filter1", is not used in
                                            // the markup that follows.
                                            var id = $"filter{++j}";

#line default
#line hidden
#nullable disable
                WriteLiteral("                                            <option");
                BeginWriteAttribute("value", " value=\"", 11823, "\"", 11862, 1);
#nullable restore
#line 171 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
// The option value is FilterValue passed through ToCamelCase, and the visible text is FilterValue
// passed through IncludeSpaceInWord. The value and the label can therefore differ for the same
// filter.
WriteAttributeValue("", 11831, filter.FilterValue.ToCamelCase(), 11831, 31, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                WriteLiteral(">");
#nullable restore
#line 171 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                                                                                    Write(filter.FilterValue.IncludeSpaceInWord());

#line default
#line hidden
#nullable disable
                WriteLiteral("</option>\r\n");
#nullable restore
#line 172 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                        }
                                    }

#line default
#line hidden
#nullable disable
                // The required Filter text box and the Apply Filter button complete the secondary
                // filter row.
                WriteLiteral(@"                                </select>
                            </div>
                            <div class=""d-flex align-items-center pl-10"">
                                <label for=""data-values-filter"" class=""mb-0 pr-2"">Filter:</label>
                                <input required type=""text"" id=""data-values-filter"" class=""form-control wmn250"" />
                            </div>
                        </div>
                        <div class=""d-flex align-items-center m-0-15"">
                            <a id=""apply-filter"" class=""btn btn-sm blue h8"">Apply Filter</a>
                        </div>
                    </div>
                </section>
");
            // Sort controls: ascending, descending and default-sort icons, each an anchor
            // identified by id.
            WriteLiteral("                <section class=\"primary-filter my-15 mr-15\">\r\n                    <a id=\"sort-up\" class=\"control-icon mr-2 sort-icon cp\">\r\n                        <img class=\"icon\"");
                BeginWriteAttribute("src", " src=\"", 13363, "\"", 13408, 1);
#nullable restore
#line 189 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
WriteAttributeValue("", 13369, Url.Content("~/Images/permit/sort-up.svg"), 13369, 39, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                WriteLiteral(@" />
                    </a>
                    <a id=""sort-down"" class=""control-icon mr-2 sort-icon cp"">
                        <img class=""icon""");
                BeginWriteAttribute("src", " src=\"", 13612, "\"", 13659, 1);
#nullable restore
#line 192 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
WriteAttributeValue("", 13618, Url.Content("~/Images/permit/sort-down.svg"), 13618, 41, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                WriteLiteral(@" />
                    </a>
                    <a id=""default-sort"" class=""control-icon mr-10 sort-icon cp"">
                        <img class=""icon""");
                BeginWriteAttribute("src", " src=\"", 13803, "\"", 13855, 1);
#nullable restore
#line 195 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
WriteAttributeValue("", 13809, Url.Content("~/Images/permit/sort-list.svg"), 13809, 46, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                // The Column Filter select lists the same FilterList entries as the field selector
                // above. Its default "-Select-" option has value -1 and is marked selected.
                WriteLiteral(@" />
                    </a>
                    <div class=""d-block multi-panel-modal-select custom-multi-column-filter"">
                        <label class=""label-select2 pr-15"">Column Filter:</label>
                        <div class=""d-flex align-items-center pr-15"">
                            <div class=""row align-items-center modal-control j-left"">
                                <select id=""custom-filter"" class=""form-control wmn350"">
                                    <option selected value=""-1"">-Select-</option>
");
#nullable restore
#line 201 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                     if (Model.FilterList.Any())
                                    {
                                        var j = 0;
                                        foreach (var filter in Model.FilterList)
                                        {
                                            // Counter and id mirror the earlier filter loop, with
                                            // a "filterValue" prefix; the id is not written out.
                                            var id = $"filterValue{++j}";

#line default
#line hidden
#nullable disable
                WriteLiteral("                                            <option");
                BeginWriteAttribute("value", " value=\"", 14619, "\"", 14658, 1);
#nullable restore
#line 205 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
WriteAttributeValue("", 14627, filter.FilterValue.ToCamelCase(), 14627, 31, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                WriteLiteral(">");
#nullable restore
#line 205 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                                                                                    Write(filter.FilterValue.IncludeSpaceInWord());

#line default
#line hidden
#nullable disable
                WriteLiteral("</option>\r\n");
#nullable restore
#line 206 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                        }
                                    }

#line default
#line hidden
#nullable disable
                WriteLiteral("                                </select>\r\n                            </div>\r\n                        </div>\r\n                    </div>\r\n                </section>\r\n");
#nullable restore
#line 212 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                 // The results table and row counter are written only when FilterList has entries.
                 // Without filters no table exists for the client code to bind.
                 if (Model.FilterList.Any())
                {

#line default
#line hidden
#nullable disable
                // The table has an empty id, so it is identified by its name custom-filter-table.
                WriteLiteral(@"                    <div class=""row"">
                        <div class=""container-fluid mh-315 oa ofix"">
                            <table id="""" name=""custom-filter-table"" class=""table safety-simple-table"">
                                <thead>
                                    <tr>

");
#nullable restore
#line 218 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                         // One header cell per filter, in FilterList order. The
                                         // body cells are written in the same order, which keeps
                                         // columns aligned.
                                         foreach (var filter in Model.FilterList)
                                        {

#line default
#line hidden
#nullable disable
                WriteLiteral("                                            <th scope=\"col\"");
                // The header's knockout binding is put together from parts. BindingVariable "Name"
                // and FormarType "Fmt" give data-bind="text: Name +Fmt", with "Loading..." shown
                // until knockout binds.
                BeginWriteAttribute("data-bind", " data-bind=\"", 15321, "\"", 15367, 3);
                WriteAttributeValue("", 15333, "text:", 15333, 5, true);
#nullable restore
#line 219 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
WriteAttributeValue(" ", 15338, filter.BindingVariable, 15339, 27, false);
                WriteAttributeValue(" ", 15366, "+", 15367, 2, true);
#nullable restore
#line 219 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
WriteAttributeValue("", 15368, filter.FormarType, 15368, 21, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                WriteLiteral(@">Loading...</th>

");
#nullable restore
#line 221 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                        }

#line default
#line hidden
#nullable disable
                // The body row is a knockout foreach template over ItemsToBeDisplayedInHTMLTable.
                // Each rendered row calls $root.safetyRenderTable after it is added, wires click,
                // double-click and hover handlers, and gets bg-info while SelectedItem() is true.
                WriteLiteral(@"                                    </tr>
                                </thead>
                                <tbody data-bind=""foreach: {  data: ItemsToBeDisplayedInHTMLTable, as: 'item', afterAdd: $root.safetyRenderTable }"">
                                    <tr data-bind=""click: function(data, event) { $root.selectRowItem(data, event) }, event: { 'dblclick': $root.safetyOnRowDblClick, 'mouseover' : $root.mouseOver,'mouseout':$root.mouseOut }, css: { 'bg-info': SelectedItem() == true }"">

");
#nullable restore
#line 225 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                         // Writes one td template per filter. Knockout repeats
                                         // this cell set for every item in the bound collection.
                                         foreach (var filter in Model.FilterList)
                                        {
                                            // The four optional filter settings are read once per
                                            // column; any of them may be null.
                                            var needPickerLink = filter.AllowActionPicker ?? null;
                                            var colorNecessary = filter.PageFormarType ?? null;
                                            var styleFormatter = filter.SideFormarType ?? null;
                                            var isHyperlink = filter.Hyperlink ?? null;
                                            // When AllowActionPicker is non-empty, BindingVariable
                                            // loses its first and last character and gains a
                                            // "_Span" suffix. For example, "(Owner)" becomes
                                            // "Owner_Span". In that case BindingVariable must be
                                            // at least 2 characters long, or Substring throws.
                                            var bindVariable = !string.IsNullOrEmpty(needPickerLink)
                                                ? $"{filter.BindingVariable .Substring(1, filter.BindingVariable.Length - 2)}_Span"
                                                : filter.BindingVariable;

#line default
#line hidden
#nullable disable
                WriteLiteral("\r\n                                            <td");
                // The cell tooltip is the filter's display name, encoded as the title attribute
                // value.
                BeginWriteAttribute("title", " title=\"", 16529, "\"", 16546, 1);
#nullable restore
#line 235 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
WriteAttributeValue("", 16537, filter.FilterDisplayName, 16537, 9, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                // The cell's data-bind combines a text binding, from bindVariable and FormarType
                // as in the header, with an attr binding whose text includes the PageFormarType
                // and SideFormarType values.
                BeginWriteAttribute("data-bind", " data-bind=\"", 16547, "\"", 16809, 4);
                WriteAttributeValue("", 16559, "text:", 16559, 5, true);
#nullable restore
#line 235 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
WriteAttributeValue(" ", 16564, bindVariable, 16565, 13, false);
                WriteAttributeValue(" ", 16578, "+", 16579, 2, true);
#nullable restore
#line 235 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
WriteAttributeValue("", 16580, filter.FormarType, 16580, 21, false);
                WriteAttributeValue("", 16601, ",attr:{", 16601, 7, true);
                WriteAttributeValue(" ", 16608, "title:Expired(", 16609, 15, true);
                WriteAttributeValue(" ", 16623, "+", 16624, 2, true);
                WriteAttributeValue(" ", 16625, "+", 16626, 2, true);
                WriteAttributeValue("", 16627, "+)+\' \'+", 16627, 8, true);
#nullable restore
#line 235 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
// PageFormarType is written twice in this attribute, once inside the attr object and once after
// its closing brace.
WriteAttributeValue(" ", 16634, colorNecessary, 16635, 17, false);
                WriteAttributeValue("", 16651, ",", 16651, 1, true);
#nullable restore
#line 235 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
WriteAttributeValue(" ", 16652, styleFormatter, 16653, 16, false);
                WriteAttributeValue("", 16668, "}", 16668, 1, true);
#nullable restore
#line 235 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
WriteAttributeValue("", 16669, colorNecessary, 16670, 17, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                // Each cell shows "Loading..." until knockout replaces it through the text
                // binding.
                WriteLiteral(">Loading...</td>\r\n");
#nullable restore
#line 236 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                                        }

#line default
#line hidden
#nullable disable
                // Closes the table and adds the table-row-counting label, which is written empty
                // in the markup.
                WriteLiteral(@"                                    </tr>
                                </tbody>
                            </table>
                        </div>
                    </div>

                    <div class=""row"">
                        <label class=""label-default table-row-counting mt-15""></label>
                    </div>
");
#nullable restore
#line 245 "/Pages/Pages/Safety/Permit/PermitRequest/Create.cshtml"
                }

#line default
#line hidden
#nullable disable
                // Closes the row group, page column, inner dlg content and the modal container
                // opened with the data-* attributes, in that order.
                WriteLiteral("\r\n            </div>\r\n        </div>\r\n    </div>\r\n</div>\r\n");
        }
        #pragma warning restore 1998
    }
}
#pragma warning restore 1591
