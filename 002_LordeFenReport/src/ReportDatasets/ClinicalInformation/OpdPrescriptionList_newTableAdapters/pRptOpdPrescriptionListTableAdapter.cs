/*
 * Runs the stored procedure sExamination.pRptOpdPrescriptionList and loads the rows it returns
 * into the typed pRptOpdPrescriptionList table of OpdPrescriptionList_new. The adapter, the
 * connection and the command array are each built lazily on first access through their properties.
 * The single command carries a return-value slot plus thirty input parameters in a fixed order.
 * Fill and GetData both point the adapter's select command at that command, copy their thirty
 * filter arguments into slots 1 to 30 (a null or empty argument becomes DBNull), and then let
 * SqlDataAdapter.Fill run the query. Assigning Connection or Transaction pushes the value onto the
 * commands the adapter and the collection hold.
 */
namespace LordeFen.Report.ReportDatasets.ClinicalInformation.OpdPrescriptionList_newTableAdapters {
    using System;
    using System.Data;
    using System.Diagnostics;
    using System.ComponentModel;
    using System.Data.Common;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;
    using System.ComponentModel.Design;
    using System.Configuration;
    using Microsoft.Data.SqlClient;
    
    
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.ComponentModel.DataObjectAttribute(true)]
    [global::System.ComponentModel.DesignerAttribute("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner" +
        ", Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    public class pRptOpdPrescriptionListTableAdapter : global::System.ComponentModel.Component {
        
        /// <summary>
        /// Created by InitAdapter on the first read of Adapter. It holds only the table mapping
        /// and, after Fill or GetData, a select command. No insert, update or delete command is
        /// created in this class.
        /// </summary>
        private SqlDataAdapter _adapter;
        
        /// <summary>
        /// Null until a caller sets Connection or the Connection getter builds one from
        /// configuration. A connection assigned by a caller is used as given and is never replaced
        /// by the configured one.
        /// </summary>
        private SqlConnection _connection;
        
        /// <summary>
        /// Stays null unless a caller assigns Transaction. Nothing in this class begins, commits or
        /// rolls back a transaction.
        /// </summary>
        private SqlTransaction _transaction;
        
        /// <summary>
        /// Holds a single command, the stored procedure call. Both query methods use slot 0 and set
        /// its parameters by position, so the order in InitCommandCollection and the indexes in
        /// Fill and GetData must agree.
        /// </summary>
        private SqlCommand[] _commandCollection;

        /// <summary>
        /// Read only by Fill. The constructor sets it to true, so by default Fill empties the
        /// caller's table before loading.
        /// </summary>
        private bool _clearBeforeFill;

		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		public pRptOpdPrescriptionListTableAdapter() {
			// Nothing touches the database here. The adapter, connection and commands are created
			// later, when a property or query method first needs them.
			this.ClearBeforeFill = true;
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		protected internal SqlDataAdapter Adapter {
			get {
				// The first read triggers InitAdapter, so this getter never returns null. Later
				// reads reuse the same instance and its mapping.
				if ((this._adapter == null)) {
					this.InitAdapter();
				}
				return this._adapter;
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		internal SqlConnection Connection {
			get {
				// When none has been assigned, the connection is built from the configured string
				// on first read. It is only created here, not opened; SqlDataAdapter.Fill opens a
				// closed connection for the query and closes it again.
				if ((this._connection == null)) {
					this.InitConnection();
				}
				return this._connection;
			}
			set {
				// The field is stored before CommandCollection is read below. If the commands
				// haven't been built yet, InitCommandCollection then reads this.Connection and
				// picks up this new value instead of creating a connection from configuration.
				this._connection = value;
				// Reading Adapter here builds it if needed. InitAdapter sets no insert, delete or
				// update command, so these three checks pass only when such commands have been
				// attached to the adapter through the Adapter property.
				if ((this.Adapter.InsertCommand != null)) {
					this.Adapter.InsertCommand.Connection = value;
				}
				if ((this.Adapter.DeleteCommand != null)) {
					this.Adapter.DeleteCommand.Connection = value;
				}
				if ((this.Adapter.UpdateCommand != null)) {
					this.Adapter.UpdateCommand.Connection = value;
				}
				// Every built command gets the new connection. After a Fill or GetData call this
				// includes the adapter's select command, because it is the same object as slot 0.
				for (int i = 0; (i < this.CommandCollection.Length); i = (i + 1)) {
					if ((this.CommandCollection[i] != null)) {
						((SqlCommand)(this.CommandCollection[i])).Connection = value;
					}
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		internal SqlTransaction Transaction {
			get {
				// Returns only what was last assigned. The value is not read back from the
				// commands.
				return this._transaction;
			}
			set {
				// Reading CommandCollection builds the commands on first access, and through them
				// a connection from configuration if none was assigned. Assigning null clears the
				// transaction on the same commands. Connection is left unchanged, and SqlClient
				// refuses to run a command whose Transaction belongs to a connection other than
				// its own, so the transaction's connection has to be assigned to Connection as
				// well.
				this._transaction = value;
				for (int i = 0; (i < this.CommandCollection.Length); i = (i + 1)) {
					this.CommandCollection[i].Transaction = this._transaction;
				}
				if (((this.Adapter != null) 
							&& (this.Adapter.DeleteCommand != null))) {
					this.Adapter.DeleteCommand.Transaction = this._transaction;
				}
				if (((this.Adapter != null) 
							&& (this.Adapter.InsertCommand != null))) {
					this.Adapter.InsertCommand.Transaction = this._transaction;
				}
				if (((this.Adapter != null) 
							&& (this.Adapter.UpdateCommand != null))) {
					this.Adapter.UpdateCommand.Transaction = this._transaction;
				}
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		protected SqlCommand[] CommandCollection {
			get {
				// Built on first read. InitCommandCollection reads Connection, so this first read
				// also creates the connection if none was assigned.
				if ((this._commandCollection == null)) {
					this.InitCommandCollection();
				}
				return this._commandCollection;
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		public bool ClearBeforeFill {
			// GetData always loads into a new table, so this flag affects Fill only. When it is
			// false, rows from earlier Fill calls stay in the table and the new result is added to
			// them. DataAdapter.Fill refreshes existing rows instead of adding duplicates only
			// when the table defines a primary key.
			get {
				return this._clearBeforeFill;
			}
			set {
				this._clearBeforeFill = value;
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		private void InitAdapter() {
			// Only the table mapping is configured here. The select command is attached on each
			// call by Fill or GetData.
			this._adapter = new global::Microsoft.Data.SqlClient.SqlDataAdapter();
			global::System.Data.Common.DataTableMapping tableMapping = new global::System.Data.Common.DataTableMapping();
			// Table is the default source-table name SqlDataAdapter uses for a result set. This
			// mapping ties that name to the typed table name pRptOpdPrescriptionList.
			tableMapping.SourceTable = "Table";
			tableMapping.DataSetTable = "pRptOpdPrescriptionList";
			// Each result column maps to a table column of the same name. A column renamed in the
			// procedure or in the typed table needs the same change here, and spellings such as
			// RefferedName and ReferedDoctor have to match as they stand.
			tableMapping.ColumnMappings.Add("ExaminationId", "ExaminationId");
			tableMapping.ColumnMappings.Add("prescriptionId", "prescriptionId");
			tableMapping.ColumnMappings.Add("ParticipantCode", "ParticipantCode");
			tableMapping.ColumnMappings.Add("ParticipantName", "ParticipantName");
			tableMapping.ColumnMappings.Add("PatientCategory", "PatientCategory");
			tableMapping.ColumnMappings.Add("Gender", "Gender");
			tableMapping.ColumnMappings.Add("ExaminationDate", "ExaminationDate");
			tableMapping.ColumnMappings.Add("OPDOutTime", "OPDOutTime");
			tableMapping.ColumnMappings.Add("Age", "Age");
			tableMapping.ColumnMappings.Add("Pulse", "Pulse");
			tableMapping.ColumnMappings.Add("Temperature", "Temperature");
			tableMapping.ColumnMappings.Add("BloodPressureSystolic", "BloodPressureSystolic");
			tableMapping.ColumnMappings.Add("BloodPressureDiastolic", "BloodPressureDiastolic");
			tableMapping.ColumnMappings.Add("ContactPerson", "ContactPerson");
			tableMapping.ColumnMappings.Add("OutsideMedicine", "OutsideMedicine");
			tableMapping.ColumnMappings.Add("OutsideTest", "OutsideTest");
			tableMapping.ColumnMappings.Add("Diagnosis", "Diagnosis");
			tableMapping.ColumnMappings.Add("problems", "problems");
			tableMapping.ColumnMappings.Add("DrugInstruction", "DrugInstruction");
			tableMapping.ColumnMappings.Add("Medicines", "Medicines");
			tableMapping.ColumnMappings.Add("MedicineQty", "MedicineQty");
			tableMapping.ColumnMappings.Add("DispensedQuantity", "DispensedQuantity");
			tableMapping.ColumnMappings.Add("Duration", "Duration");
			tableMapping.ColumnMappings.Add("PrescribedQuantity", "PrescribedQuantity");
			tableMapping.ColumnMappings.Add("ParticipantSourceId", "ParticipantSourceId");
			tableMapping.ColumnMappings.Add("StockId", "StockId");
			tableMapping.ColumnMappings.Add("DrawSize", "DrawSize");
			tableMapping.ColumnMappings.Add("MedicineDosage", "MedicineDosage");
			tableMapping.ColumnMappings.Add("RemainingQty", "RemainingQty");
			tableMapping.ColumnMappings.Add("RefferedName", "RefferedName");
			tableMapping.ColumnMappings.Add("MedicalRegistrationNo", "MedicalRegistrationNo");
			tableMapping.ColumnMappings.Add("ExaminationNumber", "ExaminationNumber");
			tableMapping.ColumnMappings.Add("CauseTitle", "CauseTitle");
			tableMapping.ColumnMappings.Add("DepartmentName", "DepartmentName");
			tableMapping.ColumnMappings.Add("DoctorSignature", "DoctorSignature");
			tableMapping.ColumnMappings.Add("Logo", "Logo");
			tableMapping.ColumnMappings.Add("SmallAddress1", "SmallAddress1");
			tableMapping.ColumnMappings.Add("SmallAddress2", "SmallAddress2");
			tableMapping.ColumnMappings.Add("CompanyName", "CompanyName");
			tableMapping.ColumnMappings.Add("Advice", "Advice");
			tableMapping.ColumnMappings.Add("FurtherActionRemark", "FurtherActionRemark");
			tableMapping.ColumnMappings.Add("orderindex", "orderindex");
			tableMapping.ColumnMappings.Add("TestName", "TestName");
			tableMapping.ColumnMappings.Add("ReferedDoctor", "ReferedDoctor");
			tableMapping.ColumnMappings.Add("ReferedHospital", "ReferedHospital");
			tableMapping.ColumnMappings.Add("IssueUOM", "IssueUOM");
			tableMapping.ColumnMappings.Add("FollowupRemark", "FollowupRemark");
			tableMapping.ColumnMappings.Add("VitalRemark", "VitalRemark");
			tableMapping.ColumnMappings.Add("UpdatedDateTime", "UpdatedDateTime");
			tableMapping.ColumnMappings.Add("SPo2", "SPo2");
			tableMapping.ColumnMappings.Add("FurtherAction", "FurtherAction");
			tableMapping.ColumnMappings.Add("FollowUpDate", "FollowUpDate");
			// The mapping is added only once per adapter, because InitAdapter runs only while
			// _adapter is null.
			this._adapter.TableMappings.Add(tableMapping);
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		private void InitConnection() {
			this._connection = new global::Microsoft.Data.SqlClient.SqlConnection();
			// ConnectionStrings returns null for a name it does not hold. Without a
			// "LordeFenConnectionString1" entry in the configuration file, this line throws
			// NullReferenceException the first time the connection is needed.
			this._connection.ConnectionString = global::System.Configuration.ConfigurationManager.ConnectionStrings["LordeFenConnectionString1"].ConnectionString;
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		private void InitCommandCollection() {
			// This is the only command; slot 0 is the only index Fill and GetData use.
			this._commandCollection = new global::Microsoft.Data.SqlClient.SqlCommand[1];
			this._commandCollection[0] = new global::Microsoft.Data.SqlClient.SqlCommand();
			((global::Microsoft.Data.SqlClient.SqlCommand)(this._commandCollection[0])).Connection = this.Connection;
			((global::Microsoft.Data.SqlClient.SqlCommand)(this._commandCollection[0])).CommandText = "sExamination.pRptOpdPrescriptionList";
			((global::Microsoft.Data.SqlClient.SqlCommand)(this._commandCollection[0])).CommandType = global::System.Data.CommandType.StoredProcedure;
			// Parameters are added in a fixed order: index 0 is the return value, and indexes 1 to
			// 30 follow the argument order of Fill and GetData. Inserting, removing or reordering
			// a parameter here shifts every later index those methods write to.
			global::Microsoft.Data.SqlClient.SqlParameter param;
			param = new global::Microsoft.Data.SqlClient.SqlParameter();
			param.ParameterName = "@RETURN_VALUE";
			param.DbType = global::System.Data.DbType.Int32;
			param.SqlDbType = global::System.Data.SqlDbType.Int;
			param.Size = 4;
			// The query methods never set this slot. After a call, the procedure's integer return
			// code is written back into this parameter once the data reader has closed.
			param.Direction = global::System.Data.ParameterDirection.ReturnValue;
			// IsNullable is descriptive only; it neither blocks nor produces NULLs. NULLs come
			// only from the DBNull assignments in Fill and GetData.
			param.IsNullable = true;
			// No SourceColumn ties these parameters to row columns. They are filter inputs set by
			// hand on each call, not values drawn from DataRows.
			param.SourceColumn = null;
			this._commandCollection[0].Parameters.Add(param);
			param = new global::Microsoft.Data.SqlClient.SqlParameter();
			param.ParameterName = "@rBuilder1";
			param.SqlDbType = global::System.Data.SqlDbType.NVarChar;
			// 2147483647 is int.MaxValue, the size SqlClient uses for nvarchar(max). @rBuilder1
			// and @rBuilder2 therefore pass long strings without truncation.
			param.Size = 2147483647;
			param.IsNullable = true;
			param.SourceColumn = null;
			this._commandCollection[0].Parameters.Add(param);
			param = new global::Microsoft.Data.SqlClient.SqlParameter();
			param.ParameterName = "@rBuilder2";
			param.SqlDbType = global::System.Data.SqlDbType.NVarChar;
			param.Size = 2147483647;
			param.IsNullable = true;
			param.SourceColumn = null;
			this._commandCollection[0].Parameters.Add(param);
			param = new global::Microsoft.Data.SqlClient.SqlParameter();
			param.ParameterName = "@rReportId";
			param.DbType = global::System.Data.DbType.Int32;
			param.SqlDbType = global::System.Data.SqlDbType.Int;
			param.Size = 4;
			param.IsNullable = true;
			param.SourceColumn = null;
			this._commandCollection[0].Parameters.Add(param);
			param = new global::Microsoft.Data.SqlClient.SqlParameter();
			param.ParameterName = "@rStoreLocationId";
			param.DbType = global::System.Data.DbType.Int32;
			param.SqlDbType = global::System.Data.SqlDbType.Int;
			param.Size = 4;
			param.IsNullable = true;
			param.SourceColumn = null;
			this._commandCollection[0].Parameters.Add(param);
			param = new global::Microsoft.Data.SqlClient.SqlParameter();
			param.ParameterName = "@rParticipantTypeId";
			param.DbType = global::System.Data.DbType.Int32;
			param.SqlDbType = global::System.Data.SqlDbType.Int;
			param.Size = 4;
			param.IsNullable = true;
			param.SourceColumn = null;
			this._commandCollection[0].Parameters.Add(param);
			param = new global::Microsoft.Data.SqlClient.SqlParameter();
			param.ParameterName = "@rCaseCauseId";
			param.DbType = global::System.Data.DbType.Int32;
			param.SqlDbType = global::System.Data.SqlDbType.Int;
			param.Size = 4;
			param.IsNullable = true;
			param.SourceColumn = null;
			this._commandCollection[0].Parameters.Add(param);
			param = new global::Microsoft.Data.SqlClient.SqlParameter();
			param.ParameterName = "@rLocationId";
			param.DbType = global::System.Data.DbType.Int32;
			param.SqlDbType = global::System.Data.SqlDbType.Int;
			param.Size = 4;
			param.IsNullable = true;
			param.SourceColumn = null;
			this._commandCollection[0].Parameters.Add(param);
			param = new global::Microsoft.Data.SqlClient.SqlParameter();
			param.ParameterName = "@rFunctionId";
			param.DbType = global::System.Data.DbType.Int32;
			param.SqlDbType = global::System.Data.SqlDbType.Int;
			param.Size = 4;
			param.IsNullable = true;
			param.SourceColumn = null;
			this._commandCollection[0].Parameters.Add(param);
			param = new global::Microsoft.Data.SqlClient.SqlParameter();
			param.ParameterName = "@rDepartmentGroupId";
			param.DbType = global::System.Data.DbType.Int32;
			param.SqlDbType = global::System.Data.SqlDbType.Int;
			param.Size = 4;
			param.IsNullable = true;
			param.SourceColumn = null;
			this._commandCollection[0].Parameters.Add(param);
			param = new global::Microsoft.Data.SqlClient.SqlParameter();
			param.ParameterName = "@rDepartmentId";
			param.DbType = global::System.Data.DbType.Int32;
			param.SqlDbType = global::System.Data.SqlDbType.Int;
			param.Size = 4;
			param.IsNullable = true;
			param.SourceColumn = null;
			this._commandCollection[0].Parameters.Add(param);
			param = new global::Microsoft.Data.SqlClient.SqlParameter();
			param.ParameterName = "@rGradeId";
			param.DbType = global::System.Data.DbType.Int32;
			param.SqlDbType = global::System.Data.SqlDbType.Int;
			param.Size = 4;
			param.IsNullable = true;
			param.SourceColumn = null;
			this._commandCollection[0].Parameters.Add(param);
			param = new global::Microsoft.Data.SqlClient.SqlParameter();
			param.ParameterName = "@rDesignationId";
			param.DbType = global::System.Data.DbType.Int32;
			param.SqlDbType = global::System.Data.SqlDbType.Int;
			param.Size = 4;
			param.IsNullable = true;
			param.SourceColumn = null;
			this._commandCollection[0].Parameters.Add(param);
			param = new global::Microsoft.Data.SqlClient.SqlParameter();
			param.ParameterName = "@rJobTitleId";
			param.DbType = global::System.Data.DbType.Int32;
			param.SqlDbType = global::System.Data.SqlDbType.Int;
			param.Size = 4;
			param.IsNullable = true;
			param.SourceColumn = null;
			this._commandCollection[0].Parameters.Add(param);
			param = new global::Microsoft.Data.SqlClient.SqlParameter();
			param.ParameterName = "@rEmployeeTypeId";
			param.DbType = global::System.Data.DbType.Int32;
			param.SqlDbType = global::System.Data.SqlDbType.Int;
			param.Size = 4;
			param.IsNullable = true;
			param.SourceColumn = null;
			this._commandCollection[0].Parameters.Add(param);
			param = new global::Microsoft.Data.SqlClient.SqlParameter();
			param.ParameterName = "@rCompanyId";
			param.DbType = global::System.Data.DbType.Int32;
			param.SqlDbType = global::System.Data.SqlDbType.Int;
			param.Size = 4;
			param.IsNullable = true;
			param.SourceColumn = null;
			this._commandCollection[0].Parameters.Add(param);
			param = new global::Microsoft.Data.SqlClient.SqlParameter();
			param.ParameterName = "@rContractorId";
			param.DbType = global::System.Data.DbType.Int32;
			param.SqlDbType = global::System.Data.SqlDbType.Int;
			param.Size = 4;
			param.IsNullable = true;
			param.SourceColumn = null;
			this._commandCollection[0].Parameters.Add(param);
			param = new global::Microsoft.Data.SqlClient.SqlParameter();
			param.ParameterName = "@rGenderId";
			param.DbType = global::System.Data.DbType.Int16;
			// @rGenderId is a SmallInt, which is why Fill and GetData take a short for it rather
			// than an int.
			param.SqlDbType = global::System.Data.SqlDbType.SmallInt;
			param.Size = 2;
			param.IsNullable = true;
			param.SourceColumn = null;
			this._commandCollection[0].Parameters.Add(param);
			param = new global::Microsoft.Data.SqlClient.SqlParameter();
			param.ParameterName = "@rStatusId";
			param.DbType = global::System.Data.DbType.Int32;
			param.SqlDbType = global::System.Data.SqlDbType.Int;
			param.Size = 4;
			param.IsNullable = true;
			param.SourceColumn = null;
			this._commandCollection[0].Parameters.Add(param);
			param = new global::Microsoft.Data.SqlClient.SqlParameter();
			param.ParameterName = "@rAgeFrom";
			param.DbType = global::System.Data.DbType.Int32;
			param.SqlDbType = global::System.Data.SqlDbType.Int;
			param.Size = 4;
			param.IsNullable = true;
			param.SourceColumn = null;
			this._commandCollection[0].Parameters.Add(param);
			param = new global::Microsoft.Data.SqlClient.SqlParameter();
			param.ParameterName = "@rAgeTo";
			param.DbType = global::System.Data.DbType.Int32;
			param.SqlDbType = global::System.Data.SqlDbType.Int;
			param.Size = 4;
			param.IsNullable = true;
			param.SourceColumn = null;
			this._commandCollection[0].Parameters.Add(param);
			param = new global::Microsoft.Data.SqlClient.SqlParameter();
			param.ParameterName = "@rFromDate";
			// @rFromDate is a Date, while @rToDate below is a DateTime. The time part of rFromDate
			// is dropped when sent, so 14:30 on a day goes as that day only. rToDate keeps its
			// time of day, rounded to the 1/300-second steps of SQL datetime.
			param.DbType = global::System.Data.DbType.Date;
			param.SqlDbType = global::System.Data.SqlDbType.Date;
			param.Size = 3;
			param.IsNullable = true;
			param.SourceColumn = null;
			this._commandCollection[0].Parameters.Add(param);
			param = new global::Microsoft.Data.SqlClient.SqlParameter();
			param.ParameterName = "@rToDate";
			param.DbType = global::System.Data.DbType.DateTime;
			param.SqlDbType = global::System.Data.SqlDbType.DateTime;
			param.Size = 8;
			param.IsNullable = true;
			param.SourceColumn = null;
			this._commandCollection[0].Parameters.Add(param);
			param = new global::Microsoft.Data.SqlClient.SqlParameter();
			param.ParameterName = "@rOrgId";
			param.DbType = global::System.Data.DbType.Int32;
			param.SqlDbType = global::System.Data.SqlDbType.Int;
			param.Size = 4;
			param.IsNullable = true;
			param.SourceColumn = null;
			this._commandCollection[0].Parameters.Add(param);
			param = new global::Microsoft.Data.SqlClient.SqlParameter();
			param.ParameterName = "@rEmployeeCode";
			param.SqlDbType = global::System.Data.SqlDbType.NVarChar;
			// Size 50 limits the string that is sent. SqlClient truncates a longer input value to
			// Size characters, so a 60-character rEmployeeCode reaches the procedure as its first
			// 50.
			param.Size = 50;
			param.IsNullable = true;
			param.SourceColumn = null;
			this._commandCollection[0].Parameters.Add(param);
			param = new global::Microsoft.Data.SqlClient.SqlParameter();
			param.ParameterName = "@rEmployeeTypeGroupId";
			param.DbType = global::System.Data.DbType.Int32;
			param.SqlDbType = global::System.Data.SqlDbType.Int;
			param.Size = 4;
			param.IsNullable = true;
			param.SourceColumn = null;
			this._commandCollection[0].Parameters.Add(param);
			param = new global::Microsoft.Data.SqlClient.SqlParameter();
			param.ParameterName = "@rEmployeeSubTypeId";
			param.DbType = global::System.Data.DbType.Int32;
			param.SqlDbType = global::System.Data.SqlDbType.Int;
			param.Size = 4;
			param.IsNullable = true;
			param.SourceColumn = null;
			this._commandCollection[0].Parameters.Add(param);
			param = new global::Microsoft.Data.SqlClient.SqlParameter();
			param.ParameterName = "@rEmployeeGroupId";
			param.DbType = global::System.Data.DbType.Int32;
			param.SqlDbType = global::System.Data.SqlDbType.Int;
			param.Size = 4;
			param.IsNullable = true;
			param.SourceColumn = null;
			this._commandCollection[0].Parameters.Add(param);
			param = new global::Microsoft.Data.SqlClient.SqlParameter();
			param.ParameterName = "@rOtherTypeId";
			param.DbType = global::System.Data.DbType.Int32;
			param.SqlDbType = global::System.Data.SqlDbType.Int;
			param.Size = 4;
			param.IsNullable = true;
			param.SourceColumn = null;
			this._commandCollection[0].Parameters.Add(param);
			param = new global::Microsoft.Data.SqlClient.SqlParameter();
			param.ParameterName = "@rExaminationId";
			// @rExaminationId is a BigInt, matching the long argument of Fill and GetData.
			param.DbType = global::System.Data.DbType.Int64;
			param.SqlDbType = global::System.Data.SqlDbType.BigInt;
			param.Size = 8;
			param.IsNullable = true;
			param.SourceColumn = null;
			this._commandCollection[0].Parameters.Add(param);
			param = new global::Microsoft.Data.SqlClient.SqlParameter();
			param.ParameterName = "@rLogo";
			// @rLogo is a Bit. A true or false argument is sent as 1 or 0, and a missing one as
			// NULL.
			param.DbType = global::System.Data.DbType.Boolean;
			param.SqlDbType = global::System.Data.SqlDbType.Bit;
			param.Size = 1;
			param.IsNullable = true;
			param.SourceColumn = null;
			this._commandCollection[0].Parameters.Add(param);
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
		[global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, true)]
		public virtual int Fill(OpdPrescriptionList_new.pRptOpdPrescriptionListDataTable dataTable, string rBuilder1, string rBuilder2, System.Nullable<int> rReportId, System.Nullable<int> rStoreLocationId, System.Nullable<int> rParticipantTypeId, System.Nullable<int> rCaseCauseId, System.Nullable<int> rLocationId, System.Nullable<int> rFunctionId, System.Nullable<int> rDepartmentGroupId, System.Nullable<int> rDepartmentId, System.Nullable<int> rGradeId, System.Nullable<int> rDesignationId, System.Nullable<int> rJobTitleId, System.Nullable<int> rEmployeeTypeId, System.Nullable<int> rCompanyId, System.Nullable<int> rContractorId, System.Nullable<short> rGenderId, System.Nullable<int> rStatusId, System.Nullable<int> rAgeFrom, System.Nullable<int> rAgeTo, System.Nullable<System.DateTime> rFromDate, System.Nullable<System.DateTime> rToDate, System.Nullable<int> rOrgId, string rEmployeeCode, System.Nullable<int> rEmployeeTypeGroupId, System.Nullable<int> rEmployeeSubTypeId, System.Nullable<int> rEmployeeGroupId, System.Nullable<int> rOtherTypeId, System.Nullable<long> rExaminationId, System.Nullable<bool> rLogo) {
			// The select command is set on every call because the adapter has none until a query
			// method assigns one. Fill and GetData share this command object, so its parameter
			// values persist between calls; each call overwrites all thirty input slots before the
			// query runs, so nothing carries over from the previous call.
			this.Adapter.SelectCommand = this.CommandCollection[0];
			// A null string becomes DBNull.Value. SqlClient doesn't send a parameter whose Value
			// is null, which leaves the procedure to its own default or makes it fail if the
			// parameter has none; DBNull sends an explicit SQL NULL instead.
			if ((rBuilder1 == null)) {
				this.Adapter.SelectCommand.Parameters[1].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.SelectCommand.Parameters[1].Value = ((string)(rBuilder1));
			}
			if ((rBuilder2 == null)) {
				this.Adapter.SelectCommand.Parameters[2].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.SelectCommand.Parameters[2].Value = ((string)(rBuilder2));
			}
			// Nullable arguments follow the same rule: if HasValue is false, SQL NULL is sent;
			// otherwise the unwrapped value is sent. The index is the argument's position among
			// the filters, so rReportId, the third filter, fills slot 3.
			if ((rReportId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[3].Value = ((int)(rReportId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[3].Value = global::System.DBNull.Value;
			}
			if ((rStoreLocationId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[4].Value = ((int)(rStoreLocationId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[4].Value = global::System.DBNull.Value;
			}
			if ((rParticipantTypeId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[5].Value = ((int)(rParticipantTypeId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[5].Value = global::System.DBNull.Value;
			}
			if ((rCaseCauseId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[6].Value = ((int)(rCaseCauseId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[6].Value = global::System.DBNull.Value;
			}
			if ((rLocationId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[7].Value = ((int)(rLocationId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[7].Value = global::System.DBNull.Value;
			}
			if ((rFunctionId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[8].Value = ((int)(rFunctionId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[8].Value = global::System.DBNull.Value;
			}
			if ((rDepartmentGroupId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[9].Value = ((int)(rDepartmentGroupId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[9].Value = global::System.DBNull.Value;
			}
			if ((rDepartmentId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[10].Value = ((int)(rDepartmentId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[10].Value = global::System.DBNull.Value;
			}
			if ((rGradeId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[11].Value = ((int)(rGradeId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[11].Value = global::System.DBNull.Value;
			}
			if ((rDesignationId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[12].Value = ((int)(rDesignationId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[12].Value = global::System.DBNull.Value;
			}
			if ((rJobTitleId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[13].Value = ((int)(rJobTitleId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[13].Value = global::System.DBNull.Value;
			}
			if ((rEmployeeTypeId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[14].Value = ((int)(rEmployeeTypeId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[14].Value = global::System.DBNull.Value;
			}
			if ((rCompanyId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[15].Value = ((int)(rCompanyId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[15].Value = global::System.DBNull.Value;
			}
			if ((rContractorId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[16].Value = ((int)(rContractorId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[16].Value = global::System.DBNull.Value;
			}
			if ((rGenderId.HasValue == true)) {
				// The cast keeps the value a short, matching the SmallInt type of slot 17.
				this.Adapter.SelectCommand.Parameters[17].Value = ((short)(rGenderId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[17].Value = global::System.DBNull.Value;
			}
			if ((rStatusId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[18].Value = ((int)(rStatusId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[18].Value = global::System.DBNull.Value;
			}
			if ((rAgeFrom.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[19].Value = ((int)(rAgeFrom.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[19].Value = global::System.DBNull.Value;
			}
			if ((rAgeTo.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[20].Value = ((int)(rAgeTo.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[20].Value = global::System.DBNull.Value;
			}
			if ((rFromDate.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[21].Value = ((System.DateTime)(rFromDate.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[21].Value = global::System.DBNull.Value;
			}
			if ((rToDate.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[22].Value = ((System.DateTime)(rToDate.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[22].Value = global::System.DBNull.Value;
			}
			if ((rOrgId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[23].Value = ((int)(rOrgId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[23].Value = global::System.DBNull.Value;
			}
			if ((rEmployeeCode == null)) {
				this.Adapter.SelectCommand.Parameters[24].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.SelectCommand.Parameters[24].Value = ((string)(rEmployeeCode));
			}
			if ((rEmployeeTypeGroupId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[25].Value = ((int)(rEmployeeTypeGroupId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[25].Value = global::System.DBNull.Value;
			}
			if ((rEmployeeSubTypeId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[26].Value = ((int)(rEmployeeSubTypeId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[26].Value = global::System.DBNull.Value;
			}
			if ((rEmployeeGroupId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[27].Value = ((int)(rEmployeeGroupId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[27].Value = global::System.DBNull.Value;
			}
			if ((rOtherTypeId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[28].Value = ((int)(rOtherTypeId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[28].Value = global::System.DBNull.Value;
			}
			if ((rExaminationId.HasValue == true)) {
				// The long value goes into the BigInt slot unchanged, so examination ids above the
				// int range pass through intact.
				this.Adapter.SelectCommand.Parameters[29].Value = ((long)(rExaminationId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[29].Value = global::System.DBNull.Value;
			}
			if ((rLogo.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[30].Value = ((bool)(rLogo.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[30].Value = global::System.DBNull.Value;
			}
			// The table is cleared after the parameters are set and before the query runs, so if
			// the query then throws, the caller's table has already been emptied. A null dataTable
			// throws here when ClearBeforeFill is true, and in Adapter.Fill otherwise.
			if ((this.ClearBeforeFill == true)) {
				dataTable.Clear();
			}
			// SqlDataAdapter.Fill opens the connection if it is closed and closes it afterwards; a
			// connection that was already open stays open. Fill returns the number of rows added
			// or refreshed, so a procedure returning 12 rows into a cleared table gives 12, and an
			// empty result gives 0.
			int returnValue = this.Adapter.Fill(dataTable);
			return returnValue;
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
		[global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, true)]
		public virtual OpdPrescriptionList_new.pRptOpdPrescriptionListDataTable GetData(string rBuilder1, string rBuilder2, System.Nullable<int> rReportId, System.Nullable<int> rStoreLocationId, System.Nullable<int> rParticipantTypeId, System.Nullable<int> rCaseCauseId, System.Nullable<int> rLocationId, System.Nullable<int> rFunctionId, System.Nullable<int> rDepartmentGroupId, System.Nullable<int> rDepartmentId, System.Nullable<int> rGradeId, System.Nullable<int> rDesignationId, System.Nullable<int> rJobTitleId, System.Nullable<int> rEmployeeTypeId, System.Nullable<int> rCompanyId, System.Nullable<int> rContractorId, System.Nullable<short> rGenderId, System.Nullable<int> rStatusId, System.Nullable<int> rAgeFrom, System.Nullable<int> rAgeTo, System.Nullable<System.DateTime> rFromDate, System.Nullable<System.DateTime> rToDate, System.Nullable<int> rOrgId, string rEmployeeCode, System.Nullable<int> rEmployeeTypeGroupId, System.Nullable<int> rEmployeeSubTypeId, System.Nullable<int> rEmployeeGroupId, System.Nullable<int> rOtherTypeId, System.Nullable<long> rExaminationId, System.Nullable<bool> rLogo) {
			// Binds the arguments exactly as Fill does, slot for slot. A change to the parameter
			// handling in one method has to be made in the other as well.
			this.Adapter.SelectCommand = this.CommandCollection[0];
			if ((rBuilder1 == null)) {
				this.Adapter.SelectCommand.Parameters[1].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.SelectCommand.Parameters[1].Value = ((string)(rBuilder1));
			}
			if ((rBuilder2 == null)) {
				this.Adapter.SelectCommand.Parameters[2].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.SelectCommand.Parameters[2].Value = ((string)(rBuilder2));
			}
			if ((rReportId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[3].Value = ((int)(rReportId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[3].Value = global::System.DBNull.Value;
			}
			if ((rStoreLocationId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[4].Value = ((int)(rStoreLocationId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[4].Value = global::System.DBNull.Value;
			}
			if ((rParticipantTypeId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[5].Value = ((int)(rParticipantTypeId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[5].Value = global::System.DBNull.Value;
			}
			if ((rCaseCauseId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[6].Value = ((int)(rCaseCauseId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[6].Value = global::System.DBNull.Value;
			}
			if ((rLocationId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[7].Value = ((int)(rLocationId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[7].Value = global::System.DBNull.Value;
			}
			if ((rFunctionId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[8].Value = ((int)(rFunctionId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[8].Value = global::System.DBNull.Value;
			}
			if ((rDepartmentGroupId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[9].Value = ((int)(rDepartmentGroupId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[9].Value = global::System.DBNull.Value;
			}
			if ((rDepartmentId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[10].Value = ((int)(rDepartmentId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[10].Value = global::System.DBNull.Value;
			}
			if ((rGradeId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[11].Value = ((int)(rGradeId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[11].Value = global::System.DBNull.Value;
			}
			if ((rDesignationId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[12].Value = ((int)(rDesignationId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[12].Value = global::System.DBNull.Value;
			}
			if ((rJobTitleId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[13].Value = ((int)(rJobTitleId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[13].Value = global::System.DBNull.Value;
			}
			if ((rEmployeeTypeId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[14].Value = ((int)(rEmployeeTypeId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[14].Value = global::System.DBNull.Value;
			}
			if ((rCompanyId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[15].Value = ((int)(rCompanyId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[15].Value = global::System.DBNull.Value;
			}
			if ((rContractorId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[16].Value = ((int)(rContractorId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[16].Value = global::System.DBNull.Value;
			}
			if ((rGenderId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[17].Value = ((short)(rGenderId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[17].Value = global::System.DBNull.Value;
			}
			if ((rStatusId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[18].Value = ((int)(rStatusId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[18].Value = global::System.DBNull.Value;
			}
			if ((rAgeFrom.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[19].Value = ((int)(rAgeFrom.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[19].Value = global::System.DBNull.Value;
			}
			if ((rAgeTo.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[20].Value = ((int)(rAgeTo.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[20].Value = global::System.DBNull.Value;
			}
			if ((rFromDate.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[21].Value = ((System.DateTime)(rFromDate.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[21].Value = global::System.DBNull.Value;
			}
			if ((rToDate.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[22].Value = ((System.DateTime)(rToDate.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[22].Value = global::System.DBNull.Value;
			}
			if ((rOrgId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[23].Value = ((int)(rOrgId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[23].Value = global::System.DBNull.Value;
			}
			if ((rEmployeeCode == null)) {
				this.Adapter.SelectCommand.Parameters[24].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.SelectCommand.Parameters[24].Value = ((string)(rEmployeeCode));
			}
			if ((rEmployeeTypeGroupId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[25].Value = ((int)(rEmployeeTypeGroupId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[25].Value = global::System.DBNull.Value;
			}
			if ((rEmployeeSubTypeId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[26].Value = ((int)(rEmployeeSubTypeId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[26].Value = global::System.DBNull.Value;
			}
			if ((rEmployeeGroupId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[27].Value = ((int)(rEmployeeGroupId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[27].Value = global::System.DBNull.Value;
			}
			if ((rOtherTypeId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[28].Value = ((int)(rOtherTypeId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[28].Value = global::System.DBNull.Value;
			}
			if ((rExaminationId.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[29].Value = ((long)(rExaminationId.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[29].Value = global::System.DBNull.Value;
			}
			if ((rLogo.HasValue == true)) {
				this.Adapter.SelectCommand.Parameters[30].Value = ((bool)(rLogo.Value));
			}
			else {
				this.Adapter.SelectCommand.Parameters[30].Value = global::System.DBNull.Value;
			}
			// A new table is created on every call, so ClearBeforeFill is not consulted and
			// earlier results are never mixed in. An empty result set yields an empty table rather
			// than null.
			OpdPrescriptionList_new.pRptOpdPrescriptionListDataTable dataTable = new OpdPrescriptionList_new.pRptOpdPrescriptionListDataTable();
			// The row count that Fill returns is discarded here; the caller can read it from the
			// returned table's Rows.Count.
			this.Adapter.Fill(dataTable);
			return dataTable;
		}
	}
}
