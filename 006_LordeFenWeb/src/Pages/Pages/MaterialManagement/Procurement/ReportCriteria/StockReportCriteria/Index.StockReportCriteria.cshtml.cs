/*
 * Defines, within one part of the page model, a private set of named report identifiers with fixed
 * integer values; because the holder class is private, only code inside IndexModel can use them.
 */
#pragma warning disable 169, 219, 414
namespace LordeFen.Web.Pages.Pages.MaterialManagement.Procurement.ReportCriteria.StockReportCriteria {
  using Microsoft.AspNetCore.Mvc;
  using Microsoft.AspNetCore.Mvc.RazorPages;
  using Microsoft.AspNetCore.Mvc.ViewFeatures;
  using Microsoft.AspNetCore.Localization;
  using Microsoft.Extensions.Localization;
  using System.Text.Json;
  using System.Net.Http;
  using Microsoft.AspNetCore.Http;
  using Autofac;
  using Microsoft.Data.SqlClient;
  using Microsoft.AspNetCore.Authorization;
  using Microsoft.AspNetCore.Hosting.Server;
  using LordeFen.Web.Pages.Pages;
  using LordeFen.Core.Common;
  using System.Threading.RateLimiting;
  using Microsoft.AspNetCore.RateLimiting;
  using Asp.Versioning;
  using Quartz;
  using ITfoxtec.Identity.Saml2;
  using System.Data.Common;
  using Microsoft.IdentityModel.Tokens;
  using Microsoft.Extensions.Configuration;
  using Microsoft.AspNetCore.Authentication;
  using Microsoft.AspNetCore.Authentication.JwtBearer;
  using System.IdentityModel.Tokens.Jwt;
  using SkiaSharp;
  using Microsoft.Extensions.Options;
  using Microsoft.Azure.Storage;
  using Microsoft.Azure.Storage.Blob;
  public partial class IndexModel : LordeFen.Web.Pages.Pages.MasterPageModel {
    /// <summary>
    /// The static class holds no state and acts only as a private scope, so the enum is reached as
    /// StockReportCriteria.Report.
    /// </summary>
    private static class StockReportCriteria {
      /// <summary>
      /// Every member has an explicit value, so reordering or inserting members leaves existing
      /// values unchanged; casting an int outside this set still yields a Report that matches no
      /// name.
      /// </summary>
      public enum Report {
        ItemListing = 10070,
        ItemValuation = 10071,
        ItemAboveMaximumInventory = 10072,
        ResetRegister = 10229,
        ItemBelowReorderLevel = 10073,
        ExpiryDatwiseStockList = 10127,
        ItemwiseExpieryDateList = 10129,
        InwardRegister = 10130,
        CategoryWiseStockItem = 10131,
        MedicinewithexpirydateList = 20480,
        StockItemCostAnalysis = 20494,
        StockIssueReport = 39,
        /// <summary>
        /// All thirteen values are distinct, so converting any of them back to a name is
        /// unambiguous.
        /// </summary>
        StockIssueReport_BELSAVEX = 20701
      }
    }
  }
}
