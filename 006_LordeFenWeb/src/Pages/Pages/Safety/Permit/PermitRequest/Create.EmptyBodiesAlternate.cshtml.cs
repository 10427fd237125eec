/*
 * Supplies the async delegate bodies that a Razor page uses to write markup. EmptyBodies pairs 31
 * static Func<Task> slots with 31 async methods that complete without doing any work.
 * TagHelperBodies instead holds a reference to the page and writes its output through that page: a
 * stylesheet link and further head fragments, plus short icon-and-text labels and select
 * placeholders. None of the shown methods awaits anything, so each runs synchronously and returns
 * an already-completed Task.
 */
namespace LordeFen.Web.Pages.Pages.Safety.Permit.PermitRequest
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc.RazorPages;

    internal sealed partial class Pages_Pages_Safety_Permit_PermitRequest_Create : Page
    {
        /// <summary>
        /// The class has no instance fields, so a serialized instance carries no state; static
        /// fields such as the Body delegates are never part of serialized data.
        /// </summary>
        [Serializable]
        private sealed class EmptyBodies
        {
            /// <summary>
            /// These static slots are null until something assigns them, and they are shared by
            /// every page instance and every request rather than held per page.
            /// </summary>
            public static Func<Task> Body1;
            public static Func<Task> Body2;
            public static Func<Task> Body3;
            public static Func<Task> Body4;
            public static Func<Task> Body5;
            public static Func<Task> Body6;
            public static Func<Task> Body7;
            public static Func<Task> Body8;
            public static Func<Task> Body9;
            public static Func<Task> Body10;
            public static Func<Task> Body11;
            public static Func<Task> Body12;
            public static Func<Task> Body13;
            public static Func<Task> Body14;
            public static Func<Task> Body15;
            public static Func<Task> Body16;
            public static Func<Task> Body17;
            public static Func<Task> Body18;
            public static Func<Task> Body19;
            public static Func<Task> Body20;
            public static Func<Task> Body21;
            public static Func<Task> Body22;
            public static Func<Task> Body23;
            public static Func<Task> Body24;
            public static Func<Task> Body25;
            public static Func<Task> Body26;
            public static Func<Task> Body27;
            public static Func<Task> Body28;
            public static Func<Task> Body29;
            public static Func<Task> Body30;
            public static Func<Task> Body31;
            /// <summary>
            /// A single shared instance is created when the type initializes, so the instance
            /// methods below can be reached without allocating a new object each time.
            /// </summary>
            public static readonly EmptyBodies Instance = new EmptyBodies();

            /// <summary>
            /// With no await and an empty body, calling this returns a completed Task at once; the
            /// other EmptyNAsync methods behave the same way.
            /// </summary>
            internal async Task Empty1Async()
            {
            }

            internal async Task Empty2Async()
            {
            }

            internal async Task Empty3Async()
            {
            }

            internal async Task Empty4Async()
            {
            }

            internal async Task Empty5Async()
            {
            }

            internal async Task Empty6Async()
            {
            }

            internal async Task Empty7Async()
            {
            }

            internal async Task Empty8Async()
            {
            }

            internal async Task Empty9Async()
            {
            }

            internal async Task Empty10Async()
            {
            }

            internal async Task Empty11Async()
            {
            }

            internal async Task Empty12Async()
            {
            }

            internal async Task Empty13Async()
            {
            }

            internal async Task Empty14Async()
            {
            }

            internal async Task Empty15Async()
            {
            }

            internal async Task Empty16Async()
            {
            }

            internal async Task Empty17Async()
            {
            }

            internal async Task Empty18Async()
            {
            }

            internal async Task Empty19Async()
            {
            }

            internal async Task Empty20Async()
            {
            }

            internal async Task Empty21Async()
            {
            }

            internal async Task Empty22Async()
            {
            }

            internal async Task Empty23Async()
            {
            }

            internal async Task Empty24Async()
            {
            }

            internal async Task Empty25Async()
            {
            }

            internal async Task Empty26Async()
            {
            }

            internal async Task Empty27Async()
            {
            }

            internal async Task Empty28Async()
            {
            }

            internal async Task Empty29Async()
            {
            }

            internal async Task Empty30Async()
            {
            }

            internal async Task Empty31Async()
            {
            }
        }

        private sealed partial class TagHelperBodies
        {
            /// <summary>
            /// Every Write method dereferences this field, so it must be set to the rendering page
            /// before any of them runs, or they throw NullReferenceException.
            /// </summary>
            public Pages_Pages_Safety_Permit_PermitRequest_Create page;
            public Dictionary<string, string> parms;
            /// <summary>
            /// These delegate fields start as null; the code here neither reads nor assigns them.
            /// </summary>
            public Func<Task> CachedBody1;
            public Func<Task> CachedBody2;
            public Func<Task> CachedBody3;
            public Func<Task> CachedBody4;
            public Func<Task> CachedBody5;
            public Func<Task> CachedBody6;
            public Func<Task> CachedBody7;
            public Func<Task> CachedBody8;
            public Func<Task> CachedBody9;
            public Func<Task> CachedBody10;

            /// <summary>
            /// Writes the head content in a fixed order: the stylesheet link first, then several
            /// literal fragments, then one optional fragment.
            /// </summary>
            internal async Task WriteHeadAsync()
            {
                this.page.WriteLiteral("\r\n    <link rel=\"stylesheet\" type=\"text/css\"");
                // The final argument, 1, is the number of WriteAttributeValue calls that come
                // before EndWriteAttribute closes the href attribute.
                this.page.BeginWriteAttribute("href", " href=\"", 701, "\"", 753, 1);
                // Url.Content turns the "~/" path into a URL under the application's base path, so
                // the link still resolves when the app is hosted under a sub-path.
                this.page.WriteAttributeValue("", 708, this.page.Url.Content("~/vendors/css/select2.min.css"), 708, 45, false);
                this.page.EndWriteAttribute();
                this.page.WriteLiteral(mr.asop.s);
                this.page.WriteLiteral(mr.aqlm.s);
                this.page.WriteLiteral(mr.actx.s);
                this.page.WriteLiteral(mr.apxf.s);
                this.page.WriteLiteral(mr.aqxb.s);
                this.page.WriteLiteral(mr.aphn.s);
                // The last fragment is written only when the model has template text; this check
                // also reads Model, so the page's model must be set beforehand.
                if (this.page.Model.PermitTemplateText != null)
                {
                    this.page.WriteLiteral(mr.apml.s);
                }
            }

            /// <summary>
            /// WriteLiteral writes its text exactly as given, without HTML encoding, so the icon
            /// element reaches the response as markup.
            /// </summary>
            internal async Task WriteSaveLabelAsync()
            {
                this.page.WriteLiteral("<i class=\"ft-save mr-1\"></i>Save");
            }

            internal async Task WriteDeleteLabelAsync()
            {
                this.page.WriteLiteral("<i class=\"ft-trash mr-1\"></i>Delete");
            }

            internal async Task WriteClearLabelAsync()
            {
                this.page.WriteLiteral("<i class=\"ft-x-circle mr-1\"></i>Clear");
            }

            internal async Task WriteListLabelAsync()
            {
                this.page.WriteLiteral("<i class=\"ft-list mr-1\"></i>List");
            }

            internal async Task WritePermitTemplateLabelAsync()
            {
                this.page.WriteLiteral("<i class=\"fa fa-arrow-left mr-1\"></i>Permit Template");
            }

            /// <summary>
            /// The same "-Select-" text is written here and in WriteSecondSelectPlaceholderAsync,
            /// so changing one placeholder does not change the other.
            /// </summary>
            internal async Task WriteSelectPlaceholderAsync()
            {
                this.page.WriteLiteral("-Select-");
            }

            internal async Task WriteOptionTextAsync()
            {
                this.page.WriteLiteral(mr.adev.s);
            }

            internal async Task WriteSecondSelectPlaceholderAsync()
            {
                this.page.WriteLiteral("-Select-");
            }
        }
    }
}
