/*
 * Exposes HTTP POST endpoints for listing, reading, saving, creating and deleting rule files. Each
 * action that takes input reads the raw request body as a flat JSON object of string keys and
 * string values and checks for the keys it needs. It then hands the work to a fresh
 * RuleManagementDB built over the injected rule engine provider. The result is wrapped in a
 * CommonDataOut, with StatusCode 1 for success and 0 for failure. The two read actions pass their
 * payload through Common.EncryptAPIData_unicode before returning it, while the three write actions
 * return only a message. Every exception is logged through Serilog.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.RuleValidation;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace LordeFen.Web.Controllers.RuleManagement
{
    /// <summary>
    /// The route resolves per action and version, so version 1.0 of GetRuleFiles is reached at
    /// api/v1/RuleManagement/GetRuleFiles, and every action needs the Bearer scheme and carries the
    /// DecryptAPIRequest attribute.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class RuleManagementController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        /// <summary>
        /// The rule engine provider is the only dependency passed on, and it goes into each
        /// RuleManagementDB the controller builds.
        /// </summary>
        private readonly IRuleEngineProvider _ruleProvider;

        public RuleManagementController(IOptions<ConnectionStrings> strConnectionString, IRuleEngineProvider ruleProvider)
        {
            _strConnectionString = strConnectionString;
            _ruleProvider = ruleProvider;
        }

        /// <summary>
        /// Each access builds a new RuleManagementDB, so every call from an action works on its own
        /// instance and nothing is shared through it across requests.
        /// </summary>
        public RuleManagementDB _ruleDB
        {
            get
            {
                return new RuleManagementDB(_ruleProvider);
            }
        }

        [HttpPost]
        public async Task<CommonDataOut> GetRuleFiles()
        {
            try
            {
                // The file list is serialized to JSON with Newtonsoft and that JSON text is what
                // goes through the encrypt helper into Data.
                var files = _ruleDB.GetRuleFiles();
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(files)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                // After logging, control falls through to the generic reply below, so the caller
                // sees "Please try again." rather than the exception text.
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again." };
        }

        [HttpPost]
        public async Task<CommonDataOut> GetRuleFile()
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            try
            {
                // The whole body is read as text before parsing, and disposing the reader also
                // disposes the body stream, so the body can't be read again later in the action.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string jsonString = await sr.ReadToEndAsync();
                    data = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonString);
                }

                // The key check uses the dictionary's default ordinal comparer, so a body such as
                // {"fileName":"a"} is rejected with "FileName is required."
                if (!data.ContainsKey("FileName"))
                {
                    return new CommonDataOut { StatusCode = 0, StatusMessage = "FileName is required." };
                }

                string fileName = data["FileName"];
                // The loaded content is already a string, so unlike GetRuleFiles it is passed to
                // the encrypt helper without being serialized again.
                string content = _ruleDB.LoadRuleFile(fileName);

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(content),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again." };
        }

        [HttpPost]
        public async Task<CommonDataOut> SaveRuleFile()
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string jsonString = await sr.ReadToEndAsync();
                    data = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonString);
                }

                // Both keys must be present, and because values are read as strings the rule JSON
                // must arrive as an escaped string, for example
                // {"FileName":"x","JsonContent":"{\"a\":1}"}.
                if (!data.ContainsKey("FileName") || !data.ContainsKey("JsonContent"))
                {
                    return new CommonDataOut { StatusCode = 0, StatusMessage = "Invalid Request." };
                }

                string fileName = data["FileName"];
                string jsonContent = data["JsonContent"];

                // What the save does with the file name and content, such as where it writes and
                // how it checks the content, happens inside RuleManagementDB.
                _ruleDB.SaveRuleFile(fileName, jsonContent);

                return new CommonDataOut
                {
                    StatusCode = 1,
                    StatusMessage = "Rule saved successfully."
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Unlike the read actions, the write actions put the exception message into the
                // reply, so errors from RuleManagementDB reach the caller as they were thrown.
                return new CommonDataOut { StatusCode = 0, StatusMessage = ex.Message };
            }
        }

        [HttpPost]
        public async Task<CommonDataOut> CreateRuleFile()
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string jsonString = await sr.ReadToEndAsync();
                    data = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonString);
                }

                if (!data.ContainsKey("FileName"))
                {
                    return new CommonDataOut { StatusCode = 0, StatusMessage = "FileName is required." };
                }

                string fileName = data["FileName"];
                // The reply reports success whenever CreateRuleFile returns without throwing; any
                // failure must surface as an exception to reach the catch below.
                _ruleDB.CreateRuleFile(fileName);

                return new CommonDataOut
                {
                    StatusCode = 1,
                    StatusMessage = "Rule file created successfully."
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { StatusCode = 0, StatusMessage = ex.Message };
            }
        }

        [HttpPost]
        public async Task<CommonDataOut> DeleteRuleFile()
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string jsonString = await sr.ReadToEndAsync();
                    data = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonString);
                }

                if (!data.ContainsKey("FileName"))
                {
                    return new CommonDataOut { StatusCode = 0, StatusMessage = "FileName is required." };
                }

                string fileName = data["FileName"];
                // As with create, only an exception from DeleteRuleFile turns the reply into a
                // failure.
                _ruleDB.DeleteRuleFile(fileName);

                return new CommonDataOut
                {
                    StatusCode = 1,
                    StatusMessage = "Rule file deleted successfully."
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { StatusCode = 0, StatusMessage = ex.Message };
            }
        }
    }
}
