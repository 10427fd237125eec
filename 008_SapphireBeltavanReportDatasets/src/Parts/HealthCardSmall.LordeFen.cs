// The parts of the typed DataSet HealthCardSmall that its pieces use and none of them holds (fields, constructors, row class).
namespace LordeFen.Report.Datasets.ClinicalInformation.Examination {
    public partial class HealthCardSmall {
        private pRptSmallCardMainDataTable tablepRptSmallCardMain;
        public pRptSmallCardMainDataTable pRptSmallCardMain { get { return this.tablepRptSmallCardMain; } }
        public HealthCardSmall() {
            this.BeginInit();
            this.DataSetName = "HealthCardSmall";
            this.tablepRptSmallCardMain = new pRptSmallCardMainDataTable();
            base.Tables.Add(this.tablepRptSmallCardMain);
            this.EndInit();
        }
        public override global::System.Data.DataSet Clone() { HealthCardSmall cln = ((HealthCardSmall)(base.Clone())); cln.tablepRptSmallCardMain = ((pRptSmallCardMainDataTable)(cln.Tables["pRptSmallCardMain"])); if (cln.tablepRptSmallCardMain != null) cln.tablepRptSmallCardMain.InitVars(); return cln; }
        public partial class pRptSmallCardMainDataTable {
            public global::System.Data.DataColumn ExaminationIdColumn { get { return this.columnExaminationId; } }
            public global::System.Data.DataColumn CodeColumn { get { return this.columnCode; } }
            public global::System.Data.DataColumn EmployeeNameColumn { get { return this.columnEmployeeName; } }
            public global::System.Data.DataColumn ExaminationDateColumn { get { return this.columnExaminationDate; } }
            public global::System.Data.DataColumn EmployeeTypeColumn { get { return this.columnEmployeeType; } }
            public global::System.Data.DataColumn RoundNameColumn { get { return this.columnRoundName; } }
            public global::System.Data.DataColumn DepartmentColumn { get { return this.columnDepartment; } }
            public global::System.Data.DataColumn DesignationColumn { get { return this.columnDesignation; } }
            public global::System.Data.DataColumn BloodGroupColumn { get { return this.columnBloodGroup; } }
            public global::System.Data.DataColumn AgeColumn { get { return this.columnAge; } }
            public global::System.Data.DataColumn HeightColumn { get { return this.columnHeight; } }
            public global::System.Data.DataColumn WeightColumn { get { return this.columnWeight; } }
            public global::System.Data.DataColumn BMIColumn { get { return this.columnBMI; } }
            public global::System.Data.DataColumn IdentificationMarkColumn { get { return this.columnIdentificationMark; } }
            public global::System.Data.DataColumn DiagnosisRemarkColumn { get { return this.columnDiagnosisRemark; } }
            public global::System.Data.DataColumn RecommendationEnglishColumn { get { return this.columnRecommendationEnglish; } }
            public global::System.Data.DataColumn DiseaseColumn { get { return this.columnDisease; } }
            public global::System.Data.DataColumn HistoryColumn { get { return this.columnHistory; } }
            public global::System.Data.DataColumn AllergyColumn { get { return this.columnAllergy; } }
            public global::System.Data.DataColumn PerOfFEV1Column { get { return this.columnPerOfFEV1; } }
            public global::System.Data.DataColumn PerOfFEV1ByFVCColumn { get { return this.columnPerOfFEV1ByFVC; } }
            public global::System.Data.DataColumn MVVObservedColumn { get { return this.columnMVVObserved; } }
            public global::System.Data.DataColumn PEFRObservedColumn { get { return this.columnPEFRObserved; } }
            public global::System.Data.DataColumn XrayServiceRemarkColumn { get { return this.columnXrayServiceRemark; } }
            public global::System.Data.DataColumn ColorVisionServiceRemarkColumn { get { return this.columnColorVisionServiceRemark; } }
            public global::System.Data.DataColumn ECGServiceRemarkColumn { get { return this.columnECGServiceRemark; } }
            public global::System.Data.DataColumn bBloodGroupColumn { get { return this.columnbBloodGroup; } }
            public global::System.Data.DataColumn bHBColumn { get { return this.columnbHB; } }
            public global::System.Data.DataColumn bRBCCountColumn { get { return this.columnbRBCCount; } }
            public global::System.Data.DataColumn bHCTColumn { get { return this.columnbHCT; } }
            public global::System.Data.DataColumn bMCVColumn { get { return this.columnbMCV; } }
            public global::System.Data.DataColumn bMCHColumn { get { return this.columnbMCH; } }
            public global::System.Data.DataColumn bTotalCountColumn { get { return this.columnbTotalCount; } }
            public global::System.Data.DataColumn bNEUTROPHILSColumn { get { return this.columnbNEUTROPHILS; } }
            public global::System.Data.DataColumn bLYMPHOCYTESColumn { get { return this.columnbLYMPHOCYTES; } }
            public global::System.Data.DataColumn bEOSINOPHILSColumn { get { return this.columnbEOSINOPHILS; } }
            public global::System.Data.DataColumn bMONOCYTESColumn { get { return this.columnbMONOCYTES; } }
            public global::System.Data.DataColumn bBASOPHILSColumn { get { return this.columnbBASOPHILS; } }
            public global::System.Data.DataColumn bPREMATURECELLSColumn { get { return this.columnbPREMATURECELLS; } }
            public global::System.Data.DataColumn bPLATELETSColumn { get { return this.columnbPLATELETS; } }
            public global::System.Data.DataColumn bSMEARSTUDYColumn { get { return this.columnbSMEARSTUDY; } }
            public global::System.Data.DataColumn bESR1STHOURColumn { get { return this.columnbESR1STHOUR; } }
            public global::System.Data.DataColumn bESR2NDHOURColumn { get { return this.columnbESR2NDHOUR; } }
            public global::System.Data.DataColumn bFBSColumn { get { return this.columnbFBS; } }
            public global::System.Data.DataColumn bFBS1Column { get { return this.columnbFBS1; } }
            public global::System.Data.DataColumn bRBSColumn { get { return this.columnbRBS; } }
            public global::System.Data.DataColumn bFUSColumn { get { return this.columnbFUS; } }
            public global::System.Data.DataColumn bPPUSColumn { get { return this.columnbPPUS; } }
            public global::System.Data.DataColumn bRUSColumn { get { return this.columnbRUS; } }
            public global::System.Data.DataColumn bHBA1CColumn { get { return this.columnbHBA1C; } }
            public global::System.Data.DataColumn bBLOODUREAColumn { get { return this.columnbBLOODUREA; } }
            public global::System.Data.DataColumn bSERUMCREATININEColumn { get { return this.columnbSERUMCREATININE; } }
            public global::System.Data.DataColumn bSERUMELECTROLYTESSODIUMColumn { get { return this.columnbSERUMELECTROLYTESSODIUM; } }
            public global::System.Data.DataColumn bSERUMELECTROLYTESCHLORIDESColumn { get { return this.columnbSERUMELECTROLYTESCHLORIDES; } }
            public global::System.Data.DataColumn bCHOLESTEROLColumn { get { return this.columnbCHOLESTEROL; } }
            public global::System.Data.DataColumn bTRIGLYCERIDEColumn { get { return this.columnbTRIGLYCERIDE; } }
            public global::System.Data.DataColumn bHDLColumn { get { return this.columnbHDL; } }
            public global::System.Data.DataColumn bLDLColumn { get { return this.columnbLDL; } }
            public global::System.Data.DataColumn bVLDLColumn { get { return this.columnbVLDL; } }
            public global::System.Data.DataColumn bLDLHDLRATIOColumn { get { return this.columnbLDLHDLRATIO; } }
            public global::System.Data.DataColumn bCHOLESTEROLEHDLRATIOColumn { get { return this.columnbCHOLESTEROLEHDLRATIO; } }
            public global::System.Data.DataColumn bSGPTColumn { get { return this.columnbSGPT; } }
            public global::System.Data.DataColumn bSGOTColumn { get { return this.columnbSGOT; } }
            public global::System.Data.DataColumn bTOTALBILLIRUBINColumn { get { return this.columnbTOTALBILLIRUBIN; } }
            public global::System.Data.DataColumn bDIRECTBILLIRUBINCONJUGATEDColumn { get { return this.columnbDIRECTBILLIRUBINCONJUGATED; } }
            public global::System.Data.DataColumn bALKALINEPHOSPHATASEColumn { get { return this.columnbALKALINEPHOSPHATASE; } }
            public global::System.Data.DataColumn bTOTALPROTEINColumn { get { return this.columnbTOTALPROTEIN; } }
            public global::System.Data.DataColumn bALBUMINHEPATICColumn { get { return this.columnbALBUMINHEPATIC; } }
            public global::System.Data.DataColumn bGLOBULINECALCULATIONColumn { get { return this.columnbGLOBULINECALCULATION; } }
            public global::System.Data.DataColumn bAGRATIOColumn { get { return this.columnbAGRATIO; } }
            public global::System.Data.DataColumn bGGTColumn { get { return this.columnbGGT; } }
            public global::System.Data.DataColumn bSERUMURICACIDColumn { get { return this.columnbSERUMURICACID; } }
            public global::System.Data.DataColumn bRATESTColumn { get { return this.columnbRATEST; } }
            public global::System.Data.DataColumn bCRPColumn { get { return this.columnbCRP; } }
            public global::System.Data.DataColumn bT3Column { get { return this.columnbT3; } }
            public global::System.Data.DataColumn bT4Column { get { return this.columnbT4; } }
            public global::System.Data.DataColumn bTSHColumn { get { return this.columnbTSH; } }
            public global::System.Data.DataColumn bHIVColumn { get { return this.columnbHIV; } }
            public global::System.Data.DataColumn bVDRLColumn { get { return this.columnbVDRL; } }
            public global::System.Data.DataColumn bWIDALColumn { get { return this.columnbWIDAL; } }
            public global::System.Data.DataColumn bPSAColumn { get { return this.columnbPSA; } }
            public global::System.Data.DataColumn uCOLOURColumn { get { return this.columnuCOLOUR; } }
            public global::System.Data.DataColumn uODOURColumn { get { return this.columnuODOUR; } }
            public global::System.Data.DataColumn uREACTIONURINEColumn { get { return this.columnuREACTIONURINE; } }
            public global::System.Data.DataColumn uAPPEARANCEColumn { get { return this.columnuAPPEARANCE; } }
            public global::System.Data.DataColumn uSPGRAVITYColumn { get { return this.columnuSPGRAVITY; } }
            public global::System.Data.DataColumn uALBUMINURINEColumn { get { return this.columnuALBUMINURINE; } }
            public global::System.Data.DataColumn uSUGARColumn { get { return this.columnuSUGAR; } }
            public global::System.Data.DataColumn uKETONEBODIESColumn { get { return this.columnuKETONEBODIES; } }
            public global::System.Data.DataColumn uBILESALTColumn { get { return this.columnuBILESALT; } }
            public global::System.Data.DataColumn uBILEPIGMENTColumn { get { return this.columnuBILEPIGMENT; } }
            public global::System.Data.DataColumn uPUSCELLSURINEColumn { get { return this.columnuPUSCELLSURINE; } }
            public global::System.Data.DataColumn uREDBLOODCELLSURINEColumn { get { return this.columnuREDBLOODCELLSURINE; } }
            public global::System.Data.DataColumn uEPITHELIALCELLSURINEColumn { get { return this.columnuEPITHELIALCELLSURINE; } }
            public global::System.Data.DataColumn uCRYSTALColumn { get { return this.columnuCRYSTAL; } }
            public global::System.Data.DataColumn uCASTColumn { get { return this.columnuCAST; } }
            public global::System.Data.DataColumn uBACTERIAColumn { get { return this.columnuBACTERIA; } }
            public global::System.Data.DataColumn uTRICHONOMASColumn { get { return this.columnuTRICHONOMAS; } }
            public global::System.Data.DataColumn uAMORPHOUSMATERIALColumn { get { return this.columnuAMORPHOUSMATERIAL; } }
            public global::System.Data.DataColumn uMICROALBUMINURIAColumn { get { return this.columnuMICROALBUMINURIA; } }
            public global::System.Data.DataColumn stCOLORColumn { get { return this.columnstCOLOR; } }
            public global::System.Data.DataColumn stCONSISTANCYColumn { get { return this.columnstCONSISTANCY; } }
            public global::System.Data.DataColumn stREACTIONSTOOLColumn { get { return this.columnstREACTIONSTOOL; } }
            public global::System.Data.DataColumn stMUCOUSColumn { get { return this.columnstMUCOUS; } }
            public global::System.Data.DataColumn stBLOODColumn { get { return this.columnstBLOOD; } }
            public global::System.Data.DataColumn stPARASITESColumn { get { return this.columnstPARASITES; } }
            public global::System.Data.DataColumn stOCCULTBLOODColumn { get { return this.columnstOCCULTBLOOD; } }
            public global::System.Data.DataColumn stREDUCINGSUBSTANCEColumn { get { return this.columnstREDUCINGSUBSTANCE; } }
            public global::System.Data.DataColumn stPUSCELLSSTOOLColumn { get { return this.columnstPUSCELLSSTOOL; } }
            public global::System.Data.DataColumn stREDBLOODCELLSSTOOLColumn { get { return this.columnstREDBLOODCELLSSTOOL; } }
            public global::System.Data.DataColumn stEPITHELIALCELLSSTOOLColumn { get { return this.columnstEPITHELIALCELLSSTOOL; } }
            public global::System.Data.DataColumn stMACROPHAGEColumn { get { return this.columnstMACROPHAGE; } }
            public global::System.Data.DataColumn stFATDROPLETSColumn { get { return this.columnstFATDROPLETS; } }
            public global::System.Data.DataColumn stVEGETABLESColumn { get { return this.columnstVEGETABLES; } }
            public global::System.Data.DataColumn stTROPHOZOITESColumn { get { return this.columnstTROPHOZOITES; } }
            public global::System.Data.DataColumn stCYSTColumn { get { return this.columnstCYST; } }
            public global::System.Data.DataColumn stOVAColumn { get { return this.columnstOVA; } }
            public global::System.Data.DataColumn NVColumn { get { return this.columnNV; } }
            public global::System.Data.DataColumn NVLEFTColumn { get { return this.columnNVLEFT; } }
            public global::System.Data.DataColumn NVRIGHTColumn { get { return this.columnNVRIGHT; } }
            public global::System.Data.DataColumn DVColumn { get { return this.columnDV; } }
            public global::System.Data.DataColumn DVLEFTColumn { get { return this.columnDVLEFT; } }
            public global::System.Data.DataColumn DVRIGHTColumn { get { return this.columnDVRIGHT; } }
            public global::System.Data.DataColumn FUNDUSColumn { get { return this.columnFUNDUS; } }
            public global::System.Data.DataColumn DEPTHPERCEPTIONColumn { get { return this.columnDEPTHPERCEPTION; } }
            public global::System.Data.DataColumn SONOGRAPHYColumn { get { return this.columnSONOGRAPHY; } }
            public global::System.Data.DataColumn MAMMOGRAPHYColumn { get { return this.columnMAMMOGRAPHY; } }
            public global::System.Data.DataColumn ECHOColumn { get { return this.columnECHO; } }
            public global::System.Data.DataColumn TMTColumn { get { return this.columnTMT; } }
            public global::System.Data.DataColumn ANGIOGRAPHYColumn { get { return this.columnANGIOGRAPHY; } }
            public global::System.Data.DataColumn PEPSSMEARColumn { get { return this.columnPEPSSMEAR; } }
            public global::System.Data.DataColumn BloodPressureSystolicColumn { get { return this.columnBloodPressureSystolic; } }
            public global::System.Data.DataColumn BloodPressureDiastolicColumn { get { return this.columnBloodPressureDiastolic; } }
            public pRptSmallCardMainDataTable() { this.TableName = "pRptSmallCardMain"; this.BeginInit(); this.InitClass(); this.EndInit(); }
            internal pRptSmallCardMainDataTable(global::System.Data.DataTable table) { this.TableName = table.TableName; this.InitVars(); }
            private void InitClass() {
                this.columnbPPBS = new global::System.Data.DataColumn("bPPBS", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbPPBS);
                this.columnXrayVal = new global::System.Data.DataColumn("XrayVal", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnXrayVal);
                this.columnECGVal = new global::System.Data.DataColumn("ECGVal", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnECGVal);
                this.columnAcuityVal = new global::System.Data.DataColumn("AcuityVal", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAcuityVal);
                this.columnColorVisionVal = new global::System.Data.DataColumn("ColorVisionVal", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnColorVisionVal);
                this.columnDoctorSignature = new global::System.Data.DataColumn("DoctorSignature", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDoctorSignature);
                this.columnExaminationId = new global::System.Data.DataColumn("ExaminationId", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnExaminationId);
                this.columnCode = new global::System.Data.DataColumn("Code", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCode);
                this.columnEmployeeName = new global::System.Data.DataColumn("EmployeeName", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnEmployeeName);
                this.columnExaminationDate = new global::System.Data.DataColumn("ExaminationDate", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnExaminationDate);
                this.columnEmployeeType = new global::System.Data.DataColumn("EmployeeType", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnEmployeeType);
                this.columnRoundName = new global::System.Data.DataColumn("RoundName", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnRoundName);
                this.columnDepartment = new global::System.Data.DataColumn("Department", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDepartment);
                this.columnDesignation = new global::System.Data.DataColumn("Designation", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDesignation);
                this.columnBloodGroup = new global::System.Data.DataColumn("BloodGroup", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnBloodGroup);
                this.columnAge = new global::System.Data.DataColumn("Age", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAge);
                this.columnHeight = new global::System.Data.DataColumn("Height", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnHeight);
                this.columnWeight = new global::System.Data.DataColumn("Weight", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnWeight);
                this.columnBMI = new global::System.Data.DataColumn("BMI", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnBMI);
                this.columnIdentificationMark = new global::System.Data.DataColumn("IdentificationMark", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnIdentificationMark);
                this.columnDiagnosisRemark = new global::System.Data.DataColumn("DiagnosisRemark", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDiagnosisRemark);
                this.columnRecommendationEnglish = new global::System.Data.DataColumn("RecommendationEnglish", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnRecommendationEnglish);
                this.columnDisease = new global::System.Data.DataColumn("Disease", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDisease);
                this.columnHistory = new global::System.Data.DataColumn("History", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnHistory);
                this.columnAllergy = new global::System.Data.DataColumn("Allergy", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAllergy);
                this.columnPerOfFEV1 = new global::System.Data.DataColumn("PerOfFEV1", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnPerOfFEV1);
                this.columnPerOfFEV1ByFVC = new global::System.Data.DataColumn("PerOfFEV1ByFVC", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnPerOfFEV1ByFVC);
                this.columnMVVObserved = new global::System.Data.DataColumn("MVVObserved", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnMVVObserved);
                this.columnPEFRObserved = new global::System.Data.DataColumn("PEFRObserved", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnPEFRObserved);
                this.columnXrayServiceRemark = new global::System.Data.DataColumn("XrayServiceRemark", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnXrayServiceRemark);
                this.columnColorVisionServiceRemark = new global::System.Data.DataColumn("ColorVisionServiceRemark", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnColorVisionServiceRemark);
                this.columnECGServiceRemark = new global::System.Data.DataColumn("ECGServiceRemark", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnECGServiceRemark);
                this.columnbBloodGroup = new global::System.Data.DataColumn("bBloodGroup", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbBloodGroup);
                this.columnbHB = new global::System.Data.DataColumn("bHB", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbHB);
                this.columnbRBCCount = new global::System.Data.DataColumn("bRBCCount", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbRBCCount);
                this.columnbHCT = new global::System.Data.DataColumn("bHCT", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbHCT);
                this.columnbMCV = new global::System.Data.DataColumn("bMCV", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbMCV);
                this.columnbMCH = new global::System.Data.DataColumn("bMCH", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbMCH);
                this.columnbTotalCount = new global::System.Data.DataColumn("bTotalCount", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbTotalCount);
                this.columnbNEUTROPHILS = new global::System.Data.DataColumn("bNEUTROPHILS", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbNEUTROPHILS);
                this.columnbLYMPHOCYTES = new global::System.Data.DataColumn("bLYMPHOCYTES", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbLYMPHOCYTES);
                this.columnbEOSINOPHILS = new global::System.Data.DataColumn("bEOSINOPHILS", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbEOSINOPHILS);
                this.columnbMONOCYTES = new global::System.Data.DataColumn("bMONOCYTES", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbMONOCYTES);
                this.columnbBASOPHILS = new global::System.Data.DataColumn("bBASOPHILS", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbBASOPHILS);
                this.columnbPREMATURECELLS = new global::System.Data.DataColumn("bPREMATURECELLS", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbPREMATURECELLS);
                this.columnbPLATELETS = new global::System.Data.DataColumn("bPLATELETS", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbPLATELETS);
                this.columnbSMEARSTUDY = new global::System.Data.DataColumn("bSMEARSTUDY", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbSMEARSTUDY);
                this.columnbESR1STHOUR = new global::System.Data.DataColumn("bESR1STHOUR", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbESR1STHOUR);
                this.columnbESR2NDHOUR = new global::System.Data.DataColumn("bESR2NDHOUR", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbESR2NDHOUR);
                this.columnbFBS = new global::System.Data.DataColumn("bFBS", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbFBS);
                this.columnbFBS1 = new global::System.Data.DataColumn("bFBS1", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbFBS1);
                this.columnbRBS = new global::System.Data.DataColumn("bRBS", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbRBS);
                this.columnbFUS = new global::System.Data.DataColumn("bFUS", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbFUS);
                this.columnbPPUS = new global::System.Data.DataColumn("bPPUS", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbPPUS);
                this.columnbRUS = new global::System.Data.DataColumn("bRUS", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbRUS);
                this.columnbHBA1C = new global::System.Data.DataColumn("bHBA1C", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbHBA1C);
                this.columnbBLOODUREA = new global::System.Data.DataColumn("bBLOODUREA", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbBLOODUREA);
                this.columnbSERUMCREATININE = new global::System.Data.DataColumn("bSERUMCREATININE", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbSERUMCREATININE);
                this.columnbSERUMELECTROLYTESSODIUM = new global::System.Data.DataColumn("bSERUMELECTROLYTESSODIUM", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbSERUMELECTROLYTESSODIUM);
                this.columnbSERUMELECTROLYTESCHLORIDES = new global::System.Data.DataColumn("bSERUMELECTROLYTESCHLORIDES", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbSERUMELECTROLYTESCHLORIDES);
                this.columnbCHOLESTEROL = new global::System.Data.DataColumn("bCHOLESTEROL", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbCHOLESTEROL);
                this.columnbTRIGLYCERIDE = new global::System.Data.DataColumn("bTRIGLYCERIDE", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbTRIGLYCERIDE);
                this.columnbHDL = new global::System.Data.DataColumn("bHDL", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbHDL);
                this.columnbLDL = new global::System.Data.DataColumn("bLDL", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbLDL);
                this.columnbVLDL = new global::System.Data.DataColumn("bVLDL", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbVLDL);
                this.columnbLDLHDLRATIO = new global::System.Data.DataColumn("bLDLHDLRATIO", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbLDLHDLRATIO);
                this.columnbCHOLESTEROLEHDLRATIO = new global::System.Data.DataColumn("bCHOLESTEROLEHDLRATIO", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbCHOLESTEROLEHDLRATIO);
                this.columnbSGPT = new global::System.Data.DataColumn("bSGPT", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbSGPT);
                this.columnbSGOT = new global::System.Data.DataColumn("bSGOT", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbSGOT);
                this.columnbTOTALBILLIRUBIN = new global::System.Data.DataColumn("bTOTALBILLIRUBIN", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbTOTALBILLIRUBIN);
                this.columnbDIRECTBILLIRUBINCONJUGATED = new global::System.Data.DataColumn("bDIRECTBILLIRUBINCONJUGATED", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbDIRECTBILLIRUBINCONJUGATED);
                this.columnbALKALINEPHOSPHATASE = new global::System.Data.DataColumn("bALKALINEPHOSPHATASE", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbALKALINEPHOSPHATASE);
                this.columnbTOTALPROTEIN = new global::System.Data.DataColumn("bTOTALPROTEIN", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbTOTALPROTEIN);
                this.columnbALBUMINHEPATIC = new global::System.Data.DataColumn("bALBUMINHEPATIC", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbALBUMINHEPATIC);
                this.columnbGLOBULINECALCULATION = new global::System.Data.DataColumn("bGLOBULINECALCULATION", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbGLOBULINECALCULATION);
                this.columnbAGRATIO = new global::System.Data.DataColumn("bAGRATIO", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbAGRATIO);
                this.columnbGGT = new global::System.Data.DataColumn("bGGT", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbGGT);
                this.columnbSERUMURICACID = new global::System.Data.DataColumn("bSERUMURICACID", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbSERUMURICACID);
                this.columnbRATEST = new global::System.Data.DataColumn("bRATEST", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbRATEST);
                this.columnbCRP = new global::System.Data.DataColumn("bCRP", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbCRP);
                this.columnbT3 = new global::System.Data.DataColumn("bT3", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbT3);
                this.columnbT4 = new global::System.Data.DataColumn("bT4", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbT4);
                this.columnbTSH = new global::System.Data.DataColumn("bTSH", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbTSH);
                this.columnbHIV = new global::System.Data.DataColumn("bHIV", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbHIV);
                this.columnbVDRL = new global::System.Data.DataColumn("bVDRL", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbVDRL);
                this.columnbWIDAL = new global::System.Data.DataColumn("bWIDAL", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbWIDAL);
                this.columnbPSA = new global::System.Data.DataColumn("bPSA", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbPSA);
                this.columnuCOLOUR = new global::System.Data.DataColumn("uCOLOUR", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnuCOLOUR);
                this.columnuODOUR = new global::System.Data.DataColumn("uODOUR", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnuODOUR);
                this.columnuREACTIONURINE = new global::System.Data.DataColumn("uREACTIONURINE", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnuREACTIONURINE);
                this.columnuAPPEARANCE = new global::System.Data.DataColumn("uAPPEARANCE", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnuAPPEARANCE);
                this.columnuSPGRAVITY = new global::System.Data.DataColumn("uSPGRAVITY", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnuSPGRAVITY);
                this.columnuALBUMINURINE = new global::System.Data.DataColumn("uALBUMINURINE", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnuALBUMINURINE);
                this.columnuSUGAR = new global::System.Data.DataColumn("uSUGAR", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnuSUGAR);
                this.columnuKETONEBODIES = new global::System.Data.DataColumn("uKETONEBODIES", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnuKETONEBODIES);
                this.columnuBILESALT = new global::System.Data.DataColumn("uBILESALT", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnuBILESALT);
                this.columnuBILEPIGMENT = new global::System.Data.DataColumn("uBILEPIGMENT", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnuBILEPIGMENT);
                this.columnuPUSCELLSURINE = new global::System.Data.DataColumn("uPUSCELLSURINE", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnuPUSCELLSURINE);
                this.columnuREDBLOODCELLSURINE = new global::System.Data.DataColumn("uREDBLOODCELLSURINE", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnuREDBLOODCELLSURINE);
                this.columnuEPITHELIALCELLSURINE = new global::System.Data.DataColumn("uEPITHELIALCELLSURINE", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnuEPITHELIALCELLSURINE);
                this.columnuCRYSTAL = new global::System.Data.DataColumn("uCRYSTAL", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnuCRYSTAL);
                this.columnuCAST = new global::System.Data.DataColumn("uCAST", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnuCAST);
                this.columnuBACTERIA = new global::System.Data.DataColumn("uBACTERIA", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnuBACTERIA);
                this.columnuTRICHONOMAS = new global::System.Data.DataColumn("uTRICHONOMAS", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnuTRICHONOMAS);
                this.columnuAMORPHOUSMATERIAL = new global::System.Data.DataColumn("uAMORPHOUSMATERIAL", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnuAMORPHOUSMATERIAL);
                this.columnuMICROALBUMINURIA = new global::System.Data.DataColumn("uMICROALBUMINURIA", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnuMICROALBUMINURIA);
                this.columnstCOLOR = new global::System.Data.DataColumn("stCOLOR", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnstCOLOR);
                this.columnstCONSISTANCY = new global::System.Data.DataColumn("stCONSISTANCY", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnstCONSISTANCY);
                this.columnstREACTIONSTOOL = new global::System.Data.DataColumn("stREACTIONSTOOL", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnstREACTIONSTOOL);
                this.columnstMUCOUS = new global::System.Data.DataColumn("stMUCOUS", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnstMUCOUS);
                this.columnstBLOOD = new global::System.Data.DataColumn("stBLOOD", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnstBLOOD);
                this.columnstPARASITES = new global::System.Data.DataColumn("stPARASITES", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnstPARASITES);
                this.columnstOCCULTBLOOD = new global::System.Data.DataColumn("stOCCULTBLOOD", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnstOCCULTBLOOD);
                this.columnstREDUCINGSUBSTANCE = new global::System.Data.DataColumn("stREDUCINGSUBSTANCE", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnstREDUCINGSUBSTANCE);
                this.columnstPUSCELLSSTOOL = new global::System.Data.DataColumn("stPUSCELLSSTOOL", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnstPUSCELLSSTOOL);
                this.columnstREDBLOODCELLSSTOOL = new global::System.Data.DataColumn("stREDBLOODCELLSSTOOL", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnstREDBLOODCELLSSTOOL);
                this.columnstEPITHELIALCELLSSTOOL = new global::System.Data.DataColumn("stEPITHELIALCELLSSTOOL", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnstEPITHELIALCELLSSTOOL);
                this.columnstMACROPHAGE = new global::System.Data.DataColumn("stMACROPHAGE", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnstMACROPHAGE);
                this.columnstFATDROPLETS = new global::System.Data.DataColumn("stFATDROPLETS", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnstFATDROPLETS);
                this.columnstVEGETABLES = new global::System.Data.DataColumn("stVEGETABLES", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnstVEGETABLES);
                this.columnstTROPHOZOITES = new global::System.Data.DataColumn("stTROPHOZOITES", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnstTROPHOZOITES);
                this.columnstCYST = new global::System.Data.DataColumn("stCYST", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnstCYST);
                this.columnstOVA = new global::System.Data.DataColumn("stOVA", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnstOVA);
                this.columnNV = new global::System.Data.DataColumn("NV", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnNV);
                this.columnNVLEFT = new global::System.Data.DataColumn("NVLEFT", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnNVLEFT);
                this.columnNVRIGHT = new global::System.Data.DataColumn("NVRIGHT", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnNVRIGHT);
                this.columnDV = new global::System.Data.DataColumn("DV", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDV);
                this.columnDVLEFT = new global::System.Data.DataColumn("DVLEFT", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDVLEFT);
                this.columnDVRIGHT = new global::System.Data.DataColumn("DVRIGHT", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDVRIGHT);
                this.columnFUNDUS = new global::System.Data.DataColumn("FUNDUS", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnFUNDUS);
                this.columnDEPTHPERCEPTION = new global::System.Data.DataColumn("DEPTHPERCEPTION", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDEPTHPERCEPTION);
                this.columnSONOGRAPHY = new global::System.Data.DataColumn("SONOGRAPHY", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnSONOGRAPHY);
                this.columnMAMMOGRAPHY = new global::System.Data.DataColumn("MAMMOGRAPHY", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnMAMMOGRAPHY);
                this.columnECHO = new global::System.Data.DataColumn("ECHO", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnECHO);
                this.columnTMT = new global::System.Data.DataColumn("TMT", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTMT);
                this.columnANGIOGRAPHY = new global::System.Data.DataColumn("ANGIOGRAPHY", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnANGIOGRAPHY);
                this.columnPEPSSMEAR = new global::System.Data.DataColumn("PEPSSMEAR", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnPEPSSMEAR);
                this.columnBloodPressureSystolic = new global::System.Data.DataColumn("BloodPressureSystolic", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnBloodPressureSystolic);
                this.columnBloodPressureDiastolic = new global::System.Data.DataColumn("BloodPressureDiastolic", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnBloodPressureDiastolic);
            }
            public pRptSmallCardMainRow NewpRptSmallCardMainRow() { return ((pRptSmallCardMainRow)(this.NewRow())); }
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) { return new pRptSmallCardMainRow(builder); }
            protected override global::System.Type GetRowType() { return typeof(pRptSmallCardMainRow); }
        }
        public partial class pRptSmallCardMainRow : global::System.Data.DataRow {
            private pRptSmallCardMainDataTable tablepRptSmallCardMain;
            internal pRptSmallCardMainRow(global::System.Data.DataRowBuilder rb) : base(rb) { this.tablepRptSmallCardMain = ((pRptSmallCardMainDataTable)(this.Table)); }
        }
        public delegate void pRptSmallCardMainRowChangeEventHandler(object sender, pRptSmallCardMainRowChangeEvent e);
        public class pRptSmallCardMainRowChangeEvent : global::System.EventArgs {
            public pRptSmallCardMainRowChangeEvent(pRptSmallCardMainRow row, global::System.Data.DataRowAction action) { this.Row = row; this.Action = action; }
            public pRptSmallCardMainRow Row { get; private set; }
            public global::System.Data.DataRowAction Action { get; private set; }
        }
    }
}
