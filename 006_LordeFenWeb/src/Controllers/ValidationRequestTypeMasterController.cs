/*
 * Exposes POST endpoints that read a raw JSON body, turn it into a validation request type record
 * or key, and pass it to the ValidationRequestTypeMasterDB data layer. The outcome comes back in a
 * CommonDataOut whose Data holds encrypted JSON. Every action reads Request.Body itself rather
 * than using model binding. The record actions catch any exception, log it, and fall through to a
 * generic reply with StatusCode 0. Delete calls IsReffered before removing anything. The URL check
 * resolves the host, screens every resolved address through IsBlockedAddress, and only then sends
 * a HEAD request, reporting the HTTP status that comes back.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Authorization;
using System.Net;
using LordeFen.Core.Business.Support.AccommodationBE;
using LordeFen.Infrastructure.Business.Support.AccommodationDA;

namespace LordeFen.Web.Controllers
{
    #region ApiCalls     
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [ApiController]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]

	[DecryptAPIRequest(2,4,5)]
	public class ValidationRequestTypeMasterController : Controller
    {
        #region GlobalDeclaration
        /// <summary>
        /// Connection string options, handed unchanged to each data layer instance that
        /// ValReqTypeMasterDB creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;

        public ValidationRequestTypeMasterController(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }

        #endregion GlobalDeclaration

        #region DataMembers  
        /// <summary>
        /// Builds a new data layer object on every access, so each call below works with its own
        /// instance and nothing is cached between calls.
        /// </summary>
        private ValidationRequestTypeMasterDB ValReqTypeMasterDB
        {
            get
            {
                return new ValidationRequestTypeMasterDB(_strConnectionString);
            }
        }

        #endregion DataMembers

        #region Methods


        /// <summary>
        /// Returns the records matching the filter fields in the posted record. Only null counts as
        /// no result: an empty list still gets StatusCode 1, Success, and an encrypted "[]" as
        /// Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetValidationRequestTypeMasterList()
        {
            try
            {
                #region Declarations
                string strObject = "";
                ValidationRequestTypeMaster Models;
                List<ValidationRequestTypeMaster> lstResult;
                #endregion
                #region Method

                // The body is read to the end as text and deserialized with Newtonsoft. Malformed
                // JSON throws and ends in the catch below.
                using (StreamReader sr = new StreamReader(Request.Body))
                {

                    strObject = await sr.ReadToEndAsync();
                    Models = JsonConvert.DeserializeObject<ValidationRequestTypeMaster>(strObject.ToString());

                }
                lstResult = await ValReqTypeMasterDB.GetValidationRequestTypeMasterList(Models);
                #endregion

                return new CommonDataOut
                {
                    Data = lstResult != null ? LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstResult)) : null,
                    StatusCode = lstResult != null ? 1 : 0,
                    StatusMessage = lstResult != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            // Reached only after an exception has been logged. Data stays unset, so the caller
            // gets no payload.
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }

        /// <summary>
        /// Looks up one record by the Id, OrgId and StoreLocationId in the posted body. It returns
        /// the record encrypted, or StatusCode 0 with No record found!!! when the data layer
        /// returns null.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetValidationRequestTypeMaster()
        {
            try
            {
                #region Declarations
                ValidationRequestTypeMaster validationrequestTypeMaster;
                string strObject = "";
                #endregion

                #region FillMembers
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    strObject = await sr.ReadToEndAsync();
                    validationrequestTypeMaster = JsonConvert.DeserializeObject<ValidationRequestTypeMaster>(strObject.ToString());
                }

                // An empty body deserializes to null, so the member access here throws. The caller
                // then gets the generic failure reply instead of No record found!!!.
                validationrequestTypeMaster = await ValReqTypeMasterDB.GetValidationRequestTypeMaster(validationrequestTypeMaster.Id,(int)validationrequestTypeMaster.OrgId,validationrequestTypeMaster.StoreLocationId);
                #endregion

                return new CommonDataOut
                {
                    Data = validationrequestTypeMaster != null ? LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(validationrequestTypeMaster)) : null,
                    StatusCode = validationrequestTypeMaster != null ? 1 : 0,
                    StatusMessage = validationrequestTypeMaster != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }

        /// <summary>
        /// Saves the posted record. The data layer returns both the numeric result and the message
        /// passed back to the caller.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CreateorUpdateValidationRequestTypeMaster()
        {
            try
            {
                #region Declarations             
                string strObject = "";
                ValidationRequestTypeMaster tblValidationRequestTypeMaster;
               
                Tuple<int, string> boolResult;
                #endregion

                #region FillMembers

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    strObject = await sr.ReadToEndAsync();
                    tblValidationRequestTypeMaster = JsonConvert.DeserializeObject<ValidationRequestTypeMaster>(strObject.ToString());

                }
                #endregion

                #region Method 
                boolResult = await ValReqTypeMasterDB.CreateorUpdateValidationRequestTypeMaster(tblValidationRequestTypeMaster);
                // Item1 becomes StatusCode as it is, so a zero or negative result reaches the
                // caller unchanged. Data carries the encrypted Item1 only when it is above zero: a
                // result of 12 gives Data as encrypted "12", while 0 gives null Data.
                return new CommonDataOut
                {
                    Data = boolResult.Item1 > 0 ? LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(boolResult.Item1)):null, 
                    StatusCode = boolResult.Item1,
                    StatusMessage = boolResult.Item2
                };
                #endregion

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }


        /// <summary>
        /// Deletes a record only when IsReffered reports no references to it.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DeleteValidationRequestTypeMaster()
        {
            try
            {
                #region Declarations
                ValidationRequestTypeMaster validationrequestTypeMaster;
                string strObject = "";
                #endregion

                #region FillMembers
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    strObject = await sr.ReadToEndAsync();
                    validationrequestTypeMaster = JsonConvert.DeserializeObject<ValidationRequestTypeMaster>(strObject.ToString());
                }


                // The reference check runs before the delete, so a record still referenced is
                // never passed to DeleteValidationRequestTypeMaster.
                bool isReffered = await ValReqTypeMasterDB.IsReffered(validationrequestTypeMaster);
                if (!isReffered)
                {
                    #region Method 
                    Tuple<int, string> boolResult = await ValReqTypeMasterDB.DeleteValidationRequestTypeMaster(validationrequestTypeMaster.Id,(int)validationrequestTypeMaster.OrgId,validationrequestTypeMaster.StoreLocationId);
                    return new CommonDataOut
                    {
                        Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(boolResult.Item1)), 
                        StatusCode = boolResult.Item1,
                        StatusMessage = boolResult.Item2
                    };
                    #endregion
                }
                else
                {
                    // A referenced record gets StatusCode 0 with the marker -101 serialized and
                    // encrypted in Data. This lets the caller tell this refusal apart from other
                    // zero results.
                    return new CommonDataOut
                    {
                        Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(-101)),
                        StatusCode = 0,
                        StatusMessage = "Referral record Cannot be Deleted"
                    };

                }
                #endregion
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }

        /// <summary>
        /// Removes a responsible entry by its Id and TypeId. Unlike the master delete, no reference
        /// check is made here. Data always holds the encrypted Item1, even when it is zero or
        /// negative.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DeleteValidationRequestTypeResponsible()
        {
            try
            {
                #region Declarations
                ValidationRequestTypeResponsible validationrequestTypeResp;
                string strObject = "";
                #endregion

                #region FillMembers
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    strObject = await sr.ReadToEndAsync();
                    validationrequestTypeResp = JsonConvert.DeserializeObject<ValidationRequestTypeResponsible>(strObject.ToString());
                }

                #endregion

                #region Method 
                Tuple<int, string> boolResult = await ValReqTypeMasterDB.DeleteValidationRequestTypeResponsible(validationrequestTypeResp.Id,validationrequestTypeResp.TypeId);
                return new CommonDataOut
                {
                    Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(boolResult.Item1)),
                    StatusCode = boolResult.Item1,
                    StatusMessage = boolResult.Item2
                };
                #endregion
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }

		/// <summary>
		/// Reports the HTTP status of a HEAD request to the posted url. It returns 404 when the url
		/// is rejected or anything throws, and StatusMessage is Success in every reply.
		/// </summary>
		[HttpPost]
		public async Task<CommonDataOut> ValidateURLRequest()
		{
			try
			{
				ValidateURLIn input;
				using (StreamReader sr = new StreamReader(Request.Body))
				{
					string url = await sr.ReadToEndAsync();
					input = JsonConvert.DeserializeObject<ValidateURLIn>(url.ToString());
				}

				bool valid = Uri.TryCreate(input.url, UriKind.Absolute, out Uri result) && (result.Scheme == Uri.UriSchemeHttp || result.Scheme == Uri.UriSchemeHttps);
				if (valid)
				{
					// Every address the host resolves to is screened. A name with one public and
					// one private address is still rejected, and so is a name that resolves to no
					// addresses.
					IPAddress[] addresses = await Dns.GetHostAddressesAsync(result.DnsSafeHost);
					valid = addresses.Length > 0 && !Array.Exists(addresses, IsBlockedAddress);
				}
				if (!valid)
				{
					return new CommonDataOut
					{
						StatusCode = 404,
						StatusMessage = "Success"
					};
				}

                // HEAD asks for headers only. AllowAutoRedirect set to false stops the request
                // from following a redirect to a host whose addresses were never screened.
                var request = WebRequest.Create(result) as HttpWebRequest;
                request.Method = "HEAD";
                request.AllowAutoRedirect = false;
                HttpStatusCode statusCode;
				// GetResponse throws a WebException for error responses and connection failures,
				// and the catch turns these into 404.
				using (var response = (HttpWebResponse)request.GetResponse())
                {
                   statusCode = response.StatusCode;
				};
				return new CommonDataOut
				{

					StatusCode = (int)statusCode,
					StatusMessage = "Success"
				};
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}

			return new CommonDataOut
			{
				StatusCode = 404,
				StatusMessage = "Success"
			};
		}

		/// <summary>
		/// Returns true for loopback, unspecified, IPv6 link-local, site-local, multicast and
		/// fc00::/7 addresses. For IPv4 it also returns true for 0/8, 10/8, 127/8, 169.254/16,
		/// 172.16/12, 192.168/16, 100.64/10, and everything with a first octet of 224 or above.
		/// </summary>
		private static bool IsBlockedAddress(IPAddress ip)
		{
			if (ip.IsIPv4MappedToIPv6) ip = ip.MapToIPv4();
			if (IPAddress.IsLoopback(ip) || ip.IsIPv6LinkLocal || ip.IsIPv6SiteLocal || ip.IsIPv6Multicast || ip.Equals(IPAddress.Any) || ip.Equals(IPAddress.IPv6Any)) return true;
			byte[] b = ip.GetAddressBytes();
			// Clearing the low bit of the first byte matches both 0xFC and 0xFD, which together
			// cover the IPv6 unique local range.
			if (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6) return (b[0] & 0xFE) == 0xFC;
			return b[0] == 0 || b[0] == 10 || b[0] == 127 || (b[0] == 169 && b[1] == 254) || (b[0] == 172 && b[1] >= 16 && b[1] <= 31) || (b[0] == 192 && b[1] == 168) || (b[0] == 100 && b[1] >= 64 && b[1] <= 127) || b[0] >= 224;
		}

		#endregion Methods
	}
    #endregion ApiCalls
}
