/*
 * Serves three POST endpoints for examination test data, each reading the raw body as a JSON
 * object of string values. BindTestResults and BindParameterList take ids from that dictionary and
 * query a database class built on the organization-specific connection settings. When
 * Common.CheckDsIsNull returns true, they send back the DataSet serialized and encrypted with
 * StatusCode 1; otherwise they return StatusCode 0. CreateParticipantAreaTest can validate a
 * RuleInput payload through the rule engine first. It then rewrites the submitted attribute
 * string, logs it and saves it as test results. In every endpoint an exception is logged and
 * answered with StatusCode 0 "Please try again".
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using Serilog;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;
using LordeFen.Portal.Portal.Entity;
using Microsoft.AspNetCore.Authorization;
using LordeFen.Infrastructure.Business.RuleValidation;


namespace LordeFen.Web.Controllers
{
   [ApiController]
   [Route("api/v{version:apiVersion}/[controller]/[action]")]
   [ApiVersion("1.0")]
   [Microsoft.AspNetCore.Authorization.Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2,4,5)]
    public class ExaminationTestAllController : ControllerBase
   {
      private readonly IOptions<ConnectionStrings> strConnectionString;
      private readonly IOptions<AppSettings> options;
      public readonly IHttpContextAccessor _context;
      private readonly IConfiguration _Configuration;
      /// <summary>
      /// Handed to each MedicalValidationService built below, which CreateParticipantAreaTest uses
      /// for RuleInput checks.
      /// </summary>
      private readonly IRuleEngineProvider _ruleEngineProvider;

      public ExaminationTestAllController(IOptions<ConnectionStrings> _strConnectionString,
         IOptions<AppSettings> options,
         IWebHostEnvironment webHostEnvironment,
         IHttpContextAccessor context, IConfiguration configuration, IRuleEngineProvider ruleEngineProvider)
      {
         _context = context;
         _Configuration = configuration;
         // The connection settings come from the session user's OrgId, not from the injected
         // _strConnectionString.
         strConnectionString = Common.GetConnectionStringByOrgId(SessionHelper.SecuritySession.UserProfile.OrgId, _Configuration);

         this.options = options;
         _ruleEngineProvider = ruleEngineProvider;
      }
      /// <summary>
      /// These three properties construct a new instance on every access; ExaminationDB also
      /// receives the AppSettings options.
      /// </summary>
      public ExaminationTestAllDB _examinationTestAllDB => new ExaminationTestAllDB(strConnectionString);
      public ExaminationDB ExaminationService => new ExaminationDB(strConnectionString, options);
      public MedicalValidationService _medicalValidationService => new MedicalValidationService(_ruleEngineProvider);


      [HttpPost]
      public async Task<CommonDataOut> BindTestResults()
      {
         CommonDataOut commonDataOut = new CommonDataOut();
         Dictionary<string, string> DataIn = new Dictionary<string, string>();
         try
         {
            string value;
            using (StreamReader sr = new StreamReader(Request.Body))
            {
               value = await sr.ReadToEndAsync();
               DataIn = JsonConvert.DeserializeObject<Dictionary<string, string>>(value);
            }
            // These keys are required and matched case-sensitively. A missing key throws
            // KeyNotFoundException and a non-numeric value throws FormatException, and either one
            // ends in the outer catch.
            long examinationId = Convert.ToInt64(DataIn["examinationid"]);
            int setupId = Convert.ToInt32(DataIn["setupid"]);
            int flg = Convert.ToInt32(DataIn["flg"]);
            int processId = Convert.ToInt32(DataIn["processid"]);
            int flgdefault = Convert.ToInt32(DataIn["flgdefault"]);
            int TargetGroupId = Convert.ToInt32(DataIn["TargetGroupId"]); 
            int age = 0, genderId =0;
            // age and genderId are optional: a failure is logged and leaves them at 0. If age
            // fails, genderId is never read and also stays 0.
            try
            {
               age = Convert.ToInt32(DataIn["age"]);
               genderId = Convert.ToInt32(DataIn["genderId"]);
            }
            catch(Exception ex)
            {
               Log.Error(ex, ex.Message);
            }
            TestRequest objreq = new TestRequest();
            var obj = new TestRequetDB(strConnectionString);
            objreq.SourceId = examinationId;
            objreq.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
            objreq.SetupId = setupId;
            // 1002 is the same source type value that CreateParticipantAreaTest passes to
            // CreateTestResults.
            objreq.SourceTypeId = 1002;
            objreq.Age = age;
            objreq.GenderId = genderId;
            DataSet result = await obj.BindTestResults(objreq, processId, flg, flgdefault, TargetGroupId);
            if (Common.CheckDsIsNull(result))
            {
               commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result));
               commonDataOut.StatusCode = 1;
               commonDataOut.StatusMessage = "Success";
            }
            else
            {
               commonDataOut.StatusCode = 0;
               commonDataOut.StatusMessage = "No record found!!!";
            }
            return commonDataOut;
         }
         catch (Exception ex) { Log.Error(ex, ex.Message); }
         return new CommonDataOut
         { StatusCode = 0, StatusMessage = "Please try again" };
      }

      [HttpPost]
      public async Task<CommonDataOut> BindParameterList()
      {

         CommonDataOut commonDataOut = new CommonDataOut();
         Dictionary<string, string> DataIn = new Dictionary<string, string>();
         try
         {
            string value;
            using (StreamReader sr = new StreamReader(Request.Body))
            {
               value = await sr.ReadToEndAsync();
               DataIn = JsonConvert.DeserializeObject<Dictionary<string, string>>(value);
            }
            // Here every key is optional and PascalCase, unlike the lowercase required keys in
            // BindTestResults; an absent key leaves its value at 0.
            int setupId = 0, genderId = 0, agegrpId = 0;
            if (DataIn.ContainsKey("SetupId"))
            {
               setupId = Common.CheckNullInt(DataIn["SetupId"]);
            }
            if (DataIn.ContainsKey("GenderId"))
            {
               genderId = Common.CheckNullInt(DataIn["GenderId"]);
            }
            if (DataIn.ContainsKey("TargetGroupId"))
            {
               agegrpId = Common.CheckNullInt(DataIn["TargetGroupId"]);
            }

            // Note the argument order: setupId, then the TargetGroupId value, then genderId.
            DataSet result = await _examinationTestAllDB.BindParameterList(setupId, agegrpId, genderId);
           
            if (Common.CheckDsIsNull(result))
            {
               commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result));
               commonDataOut.StatusCode = 1;
               commonDataOut.StatusMessage = "Success";
            }
            else
            {
               commonDataOut.StatusCode = 0;
               commonDataOut.StatusMessage = "No record found!!!";
            }
            return commonDataOut;
         }
         catch (Exception ex) { Log.Error(ex, ex.Message); }
         return new CommonDataOut
         { StatusCode = 0, StatusMessage = "Please try again" };
      }
      [HttpPost]
      public async Task<CommonDataOut> CreateParticipantAreaTest()
      {
         CommonDataOut commonDataOut = new CommonDataOut();
         Dictionary<string, string> DataIn = new Dictionary<string, string>();
         try
         {
            using (StreamReader sr = new StreamReader(Request.Body))
            {
               string value = await sr.ReadToEndAsync();
               DataIn = JsonConvert.DeserializeObject<Dictionary<string, string>>(value);
            }

            // Both keys are required; a missing one throws and produces the "Please try again"
            // response.
            long ExaminationId = Common.CheckNullInt64(DataIn["ExaminationId"]);
            string str = Common.CheckNullString(DataIn["str"]);

            string ruleInputJson = string.Empty;
            // Validation runs only when RuleInput is present; without it the save goes ahead with
            // no rule checks.
            if (DataIn.ContainsKey("RuleInput"))
            {
               ruleInputJson = Common.CheckNullString(DataIn["RuleInput"]);
               var validationRequest = Newtonsoft.Json.JsonConvert.DeserializeObject<MedicalRequestValidation>(ruleInputJson);
               var validationErrors = await _medicalValidationService.ValidateAsync("Examination", validationRequest);
               // Any validation error stops the save. StatusCode -201 tells this case apart from
               // the 0 used for exceptions, and the messages are joined with ", ".
               if (validationErrors.Any())
               {
                  return new CommonDataOut
                  {
                     StatusCode = -201,
                     StatusMessage = string.Join(", ", validationErrors)
                  };
               }
            }

            // Order matters: single quotes become double quotes first so the attribute regex
            // below, which matches only double-quoted values, can see them. Then every backslash
            // is removed. Example: a='1'b becomes a="1"b, then a="1" b.
            str = str.Replace("'", "\"");
            str = str.Replace("\\", "");
            var result = AddMissingSpacesBetweenAttributes(str);
            // log the examination data
            Log.Error("Examination Test is saving with ExaminationId - " + ExaminationId.ToString());
            Log.Error(result);
            // The same content is also written through Common.errorlog, preceded by a timestamped
            // separator line and the ExaminationId.
            Common.errorlog("----------------------" + DateTime.Now.ToString() + "--------------------------------------");
            Common.errorlog("ExaminationId - " + ExaminationId.ToString());
            Common.errorlog(result);

            // Saves the rewritten string, not the raw input, under source type 1002 and the
            // session's OrgId.
            await ExaminationService.CreateTestResults(ExaminationId, 1002, SessionHelper.SecuritySession.UserProfile.OrgId, result);

            // Data holds the encrypted JSON string "Success" rather than any saved data.
            commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("Success"));
            commonDataOut.StatusCode = 1;
            commonDataOut.StatusMessage = "Success";
            return commonDataOut;
         }
         catch (Exception ex) { Log.Error(ex, ex.Message); }
         return new CommonDataOut
         { StatusCode = 0, StatusMessage = "Please try again" };
      }
      /// <summary>
      /// Inserts one space wherever the closing double quote of an attribute value (="...")
      /// is directly followed by a non-whitespace character. For example, a="1"b becomes a="1"
      /// b. Positions already followed by whitespace are left alone.
      /// </summary>
      static string AddMissingSpacesBetweenAttributes(string xmlString)
      {
         string pattern = @"(?<==\s*""[^""]*"")(?=\S)";
         return Regex.Replace(xmlString, pattern, " ");
      }

   }
}
