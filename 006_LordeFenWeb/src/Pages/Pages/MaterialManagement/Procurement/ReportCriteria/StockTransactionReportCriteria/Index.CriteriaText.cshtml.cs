/*
 * Turns the stock transaction report criteria into an HTML summary that lists each criterion in
 * use as a bold label followed by its value. The criteria object is dynamic, so each property is
 * resolved at run time. Each criterion that is in use takes the next slot and is appended to
 * builder1 or builder2 by turn, which lays the summary out in two columns. Free-text values pass
 * through HtmlText before they are concatenated into markup; dates are formatted instead.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;
using Microsoft.Extensions.Options;
using LordeFen.Infrastructure;
using LordeFen.SessionHelper;
using SkiaSharp;
using System;
using System.Dynamic;
using System.Net;
using System.Text;
using Microsoft.AspNetCore.Hosting;
using Serilog;
using Microsoft.Data.SqlClient;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.Procurement.ReportCriteria.StockTransactionReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Convert.ToString turns a null value into an empty string, so a null encodes to "" rather
        /// than throwing.
        /// </summary>
        private static string HtmlText(object value)
        {
            return WebUtility.HtmlEncode(Convert.ToString(value));
        }

        /// <summary>
        /// Appends to builder1 and builder2 without clearing them, so text from an earlier call
        /// stays in front. Only builder1 is returned; builder2 is filled as a side effect for the
        /// caller to read.
        /// </summary>
        private StringBuilder stringbuilder(dynamic StockTransactionObj)
        {
            try
            {
                // Counts the criteria appended so far: an odd count goes to builder1 and an even
                // count to builder2. For example, a filter, a From Date and a main group (with no
                // To Date) give counts 1, 2 and 3, so they land in builder1, builder2 and
                // builder1.
                int i = 0;
                if (StockTransactionObj.FilterName != null && StockTransactionObj.FilterName != "--Select--")
                {
                    i = i + 1;
                    if (i % 2 != 0)
                    {
                        builder1.Append("<b>Filter : </b>" + HtmlText(StockTransactionObj.FilterName) + "<br>");
                    }
                    else
                    {
                        builder2.Append("<b>Filter : </b>" + HtmlText(StockTransactionObj.FilterName) + "<br>");
                    }
                }
                // A nullable date with no value gives "" from ToString, so an unset date is
                // skipped and .Value below is read only when a value is present.
                if (!string.IsNullOrEmpty(StockTransactionObj.FromDate.ToString()))
                {
                    i = i + 1;
                    if (i % 2 != 0)
                    {
                        builder1.Append("<b>From Date : </b>" + Convert.ToDateTime(StockTransactionObj.FromDate.Value).ToString("dd/MM/yyyy") + "<br>");
                    }
                    else
                    {
                        builder2.Append("<b>From Date : </b>" + Convert.ToDateTime(StockTransactionObj.FromDate.Value).ToString("dd/MM/yyyy") + "<br>");
                    }
                }
                if (!string.IsNullOrEmpty(StockTransactionObj.ToDate.ToString()))
                {
                    i = i + 1;
                    if (i % 2 != 0)
                    {
                        builder1.Append("<b>To Date : </b>" + Convert.ToDateTime(StockTransactionObj.ToDate.Value).ToString("dd/MM/yyyy") + "<br>");
                    }
                    else
                    {
                        builder2.Append("<b>To Date : </b>" + Convert.ToDateTime(StockTransactionObj.ToDate.Value).ToString("dd/MM/yyyy") + "<br>");
                    }
                }

                // Only the "--All--" text counts as no choice here, so a null group name still
                // passes and prints the label with an empty value.
                if (StockTransactionObj.MainGroupName != "--All--")
                {
                    i = i + 1;
                    if (i % 2 != 0)
                    {
                        builder1.Append("<B>Item Main Group : </B>" + HtmlText(StockTransactionObj.MainGroupName) + "<br>");
                    }
                    else
                    {
                        builder2.Append("<B>Item Main Group : </B>" + HtmlText(StockTransactionObj.MainGroupName) + "<br>");
                    }
                }

                if (StockTransactionObj.SubGroupName != "--Select--")
                {
                    i = i + 1;
                    if (i % 2 != 0)
                    {
                        builder1.Append("<B>Item Sub Group : </B>" + HtmlText(StockTransactionObj.SubGroupName) + "<br>");
                    }
                    else
                    {
                        builder2.Append("<B>Item Sub Group : </B>" + HtmlText(StockTransactionObj.SubGroupName) + "<br>");
                    }
                }

                // Empty and null item codes both mean no criterion; whitespace-only text is still
                // printed.
                if (StockTransactionObj.ItemCode != null && StockTransactionObj.ItemCode != "")
                {
                    i = i + 1;
                    if (i % 2 != 0)
                    {
                        builder1.Append("<B>Item Code : </B>" + HtmlText(StockTransactionObj.ItemCode) + "<br>");
                    }
                    else
                    {
                        builder2.Append("<B>Item Code : </B>" + HtmlText(StockTransactionObj.ItemCode) + "<br>");
                    }
                }

                if (StockTransactionObj.ItemName != null && StockTransactionObj.ItemName != "")
                {
                    i = i + 1;
                    if (i % 2 != 0)
                    {
                        builder1.Append("<B>Item Name : </B>" + HtmlText(StockTransactionObj.ItemName) + "<br>");
                    }
                    else
                    {
                        builder2.Append("<B>Item Name : </B>" + HtmlText(StockTransactionObj.ItemName) + "<br>");
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure is logged and swallowed, so the caller gets whatever builder1 held
                // when the exception was thrown.
                Log.Error(ex, ex.Message);
            }
            return builder1;
        }
    }
}
