/*
 * Loads employee rows from a caller's DataTable into a fixed layout of string columns, then sends
 * them in one stored-procedure call together with the organisation and user ids from the current
 * SecuritySession profile. ImportBulkEmployeesAdd first gets the layout from DefineDataTable and
 * copies every incoming row into it. It then reads a status code and message from the first row of
 * the first result table into a CommonDataOut. Errors from the database call are logged and
 * returned as status -1 rather than thrown.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Hrm.EmployeeDA
{
	public class ImportBulkEmployeeDB
	{
		/// <summary>
		/// Injected connection settings, kept only so that clConnObj can build a clConn from them.
		/// </summary>
		private readonly IOptions<ConnectionStrings> strConnectionString;

		public ImportBulkEmployeeDB(IOptions<ConnectionStrings> _strConnectionString)
		{
			strConnectionString = _strConnectionString;
		}

		/// <summary>
		/// Expression-bodied property: each read constructs a new clConn, so the parameter helpers
		/// and the getDataSetAsync call below each get their own instance.
		/// </summary>
		clConn clConnObj => new(strConnectionString);

		/// <summary>
		/// The return value carries the procedure's own status, or -1 with the exception text when
		/// the call fails. It stays a default CommonDataOut if the procedure returns no rows.
		/// </summary>
		public async Task<CommonDataOut> ImportBulkEmployeesAdd(DataTable employeeDs)
		{
			CommonDataOut CommonDataOutObj = new CommonDataOut();

			// DefineDataTable adds columns to the table it is given and returns that same
			// instance, so the reassignment still refers to one table.
			System.Data.DataTable employeeDt = new System.Data.DataTable("Employee");
			employeeDt = DefineDataTable(employeeDt);

			// This copy runs before the try block, so an error while copying rows reaches the
			// caller instead of becoming a -1 status.
			foreach (System.Data.DataRow dr in employeeDs.Rows)
			{
				// An empty employeeDs gives an empty employeeDt, which is still sent to the
				// procedure.
				employeeDt.ImportRow(dr);
			}

			string _ImportBulkEmployees = "dbo.prc_AutoBulkImportEmployees";
			try
			{
				// Org and user ids come from the session profile, not from parameters, and are
				// passed as strings for the helper to type as Int and BigInt. The employee table
				// goes in as one parameter under the type name [sHrm].[EmployeeDetailsList].
				var dsClinicalData = await clConnObj.getDataSetAsync(_ImportBulkEmployees, CommandType.StoredProcedure
																	 , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
																	, clConnObj.GetSqlParamDt("@employeeDetailList", employeeDt, "[sHrm].[EmployeeDetailsList]")
																	, clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
																	);
				// Each null and count check guards the next indexer, so a missing or empty result
				// leaves CommonDataOutObj as constructed, with StatusCode and StatusMessage unset.
				if (dsClinicalData != null && dsClinicalData.Tables != null && dsClinicalData.Tables.Count > 0 && dsClinicalData.Tables[0] != null && dsClinicalData.Tables[0].Rows.Count > 0)
				{
					// Only the first row is read, from the columns statusCode and statusMsg.
					// Convert.ToInt32 throws for non-numeric text or DBNull, and the catch below
					// then turns that into -1.
					CommonDataOutObj.StatusCode = Convert.ToInt32(dsClinicalData.Tables[0].Rows[0]["statusCode"]);
					CommonDataOutObj.StatusMessage = Convert.ToString(dsClinicalData.Tables[0].Rows[0]["statusMsg"]);
				}
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
				// A new object replaces any partly filled one, so a failure reports StatusCode -1
				// with the exception's message.
				CommonDataOutObj = new CommonDataOut
				{
					StatusCode = -1,
					StatusMessage = ex.Message
				};
			}
			return CommonDataOutObj;
		}

		/// <summary>
		/// Adds the column layout sent to the procedure to myTable and returns it, so any change
		/// here has to match the table type named in ImportBulkEmployeesAdd. Calling it on a table
		/// that already has these columns throws, because DataColumnCollection rejects duplicate
		/// names.
		/// </summary>
		private DataTable DefineDataTable(DataTable myTable)

		{
			///Generating table structure for bulk import employee 

			DataColumn EmployeeCode = new DataColumn("EmployeeCode");
			// Every column, the dates included, is typed as string, so no parsing or validation of
			// values happens in this class.
			EmployeeCode.DataType = System.Type.GetType("System.String");
			// MaxLength caps the text length of each column. Most columns allow 100 characters;
			// dates (25), mobile (20), company phone (50) and extension (10) are narrower, while
			// addresses (150), location (300) and prefix (200) are wider.
			EmployeeCode.MaxLength = 100;
			myTable.Columns.Add(EmployeeCode);

			DataColumn Status = new DataColumn("Status");
			Status.DataType = System.Type.GetType("System.String");
			Status.MaxLength = 100;
			myTable.Columns.Add(Status);


			DataColumn FirstName = new DataColumn("FirstName");
			FirstName.DataType = System.Type.GetType("System.String");
			FirstName.MaxLength = 100;
			myTable.Columns.Add(FirstName);

			DataColumn MiddleName = new DataColumn("MiddleName");
			MiddleName.DataType = System.Type.GetType("System.String");
			MiddleName.MaxLength = 100;
			myTable.Columns.Add(MiddleName);

			DataColumn LastName = new DataColumn("LastName");
			LastName.DataType = System.Type.GetType("System.String");
			LastName.MaxLength = 100;
			myTable.Columns.Add(LastName);

			DataColumn DateOfBirth = new DataColumn("DateOfBirth");
			DateOfBirth.DataType = System.Type.GetType("System.String");
			// Dates are kept as text of up to 25 characters, in whatever format the incoming rows
			// use.
			DateOfBirth.MaxLength = 25;
			myTable.Columns.Add(DateOfBirth);

			DataColumn DateOfJoining = new DataColumn("DateOfJoining");
			DateOfJoining.DataType = System.Type.GetType("System.String");
			DateOfJoining.MaxLength = 25;
			myTable.Columns.Add(DateOfJoining);

			DataColumn Gender = new DataColumn("Gender");
			Gender.DataType = System.Type.GetType("System.String");
			Gender.MaxLength = 100;
			myTable.Columns.Add(Gender);



			DataColumn EmployeeTypeGroup = new DataColumn("EmployeeTypeGroup");
			EmployeeTypeGroup.DataType = System.Type.GetType("System.String");
			EmployeeTypeGroup.MaxLength = 100;
			myTable.Columns.Add(EmployeeTypeGroup);

			DataColumn EmployeeType = new DataColumn("EmployeeType");
			EmployeeType.DataType = System.Type.GetType("System.String");
			EmployeeType.MaxLength = 100;
			myTable.Columns.Add(EmployeeType);

			DataColumn EmployeeSubType = new DataColumn("EmployeeSubType");
			EmployeeSubType.DataType = System.Type.GetType("System.String");
			EmployeeSubType.MaxLength = 100;
			myTable.Columns.Add(EmployeeSubType);

			DataColumn Location = new DataColumn("Location");
			Location.DataType = System.Type.GetType("System.String");
			Location.MaxLength = 300;
			myTable.Columns.Add(Location);

			DataColumn Business = new DataColumn("Business");
			Business.DataType = System.Type.GetType("System.String");
			Business.MaxLength = 100;
			myTable.Columns.Add(Business);

			DataColumn SubBusiness = new DataColumn("SubBusiness");
			SubBusiness.DataType = System.Type.GetType("System.String");
			SubBusiness.MaxLength = 100;
			myTable.Columns.Add(SubBusiness);

			DataColumn CompanyGroup = new DataColumn("CompanyGroup");
			CompanyGroup.DataType = System.Type.GetType("System.String");
			CompanyGroup.MaxLength = 100;
			myTable.Columns.Add(CompanyGroup);

			DataColumn Company = new DataColumn("Company");
			Company.DataType = System.Type.GetType("System.String");
			Company.MaxLength = 100;
			myTable.Columns.Add(Company);


			DataColumn Department = new DataColumn("Department");
			Department.DataType = System.Type.GetType("System.String");
			Department.MaxLength = 100;
			myTable.Columns.Add(Department);

			DataColumn Grade = new DataColumn("Grade");
			Grade.DataType = System.Type.GetType("System.String");
			Grade.MaxLength = 100;
			myTable.Columns.Add(Grade);

			DataColumn Designation = new DataColumn("Designation");
			Designation.DataType = System.Type.GetType("System.String");
			Designation.MaxLength = 100;
			myTable.Columns.Add(Designation);

			DataColumn TargetGroup = new DataColumn("TargetGroup");
			TargetGroup.DataType = System.Type.GetType("System.String");
			TargetGroup.MaxLength = 100;
			myTable.Columns.Add(TargetGroup);

			DataColumn ProcessType = new DataColumn("ProcessType");
			ProcessType.DataType = System.Type.GetType("System.String");
			ProcessType.MaxLength = 100;
			myTable.Columns.Add(ProcessType);

			DataColumn EmployeeGroup = new DataColumn("EmployeeGroup");
			EmployeeGroup.DataType = System.Type.GetType("System.String");
			EmployeeGroup.MaxLength = 100;
			myTable.Columns.Add(EmployeeGroup);

			DataColumn BloodGroup = new DataColumn("BloodGroup");
			BloodGroup.DataType = System.Type.GetType("System.String");
			BloodGroup.MaxLength = 100;
			myTable.Columns.Add(BloodGroup);

			DataColumn Address1 = new DataColumn("Address1");
			Address1.DataType = System.Type.GetType("System.String");
			Address1.MaxLength = 150;
			myTable.Columns.Add(Address1);

			DataColumn Address2 = new DataColumn("Address2");
			Address2.DataType = System.Type.GetType("System.String");
			Address2.MaxLength = 150;
			myTable.Columns.Add(Address2);

			DataColumn Address3 = new DataColumn("Address3");
			Address3.DataType = System.Type.GetType("System.String");
			Address3.MaxLength = 150;
			myTable.Columns.Add(Address3);

			DataColumn City = new DataColumn("City");
			City.DataType = System.Type.GetType("System.String");
			City.MaxLength = 100;
			myTable.Columns.Add(City);

			DataColumn State = new DataColumn("State");
			State.DataType = System.Type.GetType("System.String");
			State.MaxLength = 100;
			myTable.Columns.Add(State);

			DataColumn Country = new DataColumn("Country");
			Country.DataType = System.Type.GetType("System.String");
			Country.MaxLength = 100;
			myTable.Columns.Add(Country);

			DataColumn MobileNo = new DataColumn("MobileNo");
			MobileNo.DataType = System.Type.GetType("System.String");
			MobileNo.MaxLength = 20;
			myTable.Columns.Add(MobileNo);

			DataColumn Email = new DataColumn("Email");
			Email.DataType = System.Type.GetType("System.String");
			Email.MaxLength = 100;
			myTable.Columns.Add(Email);

			DataColumn CompanyPhone = new DataColumn("CompanyPhone");
			CompanyPhone.DataType = System.Type.GetType("System.String");
			CompanyPhone.MaxLength = 50;
			myTable.Columns.Add(CompanyPhone);

			DataColumn Extention = new DataColumn("Extention");
			Extention.DataType = System.Type.GetType("System.String");
			Extention.MaxLength = 10;
			myTable.Columns.Add(Extention);

			DataColumn DateOfLeaving = new DataColumn("DateOfLeaving");
			DateOfLeaving.DataType = System.Type.GetType("System.String");
			DateOfLeaving.MaxLength = 25;
			myTable.Columns.Add(DateOfLeaving);

			DataColumn MaritalStatus = new DataColumn("MaritalStatus");
			MaritalStatus.DataType = System.Type.GetType("System.String");
			MaritalStatus.MaxLength = 100;
			myTable.Columns.Add(MaritalStatus);

			DataColumn ReportingManagerCode = new DataColumn("ReportingManagerCode");
			ReportingManagerCode.DataType = System.Type.GetType("System.String");
			ReportingManagerCode.MaxLength = 100;
			myTable.Columns.Add(ReportingManagerCode);

			DataColumn LegalEntity = new DataColumn("LegalEntity");
			LegalEntity.DataType = System.Type.GetType("System.String");
			LegalEntity.MaxLength = 100;
			myTable.Columns.Add(LegalEntity);

			DataColumn UID = new DataColumn("UID");
			UID.DataType = System.Type.GetType("System.String");
			UID.MaxLength = 100;
			myTable.Columns.Add(UID);

			DataColumn Nationality = new DataColumn("Nationality");
			Nationality.DataType = System.Type.GetType("System.String");
			Nationality.MaxLength = 100;
			myTable.Columns.Add(Nationality);

			DataColumn EmployeePrefix = new DataColumn("EmployeePrefix");
			EmployeePrefix.DataType = System.Type.GetType("System.String");
			EmployeePrefix.MaxLength = 200;
			myTable.Columns.Add(EmployeePrefix);

			return myTable;
		}
	}
}
