/*
 * Looks up auto-suggestion options by forwarding a typed prefix to an external suggestion service
 * and filtering its reply. The posted JSON supplies the prefix and an optional condition. The
 * service's API key comes from the Setting table. The JSON result is then narrowed either to an
 * exact Id-and-Title match or to a broad substring match.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json;
using LordeFen.Core.Interfaces.ApiRepo;
using LordeFen.Infrastructure.Mapping;
using LordeFen.Portal.Services;
using LordeFen.Services.Interfaces.MStar;
using LordeFen.Services.Mstar;
using LordeFen.Services.Mstar.Exceptions;
using LordeFen.SessionHelper;
using Swashbuckle.AspNetCore.Swagger;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using Microsoft.AspNetCore.Http;
using LordeFen.Services.Models.MStar;
using Microsoft.Data.SqlClient;
using Microsoft.IdentityModel.Tokens;
using LordeFen.Infrastructure.Jwt;
using LordeFen.Services.Models;
using LordeFen.Portal.Infrastructure.Security;
using LordeFen.Services.Enums;
using LordeFen.Infrastructure.Context;

namespace LordeFen.Web.Controllers
{
    public partial class CommonController : CommonBaseController
    {
        [HttpPost]
        public async Task<JsonResult> GetAutoSuggestionOptions(dynamic str)
        {
            // The dynamic argument is turned back into text and reparsed, so the fields prefixText
            // and LinqCondition can be read from the parsed object.
            dynamic obj = JsonConvert.DeserializeObject(Convert.ToString(str));
            // The prefix is URL-escaped before it is appended, and a null prefix becomes an empty
            // query value.
            var url = $"{ServiceURLHelper.BaseUrl}/{ServiceURLHelper.AutoSuggest}?{ServiceURLHelper.PrefixText}=" + Uri.EscapeDataString(Convert.ToString((object)obj.prefixText.Value) ?? string.Empty);
            // Only the first column of the first row is used later, so at least one ApiKey row
            // must exist.
            var result = _dataAccessObj.GetData($@"SELECT SettingValue FROM Setting WHERE SettingName = 'ApiKey'"); var basePath = result.Tables[0];

            var client = _httpClientFactory.CreateClient();
            // The full request URL, query included, serves as the base address and is also the
            // target of the GET below.
            client.BaseAddress = new Uri(url);
            // Add an Accept header for JSON format.
            client.DefaultRequestHeaders.Accept.Add(
            new MediaTypeWithQualityHeaderValue("application/json"));
            // The key travels in a custom apiKey header rather than in the URL.
            client.DefaultRequestHeaders.Add("apiKey", basePath.Rows[0][0].ToString());

            var response = await client.GetAsync(client.BaseAddress);
            var read = await response.Content.ReadAsStringAsync();

            // The casts below expect a JSON array of objects with Id, Title, Text and Value
            // members.
            dynamic obj1 = JsonConvert.DeserializeObject(read);

            // Read the optional condition if it exists
            string[]? LinqCondition = obj.LinqCondition != null ? JsonConvert.DeserializeObject<string[]>(obj.LinqCondition.ToString()) : null;

            // Check LinqCondition only when it's provided to avoid any unnecessary null reference exceptions
            if (LinqCondition != null && Convert.ToInt32(LinqCondition[1]) > 0 && !string.IsNullOrEmpty(LinqCondition[0]))
            {
                // Runs only when element 0 is non-empty and element 1 parses above zero. For
                // example, ["x","5"] with prefix " abc " keeps items whose Id is 5 and whose Title
                // equals "ABC", ignoring case.
                return Json(((IEnumerable<dynamic>)obj1).Where(e => e.Id == Convert.ToInt32(LinqCondition[1]) && e.Title.ToUpper() == obj.prefixText.Value.Trim().ToUpper()).ToList());
            }
            else
            {
                // With prefix "ab", Text "Cabin" matches because the comparison is
                // case-insensitive. The Id test compares against the untrimmed prefix.
                return Json(((IEnumerable<dynamic>)obj1).Where(e => (e.Text.ToUpper().Contains(obj.prefixText.Value.ToUpper().Trim()) || e.Title.ToUpper().Contains(obj.prefixText.Value.ToUpper().Trim()) || e.Value.ToUpper().Contains(obj.prefixText.Value.ToUpper().Trim()) || e.Id.ToString().Contains(obj.prefixText.Value))).ToList());
            }
        }
    }
}
