namespace LordeFen.Report.Datasets.ClinicalInformation.Examination.PreEmployeementFormWithDetailsTableAdapters {
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.ComponentModel.DataObjectAttribute(true)]
    [global::System.ComponentModel.DesignerAttribute("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner" +
        ", Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    public class pRptPreEmployeementFormWithDetailsTableAdapter : global::System.ComponentModel.Component {
        
        private global::Microsoft.Data.SqlClient.SqlDataAdapter _adapter;
        
        private global::Microsoft.Data.SqlClient.SqlConnection _connection;
        
        private global::Microsoft.Data.SqlClient.SqlTransaction _transaction;
        
        private global::Microsoft.Data.SqlClient.SqlCommand[] _commandCollection;
        
        private bool _clearBeforeFill;
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public pRptPreEmployeementFormWithDetailsTableAdapter() {
            this.ClearBeforeFill = true;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected internal global::Microsoft.Data.SqlClient.SqlDataAdapter Adapter {
            get {
                if ((this._adapter == null)) {
                    this.InitAdapter();
                }
                return this._adapter;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        internal global::Microsoft.Data.SqlClient.SqlConnection Connection {
            get {
                if ((this._connection == null)) {
                    this.InitConnection();
                }
                return this._connection;
            }
            set {
                this._connection = value;
                if ((this.Adapter.InsertCommand != null)) {
                    this.Adapter.InsertCommand.Connection = value;
                }
                if ((this.Adapter.DeleteCommand != null)) {
                    this.Adapter.DeleteCommand.Connection = value;
                }
                if ((this.Adapter.UpdateCommand != null)) {
                    this.Adapter.UpdateCommand.Connection = value;
                }
                for (int i = 0; (i < this.CommandCollection.Length); i = (i + 1)) {
                    if ((this.CommandCollection[i] != null)) {
                        this.CommandCollection[i].Connection = value;
                    }
                }
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        internal global::Microsoft.Data.SqlClient.SqlTransaction Transaction {
            get {
                return this._transaction;
            }
            set {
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
        protected global::Microsoft.Data.SqlClient.SqlCommand[] CommandCollection {
            get {
                if ((this._commandCollection == null)) {
                    this.InitCommandCollection();
                }
                return this._commandCollection;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public bool ClearBeforeFill {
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
            this._adapter = new global::Microsoft.Data.SqlClient.SqlDataAdapter();
            global::System.Data.Common.DataTableMapping tableMapping = new global::System.Data.Common.DataTableMapping();
            tableMapping.SourceTable = "Table";
            tableMapping.DataSetTable = "pRptPreEmployeementFormWithDetails";
            tableMapping.ColumnMappings.Add("Code", "Code");
            tableMapping.ColumnMappings.Add("EmployeeName", "EmployeeName");
            tableMapping.ColumnMappings.Add("MiddleName", "MiddleName");
            tableMapping.ColumnMappings.Add("DoctorName", "DoctorName");
            tableMapping.ColumnMappings.Add("ExaminationDate", "ExaminationDate");
            tableMapping.ColumnMappings.Add("DateOfJoining", "DateOfJoining");
            tableMapping.ColumnMappings.Add("RowMaterialUsed", "RowMaterialUsed");
            tableMapping.ColumnMappings.Add("ByProduct", "ByProduct");
            tableMapping.ColumnMappings.Add("sex", "sex");
            tableMapping.ColumnMappings.Add("DateOfBirth", "DateOfBirth");
            tableMapping.ColumnMappings.Add("Department", "Department");
            tableMapping.ColumnMappings.Add("Designation", "Designation");
            tableMapping.ColumnMappings.Add("HazardousProcess", "HazardousProcess");
            tableMapping.ColumnMappings.Add("ProcessType", "ProcessType");
            tableMapping.ColumnMappings.Add("DangerousOperation", "DangerousOperation");
            tableMapping.ColumnMappings.Add("IdentificationMark", "IdentificationMark");
            tableMapping.ColumnMappings.Add("IdentificationMark2", "IdentificationMark2");
            tableMapping.ColumnMappings.Add("Fit", "Fit");
            tableMapping.ColumnMappings.Add("Result", "Result");
            tableMapping.ColumnMappings.Add("Reason", "Reason");
            tableMapping.ColumnMappings.Add("FactoryName", "FactoryName");
            tableMapping.ColumnMappings.Add("AddressOfFactory", "AddressOfFactory");
            tableMapping.ColumnMappings.Add("ResidentialAddress", "ResidentialAddress");
            tableMapping.ColumnMappings.Add("EmployeeCode", "EmployeeCode");
            tableMapping.ColumnMappings.Add("ExaminationId", "ExaminationId");
            tableMapping.ColumnMappings.Add("Age", "Age");
            tableMapping.ColumnMappings.Add("FirstName", "FirstName");
            tableMapping.ColumnMappings.Add("NatureofJob", "NatureofJob");
            tableMapping.ColumnMappings.Add("OrganizationName", "OrganizationName");
            tableMapping.ColumnMappings.Add("ResiAddreess", "ResiAddreess");
            tableMapping.ColumnMappings.Add("PreFormNo", "PreFormNo");
            tableMapping.ColumnMappings.Add("PreFormTitle", "PreFormTitle");
            tableMapping.ColumnMappings.Add("PreFormDetail", "PreFormDetail");
            tableMapping.ColumnMappings.Add("PreComprehensiveFormNo", "PreComprehensiveFormNo");
            tableMapping.ColumnMappings.Add("PreComprehensiveFormTitle", "PreComprehensiveFormTitle");
            tableMapping.ColumnMappings.Add("PreComprehensiveFormDetail", "PreComprehensiveFormDetail");
            tableMapping.ColumnMappings.Add("FatherName", "FatherName");
            tableMapping.ColumnMappings.Add("TorrivoHazardousProcess", "TorrivoHazardousProcess");
            tableMapping.ColumnMappings.Add("DangerousProcessOperation", "DangerousProcessOperation");
            tableMapping.ColumnMappings.Add("TorrivoAge", "TorrivoAge");
            tableMapping.ColumnMappings.Add("TorrivoDepartment", "TorrivoDepartment");
            tableMapping.ColumnMappings.Add("TorrivoSignAndSymptoms", "TorrivoSignAndSymptoms");
            tableMapping.ColumnMappings.Add("TorrivoUnFitReason", "TorrivoUnFitReason");
            tableMapping.ColumnMappings.Add("Dateofissuefitnesscerti", "Dateofissuefitnesscerti");
            tableMapping.ColumnMappings.Add("SignatureOrThumb", "SignatureOrThumb");
            tableMapping.ColumnMappings.Add("DoctorSignatureOrThumb", "DoctorSignatureOrThumb");
            tableMapping.ColumnMappings.Add("CompanyName", "CompanyName");
            tableMapping.ColumnMappings.Add("TemporaryCode", "TemporaryCode");
            tableMapping.ColumnMappings.Add("TEmp1", "TEmp1");
            tableMapping.ColumnMappings.Add("IdentificationMarkExamination", "IdentificationMarkExamination");
            tableMapping.ColumnMappings.Add("EmployeeTargetGroupName", "EmployeeTargetGroupName");
            tableMapping.ColumnMappings.Add("UIDNumber", "UIDNumber");
            tableMapping.ColumnMappings.Add("Qualification", "Qualification");
            tableMapping.ColumnMappings.Add("JobDescription", "JobDescription");
            tableMapping.ColumnMappings.Add("Habits", "Habits");
            tableMapping.ColumnMappings.Add("ExistingDisease", "ExistingDisease");
            tableMapping.ColumnMappings.Add("Accidents", "Accidents");
            tableMapping.ColumnMappings.Add("Operation", "Operation");
            tableMapping.ColumnMappings.Add("HistoryMother", "HistoryMother");
            tableMapping.ColumnMappings.Add("HistoryFather", "HistoryFather");
            tableMapping.ColumnMappings.Add("EmployeeSign", "EmployeeSign");
            tableMapping.ColumnMappings.Add("Height", "Height");
            tableMapping.ColumnMappings.Add("Weight", "Weight");
            tableMapping.ColumnMappings.Add("BMI", "BMI");
            tableMapping.ColumnMappings.Add("BPSys", "BPSys");
            tableMapping.ColumnMappings.Add("BPDia", "BPDia");
            tableMapping.ColumnMappings.Add("Resp", "Resp");
            tableMapping.ColumnMappings.Add("Pulse", "Pulse");
            tableMapping.ColumnMappings.Add("ChestExp", "ChestExp");
            tableMapping.ColumnMappings.Add("ChestInsp", "ChestInsp");
            tableMapping.ColumnMappings.Add("LeftNearVision", "LeftNearVision");
            tableMapping.ColumnMappings.Add("RightNearVision", "RightNearVision");
            tableMapping.ColumnMappings.Add("LeftDistantVision", "LeftDistantVision");
            tableMapping.ColumnMappings.Add("RightDistantVision", "RightDistantVision");
            tableMapping.ColumnMappings.Add("ColorVision", "ColorVision");
            tableMapping.ColumnMappings.Add("RespiratorySystem", "RespiratorySystem");
            tableMapping.ColumnMappings.Add("RespiratorySystemRemark", "RespiratorySystemRemark");
            tableMapping.ColumnMappings.Add("CardioVascularSystem", "CardioVascularSystem");
            tableMapping.ColumnMappings.Add("CardioVascularSystemRemark", "CardioVascularSystemRemark");
            tableMapping.ColumnMappings.Add("NervousSystem", "NervousSystem");
            tableMapping.ColumnMappings.Add("NervousSystemRemark", "NervousSystemRemark");
            tableMapping.ColumnMappings.Add("GenitorUrinarySystem", "GenitorUrinarySystem");
            tableMapping.ColumnMappings.Add("GenitorUrinarySystemRemark", "GenitorUrinarySystemRemark");
            tableMapping.ColumnMappings.Add("MusculoskeletalSystem", "MusculoskeletalSystem");
            tableMapping.ColumnMappings.Add("MusculoskeletalSystemRemark", "MusculoskeletalSystemRemark");
            tableMapping.ColumnMappings.Add("CreatedDateTime", "CreatedDateTime");
            tableMapping.ColumnMappings.Add("FitUnFitId", "FitUnFitId");
            tableMapping.ColumnMappings.Add("MESquint", "MESquint");
            tableMapping.ColumnMappings.Add("MESquintRemark", "MESquintRemark");
            tableMapping.ColumnMappings.Add("MEOthers", "MEOthers");
            tableMapping.ColumnMappings.Add("MEOthersRemark", "MEOthersRemark");
            tableMapping.ColumnMappings.Add("MEAnemia", "MEAnemia");
            tableMapping.ColumnMappings.Add("MEAnemiaRemark", "MEAnemiaRemark");
            tableMapping.ColumnMappings.Add("MELymphNodes", "MELymphNodes");
            tableMapping.ColumnMappings.Add("MELymphNodesRemark", "MELymphNodesRemark");
            tableMapping.ColumnMappings.Add("MEMenstrualHistory", "MEMenstrualHistory");
            tableMapping.ColumnMappings.Add("MEOtherGynaecIssue", "MEOtherGynaecIssue");
            tableMapping.ColumnMappings.Add("ObstetricHistory", "ObstetricHistory");
            this._adapter.TableMappings.Add(tableMapping);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitConnection() {
            this._connection = new global::Microsoft.Data.SqlClient.SqlConnection();
            this._connection.ConnectionString = global::System.Configuration.ConfigurationManager.ConnectionStrings["LordeFenConnectionString1"].ConnectionString;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitCommandCollection() {
            this._commandCollection = new global::Microsoft.Data.SqlClient.SqlCommand[1];
            this._commandCollection[0] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[0].Connection = this.Connection;
            this._commandCollection[0].CommandText = "sExamination.pRptPreEmployeementFormWithDetails";
            this._commandCollection[0].CommandType = global::System.Data.CommandType.StoredProcedure;
            global::Microsoft.Data.SqlClient.SqlParameter parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@RETURN_VALUE";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.Direction = global::System.Data.ParameterDirection.ReturnValue;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rStoreLocationId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rExaminationId";
            parameter.DbType = global::System.Data.DbType.Int64;
            parameter.SqlDbType = global::System.Data.SqlDbType.BigInt;
            parameter.Size = 8;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rReportId";
            parameter.DbType = global::System.Data.DbType.Int16;
            parameter.SqlDbType = global::System.Data.SqlDbType.SmallInt;
            parameter.Size = 2;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rExaminationTypeId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rLocationId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rRoundId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rFunctionId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rDepartmentGroupId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rDepartmentId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rGradeId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rDesignationId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rJobTitleId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rEmployeeTypeId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rCompanyId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rContractorId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rGenderId";
            parameter.DbType = global::System.Data.DbType.Int16;
            parameter.SqlDbType = global::System.Data.SqlDbType.SmallInt;
            parameter.Size = 2;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rStatusId";
            parameter.DbType = global::System.Data.DbType.Int16;
            parameter.SqlDbType = global::System.Data.SqlDbType.SmallInt;
            parameter.Size = 2;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rAgeFrom";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rAgeTo";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rFromDate";
            parameter.DbType = global::System.Data.DbType.DateTime;
            parameter.SqlDbType = global::System.Data.SqlDbType.DateTime;
            parameter.Size = 8;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rToDate";
            parameter.DbType = global::System.Data.DbType.DateTime;
            parameter.SqlDbType = global::System.Data.SqlDbType.DateTime;
            parameter.Size = 8;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rOrgId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rEmployeeCode";
            parameter.SqlDbType = global::System.Data.SqlDbType.NVarChar;
            parameter.Size = 50;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rEmployeeTypeGroupId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rEmployeeSubTypeId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rEmployeeGroupId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rSectorId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rVerticalId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rCompanyGroupId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rMedicalAgencyId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rTargetGroupId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rProcessTypeId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, true)]
        public virtual int Fill(PreEmployeementFormWithDetails.pRptPreEmployeementFormWithDetailsDataTable dataTable, global::System.Nullable<int> rStoreLocationId, global::System.Nullable<long> rExaminationId, global::System.Nullable<short> rReportId, global::System.Nullable<int> rExaminationTypeId, global::System.Nullable<int> rLocationId, global::System.Nullable<int> rRoundId, global::System.Nullable<int> rFunctionId, global::System.Nullable<int> rDepartmentGroupId, global::System.Nullable<int> rDepartmentId, global::System.Nullable<int> rGradeId, global::System.Nullable<int> rDesignationId, global::System.Nullable<int> rJobTitleId, global::System.Nullable<int> rEmployeeTypeId, global::System.Nullable<int> rCompanyId, global::System.Nullable<int> rContractorId, global::System.Nullable<short> rGenderId, global::System.Nullable<short> rStatusId, global::System.Nullable<int> rAgeFrom, global::System.Nullable<int> rAgeTo, global::System.Nullable<global::System.DateTime> rFromDate, global::System.Nullable<global::System.DateTime> rToDate, global::System.Nullable<int> rOrgId, string rEmployeeCode, global::System.Nullable<int> rEmployeeTypeGroupId, global::System.Nullable<int> rEmployeeSubTypeId, global::System.Nullable<int> rEmployeeGroupId, global::System.Nullable<int> rSectorId, global::System.Nullable<int> rVerticalId, global::System.Nullable<int> rCompanyGroupId, global::System.Nullable<int> rMedicalAgencyId, global::System.Nullable<int> rTargetGroupId, global::System.Nullable<int> rProcessTypeId) {
            this.Adapter.SelectCommand = this.CommandCollection[0];
            if ((rStoreLocationId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[1].Value = ((int)(rStoreLocationId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[1].Value = global::System.DBNull.Value;
            }
            if ((rExaminationId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[2].Value = ((long)(rExaminationId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[2].Value = global::System.DBNull.Value;
            }
            if ((rReportId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[3].Value = ((short)(rReportId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[3].Value = global::System.DBNull.Value;
            }
            if ((rExaminationTypeId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[4].Value = ((int)(rExaminationTypeId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[4].Value = global::System.DBNull.Value;
            }
            if ((rLocationId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[5].Value = ((int)(rLocationId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[5].Value = global::System.DBNull.Value;
            }
            if ((rRoundId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[6].Value = ((int)(rRoundId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[6].Value = global::System.DBNull.Value;
            }
            if ((rFunctionId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[7].Value = ((int)(rFunctionId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[7].Value = global::System.DBNull.Value;
            }
            if ((rDepartmentGroupId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[8].Value = ((int)(rDepartmentGroupId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[8].Value = global::System.DBNull.Value;
            }
            if ((rDepartmentId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[9].Value = ((int)(rDepartmentId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[9].Value = global::System.DBNull.Value;
            }
            if ((rGradeId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[10].Value = ((int)(rGradeId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[10].Value = global::System.DBNull.Value;
            }
            if ((rDesignationId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[11].Value = ((int)(rDesignationId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[11].Value = global::System.DBNull.Value;
            }
            if ((rJobTitleId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[12].Value = ((int)(rJobTitleId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[12].Value = global::System.DBNull.Value;
            }
            if ((rEmployeeTypeId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[13].Value = ((int)(rEmployeeTypeId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[13].Value = global::System.DBNull.Value;
            }
            if ((rCompanyId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[14].Value = ((int)(rCompanyId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[14].Value = global::System.DBNull.Value;
            }
            if ((rContractorId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[15].Value = ((int)(rContractorId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[15].Value = global::System.DBNull.Value;
            }
            if ((rGenderId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[16].Value = ((short)(rGenderId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[16].Value = global::System.DBNull.Value;
            }
            if ((rStatusId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[17].Value = ((short)(rStatusId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[17].Value = global::System.DBNull.Value;
            }
            if ((rAgeFrom.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[18].Value = ((int)(rAgeFrom.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[18].Value = global::System.DBNull.Value;
            }
            if ((rAgeTo.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[19].Value = ((int)(rAgeTo.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[19].Value = global::System.DBNull.Value;
            }
            if ((rFromDate.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[20].Value = ((System.DateTime)(rFromDate.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[20].Value = global::System.DBNull.Value;
            }
            if ((rToDate.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[21].Value = ((System.DateTime)(rToDate.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[21].Value = global::System.DBNull.Value;
            }
            if ((rOrgId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[22].Value = ((int)(rOrgId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[22].Value = global::System.DBNull.Value;
            }
            if ((rEmployeeCode == null)) {
                this.Adapter.SelectCommand.Parameters[23].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.SelectCommand.Parameters[23].Value = ((string)(rEmployeeCode));
            }
            if ((rEmployeeTypeGroupId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[24].Value = ((int)(rEmployeeTypeGroupId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[24].Value = global::System.DBNull.Value;
            }
            if ((rEmployeeSubTypeId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[25].Value = ((int)(rEmployeeSubTypeId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[25].Value = global::System.DBNull.Value;
            }
            if ((rEmployeeGroupId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[26].Value = ((int)(rEmployeeGroupId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[26].Value = global::System.DBNull.Value;
            }
            if ((rSectorId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[27].Value = ((int)(rSectorId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[27].Value = global::System.DBNull.Value;
            }
            if ((rVerticalId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[28].Value = ((int)(rVerticalId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[28].Value = global::System.DBNull.Value;
            }
            if ((rCompanyGroupId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[29].Value = ((int)(rCompanyGroupId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[29].Value = global::System.DBNull.Value;
            }
            if ((rMedicalAgencyId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[30].Value = ((int)(rMedicalAgencyId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[30].Value = global::System.DBNull.Value;
            }
            if ((rTargetGroupId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[31].Value = ((int)(rTargetGroupId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[31].Value = global::System.DBNull.Value;
            }
            if ((rProcessTypeId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[32].Value = ((int)(rProcessTypeId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[32].Value = global::System.DBNull.Value;
            }
            if ((this.ClearBeforeFill == true)) {
                dataTable.Clear();
            }
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, true)]
        public virtual PreEmployeementFormWithDetails.pRptPreEmployeementFormWithDetailsDataTable GetData(global::System.Nullable<int> rStoreLocationId, global::System.Nullable<long> rExaminationId, global::System.Nullable<short> rReportId, global::System.Nullable<int> rExaminationTypeId, global::System.Nullable<int> rLocationId, global::System.Nullable<int> rRoundId, global::System.Nullable<int> rFunctionId, global::System.Nullable<int> rDepartmentGroupId, global::System.Nullable<int> rDepartmentId, global::System.Nullable<int> rGradeId, global::System.Nullable<int> rDesignationId, global::System.Nullable<int> rJobTitleId, global::System.Nullable<int> rEmployeeTypeId, global::System.Nullable<int> rCompanyId, global::System.Nullable<int> rContractorId, global::System.Nullable<short> rGenderId, global::System.Nullable<short> rStatusId, global::System.Nullable<int> rAgeFrom, global::System.Nullable<int> rAgeTo, global::System.Nullable<global::System.DateTime> rFromDate, global::System.Nullable<global::System.DateTime> rToDate, global::System.Nullable<int> rOrgId, string rEmployeeCode, global::System.Nullable<int> rEmployeeTypeGroupId, global::System.Nullable<int> rEmployeeSubTypeId, global::System.Nullable<int> rEmployeeGroupId, global::System.Nullable<int> rSectorId, global::System.Nullable<int> rVerticalId, global::System.Nullable<int> rCompanyGroupId, global::System.Nullable<int> rMedicalAgencyId, global::System.Nullable<int> rTargetGroupId, global::System.Nullable<int> rProcessTypeId) {
            this.Adapter.SelectCommand = this.CommandCollection[0];
            if ((rStoreLocationId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[1].Value = ((int)(rStoreLocationId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[1].Value = global::System.DBNull.Value;
            }
            if ((rExaminationId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[2].Value = ((long)(rExaminationId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[2].Value = global::System.DBNull.Value;
            }
            if ((rReportId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[3].Value = ((short)(rReportId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[3].Value = global::System.DBNull.Value;
            }
            if ((rExaminationTypeId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[4].Value = ((int)(rExaminationTypeId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[4].Value = global::System.DBNull.Value;
            }
            if ((rLocationId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[5].Value = ((int)(rLocationId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[5].Value = global::System.DBNull.Value;
            }
            if ((rRoundId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[6].Value = ((int)(rRoundId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[6].Value = global::System.DBNull.Value;
            }
            if ((rFunctionId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[7].Value = ((int)(rFunctionId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[7].Value = global::System.DBNull.Value;
            }
            if ((rDepartmentGroupId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[8].Value = ((int)(rDepartmentGroupId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[8].Value = global::System.DBNull.Value;
            }
            if ((rDepartmentId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[9].Value = ((int)(rDepartmentId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[9].Value = global::System.DBNull.Value;
            }
            if ((rGradeId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[10].Value = ((int)(rGradeId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[10].Value = global::System.DBNull.Value;
            }
            if ((rDesignationId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[11].Value = ((int)(rDesignationId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[11].Value = global::System.DBNull.Value;
            }
            if ((rJobTitleId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[12].Value = ((int)(rJobTitleId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[12].Value = global::System.DBNull.Value;
            }
            if ((rEmployeeTypeId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[13].Value = ((int)(rEmployeeTypeId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[13].Value = global::System.DBNull.Value;
            }
            if ((rCompanyId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[14].Value = ((int)(rCompanyId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[14].Value = global::System.DBNull.Value;
            }
            if ((rContractorId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[15].Value = ((int)(rContractorId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[15].Value = global::System.DBNull.Value;
            }
            if ((rGenderId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[16].Value = ((short)(rGenderId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[16].Value = global::System.DBNull.Value;
            }
            if ((rStatusId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[17].Value = ((short)(rStatusId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[17].Value = global::System.DBNull.Value;
            }
            if ((rAgeFrom.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[18].Value = ((int)(rAgeFrom.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[18].Value = global::System.DBNull.Value;
            }
            if ((rAgeTo.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[19].Value = ((int)(rAgeTo.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[19].Value = global::System.DBNull.Value;
            }
            if ((rFromDate.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[20].Value = ((System.DateTime)(rFromDate.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[20].Value = global::System.DBNull.Value;
            }
            if ((rToDate.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[21].Value = ((System.DateTime)(rToDate.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[21].Value = global::System.DBNull.Value;
            }
            if ((rOrgId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[22].Value = ((int)(rOrgId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[22].Value = global::System.DBNull.Value;
            }
            if ((rEmployeeCode == null)) {
                this.Adapter.SelectCommand.Parameters[23].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.SelectCommand.Parameters[23].Value = ((string)(rEmployeeCode));
            }
            if ((rEmployeeTypeGroupId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[24].Value = ((int)(rEmployeeTypeGroupId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[24].Value = global::System.DBNull.Value;
            }
            if ((rEmployeeSubTypeId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[25].Value = ((int)(rEmployeeSubTypeId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[25].Value = global::System.DBNull.Value;
            }
            if ((rEmployeeGroupId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[26].Value = ((int)(rEmployeeGroupId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[26].Value = global::System.DBNull.Value;
            }
            if ((rSectorId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[27].Value = ((int)(rSectorId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[27].Value = global::System.DBNull.Value;
            }
            if ((rVerticalId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[28].Value = ((int)(rVerticalId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[28].Value = global::System.DBNull.Value;
            }
            if ((rCompanyGroupId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[29].Value = ((int)(rCompanyGroupId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[29].Value = global::System.DBNull.Value;
            }
            if ((rMedicalAgencyId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[30].Value = ((int)(rMedicalAgencyId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[30].Value = global::System.DBNull.Value;
            }
            if ((rTargetGroupId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[31].Value = ((int)(rTargetGroupId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[31].Value = global::System.DBNull.Value;
            }
            if ((rProcessTypeId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[32].Value = ((int)(rProcessTypeId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[32].Value = global::System.DBNull.Value;
            }
            PreEmployeementFormWithDetails.pRptPreEmployeementFormWithDetailsDataTable dataTable = new PreEmployeementFormWithDetails.pRptPreEmployeementFormWithDetailsDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
    }
}

#pragma warning restore 1591
