namespace LordeFen.Report.Datasets.ClinicalInformation.Examination {
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    public partial class PreEmployeementFormWithDetails : global::System.Data.DataSet {
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public partial class pRptPreEmployeementFormWithDetailsDataTable : global::System.Data.TypedTableBase<pRptPreEmployeementFormWithDetailsRow> {
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columnCode = new global::System.Data.DataColumn("Code", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCode);
                this.columnEmployeeName = new global::System.Data.DataColumn("EmployeeName", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnEmployeeName);
                this.columnMiddleName = new global::System.Data.DataColumn("MiddleName", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnMiddleName);
                this.columnDoctorName = new global::System.Data.DataColumn("DoctorName", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDoctorName);
                this.columnExaminationDate = new global::System.Data.DataColumn("ExaminationDate", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnExaminationDate);
                this.columnDateOfJoining = new global::System.Data.DataColumn("DateOfJoining", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDateOfJoining);
                this.columnRowMaterialUsed = new global::System.Data.DataColumn("RowMaterialUsed", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnRowMaterialUsed);
                this.columnByProduct = new global::System.Data.DataColumn("ByProduct", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnByProduct);
                this.columnsex = new global::System.Data.DataColumn("sex", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsex);
                this.columnDateOfBirth = new global::System.Data.DataColumn("DateOfBirth", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDateOfBirth);
                this.columnDepartment = new global::System.Data.DataColumn("Department", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDepartment);
                this.columnDesignation = new global::System.Data.DataColumn("Designation", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDesignation);
                this.columnHazardousProcess = new global::System.Data.DataColumn("HazardousProcess", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnHazardousProcess);
                this.columnProcessType = new global::System.Data.DataColumn("ProcessType", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnProcessType);
                this.columnDangerousOperation = new global::System.Data.DataColumn("DangerousOperation", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDangerousOperation);
                this.columnIdentificationMark = new global::System.Data.DataColumn("IdentificationMark", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnIdentificationMark);
                this.columnIdentificationMark2 = new global::System.Data.DataColumn("IdentificationMark2", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnIdentificationMark2);
                this.columnFit = new global::System.Data.DataColumn("Fit", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnFit);
                this.columnResult = new global::System.Data.DataColumn("Result", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnResult);
                this.columnReason = new global::System.Data.DataColumn("Reason", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnReason);
                this.columnFactoryName = new global::System.Data.DataColumn("FactoryName", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnFactoryName);
                this.columnAddressOfFactory = new global::System.Data.DataColumn("AddressOfFactory", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAddressOfFactory);
                this.columnResidentialAddress = new global::System.Data.DataColumn("ResidentialAddress", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnResidentialAddress);
                this.columnEmployeeCode = new global::System.Data.DataColumn("EmployeeCode", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnEmployeeCode);
                this.columnExaminationId = new global::System.Data.DataColumn("ExaminationId", typeof(long), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnExaminationId);
                this.columnAge = new global::System.Data.DataColumn("Age", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAge);
                this.columnFirstName = new global::System.Data.DataColumn("FirstName", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnFirstName);
                this.columnNatureofJob = new global::System.Data.DataColumn("NatureofJob", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnNatureofJob);
                this.columnOrganizationName = new global::System.Data.DataColumn("OrganizationName", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnOrganizationName);
                this.columnResiAddreess = new global::System.Data.DataColumn("ResiAddreess", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnResiAddreess);
                this.columnPreFormNo = new global::System.Data.DataColumn("PreFormNo", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnPreFormNo);
                this.columnPreFormTitle = new global::System.Data.DataColumn("PreFormTitle", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnPreFormTitle);
                this.columnPreFormDetail = new global::System.Data.DataColumn("PreFormDetail", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnPreFormDetail);
                this.columnPreComprehensiveFormNo = new global::System.Data.DataColumn("PreComprehensiveFormNo", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnPreComprehensiveFormNo);
                this.columnPreComprehensiveFormTitle = new global::System.Data.DataColumn("PreComprehensiveFormTitle", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnPreComprehensiveFormTitle);
                this.columnPreComprehensiveFormDetail = new global::System.Data.DataColumn("PreComprehensiveFormDetail", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnPreComprehensiveFormDetail);
                this.columnFatherName = new global::System.Data.DataColumn("FatherName", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnFatherName);
                this.columnBvplohcHazardousProcess = new global::System.Data.DataColumn("BvplohcHazardousProcess", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnBvplohcHazardousProcess);
                this.columnDangerousProcessOperation = new global::System.Data.DataColumn("DangerousProcessOperation", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDangerousProcessOperation);
                this.columnBvplohcAge = new global::System.Data.DataColumn("BvplohcAge", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnBvplohcAge);
                this.columnBvplohcDepartment = new global::System.Data.DataColumn("BvplohcDepartment", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnBvplohcDepartment);
                this.columnBvplohcSignAndSymptoms = new global::System.Data.DataColumn("BvplohcSignAndSymptoms", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnBvplohcSignAndSymptoms);
                this.columnBvplohcUnFitReason = new global::System.Data.DataColumn("BvplohcUnFitReason", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnBvplohcUnFitReason);
                this.columnDateofissuefitnesscerti = new global::System.Data.DataColumn("Dateofissuefitnesscerti", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDateofissuefitnesscerti);
                this.columnSignatureOrThumb = new global::System.Data.DataColumn("SignatureOrThumb", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnSignatureOrThumb);
                this.columnDoctorSignatureOrThumb = new global::System.Data.DataColumn("DoctorSignatureOrThumb", typeof(byte[]), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDoctorSignatureOrThumb);
                this.columnCompanyName = new global::System.Data.DataColumn("CompanyName", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCompanyName);
                this.columnTemporaryCode = new global::System.Data.DataColumn("TemporaryCode", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTemporaryCode);
                this.columnTEmp1 = new global::System.Data.DataColumn("TEmp1", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTEmp1);
                this.columnIdentificationMarkExamination = new global::System.Data.DataColumn("IdentificationMarkExamination", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnIdentificationMarkExamination);
                this.columnEmployeeTargetGroupName = new global::System.Data.DataColumn("EmployeeTargetGroupName", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnEmployeeTargetGroupName);
                this.columnUIDNumber = new global::System.Data.DataColumn("UIDNumber", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnUIDNumber);
                this.columnQualification = new global::System.Data.DataColumn("Qualification", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnQualification);
                this.columnJobDescription = new global::System.Data.DataColumn("JobDescription", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnJobDescription);
                this.columnHabits = new global::System.Data.DataColumn("Habits", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnHabits);
                this.columnExistingDisease = new global::System.Data.DataColumn("ExistingDisease", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnExistingDisease);
                this.columnAccidents = new global::System.Data.DataColumn("Accidents", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAccidents);
                this.columnOperation = new global::System.Data.DataColumn("Operation", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnOperation);
                this.columnHistoryMother = new global::System.Data.DataColumn("HistoryMother", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnHistoryMother);
                this.columnHistoryFather = new global::System.Data.DataColumn("HistoryFather", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnHistoryFather);
                this.columnEmployeeSign = new global::System.Data.DataColumn("EmployeeSign", typeof(byte[]), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnEmployeeSign);
                this.columnHeight = new global::System.Data.DataColumn("Height", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnHeight);
                this.columnWeight = new global::System.Data.DataColumn("Weight", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnWeight);
                this.columnBMI = new global::System.Data.DataColumn("BMI", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnBMI);
                this.columnBPSys = new global::System.Data.DataColumn("BPSys", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnBPSys);
                this.columnBPDia = new global::System.Data.DataColumn("BPDia", typeof(short), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnBPDia);
                this.columnResp = new global::System.Data.DataColumn("Resp", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnResp);
                this.columnPulse = new global::System.Data.DataColumn("Pulse", typeof(short), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnPulse);
                this.columnChestExp = new global::System.Data.DataColumn("ChestExp", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnChestExp);
                this.columnChestInsp = new global::System.Data.DataColumn("ChestInsp", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnChestInsp);
                this.columnLeftNearVision = new global::System.Data.DataColumn("LeftNearVision", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLeftNearVision);
                this.columnRightNearVision = new global::System.Data.DataColumn("RightNearVision", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnRightNearVision);
                this.columnLeftDistantVision = new global::System.Data.DataColumn("LeftDistantVision", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLeftDistantVision);
                this.columnRightDistantVision = new global::System.Data.DataColumn("RightDistantVision", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnRightDistantVision);
                this.columnColorVision = new global::System.Data.DataColumn("ColorVision", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnColorVision);
                this.columnRespiratorySystem = new global::System.Data.DataColumn("RespiratorySystem", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnRespiratorySystem);
                this.columnRespiratorySystemRemark = new global::System.Data.DataColumn("RespiratorySystemRemark", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnRespiratorySystemRemark);
                this.columnCardioVascularSystem = new global::System.Data.DataColumn("CardioVascularSystem", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCardioVascularSystem);
                this.columnCardioVascularSystemRemark = new global::System.Data.DataColumn("CardioVascularSystemRemark", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCardioVascularSystemRemark);
                this.columnNervousSystem = new global::System.Data.DataColumn("NervousSystem", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnNervousSystem);
                this.columnNervousSystemRemark = new global::System.Data.DataColumn("NervousSystemRemark", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnNervousSystemRemark);
                this.columnGenitorUrinarySystem = new global::System.Data.DataColumn("GenitorUrinarySystem", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnGenitorUrinarySystem);
                this.columnGenitorUrinarySystemRemark = new global::System.Data.DataColumn("GenitorUrinarySystemRemark", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnGenitorUrinarySystemRemark);
                this.columnMusculoskeletalSystem = new global::System.Data.DataColumn("MusculoskeletalSystem", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnMusculoskeletalSystem);
                this.columnMusculoskeletalSystemRemark = new global::System.Data.DataColumn("MusculoskeletalSystemRemark", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnMusculoskeletalSystemRemark);
                this.columnCreatedDateTime = new global::System.Data.DataColumn("CreatedDateTime", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCreatedDateTime);
                this.columnFitUnFitId = new global::System.Data.DataColumn("FitUnFitId", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnFitUnFitId);
                this.columnMESquint = new global::System.Data.DataColumn("MESquint", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnMESquint);
                this.columnMESquintRemark = new global::System.Data.DataColumn("MESquintRemark", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnMESquintRemark);
                this.columnMEOthers = new global::System.Data.DataColumn("MEOthers", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnMEOthers);
                this.columnMEOthersRemark = new global::System.Data.DataColumn("MEOthersRemark", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnMEOthersRemark);
                this.columnMEAnemia = new global::System.Data.DataColumn("MEAnemia", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnMEAnemia);
                this.columnMEAnemiaRemark = new global::System.Data.DataColumn("MEAnemiaRemark", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnMEAnemiaRemark);
                this.columnMELymphNodes = new global::System.Data.DataColumn("MELymphNodes", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnMELymphNodes);
                this.columnMELymphNodesRemark = new global::System.Data.DataColumn("MELymphNodesRemark", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnMELymphNodesRemark);
                this.columnMEMenstrualHistory = new global::System.Data.DataColumn("MEMenstrualHistory", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnMEMenstrualHistory);
                this.columnMEOtherGynaecIssue = new global::System.Data.DataColumn("MEOtherGynaecIssue", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnMEOtherGynaecIssue);
                this.columnObstetricHistory = new global::System.Data.DataColumn("ObstetricHistory", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnObstetricHistory);
                this.columnCode.ReadOnly = true;
                this.columnCode.MaxLength = 20;
                this.columnEmployeeName.ReadOnly = true;
                this.columnEmployeeName.MaxLength = 201;
                this.columnMiddleName.ReadOnly = true;
                this.columnMiddleName.MaxLength = 100;
                this.columnDoctorName.ReadOnly = true;
                this.columnDoctorName.MaxLength = 201;
                this.columnExaminationDate.ReadOnly = true;
                this.columnDateOfJoining.ReadOnly = true;
                this.columnRowMaterialUsed.ReadOnly = true;
                this.columnRowMaterialUsed.MaxLength = 100;
                this.columnByProduct.ReadOnly = true;
                this.columnByProduct.MaxLength = 100;
                this.columnsex.ReadOnly = true;
                this.columnsex.MaxLength = 20;
                this.columnDepartment.ReadOnly = true;
                this.columnDepartment.MaxLength = 100;
                this.columnDesignation.ReadOnly = true;
                this.columnDesignation.MaxLength = 100;
                this.columnHazardousProcess.ReadOnly = true;
                this.columnHazardousProcess.MaxLength = 100;
                this.columnProcessType.ReadOnly = true;
                this.columnProcessType.MaxLength = 100;
                this.columnDangerousOperation.ReadOnly = true;
                this.columnDangerousOperation.MaxLength = 100;
                this.columnIdentificationMark.ReadOnly = true;
                this.columnIdentificationMark.MaxLength = 100;
                this.columnIdentificationMark2.ReadOnly = true;
                this.columnIdentificationMark2.MaxLength = 100;
                this.columnFit.ReadOnly = true;
                this.columnFit.MaxLength = 100;
                this.columnResult.ReadOnly = true;
                this.columnResult.MaxLength = 100;
                this.columnReason.ReadOnly = true;
                this.columnReason.MaxLength = 200;
                this.columnFactoryName.ReadOnly = true;
                this.columnFactoryName.MaxLength = 300;
                this.columnAddressOfFactory.ReadOnly = true;
                this.columnAddressOfFactory.MaxLength = 152;
                this.columnResidentialAddress.ReadOnly = true;
                this.columnResidentialAddress.MaxLength = 1502;
                this.columnEmployeeCode.ReadOnly = true;
                this.columnEmployeeCode.MaxLength = 20;
                this.columnExaminationId.AllowDBNull = false;
                this.columnAge.ReadOnly = true;
                this.columnFirstName.AllowDBNull = false;
                this.columnFirstName.MaxLength = 100;
                this.columnNatureofJob.ReadOnly = true;
                this.columnNatureofJob.MaxLength = 100;
                this.columnOrganizationName.AllowDBNull = false;
                this.columnOrganizationName.MaxLength = 300;
                this.columnResiAddreess.ReadOnly = true;
                this.columnResiAddreess.MaxLength = 1754;
                this.columnPreFormNo.ReadOnly = true;
                this.columnPreFormNo.MaxLength = 200;
                this.columnPreFormTitle.ReadOnly = true;
                this.columnPreFormTitle.MaxLength = 200;
                this.columnPreFormDetail.ReadOnly = true;
                this.columnPreFormDetail.MaxLength = 200;
                this.columnPreComprehensiveFormNo.ReadOnly = true;
                this.columnPreComprehensiveFormNo.MaxLength = 200;
                this.columnPreComprehensiveFormTitle.ReadOnly = true;
                this.columnPreComprehensiveFormTitle.MaxLength = 200;
                this.columnPreComprehensiveFormDetail.ReadOnly = true;
                this.columnPreComprehensiveFormDetail.MaxLength = 200;
                this.columnFatherName.ReadOnly = true;
                this.columnFatherName.MaxLength = 2147483647;
                this.columnBvplohcHazardousProcess.ReadOnly = true;
                this.columnBvplohcHazardousProcess.MaxLength = 100;
                this.columnDangerousProcessOperation.ReadOnly = true;
                this.columnDangerousProcessOperation.MaxLength = 100;
                this.columnBvplohcAge.ReadOnly = true;
                this.columnBvplohcDepartment.ReadOnly = true;
                this.columnBvplohcDepartment.MaxLength = 100;
                this.columnBvplohcSignAndSymptoms.ReadOnly = true;
                this.columnBvplohcSignAndSymptoms.MaxLength = 162;
                this.columnBvplohcUnFitReason.ReadOnly = true;
                this.columnBvplohcUnFitReason.MaxLength = 200;
                this.columnDateofissuefitnesscerti.ReadOnly = true;
                this.columnSignatureOrThumb.ReadOnly = true;
                this.columnSignatureOrThumb.MaxLength = 2147483647;
                this.columnCompanyName.ReadOnly = true;
                this.columnCompanyName.MaxLength = 200;
                this.columnTemporaryCode.ReadOnly = true;
                this.columnTemporaryCode.MaxLength = 41;
                this.columnTEmp1.MaxLength = 20;
                this.columnIdentificationMarkExamination.MaxLength = 200;
                this.columnEmployeeTargetGroupName.ReadOnly = true;
                this.columnEmployeeTargetGroupName.MaxLength = 100;
                this.columnUIDNumber.ReadOnly = true;
                this.columnUIDNumber.MaxLength = 50;
                this.columnQualification.ReadOnly = true;
                this.columnQualification.MaxLength = 100;
                this.columnJobDescription.ReadOnly = true;
                this.columnJobDescription.MaxLength = 200;
                this.columnHabits.ReadOnly = true;
                this.columnHabits.MaxLength = 4000;
                this.columnExistingDisease.ReadOnly = true;
                this.columnExistingDisease.MaxLength = 4000;
                this.columnAccidents.ReadOnly = true;
                this.columnAccidents.MaxLength = 2000;
                this.columnOperation.ReadOnly = true;
                this.columnOperation.MaxLength = 2147483647;
                this.columnHistoryMother.ReadOnly = true;
                this.columnHistoryMother.MaxLength = 2000;
                this.columnHistoryFather.ReadOnly = true;
                this.columnHistoryFather.MaxLength = 2000;
                this.columnLeftNearVision.ReadOnly = true;
                this.columnLeftNearVision.MaxLength = 200;
                this.columnRightNearVision.ReadOnly = true;
                this.columnRightNearVision.MaxLength = 200;
                this.columnLeftDistantVision.ReadOnly = true;
                this.columnLeftDistantVision.MaxLength = 200;
                this.columnRightDistantVision.ReadOnly = true;
                this.columnRightDistantVision.MaxLength = 200;
                this.columnColorVision.ReadOnly = true;
                this.columnColorVision.MaxLength = 200;
                this.columnRespiratorySystem.ReadOnly = true;
                this.columnRespiratorySystem.MaxLength = 200;
                this.columnRespiratorySystemRemark.ReadOnly = true;
                this.columnRespiratorySystemRemark.MaxLength = 200;
                this.columnCardioVascularSystem.ReadOnly = true;
                this.columnCardioVascularSystem.MaxLength = 200;
                this.columnCardioVascularSystemRemark.ReadOnly = true;
                this.columnCardioVascularSystemRemark.MaxLength = 200;
                this.columnNervousSystem.ReadOnly = true;
                this.columnNervousSystem.MaxLength = 200;
                this.columnNervousSystemRemark.ReadOnly = true;
                this.columnNervousSystemRemark.MaxLength = 200;
                this.columnGenitorUrinarySystem.ReadOnly = true;
                this.columnGenitorUrinarySystem.MaxLength = 200;
                this.columnGenitorUrinarySystemRemark.ReadOnly = true;
                this.columnGenitorUrinarySystemRemark.MaxLength = 200;
                this.columnMusculoskeletalSystem.ReadOnly = true;
                this.columnMusculoskeletalSystem.MaxLength = 200;
                this.columnMusculoskeletalSystemRemark.ReadOnly = true;
                this.columnMusculoskeletalSystemRemark.MaxLength = 200;
                this.columnCreatedDateTime.AllowDBNull = false;
                this.columnFitUnFitId.ReadOnly = true;
                this.columnMESquint.ReadOnly = true;
                this.columnMESquint.MaxLength = 200;
                this.columnMESquintRemark.ReadOnly = true;
                this.columnMESquintRemark.MaxLength = 200;
                this.columnMEOthers.ReadOnly = true;
                this.columnMEOthers.MaxLength = 200;
                this.columnMEOthersRemark.ReadOnly = true;
                this.columnMEOthersRemark.MaxLength = 200;
                this.columnMEAnemia.ReadOnly = true;
                this.columnMEAnemia.MaxLength = 200;
                this.columnMEAnemiaRemark.ReadOnly = true;
                this.columnMEAnemiaRemark.MaxLength = 200;
                this.columnMELymphNodes.ReadOnly = true;
                this.columnMELymphNodes.MaxLength = 200;
                this.columnMELymphNodesRemark.ReadOnly = true;
                this.columnMELymphNodesRemark.MaxLength = 200;
                this.columnMEMenstrualHistory.ReadOnly = true;
                this.columnMEMenstrualHistory.MaxLength = 200;
                this.columnMEOtherGynaecIssue.ReadOnly = true;
                this.columnMEOtherGynaecIssue.MaxLength = 200;
                this.columnObstetricHistory.ReadOnly = true;
                this.columnObstetricHistory.MaxLength = 2000;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public pRptPreEmployeementFormWithDetailsRow NewpRptPreEmployeementFormWithDetailsRow() {
                return ((pRptPreEmployeementFormWithDetailsRow)(this.NewRow()));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new pRptPreEmployeementFormWithDetailsRow(builder);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(pRptPreEmployeementFormWithDetailsRow);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.pRptPreEmployeementFormWithDetailsRowChanged != null)) {
                    this.pRptPreEmployeementFormWithDetailsRowChanged(this, new pRptPreEmployeementFormWithDetailsRowChangeEvent(((pRptPreEmployeementFormWithDetailsRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.pRptPreEmployeementFormWithDetailsRowChanging != null)) {
                    this.pRptPreEmployeementFormWithDetailsRowChanging(this, new pRptPreEmployeementFormWithDetailsRowChangeEvent(((pRptPreEmployeementFormWithDetailsRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.pRptPreEmployeementFormWithDetailsRowDeleted != null)) {
                    this.pRptPreEmployeementFormWithDetailsRowDeleted(this, new pRptPreEmployeementFormWithDetailsRowChangeEvent(((pRptPreEmployeementFormWithDetailsRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.pRptPreEmployeementFormWithDetailsRowDeleting != null)) {
                    this.pRptPreEmployeementFormWithDetailsRowDeleting(this, new pRptPreEmployeementFormWithDetailsRowChangeEvent(((pRptPreEmployeementFormWithDetailsRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemovepRptPreEmployeementFormWithDetailsRow(pRptPreEmployeementFormWithDetailsRow row) {
                this.Rows.Remove(row);
            }
        }
    }
}
#pragma warning restore 1591
