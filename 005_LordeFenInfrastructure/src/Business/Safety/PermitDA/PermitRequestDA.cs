/*
 * Reads and writes permit-request data in SQL Server through clConn, using stored procedures and
 * parameterized SQL. It loads templates with inline thumbnails, worker profiles, the sections of a
 * template with their answer options, and a site-to-unit dropdown tree built from the incident-log
 * site list. It also saves a permit request header and then its answer rows. A save takes two
 * calls: CreateOrUpdatePermitData returns the header id, and that id is passed as masterId to
 * SavePermitRequestDetail. Most public methods catch every exception, log it through Serilog and
 * return their starting value (an empty list or DataSet, or zero), so callers cannot tell a
 * failure from an empty result; GetSiteDropDown and ConvertToSiteDropdown do not catch.
 */
using System.Data;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.PermitBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using Serilog;

namespace LordeFen.Infrastructure.Business.Safety.PermitDA
{
    /// <summary>
    /// Holds no state besides the injected connection options; each database call builds its helper
    /// objects from those options.
    /// </summary>
    public class PermitRequestDA
    {
        /// <summary>
        /// The options are kept rather than a built connection object, because both helper
        /// properties below construct fresh instances from them.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public PermitRequestDA(
            IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Each read of this property constructs a new clConn, so one method call may create
        /// several instances, one per query or parameter built.
        /// </summary>
        public Core.Common.clConn clConnObj => new(strConnectionString);
        /// <summary>
        /// Also constructed anew on every access; it is used only by GetSiteDropDown.
        /// </summary>
        private InitialIncidentLogDB IncidentLogDB => new(strConnectionString);
        /// <summary>
        /// Returns the active templates for the request's organisation and store location, each
        /// with an ImageUrl ready for an img tag.
        /// </summary>
        public async Task<List<PermitRequest.PermitTemplateListItem>> LoadPermitTemplateMasterAsync(PermitRequest permitRequest)
        {
            List<PermitRequest.PermitTemplateListItem> PermitTemplates = new();
            try
            {
                // This first query returns only id and title; the thumbnail is fetched per row
                // below, which keeps the bytes out of the list query but costs one extra round
                // trip per template.
                var query = "SELECT Id as Value, Title as Text FROM [sPermit].[tPermitTemplateMaster] WHERE IsObsolete = 0 AND OrgId = @OrgId AND StoreLocationId = @StoreLocationId";
                var parameters = new[]
                {
                    new SqlParameter("@OrgId", System.Data.SqlDbType.Int) { Value = permitRequest.OrgId  },
                     new SqlParameter("@StoreLocationId", System.Data.SqlDbType.Int) { Value = permitRequest.StoreLocationId  }

                };
                // If any query throws, the catch logs it and the templates already added are
                // returned, so the list can be partial.
                var result = await clConnObj.ExecuteSQLAsync<PermitRequest.PermitTemplateListItem>(query, CommandType.Text, parameters);
                foreach (var template in result)
                {
                    var imageQuery = "SELECT Thumbnail AS ThumbnailPhoto FROM sPermit.tPermitTemplateMaster WHERE Id = @Id";
                    var imageParameter = new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@Id", SqlDbType.BigInt, 8,template.Value.ToString()),
                    };

                    DataSet imageResult = await clConnObj.getDataSetAsync(imageQuery, CommandType.Text, imageParameter);

                    byte[]? thumbnailPhoto = null;
                    // Guards against a DataSet with no table or no row, for example a template
                    // deleted between the two queries; the thumbnail stays null in that case.
                    if (imageResult.Tables.Count > 0 && imageResult.Tables[0].Rows.Count > 0)
                    {
                        // The as cast gives null for DBNull or any non-binary value, so those fall
                        // through to the placeholder image.
                        thumbnailPhoto = imageResult.Tables[0].Rows[0]["ThumbnailPhoto"] as byte[];
                    }

                    // A null or zero-length thumbnail counts as no image; for example a 0-byte
                    // value yields ImageUrl "~/images/no_image.png".
                    if (thumbnailPhoto != null && thumbnailPhoto.Length > 0)
                    {
                        PermitTemplates.Add(new PermitRequest.PermitTemplateListItem
                        {
                            Value = template.Value,
                            Text = template.Text,
                            ImageUrl = $"data:image/jpg;base64,{Convert.ToBase64String(thumbnailPhoto)}"
                        });
                    }
                    else
                    {
                        PermitTemplates.Add(new PermitRequest.PermitTemplateListItem
                        {
                            Value = template.Value,
                            Text = template.Text,
                            ImageUrl = "~/images/no_image.png"
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return PermitTemplates;
        }
        /// <summary>
        /// Fetches a worker profile's photo data through a stored procedure; an empty WorkProfileId
        /// skips the call and returns an empty DataSet.
        /// </summary>
        public async Task<DataSet> GetWorkerProfileDetail(PermitRequest permitRequest)
        {
            DataSet dataset = new DataSet();
            try
            {
                // Only the empty string is excluded here; a null id passes this test, then
                // ToString below throws, and the catch returns the empty DataSet.
                if (permitRequest.WorkProfileId != "")
                {
                    // Maps the upload configuration text to the code the procedure expects: null
                    // or "Local Drive" gives "1", "Different Drive" gives "2", and any other
                    // value, such as a typo or different casing, gives "3".
                    string uploadType;

                    if (permitRequest.UploadConfiguration == null)
                    {
                        uploadType = "1";
                    }
                    else if (permitRequest.UploadConfiguration == "Local Drive")
                    {
                        uploadType = "1";
                    }
                    else if (permitRequest.UploadConfiguration == "Different Drive")
                    {
                        uploadType = "2";
                    }
                    else
                    {
                        uploadType = "3";
                    }
                    dataset = await clConnObj.getDataSetAsync("[sPermit].[pgetWorkerProfilePhoto]", CommandType.StoredProcedure, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@workerProfileId", SqlDbType.Int, permitRequest.WorkProfileId.ToString()),
                        clConnObj.GetSqlParam("@orgid", SqlDbType.Int, permitRequest.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rConfVal", SqlDbType.Int, 4, uploadType),
                        clConnObj.GetSqlParam("@rStorelocationId", SqlDbType.Int, permitRequest.StoreLocationId.ToString()),
                    });
                }


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return dataset;
        }
        /// <summary>
        /// Returns the section ids and names that apply to the template, ordered by OrderIndex, as
        /// the first table of the DataSet.
        /// </summary>
        public async Task<DataSet> GetPermitSection(PermitRequest permitRequest)
        {
            DataSet dataset = new DataSet();
            try
            {
                // DISTINCT collapses the duplicates the LEFT JOIN produces when a section has
                // several parameters. OrderIndex is selected inside so the outer query can sort on
                // it without returning it. Rows with PermitTemplateId 0 match every template.
                var query = @"
                    SELECT Value, Text 
                    FROM (
                        SELECT DISTINCT 
                            PSM.Id AS Value, 
                            PSM.Name AS Text, 
                            PSM.OrderIndex 
                        FROM [sPermit].[PermitSectionMaster] PSM 
                        LEFT JOIN [sPermit].[tPermitParameterMaster] PPM 
                            ON PSM.Id = PPM.PermitSectionId 
                        WHERE 
                            PSM.OrgId = @rOrgId 
                            AND PSM.IsActive = 0 
                            AND PSM.StoreLocationId = @rStoreLocationId 
                            AND (PPM.PermitTemplateId = @rPermitTemplateId OR PPM.PermitTemplateId = 0)
                    ) AS SubQuery 
                    ORDER BY OrderIndex";

                dataset = await clConnObj.getDataSetAsync(query, CommandType.Text, new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, permitRequest.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rPermitTemplateId", System.Data.SqlDbType.Int, permitRequest.PermitTemplateId.ToString()),
                     clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, permitRequest.StoreLocationId.ToString()),
                });

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return dataset;
        }
        /// <summary>
        /// Loads the sections and parameters for a template, worker and request, then attaches each
        /// parameter's answer options.
        /// </summary>
        public async Task<List<PermitSectionList>> FillPermitSectionListAsync(PermitRequest permitRequest)
        {
            List<PermitSectionList> permitSectionList = new List<PermitSectionList>();
            try
            {
                // The template, worker profile and request ids are passed as they are, while the
                // org and store ids are converted with ToString; GetSqlParam accepts both forms
                // here.
                var Data = await clConnObj.ExecuteSQLAsync<PermitSectionList>("[sPermit].[pPermitRequestGetNew]", CommandType.StoredProcedure, new SqlParameter[]
               {
                    clConnObj.GetSqlParam("@rTemplateId", SqlDbType.Int, permitRequest.PermitTemplateId),
                    clConnObj.GetSqlParam("@rWorkerProfileId", SqlDbType.Int, permitRequest.WorkProfileId),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, permitRequest.OrgId.ToString()),
                     clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, permitRequest.StoreLocationId.ToString()),
                     clConnObj.GetSqlParam("@rRequestId", SqlDbType.BigInt, permitRequest.RequestId),
               });

                // The cast requires the helper to return an actual List; any other collection
                // throws, and the catch then returns the empty list created above.
                permitSectionList = (List<PermitSectionList>)Data;

                // Runs one answer query per row, plus one remark query per answer, so the number
                // of round trips grows with sections times options. An exception leaves the list
                // with only some rows populated.
                foreach (var permitSection in permitSectionList)
                {
                    var answerList = await FetchAnswerListAsync(permitSection.ParameterId, permitRequest.OrgId.ToString());
                    permitSection.AnswerList = answerList;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return permitSectionList;
        }

        /// <summary>
        /// Returns the options of one parameter, ordered by their text, each marked with whether it
        /// requires a description. It does not catch, so failures propagate to
        /// FillPermitSectionListAsync.
        /// </summary>
        private async Task<List<AnswerList>> FetchAnswerListAsync(string parameterId, string orgId)
        {
            var answerList = new List<AnswerList>();
            var query = "SELECT Id as Value, Value as Text FROM [sPermit].[tPermitParameterDetail] WHERE PermitParameterId = @ParameterId AND OrgId = @rOrgId ORDER BY Value";
            var parameters = new[]
            {
                clConnObj.GetSqlParam("@ParameterId", SqlDbType.Int, parameterId),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId)
            };

            var answerListResult = await clConnObj.ExecuteSQLAsync<AnswerList>(query, CommandType.Text, parameters);

            // Each option is copied into a new AnswerList so that IsDescription can be set from a
            // separate per-option query.
            foreach (var answer in answerListResult)
            {
                bool? remark = await FetchRemarkAsync(answer.Value, orgId);
                answerList.Add(new AnswerList
                {
                    Value = answer.Value,
                    Text = answer.Text,
                    IsDescription = remark
                });
            }

            return answerList;
        }
        /// <summary>
        /// Reads the Remark column of one option and converts it to a bool. The result is never
        /// null despite the nullable return type.
        /// </summary>
        private async Task<bool?> FetchRemarkAsync(string answerValue, string orgId)
        {
            var query = "SELECT Remark FROM [sPermit].[tPermitParameterDetail] WHERE Id = @Value AND OrgId = @rOrgId ORDER BY Value";
            var parameters = new[]
            {
                clConnObj.GetSqlParam("@Value", SqlDbType.Int, answerValue),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId)
            };

            var remarkResult = await clConnObj.ExecuteSQLAsync<string>(query, CommandType.Text, parameters);
            // FirstOrDefault gives null when no row matches, and Convert.ToBoolean(null string)
            // returns false. A value such as "True" gives true, while text that is not a boolean,
            // such as "1", throws FormatException.
            string remark = remarkResult.FirstOrDefault();
            return Convert.ToBoolean(remark);
        }
        /// <summary>
        /// Searches worker profiles by first, middle and last name through the shared controller
        /// procedure, selected by contextKey "WorkerProfile".
        /// </summary>
        public async Task<DataSet> GetWorkerProfileList(WorkerProfileIn workerProfile)
        {
            DataSet ds = new DataSet();
            try
            {
                var sQuery = "sCommon.pCommonControllerGet";
                ds = await clConnObj.getDataSetAsync(sQuery, CommandType.StoredProcedure, new SqlParameter[]
                {
                                clConnObj.GetSqlParam("@rFName", SqlDbType.NVarChar, workerProfile.str.FName ?? ""),
                                clConnObj.GetSqlParam("@rMName", SqlDbType.NVarChar, workerProfile.str.MName ?? ""),
                                clConnObj.GetSqlParam("@rLName", SqlDbType.NVarChar, workerProfile.str.LName ?? ""),
                                clConnObj.GetSqlParam("@contextKey", SqlDbType.NVarChar, "WorkerProfile"),
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.NVarChar, workerProfile.OrgId.ToString()),
                                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.NVarChar, workerProfile.StoreLocationId.ToString())

                });

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return ds;
        }
        /// <summary>
        /// Inserts or updates a worker profile and returns the id the procedure gives back, or 0 on
        /// any failure.
        /// </summary>
        public async Task<long> CreateOrUpdateData(UpdateWorkerProfile workerProfile)
        {
            long Result = 0;
            try
            {
                var sQuery = "[sPermit].[pWorkerProfileAdd]";
                var pParamList = new SqlParameter[] {
                                clConnObj.GetSqlParam("@rId", SqlDbType.Int, workerProfile.Id.ToString()),
                                clConnObj.GetSqlParam("@rFirstName", SqlDbType.NVarChar, workerProfile.FirstName.ToString().Trim()),
                                clConnObj.GetSqlParam("@rMiddleName", SqlDbType.NVarChar, workerProfile.MiddleName ?? ""),
                                clConnObj.GetSqlParam("@rLastName", SqlDbType.NVarChar, workerProfile.LastName.ToString().Trim()),
                                clConnObj.GetSqlParam("@rDeparmentId", SqlDbType.BigInt, workerProfile.DepartmentId.ToString()),
                                clConnObj.GetSqlParam("@rDOB", SqlDbType.DateTime, Convert.ToDateTime(workerProfile.DoB).ToString("yyyy-MM-dd")),
                                clConnObj.GetSqlParam("@rMoblieNo", SqlDbType.NVarChar, workerProfile.MobileNo),
                                clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, workerProfile.EmployeeId.ToString()),
                                clConnObj.GetSqlParam("@rContractorId", SqlDbType.BigInt, workerProfile.ContractorId.ToString()),
                                clConnObj.GetSqlParam("@rStorelocationId", SqlDbType.Int, workerProfile.StoreLocationId.ToString()),
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, workerProfile.OrgId.ToString()),
                                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.Int, workerProfile.UserId.ToString())
                };

