/*
 * Fetches data-entry template details and vertigo OPD information as DataSets from stored
 * procedures. Both calls are keyed by the session user's organisation and by a worker unique ID
 * with its ID type. Unlike the async readers in the other classes, these call getDataSet
 * synchronously and have no try/catch, so database and conversion exceptions reach the caller.
 * Every GetSqlParam call and the final getDataSet each go through a new clConn from the property.
 */
using LordeFen.Core;
using System;
using System.Data;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.SessionHelper;
namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public class DataEntryTemplateDB
    {
        readonly IOptions<ConnectionStrings> strConnectionString;

        public DataEntryTemplateDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        public DataSet BindDataEntryTemplateDetails(DataEntryTemplate dataEntryTemplate)
        {
            String storedProcedure = "[sExamination].[tBindDataEntryTemplateFromOPD]";

            return clConnObj.getDataSet(storedProcedure, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,4,SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rSourceTypeId",SqlDbType.Int,1,dataEntryTemplate.SourceTypeId.ToString()),
                clConnObj.GetSqlParam("@rParticipantSourceTypeId",SqlDbType.Int,1,dataEntryTemplate.PatientSourceTypeId.ToString()),
                clConnObj.GetSqlParam("@rParticipantSourceId",SqlDbType.BigInt,1,dataEntryTemplate.PatientSourceId.ToString()),
                clConnObj.GetSqlParam("@rExaminationId",SqlDbType.BigInt,1,dataEntryTemplate.SourceId.ToString()),
                 clConnObj.GetSqlParam("@rDataEntryTemplateId",SqlDbType.BigInt,1,dataEntryTemplate.Id.ToString()),
                clConnObj.GetSqlParam("@runiqueIDType",SqlDbType.NChar,dataEntryTemplate.uniqueIDType.ToString()),
                    clConnObj.GetSqlParam("@rworkerUniqueID",SqlDbType.NChar,dataEntryTemplate.workerUniqueID.ToString())


            });


        }
       /// <summary>
       /// Sends the same organisation and unique-ID parameters as BindDataEntryTemplateDetails but
       /// without size arguments. The procedure's DataSet is returned unchanged, and a null
       /// reference in uniqueIDType or workerUniqueID throws as it does there.
       /// </summary>
       public DataSet GetPermitVertigoOPDDaysLimitCheckInformation(DataEntryTemplate dataEntryTemplate)
       {
            String storedProcedure = "[sExamination].[pGetVertigoOPDDetailsByUniqueIdandUniqueIdType]";
            return clConnObj.getDataSet(storedProcedure, new SqlParameter[]
            {
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@runiqueIDType",SqlDbType.NChar,dataEntryTemplate.uniqueIDType.ToString()),
                    clConnObj.GetSqlParam("@rworkerUniqueID",SqlDbType.NChar,dataEntryTemplate.workerUniqueID.ToString())
           });
       }


    }
}
