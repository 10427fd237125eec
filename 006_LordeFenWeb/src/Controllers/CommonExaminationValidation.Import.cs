using System.Data;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// The import steps that follow a clean check of an examination sheet: the sheet's rows go to the
    /// procedures as XML (the table's rows under "NewDataSet/Table").
    /// </summary>
    public partial class CommonExaminationValidation
    {
        private clConn clConnObj => new clConn(strConnectionString);

        /// <summary>
        /// Imports the checked rows of the examination type; the answer's Value is "" on success, else the message the import gives.
        /// </summary>
        public async Task<JsonResult> ImportExaminations(short examinationTypeId, bool isTemplate)
        {
            object result = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pImportExaminations]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rExaminationTypeId", SqlDbType.SmallInt, (int)examinationTypeId),
                clConnObj.GetSqlParam("@rIsTemplate", SqlDbType.Bit, isTemplate),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId));
            return new JsonResult(result == null || result == DBNull.Value ? "" : result.ToString());
        }

        public Task<DataSet> GetAllProvidedAppointmentFromTemplate(DataSet ds, short examinationTypeId, short orgId)
        {
            return clConnObj.getDataSetAsync("[sExamination].[pProvidedAppointmentFromTemplateGet]", CommandType.StoredProcedure, XmlParameters(ds, examinationTypeId, orgId));
        }

        /// <summary>
        /// Marks the sheet's appointments as uploaded; answers the number of appointments updated.
        /// </summary>
        public async Task<int> DataUploadedUpdateXml(DataSet ds, short examinationTypeId, short orgId)
        {
            return ScalarInt(await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pDataUploadedUpdateXml]", CommandType.StoredProcedure, XmlParameters(ds, examinationTypeId, orgId)));
        }

        public async Task<int> UpdateTemplateImported(long id, short orgId)
        {
            return ScalarInt(await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pTemplateImportedUpdate]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, id),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, (int)orgId),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId)));
        }

        /// <summary>
        /// Works out the health indicator, red flag and counselling of the sheet's appointments; the first row holds Result and CounsellingUpdateCount.
        /// </summary>
        public Task<DataSet> CalculateHealthIndicatorImport(DataSet ds, short examinationTypeId, short orgId)
        {
            return clConnObj.getDataSetAsync("[sExamination].[pCalculateHealthIndicatorImport]", CommandType.StoredProcedure, XmlParameters(ds, examinationTypeId, orgId));
        }

        /// <summary>
        /// Assigns the sheet's appointments to doctors by the employees' special health; answers the number assigned.
        /// </summary>
        public async Task<int> AssignAppointmentToDoctorXml(DataSet ds, short examinationTypeId, short orgId)
        {
            return ScalarInt(await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pAssignAppointmentToDoctorXml]", CommandType.StoredProcedure, XmlParameters(ds, examinationTypeId, orgId)));
        }

        private Microsoft.Data.SqlClient.SqlParameter[] XmlParameters(DataSet ds, short examinationTypeId, short orgId)
        {
            return new[]
            {
                clConnObj.GetSqlParam("@rXml", SqlDbType.Xml, SheetXml(ds)),
                clConnObj.GetSqlParam("@rExaminationTypeId", SqlDbType.SmallInt, (int)examinationTypeId),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, (int)orgId),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId)
            };
        }

        /// <summary>
        /// The first table's rows as XML, each row a "Table" element whose children are its columns (names without spaces).
        /// </summary>
        public static string SheetXml(DataSet ds)
        {
            var root = new System.Xml.Linq.XElement("NewDataSet");
            if (ds != null && ds.Tables.Count > 0)
            {
                DataTable dt = ds.Tables[0];
                foreach (DataRow row in dt.Rows)
                    root.Add(new System.Xml.Linq.XElement("Table", dt.Columns.Cast<DataColumn>().Select(c =>
                        new System.Xml.Linq.XElement(System.Xml.XmlConvert.EncodeLocalName(c.ColumnName.Replace(" ", "")), row[c] == DBNull.Value ? "" : row[c].ToString()))));
            }
            return root.ToString(System.Xml.Linq.SaveOptions.DisableFormatting);
        }

        private static int ScalarInt(object value)
        {
            return value == null || value == DBNull.Value || !int.TryParse(value.ToString(), out int count) ? 0 : count;
        }
    }
}