                string ID = await clConnObj.ExecuteSQLScalarAsync(sQuery, CommandType.StoredProcedure, pParamList);
                // Convert.ToInt64 of a null scalar gives 0, so a procedure that returns nothing
                // also results in 0.
                Result = Convert.ToInt64(ID);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return Result;
        }
        /// <summary>
        /// Builds the site dropdown tree for the user from the incident-log site query; exceptions
        /// are not caught here.
        /// </summary>
        public async Task<List<PermitRequest.DropdownItem>> GetSiteDropDown(PermitRequest permitRequest)
        {
            var sites = await IncidentLogDB.GetSiteDropdown(permitRequest.UserId);
            return ConvertToSiteDropdown(sites);
        }
        /// <summary>
        /// Nests the flat rows into a site, division, department and unit tree using chained
        /// GroupBy calls. Each level keeps the order in which its key first appears in the input.
        /// </summary>
        public List<PermitRequest.DropdownItem> ConvertToSiteDropdown(List<Core.Business.Safety.InitialIncidentReportBE.SafetySiteModel> sites)
        {
            // Grouping on both id and name means one id with two different names produces two
            // separate entries.
            var groupedBySite = sites.GroupBy(s => new { s.SiteId, s.SiteName });

            var dropdownItems = new List<PermitRequest.DropdownItem>();

            foreach (var siteGroup in groupedBySite)
            {
                var siteItem = new PermitRequest.DropdownItem
                {
                    Label = siteGroup.Key.SiteName,
                    Value = siteGroup.Key.SiteId.ToString(),
                    Children = new List<PermitRequest.DropdownItem>()
                };

                // Divisions and departments are always added, even when they end up with no
                // children.
                var groupedByDivision = siteGroup.GroupBy(d => new { d.DivisionId, d.DivisionName });
                foreach (var divisionGroup in groupedByDivision)
                {
                    var divisionItem = new PermitRequest.DropdownItem
                    {
                        Label = divisionGroup.Key.DivisionName,
                        Value = divisionGroup.Key.DivisionId.ToString(),
                        Children = new List<PermitRequest.DropdownItem>()
                    };

                    var groupedByDepartment = divisionGroup.GroupBy(dep => new { dep.DepartmentId, dep.DepartmentName });
                    foreach (var departmentGroup in groupedByDepartment)
                    {
                        var departmentItem = new PermitRequest.DropdownItem
                        {
                            Label = departmentGroup.Key.DepartmentName,
                            Value = departmentGroup.Key.DepartmentId.ToString(),
                            Children = new List<PermitRequest.DropdownItem>()
                        };

                        var groupedByUnit = departmentGroup.GroupBy(u => new { u.UnitId, u.UnitName });
                        foreach (var unitGroup in groupedByUnit)
                        {
                            // Units with an id of zero or below are left out of the tree. For
                            // example, the rows (site 1, division 2, department 3, unit 0) and
                            // (site 1, division 2, department 3, unit 7) give one department
                            // containing only unit 7.
                            if (unitGroup.Key.UnitId > 0)
                            {
                                var unitItem = new PermitRequest.DropdownItem
                                {
                                    Label = unitGroup.Key.UnitName,
                                    Value = unitGroup.Key.UnitId.ToString(),
                                    Children = new List<PermitRequest.DropdownItem>()
                                };
                                departmentItem.Children.Add(unitItem);
                            }
                            
                        }

                        divisionItem.Children.Add(departmentItem);
                    }

                    siteItem.Children.Add(divisionItem);
                }

                dropdownItems.Add(siteItem);
            }

            return dropdownItems;
        }
        /// <summary>
        /// Saves the permit header and returns its id. Only the first list entry is sent, because
        /// the loop exits after one call. An empty list or a failure returns 0.
        /// </summary>
        public async Task<long> CreateOrUpdatePermitData(List<PermitAnswer> permitSectionLists)
        {
            var Result = 0L;
            try
            {
                foreach (PermitAnswer permitSectionList in permitSectionLists)
                {
                    var sQuery = "[sPermit].[pPermitRequestAddNew]";
                    var pParamList = new SqlParameter[] {
                                                          clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, permitSectionList.RequestId.ToString()), // Request ID
                                                          clConnObj.GetSqlParam("@rPermitTemplateId", SqlDbType.Int, permitSectionList.PermitTemplateId.ToString()), // Permit Tempate ID
                                                          clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, permitSectionList.OrgId.ToString()), // Org ID
                                                          clConnObj.GetSqlParam("@rWorkerProfileId", SqlDbType.Int, permitSectionList.WorkProfileId.ToString()), // Worker Profile ID
                                                          clConnObj.GetSqlParam("@rPermitStatusId", SqlDbType.Int, permitSectionList.IsSavedAsDraft ? "604" : "555"), // Permit Status, Draft or Submit
                                                          clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, permitSectionList.StoreLocationId.ToString()), // Store Location ID
                                                          clConnObj.GetSqlParam("@rStartDate", SqlDbType.DateTime, Common.ConvertTimeToString(permitSectionList.StartDate)), // Start Date
                                                          clConnObj.GetSqlParam("@rEndDate", SqlDbType.DateTime, Common.ConvertTimeToString(permitSectionList.EndDate)), // End Date
                                                          clConnObj.GetSqlParam("@rDraft", SqlDbType.Bit, permitSectionList.IsSavedAsDraft.ToString()),
                                                          clConnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar, permitSectionList.MainDescription),
                                                          clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, permitSectionList.UserId.ToString()),
                                                           clConnObj.GetSqlParam("@rSiteId", SqlDbType.Int, permitSectionList.SiteId.ToString()),
                                                        };
                    string ID = await clConnObj.ExecuteSQLScalarAsync(sQuery, CommandType.StoredProcedure, pParamList);
                    Result = Convert.ToInt64(ID);
                    break;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return Result;
        }
        /// <summary>
        /// Saves each answer row under masterId and returns how many rows got a positive id back
        /// from the procedure.
        /// </summary>
        public async Task<int> SavePermitRequestDetail(long masterId, List<PermitAnswer> permitSectionLists)
        {
            int count = 0;
            try
            {
                // Each row is a separate procedure call. An exception stops the loop and returns
                // the count so far; rows already saved are not undone by this method.
                foreach (PermitAnswer permitSectionDetail in permitSectionLists)
                {
                    var sQuery = "[sPermit].[pPermitRequestDetailAdd]";
                    var pParamList = new SqlParameter[] {
                                                          clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, permitSectionDetail.DetailId.ToString()), // Permit Request Detail ID
                                                          clConnObj.GetSqlParam("@rRequestMasterId", SqlDbType.BigInt, masterId.ToString()), // Permit Rquest ID
                                                          clConnObj.GetSqlParam("@rParameterId", SqlDbType.Int, permitSectionDetail.ParameterId.ToString()), // Permit Paramter ID
                                                          clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, permitSectionDetail.OrgId.ToString()), // Org ID
                                                          clConnObj.GetSqlParam("@rPermitAnswer", SqlDbType.NVarChar, permitSectionDetail.AnswerTypeId == 3 ? ControllHelper.GetStringFromCheckBoxList(permitSectionDetail.AnswerMultiId): permitSectionDetail.AnswerText), // Answer
                                                          clConnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar, permitSectionDetail.Description), // Description
                                                        };

                    long answerID = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(sQuery, CommandType.StoredProcedure, pParamList));
                    // A row whose returned id is 0 or less, including a null scalar converted to
                    // 0, is not counted.
                    if (answerID>0)
                    {
                        count++;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return count;
        }
    }
}
