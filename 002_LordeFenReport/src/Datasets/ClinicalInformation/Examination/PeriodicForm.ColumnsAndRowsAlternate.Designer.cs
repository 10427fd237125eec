using System;

namespace LordeFen.Report.Datasets.ClinicalInformation.Examination {
    public partial class PeriodicForm {
        partial class pRptPeriodicFormDataTable {
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columnNO = new global::System.Data.DataColumn("NO", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnNO);
                this.columnSex = new global::System.Data.DataColumn("Sex", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnSex);
                this.columnAge = new global::System.Data.DataColumn("Age", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAge);
                this.columnBirthDate = new global::System.Data.DataColumn("BirthDate", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnBirthDate);
                this.columnName = new global::System.Data.DataColumn("Name", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnName);
                this.columnDoctorName = new global::System.Data.DataColumn("DoctorName", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDoctorName);
                this.columnJoiningDate = new global::System.Data.DataColumn("JoiningDate", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnJoiningDate);
                this.columnYears = new global::System.Data.DataColumn("Years", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnYears);
                this.columnMonths = new global::System.Data.DataColumn("Months", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnMonths);
                this.columnJobyears = new global::System.Data.DataColumn("Jobyears", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnJobyears);
                this.columnHazardousProcess = new global::System.Data.DataColumn("HazardousProcess", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnHazardousProcess);
                this.columnDangerousOperation = new global::System.Data.DataColumn("DangerousOperation", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDangerousOperation);
                this.columnRowMaterialUsed = new global::System.Data.DataColumn("RowMaterialUsed", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnRowMaterialUsed);
                this.columnByProduct = new global::System.Data.DataColumn("ByProduct", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnByProduct);
                this.columnDepartment = new global::System.Data.DataColumn("Department", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDepartment);
                this.columnOccuption = new global::System.Data.DataColumn("Occuption", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnOccuption);
                this.columnNatureOfTest = new global::System.Data.DataColumn("NatureOfTest", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnNatureOfTest);
                this.columnSignAndSymptoms = new global::System.Data.DataColumn("SignAndSymptoms", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnSignAndSymptoms);
                this.columnDateOfTransfer = new global::System.Data.DataColumn("DateOfTransfer", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDateOfTransfer);
                this.columnReasonForTransfer = new global::System.Data.DataColumn("ReasonForTransfer", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnReasonForTransfer);
                this.columnFitUnfit = new global::System.Data.DataColumn("FitUnfit", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnFitUnfit);
                this.columnFitUnfitTitle = new global::System.Data.DataColumn("FitUnfitTitle", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnFitUnfitTitle);
                this.columnTempWithdrawDuration = new global::System.Data.DataColumn("TempWithdrawDuration", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTempWithdrawDuration);
                this.columnReason = new global::System.Data.DataColumn("Reason", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnReason);
                this.columnDateOfDeclaringUnfit = new global::System.Data.DataColumn("DateOfDeclaringUnfit", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDateOfDeclaringUnfit);
                this.columnDateofissuefitnesscerti = new global::System.Data.DataColumn("Dateofissuefitnesscerti", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDateofissuefitnesscerti);
                this.columnResult = new global::System.Data.DataColumn("Result", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnResult);
                this.columnExaminationDate = new global::System.Data.DataColumn("ExaminationDate", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnExaminationDate);
                this.columnExaminationId = new global::System.Data.DataColumn("ExaminationId", typeof(long), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnExaminationId);
                this.columnProcessTypeTitle = new global::System.Data.DataColumn("ProcessTypeTitle", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnProcessTypeTitle);
                this.columnWithdrawDuration = new global::System.Data.DataColumn("WithdrawDuration", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnWithdrawDuration);
                this.columnSkillTitle = new global::System.Data.DataColumn("SkillTitle", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnSkillTitle);
                this.columnOrganizationName = new global::System.Data.DataColumn("OrganizationName", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnOrganizationName);
                this.columnNatureOfTestNonHazardous = new global::System.Data.DataColumn("NatureOfTestNonHazardous", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnNatureOfTestNonHazardous);
                this.columnCompanyName = new global::System.Data.DataColumn("CompanyName", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCompanyName);
                this.columnFormNo = new global::System.Data.DataColumn("FormNo", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnFormNo);
                this.columnFormTitle = new global::System.Data.DataColumn("FormTitle", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnFormTitle);
                this.columnFormDetail = new global::System.Data.DataColumn("FormDetail", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnFormDetail);
                this.columnComprehensiveFormNo = new global::System.Data.DataColumn("ComprehensiveFormNo", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnComprehensiveFormNo);
                this.columnComprehensiveFormTitle = new global::System.Data.DataColumn("ComprehensiveFormTitle", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnComprehensiveFormTitle);
                this.columnComprehensiveFormDetail = new global::System.Data.DataColumn("ComprehensiveFormDetail", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnComprehensiveFormDetail);
                this.columnEmployeePermanentAddress = new global::System.Data.DataColumn("EmployeePermanentAddress", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnEmployeePermanentAddress);
                this.columnEmployeeTemporaryAddress = new global::System.Data.DataColumn("EmployeeTemporaryAddress", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnEmployeeTemporaryAddress);
                this.columnFatherName = new global::System.Data.DataColumn("FatherName", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnFatherName);
                this.columnIdentificationMark1 = new global::System.Data.DataColumn("IdentificationMark1", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnIdentificationMark1);
                this.columnIdentificationMark2 = new global::System.Data.DataColumn("IdentificationMark2", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnIdentificationMark2);
                this.columnLastExaminationDate = new global::System.Data.DataColumn("LastExaminationDate", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLastExaminationDate);
                this.columnCompanyAddress = new global::System.Data.DataColumn("CompanyAddress", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCompanyAddress);
                this.columnEyesightResult = new global::System.Data.DataColumn("EyesightResult", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnEyesightResult);
                this.columnNatureoftestsresults = new global::System.Data.DataColumn("Natureoftestsresults", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnNatureoftestsresults);
                this.columnDoctorSignature = new global::System.Data.DataColumn("DoctorSignature", typeof(byte[]), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDoctorSignature);
                this.columnTorrivoHazardousProcess = new global::System.Data.DataColumn("TorrivoHazardousProcess", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTorrivoHazardousProcess);
                this.columnDangerousProcessOperation = new global::System.Data.DataColumn("DangerousProcessOperation", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDangerousProcessOperation);
                this.columnNatureofjobOccupation = new global::System.Data.DataColumn("NatureofjobOccupation", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnNatureofjobOccupation);
                this.columnTorrivoNatureoftestsandResults = new global::System.Data.DataColumn("TorrivoNatureoftestsandResults", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTorrivoNatureoftestsandResults);
                this.columnTorrivoSignAndSymptoms = new global::System.Data.DataColumn("TorrivoSignAndSymptoms", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTorrivoSignAndSymptoms);
                this.columnTorrivoFitReason = new global::System.Data.DataColumn("TorrivoFitReason", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTorrivoFitReason);
                this.columnTorrivoFitDateOfDeclaringUnfit = new global::System.Data.DataColumn("TorrivoFitDateOfDeclaringUnfit", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTorrivoFitDateOfDeclaringUnfit);
                this.columnTorrivoUnFitReason = new global::System.Data.DataColumn("TorrivoUnFitReason", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTorrivoUnFitReason);
                this.columnTorrivoUnFitDateOfDeclaringUnfit = new global::System.Data.DataColumn("TorrivoUnFitDateOfDeclaringUnfit", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTorrivoUnFitDateOfDeclaringUnfit);
                this.columnTorrivowithdrawlDuration = new global::System.Data.DataColumn("TorrivowithdrawlDuration", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTorrivowithdrawlDuration);
                this.columnTorrivoRowMaterialUsed = new global::System.Data.DataColumn("TorrivoRowMaterialUsed", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTorrivoRowMaterialUsed);
                this.columnTorrivoOccuption = new global::System.Data.DataColumn("TorrivoOccuption", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTorrivoOccuption);
                this.columnContractorOrRegular = new global::System.Data.DataColumn("ContractorOrRegular", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnContractorOrRegular);
                this.columnSetupFromDate = new global::System.Data.DataColumn("SetupFromDate", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnSetupFromDate);
                this.columnPreComprehensiveFormNo = new global::System.Data.DataColumn("PreComprehensiveFormNo", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnPreComprehensiveFormNo);
                this.columnPreComprehensiveFormTitle = new global::System.Data.DataColumn("PreComprehensiveFormTitle", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnPreComprehensiveFormTitle);
                this.columnPreComprehensiveFormDetail = new global::System.Data.DataColumn("PreComprehensiveFormDetail", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnPreComprehensiveFormDetail);
                this.columnCode = new global::System.Data.DataColumn("Code", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCode);
                this.columnLeftNearVision = new global::System.Data.DataColumn("LeftNearVision", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLeftNearVision);
                this.columnRightNearVision = new global::System.Data.DataColumn("RightNearVision", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnRightNearVision);
                this.columnLeftDistantVision = new global::System.Data.DataColumn("LeftDistantVision", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLeftDistantVision);
                this.columnRightDistantVision = new global::System.Data.DataColumn("RightDistantVision", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnRightDistantVision);
                this.columnLeftVessels = new global::System.Data.DataColumn("LeftVessels", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLeftVessels);
                this.columnLeftOpticDisc = new global::System.Data.DataColumn("LeftOpticDisc", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLeftOpticDisc);
                this.columnLeftPeripheral = new global::System.Data.DataColumn("LeftPeripheral", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLeftPeripheral);
                this.columnLeftMacula = new global::System.Data.DataColumn("LeftMacula", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLeftMacula);
                this.columnLeftColorVision = new global::System.Data.DataColumn("LeftColorVision", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLeftColorVision);
                this.columnRightVessels = new global::System.Data.DataColumn("RightVessels", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnRightVessels);
                this.columnRightOpticDisc = new global::System.Data.DataColumn("RightOpticDisc", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnRightOpticDisc);
                this.columnRightPeripheral = new global::System.Data.DataColumn("RightPeripheral", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnRightPeripheral);
                this.columnRightMacula = new global::System.Data.DataColumn("RightMacula", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnRightMacula);
                this.columnRightColorVision = new global::System.Data.DataColumn("RightColorVision", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnRightColorVision);
                this.columnAcuityVision = new global::System.Data.DataColumn("AcuityVision", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAcuityVision);
                this.columnVisualAcuity = new global::System.Data.DataColumn("VisualAcuity", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnVisualAcuity);
                this.columnContractor = new global::System.Data.DataColumn("Contractor", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnContractor);
                this.columnNO.ReadOnly = true;
                this.columnNO.MaxLength = 20;
                this.columnSex.ReadOnly = true;
                this.columnSex.MaxLength = 20;
                this.columnAge.ReadOnly = true;
                this.columnName.ReadOnly = true;
                this.columnName.MaxLength = 201;
                this.columnDoctorName.ReadOnly = true;
                this.columnDoctorName.MaxLength = 201;
                this.columnYears.ReadOnly = true;
                this.columnMonths.ReadOnly = true;
                this.columnJobyears.ReadOnly = true;
                this.columnJobyears.MaxLength = 74;
                this.columnHazardousProcess.ReadOnly = true;
                this.columnHazardousProcess.MaxLength = 100;
                this.columnDangerousOperation.ReadOnly = true;
                this.columnDangerousOperation.MaxLength = 100;
                this.columnRowMaterialUsed.ReadOnly = true;
                this.columnRowMaterialUsed.MaxLength = 100;
                this.columnByProduct.ReadOnly = true;
                this.columnByProduct.MaxLength = 100;
                this.columnDepartment.ReadOnly = true;
                this.columnDepartment.MaxLength = 100;
                this.columnOccuption.ReadOnly = true;
                this.columnOccuption.MaxLength = 100;
                this.columnNatureOfTest.ReadOnly = true;
                this.columnNatureOfTest.MaxLength = 100;
                this.columnSignAndSymptoms.ReadOnly = true;
                this.columnSignAndSymptoms.MaxLength = 2000;
                this.columnDateOfTransfer.ReadOnly = true;
                this.columnReasonForTransfer.ReadOnly = true;
                this.columnReasonForTransfer.MaxLength = 200;
                this.columnFitUnfit.ReadOnly = true;
                this.columnFitUnfitTitle.ReadOnly = true;
                this.columnFitUnfitTitle.MaxLength = 100;
                this.columnTempWithdrawDuration.ReadOnly = true;
                this.columnReason.ReadOnly = true;
                this.columnReason.MaxLength = 200;
                this.columnDateOfDeclaringUnfit.ReadOnly = true;
                this.columnDateofissuefitnesscerti.ReadOnly = true;
                this.columnResult.ReadOnly = true;
                this.columnResult.MaxLength = 100;
                this.columnExaminationDate.AllowDBNull = false;
                this.columnExaminationId.AllowDBNull = false;
                this.columnProcessTypeTitle.ReadOnly = true;
                this.columnProcessTypeTitle.MaxLength = 100;
                this.columnWithdrawDuration.ReadOnly = true;
                this.columnSkillTitle.ReadOnly = true;
                this.columnSkillTitle.MaxLength = 100;
                this.columnOrganizationName.AllowDBNull = false;
                this.columnOrganizationName.MaxLength = 300;
                this.columnNatureOfTestNonHazardous.ReadOnly = true;
                this.columnNatureOfTestNonHazardous.MaxLength = 100;
                this.columnCompanyName.MaxLength = 200;
                this.columnFormNo.ReadOnly = true;
                this.columnFormNo.MaxLength = 200;
                this.columnFormTitle.ReadOnly = true;
                this.columnFormTitle.MaxLength = 200;
                this.columnFormDetail.ReadOnly = true;
                this.columnFormDetail.MaxLength = 200;
                this.columnComprehensiveFormNo.ReadOnly = true;
                this.columnComprehensiveFormNo.MaxLength = 4000;
                this.columnComprehensiveFormTitle.ReadOnly = true;
                this.columnComprehensiveFormTitle.MaxLength = 200;
                this.columnComprehensiveFormDetail.ReadOnly = true;
                this.columnComprehensiveFormDetail.MaxLength = 200;
                this.columnEmployeePermanentAddress.ReadOnly = true;
                this.columnEmployeePermanentAddress.MaxLength = 626;
                this.columnEmployeeTemporaryAddress.ReadOnly = true;
                this.columnEmployeeTemporaryAddress.MaxLength = 626;
                this.columnFatherName.ReadOnly = true;
                this.columnFatherName.MaxLength = 100;
                this.columnIdentificationMark1.ReadOnly = true;
                this.columnIdentificationMark1.MaxLength = 100;
                this.columnIdentificationMark2.ReadOnly = true;
                this.columnIdentificationMark2.MaxLength = 100;
                this.columnLastExaminationDate.ReadOnly = true;
                this.columnCompanyAddress.ReadOnly = true;
                this.columnCompanyAddress.MaxLength = 201;
                this.columnEyesightResult.ReadOnly = true;
                this.columnEyesightResult.MaxLength = 1000;
                this.columnNatureoftestsresults.ReadOnly = true;
                this.columnNatureoftestsresults.MaxLength = 1000;
                this.columnTorrivoHazardousProcess.ReadOnly = true;
                this.columnTorrivoHazardousProcess.MaxLength = 100;
                this.columnDangerousProcessOperation.ReadOnly = true;
                this.columnDangerousProcessOperation.MaxLength = 100;
                this.columnNatureofjobOccupation.ReadOnly = true;
                this.columnNatureofjobOccupation.MaxLength = 100;
                this.columnTorrivoNatureoftestsandResults.ReadOnly = true;
                this.columnTorrivoNatureoftestsandResults.MaxLength = 1000;
                this.columnTorrivoSignAndSymptoms.ReadOnly = true;
                this.columnTorrivoSignAndSymptoms.MaxLength = 210;
                this.columnTorrivoFitReason.ReadOnly = true;
                this.columnTorrivoFitReason.MaxLength = 200;
                this.columnTorrivoFitDateOfDeclaringUnfit.ReadOnly = true;
                this.columnTorrivoUnFitReason.ReadOnly = true;
                this.columnTorrivoUnFitReason.MaxLength = 200;
                this.columnTorrivoUnFitDateOfDeclaringUnfit.ReadOnly = true;
                this.columnTorrivowithdrawlDuration.ReadOnly = true;
                this.columnTorrivoRowMaterialUsed.ReadOnly = true;
                this.columnTorrivoRowMaterialUsed.MaxLength = 100;
                this.columnTorrivoOccuption.ReadOnly = true;
                this.columnTorrivoOccuption.MaxLength = 100;
                this.columnContractorOrRegular.ReadOnly = true;
                this.columnContractorOrRegular.MaxLength = 8;
                this.columnSetupFromDate.ReadOnly = true;
                this.columnPreComprehensiveFormNo.ReadOnly = true;
                this.columnPreComprehensiveFormNo.MaxLength = 4000;
                this.columnPreComprehensiveFormTitle.ReadOnly = true;
                this.columnPreComprehensiveFormTitle.MaxLength = 200;
                this.columnPreComprehensiveFormDetail.ReadOnly = true;
                this.columnPreComprehensiveFormDetail.MaxLength = 200;
                this.columnCode.ReadOnly = true;
                this.columnCode.MaxLength = 20;
                this.columnLeftNearVision.ReadOnly = true;
                this.columnLeftNearVision.MaxLength = 200;
                this.columnRightNearVision.ReadOnly = true;
                this.columnRightNearVision.MaxLength = 200;
                this.columnLeftDistantVision.ReadOnly = true;
                this.columnLeftDistantVision.MaxLength = 200;
                this.columnRightDistantVision.ReadOnly = true;
                this.columnRightDistantVision.MaxLength = 200;
                this.columnLeftVessels.ReadOnly = true;
                this.columnLeftVessels.MaxLength = 200;
                this.columnLeftOpticDisc.ReadOnly = true;
                this.columnLeftOpticDisc.MaxLength = 200;
                this.columnLeftPeripheral.ReadOnly = true;
                this.columnLeftPeripheral.MaxLength = 200;
                this.columnLeftMacula.ReadOnly = true;
                this.columnLeftMacula.MaxLength = 200;
                this.columnLeftColorVision.ReadOnly = true;
                this.columnLeftColorVision.MaxLength = 200;
                this.columnRightVessels.ReadOnly = true;
                this.columnRightVessels.MaxLength = 200;
                this.columnRightOpticDisc.ReadOnly = true;
                this.columnRightOpticDisc.MaxLength = 200;
                this.columnRightPeripheral.ReadOnly = true;
                this.columnRightPeripheral.MaxLength = 200;
                this.columnRightMacula.ReadOnly = true;
                this.columnRightMacula.MaxLength = 200;
                this.columnRightColorVision.ReadOnly = true;
                this.columnRightColorVision.MaxLength = 200;
                this.columnAcuityVision.ReadOnly = true;
                this.columnAcuityVision.MaxLength = 200;
                this.columnVisualAcuity.ReadOnly = true;
                this.columnVisualAcuity.MaxLength = 200;
                this.columnContractor.ReadOnly = true;
                this.columnContractor.MaxLength = 300;
            }

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public pRptPeriodicFormRow NewpRptPeriodicFormRow() {
                return ((pRptPeriodicFormRow)(this.NewRow()));
            }

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new pRptPeriodicFormRow(builder);
            }

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(pRptPeriodicFormRow);
            }

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.pRptPeriodicFormRowChanged != null)) {
                    this.pRptPeriodicFormRowChanged(this, new pRptPeriodicFormRowChangeEvent(((pRptPeriodicFormRow)(e.Row)), e.Action));
                }
            }

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.pRptPeriodicFormRowChanging != null)) {
                    this.pRptPeriodicFormRowChanging(this, new pRptPeriodicFormRowChangeEvent(((pRptPeriodicFormRow)(e.Row)), e.Action));
                }
            }

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.pRptPeriodicFormRowDeleted != null)) {
                    this.pRptPeriodicFormRowDeleted(this, new pRptPeriodicFormRowChangeEvent(((pRptPeriodicFormRow)(e.Row)), e.Action));
                }
            }

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.pRptPeriodicFormRowDeleting != null)) {
                    this.pRptPeriodicFormRowDeleting(this, new pRptPeriodicFormRowChangeEvent(((pRptPeriodicFormRow)(e.Row)), e.Action));
                }
            }

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemovepRptPeriodicFormRow(pRptPeriodicFormRow row) {
                this.Rows.Remove(row);
            }
        }
    }
}
