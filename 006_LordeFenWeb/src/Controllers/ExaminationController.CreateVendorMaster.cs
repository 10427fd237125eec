/*
 * Adds a vendor record for the signed-in user's organisation from a JSON request body by calling
 * one stored procedure and turning its first result value into a status response. The action reads
 * the body as a flat string dictionary and takes Code and Name from it. Organisation, user and
 * location come from the session profile, and the other procedure parameters get empty or zero
 * defaults. The returned number is mapped to a message; a positive value is serialised and
 * encrypted into Data, and any exception is logged and answered with a generic retry message.
 */
using Microsoft.AspNetCore.Authorization;
using System.Data;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal;
using LordeFen.Core.Common;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.SessionHelper;
using Serilog;
using Microsoft.Data.SqlClient;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json.Linq;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Azure.Storage;
using Newtonsoft.Json;
using Microsoft.Azure.Storage.Blob.Protocol;
using System.Text.Json;
using SkiaSharp;
using Microsoft.AspNetCore.Mvc;
using Asp.Versioning;
using System.ComponentModel.Design;
using System.ComponentModel.DataAnnotations;
using System.Threading.RateLimiting;
using System.Security.Cryptography;
using System.IO.Compression;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;


#region ExaminationController API controller
namespace LordeFen.Web.Controllers
{
    public partial class ExaminationController : ControllerBase
    {
        /// <summary>
        /// No parameters are model-bound; the body is read by hand below, so it must be a flat JSON
        /// object carrying Code and Name keys, for example {"Code":"V1","Name":"Acme"}.
        /// </summary>
        [HttpPost]
        [ActionName("CreateVendorMaster")]
        public async Task<CommonDataOut> CreateVendorMaster()
        {
            CommonDataOut Output;
            try
            {
                int createdResult = 0;
                Dictionary<string, string> req_data;
                string Code, Name;
                int vendorCatId;
                string requestJson;
                // Disposing the StreamReader also disposes the request body stream, so the body
                // cannot be read again later in this action.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    requestJson = body;
                    req_data = JsonConvert.DeserializeObject<Dictionary<string, string>>(requestJson.ToString());
                }
                // A missing key throws KeyNotFoundException, and a body of null leaves req_data
                // null; both reach the catch below and produce the retry message.
                Code = Convert.ToString(req_data["Code"]);
                Name = Convert.ToString(req_data["Name"]);
                // The vendor category is derived from the organisation, e.g. OrgId 12 gives
                // 1200001; the int result fits only while OrgId is at most 21474.
                vendorCatId = SecuritySession.UserProfile.OrgId * 100000 + 1;
                // Only code, title, organisation, category, user and location carry real values;
                // address and contact fields go as empty strings, credit limit as "0.0" and the
                // obsolete flag as the text "False".
                DataSet locationResult = await clConnObj.getDataSetAsync("sProcurement.pVendorMasterAdd", CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                   clConnObj.GetSqlParam("@rVendorCategoryId", SqlDbType.NVarChar, vendorCatId.ToString()),
                   clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, Code),
                   clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, Name),
                   clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                   clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId),
                   clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId),
                   clConnObj.GetSqlParam("@rArea", SqlDbType.NVarChar, ""),
                   clConnObj.GetSqlParam("@rCity", SqlDbType.NVarChar, ""),
                   clConnObj.GetSqlParam("@rContactPersonName", SqlDbType.NVarChar, ""),
                   clConnObj.GetSqlParam("@rCountry", SqlDbType.NVarChar, ""),
                   clConnObj.GetSqlParam("@rCreditDays", SqlDbType.Int, ""),
                   clConnObj.GetSqlParam("@rCreditLimit", SqlDbType.Decimal, "0.0"),
                   clConnObj.GetSqlParam("@rEmail", SqlDbType.NVarChar, ""),
                   clConnObj.GetSqlParam("@rFaxNumber", SqlDbType.NVarChar, ""),
                   clConnObj.GetSqlParam("@rPhoneNumberMobile", SqlDbType.NVarChar, ""),
                   clConnObj.GetSqlParam("@rPhoneNumberOffice", SqlDbType.NVarChar, ""),
                   clConnObj.GetSqlParam("@rState", SqlDbType.NVarChar, ""),
                   clConnObj.GetSqlParam("@rStreetFour", SqlDbType.NVarChar, ""),
                   clConnObj.GetSqlParam("@rStreetOne", SqlDbType.NVarChar, ""),
                   clConnObj.GetSqlParam("@rStreetThree", SqlDbType.NVarChar, ""),
                   clConnObj.GetSqlParam("@rStreetTwo", SqlDbType.NVarChar, ""),
                   clConnObj.GetSqlParam("@rZipCode", SqlDbType.NVarChar, "")
                   );
                // Only the first column of the first row of the first table is read; an empty
                // result set throws and is handled by the catch.
                createdResult = Convert.ToInt32(locationResult.Tables[0].Rows[0][0]);
                string msg = "";
                // -200 marks a code clash and -100 a name clash; zero or any other negative value
                // leaves the message empty with status 0.
                if (createdResult == -200)
                    msg = "Code Already Exsists";
                else if (createdResult == -100)
                    msg = "Name Already Exsists";
                else if (createdResult > 0)
                    msg = "Success";
                // Data is filled only on success, holding the new id serialised to JSON and then
                // encrypted.
                Output = new CommonDataOut()
                {
                    Data = createdResult > 0 ? Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(createdResult)) : null,
                    StatusCode = createdResult > 0 ? 1 : 0,
                    StatusMessage = msg
                };
                return Output;
            }
            catch (Exception e)
            {
                // The exception is only logged; the caller receives the generic response below
                // without any error details.
                Log.Error(e, e.Message);
            }
            Output = new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
            return Output;
        }
    }
}
#endregion
