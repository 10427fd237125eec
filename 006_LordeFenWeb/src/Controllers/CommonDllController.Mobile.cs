/*
 * Mobile POST endpoints on the partial CommonDllController that read tenant context from the
 * OrgId, LocationId and StoreLocationId request headers, call the shared services for department
 * and company dropdowns, employee searches and contractor lookups, and return a CommonDataOut
 * whose Data is the JSON result passed through Common.EncryptAPIData_unicode. Each action writes
 * the header values into the controller fields cOrgId, cLocationId and cStoreLocationId before
 * passing them on, so those fields hold the current request's values only after that step. Request
 * bodies are read once from Request.Body and parsed with Newtonsoft.Json. Exceptions are logged
 * through Serilog and turned into a "Please try again" reply, with StatusCode 0 for dropdown and
 * contractor actions and -1 for employee actions.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Application.SearchDA;
using LordeFen.Portal;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    public partial class CommonDllController : ControllerBase
    {
        /// <summary>
        /// Returns the department dropdown items for the organisation named in the OrgId header,
        /// with StatusCode 1 when the list has items and 0 when it is empty.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadMobDropDownsDepartmentMaster()
        {
            try
            {


            // A missing OrgId header gives an empty string, and Convert.ToInt32 throws
            // FormatException on it, so the request ends in the catch block and the "Please try
            // again" reply.
            cOrgId = Convert.ToInt32(context.HttpContext.Request.Headers["OrgId"].ToString());

            List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> strRes = await _commonFunctionObj.LoadMobDropDownsDepartmentMaster(
                        cOrgId);

       

                // Success and no-data share one shape: a list of 3 items gives StatusCode 1 and
                // "Success", an empty list gives 0 and "No record found!!!", and both carry the
                // encrypted JSON in Data.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(strRes)), StatusCode = strRes.Count > 0 ? 1 : 0,
                    StatusMessage = strRes.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                // After logging, control falls through to the generic reply below, which has no
                // Data.
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }


        /// <summary>
        /// Returns the employee company dropdown for the organisation and location named in the
        /// OrgId and LocationId headers, reporting status in the same way as the department
        /// dropdown.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadMobDropDownsEmployeeCompanyMaster()
        {
            try
            {
                cOrgId = Convert.ToInt32(context.HttpContext.Request.Headers["OrgId"].ToString());
                cLocationId = Convert.ToInt32(context.HttpContext.Request.Headers["LocationId"].ToString());

                List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> strRes = await _commonFunctionObj.LoadMobDropDownsEmployeeCompanyMaster(
                        cOrgId, cLocationId);



                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(strRes)), StatusCode = strRes.Count > 0 ? 1 : 0,
                    StatusMessage = strRes.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }

        /// <summary>
        /// Runs the employee popup search by passing the raw parsed request body, together with the
        /// header ids, to BindEmployeeDetails and returning the resulting table. StatusCode is 1
        /// when rows are found, 3 for a null or empty table, and -1 after an exception.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> MobEmployeeCommonPopup()
        {
            try
            {
                object response;
                string jsonString;
                // Disposing the StreamReader also disposes Request.Body, so the body can be read
                // only once in this action.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    jsonString = await sr.ReadToEndAsync();
                    // Deserializing to object gives a Newtonsoft JToken, such as a JObject for a
                    // JSON object body, and it is passed on unchanged without checking its fields.
                    response = JsonConvert.DeserializeObject<object>(jsonString);

                }
                cOrgId = Convert.ToInt32(context.HttpContext.Request.Headers["OrgId"].ToString());
                cLocationId = Convert.ToInt32(context.HttpContext.Request.Headers["LocationId"].ToString());
                cStoreLocationId = Convert.ToInt32(context.HttpContext.Request.Headers["StoreLocationId"].ToString());

            
                // The argument order is organisation, then store location, then location; swapping
                // the two location ids would silently search the wrong scope.
                DataTable source = await _commonDllService.BindEmployeeDetails(response, cOrgId, cStoreLocationId, cLocationId);

                if (source != null)
                {
                    if (source.Rows.Count > 0)
                    {
                        return new CommonDataOut
                        {
                            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(source)),
                            StatusCode = 1
                            ,
                            StatusMessage = "Success"
                        };

                    }
                }
                return new CommonDataOut
                {
                    StatusCode = 3,
                    StatusMessage = "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = -1,
                StatusMessage = "Please try again",
            };
        }


        /// <summary>
        /// Looks up one employee from an EmployeeSearch body and returns the first service result
        /// whose EmployeeCode or FirstName equals the value sent, with StatusCode 3 when none
        /// matches.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> MobGetEmployeeDetails()
        {
            try
            {
                EmployeeSearch EmployeeSearchData = new EmployeeSearch();

                string jsonString;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    jsonString = await sr.ReadToEndAsync();
                    // Whatever OrgId and EmployeeLocationId the body holds are replaced by the
                    // header values on the next lines, so the search scope always comes from the
                    // headers.
                    EmployeeSearchData = JsonConvert.DeserializeObject<EmployeeSearch>(jsonString);
                }

                cOrgId = Convert.ToInt32(context.HttpContext.Request.Headers["OrgId"].ToString());
                cLocationId = Convert.ToInt32(context.HttpContext.Request.Headers["LocationId"].ToString());

                EmployeeSearchData.OrgId = cOrgId;
                EmployeeSearchData.EmployeeLocationId = cLocationId;

                List<EmployeeSearch> response = await EmployeeSearchServiceObject.GetEmployeeDetails(EmployeeSearchData);
                // The filter accepts a match on either field, so when several rows qualify, the
                // service's result order decides which one is returned.
                EmployeeSearchData = response.AsEnumerable().FirstOrDefault(e => e.EmployeeCode == EmployeeSearchData.EmployeeCode || e.FirstName == EmployeeSearchData.FirstName);
                if(EmployeeSearchData!= null)
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(EmployeeSearchData)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
                else
                {
                    return new CommonDataOut
                    {
                        StatusCode = 3,
                        StatusMessage = "No record found!!!"
                    };
                }




            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = -1,
                StatusMessage = "Please try again",
            };

        }

        /// <summary>
        /// Runs the same BindEmployeeDetails search as the popup, then picks the row whose column 7
        /// equals the body's empcode or whose column 8 equals its empfname, and maps that row's
        /// columns by position into an EmployeeSearchDetail.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> MobgetEmployeeDetail()
        {
            try
            {
                object response;
                string jsonString;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    jsonString = await sr.ReadToEndAsync();
                    response = JsonConvert.DeserializeObject<object>(jsonString);

                }



                cOrgId = Convert.ToInt32(context.HttpContext.Request.Headers["OrgId"].ToString());
                cLocationId = Convert.ToInt32(context.HttpContext.Request.Headers["LocationId"].ToString());
                cStoreLocationId = Convert.ToInt32(context.HttpContext.Request.Headers["StoreLocationId"].ToString());

                // JObject.Parse requires the body to be a JSON object; if empcode or empfname is
                // absent, the dynamic access to .Value on the next statement throws and the
                // request ends with StatusCode -1.
                dynamic jsonToken = JObject.Parse(response.ToString());
                // Unlike the popup action, a null table is not checked here: AsEnumerable throws
                // on null and the request ends in the catch block.
                DataTable source = await _commonDllService.BindEmployeeDetails(response, cOrgId, cStoreLocationId, cLocationId);
                List<DataRow> employees = source.AsEnumerable().ToList();

                EmployeeSearchDetail employees1;
                // Comparing a string with a dynamic value gives a dynamic result, so the cast to
                // bool is needed for the Where predicate to compile.
                object[] employee = employees.Where(e => (bool)(e.ItemArray[7].ToString() == jsonToken.empcode.Value || e.ItemArray[8].ToString() == jsonToken.empfname.Value))
                                        .Select(e => e.ItemArray).FirstOrDefault();


                // When no row matches, employee is null and the first index below throws, so "no
                // match" is reported as StatusCode -1 instead of 3.
                employees1 = new EmployeeSearchDetail();
                // These positions assume the column order of the table BindEmployeeDetails
                // returns: id, birth date, gender, process type, department id and name, email,
                // code, first and last name, title, store location, participant source,
                // designation and full name. Reordering those columns would break this mapping. A
                // DBNull in a numeric column converts to an empty string, and Convert then throws.
                employees1.EmployeeId = Convert.ToInt64(employee[0].ToString());
                employees1.DateOfBirth = Convert.ToDateTime(employee[1]);
                employees1.GenderId = Convert.ToInt32(employee[2].ToString());
                employees1.ProcessTypeId = Convert.ToInt32(employee[3].ToString());
                employees1.DepartmentId = Convert.ToInt32(employee[4].ToString());
                employees1.DepartmentName = employee[5].ToString();
                employees1.Email = employee[6].ToString();
                employees1.Code = employee[7].ToString();
                employees1.FirstName = employee[8].ToString();
                employees1.LastName = employee[9].ToString();
                employees1.Title = employee[10].ToString();
                employees1.StoreLocationId = Convert.ToInt32(employee[11].ToString());
                employees1.ParticipantSourceType = Convert.ToInt32(employee[12].ToString());
                employees1.EmployeeDesignationId = Convert.ToInt32(employee[13].ToString());
                employees1.EmployeeFullName = employee[14].ToString();
                employees1.MobileNumber = employee[14].ToString();



                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(employees1)),
                    StatusCode = 1
                    ,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = -1,
                StatusMessage = "Please try again",
            };
        }

        /// <summary>
        /// Searches contractors by the Code and Title strings in the body, scoped to the LocationId
        /// header, and returns the whole table. Both empty and failed searches give StatusCode 0,
        /// and only the message tells them apart.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> MobContractorCommonPopup()
        {
            try
            {
                string Code, Title;
                Dictionary<string, string> response;
                string jsonString;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    jsonString = await sr.ReadToEndAsync();
                    // The body must be a flat JSON object whose values can be read as strings,
                    // because it is deserialized into a string-to-string dictionary.
                    response = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonString);

                }

                cLocationId = Convert.ToInt32(context.HttpContext.Request.Headers["LocationId"].ToString());
           


                // The indexer throws KeyNotFoundException if Code or Title is absent, which
                // produces the "Please try again" reply; the keys must match case exactly.
                Code = response["Code"];
                Title = response["Title"];
                DataTable source = await _commonDllService.MobContractorCommonPopup(Code, Title, cLocationId);

                if (source != null)
                {
                    if (source.Rows.Count > 0)
                    {
                        return new CommonDataOut
                        {
                            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(source)),
                            StatusCode = 1
                            ,
                            StatusMessage = "Success"
                        };

                    }
                }
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "No record found!!!"
                };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }

        /// <summary>
        /// Repeats the contractor search and returns only the first row whose column 1 equals Code
        /// or whose column 2 equals Title. For example, Code "C01" with any Title returns the first
        /// row whose column 1 is "C01".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> MobgetContractorDetail()
        {
            try
            {
                string Code, Title;
                Dictionary<string, string> response1;
                string jsonString;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    jsonString = await sr.ReadToEndAsync();
                    response1 = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonString);

                }

                cLocationId = Convert.ToInt32(context.HttpContext.Request.Headers["LocationId"].ToString());

                Code = response1["Code"];
                Title = response1["Title"];
                // A null table makes AsEnumerable throw, ending in the generic reply instead of
                // "No record found!!!".
                DataTable source = await _commonDllService.MobContractorCommonPopup(Code, Title, cLocationId);
                List<DataRow> conractors = source.AsEnumerable().ToList();

 
                var contrator = conractors.Where(e => (bool)(e.ItemArray[1].ToString() == Code || e.ItemArray[2].ToString() == Title))
                                        .Select(e => e.ItemArray).FirstOrDefault();
                if(contrator != null)
                {
                    // The raw ItemArray is serialized, so the client receives a positional JSON
                    // array of the row's values, not an object with named fields.
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(contrator)),
                        StatusCode = 1
                        ,
                        StatusMessage = "Success"
                    };

                    }
                else
                {
                    return new CommonDataOut
                    {
                        StatusCode = 0,
                        StatusMessage = "No record found!!!"
                    };

                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
         
        }




    }
}
