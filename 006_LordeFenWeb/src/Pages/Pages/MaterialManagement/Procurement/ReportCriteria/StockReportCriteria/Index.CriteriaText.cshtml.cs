/*
 * Builds an HTML summary of the stock-report filter values for display. Each filter that is set
 * adds a bold label and its value to one of the page's builder1 or builder2 fields. The counter i
 * decides which field gets the entry. Text values are HTML-encoded before they are appended, and
 * dates are written as day/month/year. Only builder1 is returned, and any exception is logged.
 */
using System;
using System.Net;
using System.Text;
using LordeFen.Core;
using LordeFen.Infrastructure;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.Procurement.ReportCriteria.StockReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Convert.ToString turns a null object into an empty string, so this yields an encoded
        /// string even when the value is null.
        /// </summary>
        private static string HtmlText(object value)
        {
            return WebUtility.HtmlEncode(Convert.ToString(value));
        }

        /// <summary>
        /// The criteria object is dynamic, so a property that does not exist fails at run time and
        /// lands in the catch block.
        /// </summary>
        private StringBuilder stringbuilder(dynamic StockReport)
        {
            try
            {
                // Odd values of i send entries to builder1 with a trailing space, and even values
                // send them to builder2 with a trailing line break. Only the item-name branch
                // changes i.
                int i = 1;

                if (StockReport.MainGroupName != null)
                {
                    if (i % 2 != 0)
                    {

                        // Main group and sub group are tested only against null, so an empty name
                        // still adds its label.
                        builder1.Append("<b>Main Group : </b>" + HtmlText(StockReport.MainGroupName) + " ");
                    }
                    else
                    {
                        builder2.Append("<b>Main Group : </b>" + HtmlText(StockReport.MainGroupName) + "<br>");
                    }
                }

                if (StockReport.SubGroupName != null)
                {
                    if (i % 2 != 0)
                    {
                        builder1.Append("<b>Sub Group : </b>" + HtmlText(StockReport.SubGroupName) + "<br>");
                    }
                    else
                    {
                        builder2.Append("<b>Sub Group : </b>" + HtmlText(StockReport.SubGroupName) + "<br>");
                    }

                }

                if (StockReport.StockItemCategoryName != null && StockReport.StockItemCategoryName != "")
                {
                    if (i % 2 != 0)
                    {
                        builder1.Append("<b>Stock Item Category : </b>" + HtmlText(StockReport.StockItemCategoryName) + " ");
                    }
                    else
                    {
                        builder2.Append("<b>Stock Item Category : </b>" + HtmlText(StockReport.StockItemCategoryName) + "<br>");
                    }
                }

                // The value of CodeLike is shown under the label "Item Name".
                if (StockReport.CodeLike != null && StockReport.CodeLike != "")
                {
                    if (i % 2 != 0)
                    {
                        builder1.Append("<b>Item Name : </b>" + HtmlText(StockReport.CodeLike) + " ");
                    }
                    else
                    {
                        builder2.Append("<b>Item Name : </b>" + HtmlText(StockReport.CodeLike) + "<br>");
                    }
                }

                // Item code takes priority, so the item name is shown only when no code is given.
                if (StockReport.ItemCode != null && StockReport.ItemCode != "")
                {
                    if (i % 2 != 0)
                    {
                        builder1.Append("<b>Item Code : </b>" + HtmlText(StockReport.ItemCode) + " ");
                    }
                    else
                    {
                        builder2.Append("<b>Item Code : </b>" + HtmlText(StockReport.ItemCode) + "<br>");
                    }
                }
                else if (StockReport.ItemName != null && StockReport.ItemName != "")
                {
                    // This is the only step that moves i from 1 to 2. For example, with no item
                    // code, an ItemName of "Gauze" and AllowDirectIssue true, both "Item Name :
                    // Gauze<br>" and "Allow Direct Issue : True<br>" go to builder2.
                    i++;
                    if (i % 2 != 0)
                    {
                        builder1.Append("<b>Item Name : </b>" + HtmlText(StockReport.ItemName) + " ");
                    }
                    else
                    {
                        builder2.Append("<b>Item Name : </b>" + HtmlText(StockReport.ItemName) + "<br>");
                    }
                }

                // The boolean flags are appended without encoding and appear only when true, so
                // they always print as "True".
                if (StockReport.AllowDirectIssue == true)
                {
                    if (i % 2 != 0)
                    {
                        builder1.Append("<b>Allow Direct Issue : </b>" + StockReport.AllowDirectIssue + " ");
                    }
                    else
                    {
                        builder2.Append("<b>Allow Direct Issue : </b>" + StockReport.AllowDirectIssue + "<br>");
                    }

                }

                if (StockReport.NotInStore == true)
                {
                    if (i % 2 != 0)
                    {
                        builder1.Append("<b>Not In Store : </b>" + StockReport.NotInStore + " ");
                    }
                    else
                    {
                        builder2.Append("<b>Not In Store : </b>" + StockReport.NotInStore + "<br>");
                    }

                }

                if (StockReport.BlockedForOldIssue == true)
                {
                    if (i % 2 != 0)
                    {
                        builder1.Append("<b>Blocked For OPD Issue : </b>" + StockReport.BlockedForOldIssue + " ");
                    }
                    else
                    {
                        builder2.Append("<b>Blocked For OPD Issue : </b>" + StockReport.BlockedForOldIssue + "<br>");
                    }

                }

                if (StockReport.IsFirstAid == true)
                {
                    if (i % 2 != 0)
                    {
                        builder1.Append("<b>First Aid : </b>" + StockReport.IsFirstAid + " ");
                    }
                    else
                    {
                        builder2.Append("<b>First Aid  : </b>" + StockReport.IsFirstAid + "<br>");
                    }
                }

                // A value whose text form is empty is skipped. The date lines ignore i and always
                // go to builder1.
                if (!String.IsNullOrEmpty(StockReport.FromDate.ToString()))
                {
                    // Convert.ToDateTime on the underlying value, then a fixed day/month/year
                    // pattern, gives text such as 05/03/2024 regardless of culture.
                    builder1.Append("<b>From Date : </b>" + Convert.ToDateTime(StockReport.FromDate.Value).ToString("dd/MM/yyyy"));
                }

                if (!String.IsNullOrEmpty(StockReport.ToDate.ToString()))
                {
                    builder1.Append("<b>To Date : </b>" + Convert.ToDateTime(StockReport.ToDate.Value).ToString("dd/MM/yyyy") + "<br>");
                }
                // builder1 is returned without any entries placed in builder2.
                return builder1;
            }
            catch (Exception ex)
            {
                // Serilog records the exception and its message. The method then returns builder1
                // with whatever had been appended before the failure.
                Serilog.Log.Error(ex, ex.Message);
            }
            return builder1;
        }

    }
}
