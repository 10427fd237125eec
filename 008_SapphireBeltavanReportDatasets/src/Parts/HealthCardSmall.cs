// The parts of the typed DataSet HealthCardSmall that its pieces use and none of them holds (fields, constructors, row class).
namespace Sapphire.Beltavan.Report.Datasets.ClinicalInformation.Examination {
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
            private global::System.Data.DataColumn columnExaminationId;
            private global::System.Data.DataColumn columnCode;
            private global::System.Data.DataColumn columnEmployeeName;
            private global::System.Data.DataColumn columnExaminationDate;
            private global::System.Data.DataColumn columnEmployeeType;
            private global::System.Data.DataColumn columnRoundName;
            private global::System.Data.DataColumn columnDepartment;
            private global::System.Data.DataColumn columnDesignation;
            private global::System.Data.DataColumn columnBloodGroup;
            private global::System.Data.DataColumn columnAge;
            private global::System.Data.DataColumn columnHeight;
            private global::System.Data.DataColumn columnWeight;
            private global::System.Data.DataColumn columnBMI;
            private global::System.Data.DataColumn columnIdentificationMark;
            private global::System.Data.DataColumn columnDiagnosisRemark;
            private global::System.Data.DataColumn columnRecommendationEnglish;
            private global::System.Data.DataColumn columnDisease;
            private global::System.Data.DataColumn columnHistory;
            private global::System.Data.DataColumn columnAllergy;
            private global::System.Data.DataColumn columnPerOfFEV1;
            private global::System.Data.DataColumn columnPerOfFEV1ByFVC;
            private global::System.Data.DataColumn columnMVVObserved;
            private global::System.Data.DataColumn columnPEFRObserved;
            private global::System.Data.DataColumn columnXrayServiceRemark;
            private global::System.Data.DataColumn columnColorVisionServiceRemark;
            private global::System.Data.DataColumn columnECGServiceRemark;
            private global::System.Data.DataColumn columnbBloodGroup;
            private global::System.Data.DataColumn columnbHB;
            private global::System.Data.DataColumn columnbRBCCount;
            private global::System.Data.DataColumn columnbHCT;
            private global::System.Data.DataColumn columnbMCV;
            private global::System.Data.DataColumn columnbMCH;
            private global::System.Data.DataColumn columnbTotalCount;
            private global::System.Data.DataColumn columnbNEUTROPHILS;
            private global::System.Data.DataColumn columnbLYMPHOCYTES;
            private global::System.Data.DataColumn columnbEOSINOPHILS;
            private global::System.Data.DataColumn columnbMONOCYTES;
            private global::System.Data.DataColumn columnbBASOPHILS;
            private global::System.Data.DataColumn columnbPREMATURECELLS;
            private global::System.Data.DataColumn columnbPLATELETS;
            private global::System.Data.DataColumn columnbSMEARSTUDY;
            private global::System.Data.DataColumn columnbESR1STHOUR;
            private global::System.Data.DataColumn columnbESR2NDHOUR;
            private global::System.Data.DataColumn columnbFBS;
            private global::System.Data.DataColumn columnbFBS1;
            private global::System.Data.DataColumn columnbRBS;
            private global::System.Data.DataColumn columnbFUS;
            private global::System.Data.DataColumn columnbPPUS;
            private global::System.Data.DataColumn columnbRUS;
            private global::System.Data.DataColumn columnbHBA1C;
            private global::System.Data.DataColumn columnbBLOODUREA;
            private global::System.Data.DataColumn columnbSERUMCREATININE;
            private global::System.Data.DataColumn columnbSERUMELECTROLYTESSODIUM;
            private global::System.Data.DataColumn columnbSERUMELECTROLYTESCHLORIDES;
            private global::System.Data.DataColumn columnbCHOLESTEROL;
            private global::System.Data.DataColumn columnbTRIGLYCERIDE;
            private global::System.Data.DataColumn columnbHDL;
            private global::System.Data.DataColumn columnbLDL;
            private global::System.Data.DataColumn columnbVLDL;
            private global::System.Data.DataColumn columnbLDLHDLRATIO;
            private global::System.Data.DataColumn columnbCHOLESTEROLEHDLRATIO;
            private global::System.Data.DataColumn columnbSGPT;
            private global::System.Data.DataColumn columnbSGOT;
            private global::System.Data.DataColumn columnbTOTALBILLIRUBIN;
            private global::System.Data.DataColumn columnbDIRECTBILLIRUBINCONJUGATED;
            private global::System.Data.DataColumn columnbALKALINEPHOSPHATASE;
            private global::System.Data.DataColumn columnbTOTALPROTEIN;
            private global::System.Data.DataColumn columnbALBUMINHEPATIC;
            private global::System.Data.DataColumn columnbGLOBULINECALCULATION;
            private global::System.Data.DataColumn columnbAGRATIO;
            private global::System.Data.DataColumn columnbGGT;
            private global::System.Data.DataColumn columnbSERUMURICACID;
            private global::System.Data.DataColumn columnbRATEST;
            private global::System.Data.DataColumn columnbCRP;
            private global::System.Data.DataColumn columnbT3;
            private global::System.Data.DataColumn columnbT4;
            private global::System.Data.DataColumn columnbTSH;
            private global::System.Data.DataColumn columnbHIV;
            private global::System.Data.DataColumn columnbVDRL;
            private global::System.Data.DataColumn columnbWIDAL;
            private global::System.Data.DataColumn columnbPSA;
            private global::System.Data.DataColumn columnuCOLOUR;
            private global::System.Data.DataColumn columnuODOUR;
            private global::System.Data.DataColumn columnuREACTIONURINE;
            private global::System.Data.DataColumn columnuAPPEARANCE;
            private global::System.Data.DataColumn columnuSPGRAVITY;
            private global::System.Data.DataColumn columnuALBUMINURINE;
            private global::System.Data.DataColumn columnuSUGAR;
            private global::System.Data.DataColumn columnuKETONEBODIES;
            private global::System.Data.DataColumn columnuBILESALT;
            private global::System.Data.DataColumn columnuBILEPIGMENT;
            private global::System.Data.DataColumn columnuPUSCELLSURINE;
            private global::System.Data.DataColumn columnuREDBLOODCELLSURINE;
            private global::System.Data.DataColumn columnuEPITHELIALCELLSURINE;
            private global::System.Data.DataColumn columnuCRYSTAL;
            private global::System.Data.DataColumn columnuCAST;
            private global::System.Data.DataColumn columnuBACTERIA;
            private global::System.Data.DataColumn columnuTRICHONOMAS;
            private global::System.Data.DataColumn columnuAMORPHOUSMATERIAL;
            private global::System.Data.DataColumn columnuMICROALBUMINURIA;
            private global::System.Data.DataColumn columnstCOLOR;
            private global::System.Data.DataColumn columnstCONSISTANCY;
            private global::System.Data.DataColumn columnstREACTIONSTOOL;
            private global::System.Data.DataColumn columnstMUCOUS;
            private global::System.Data.DataColumn columnstBLOOD;
            private global::System.Data.DataColumn columnstPARASITES;
            private global::System.Data.DataColumn columnstOCCULTBLOOD;
            private global::System.Data.DataColumn columnstREDUCINGSUBSTANCE;
            private global::System.Data.DataColumn columnstPUSCELLSSTOOL;
            private global::System.Data.DataColumn columnstREDBLOODCELLSSTOOL;
            private global::System.Data.DataColumn columnstEPITHELIALCELLSSTOOL;
            private global::System.Data.DataColumn columnstMACROPHAGE;
            private global::System.Data.DataColumn columnstFATDROPLETS;
            private global::System.Data.DataColumn columnstVEGETABLES;
            private global::System.Data.DataColumn columnstTROPHOZOITES;
            private global::System.Data.DataColumn columnstCYST;
            private global::System.Data.DataColumn columnstOVA;
            private global::System.Data.DataColumn columnNV;
            private global::System.Data.DataColumn columnNVLEFT;
            private global::System.Data.DataColumn columnNVRIGHT;
            private global::System.Data.DataColumn columnDV;
            private global::System.Data.DataColumn columnDVLEFT;
            private global::System.Data.DataColumn columnDVRIGHT;
            private global::System.Data.DataColumn columnFUNDUS;
            private global::System.Data.DataColumn columnDEPTHPERCEPTION;
            private global::System.Data.DataColumn columnSONOGRAPHY;
            private global::System.Data.DataColumn columnMAMMOGRAPHY;
            private global::System.Data.DataColumn columnECHO;
            private global::System.Data.DataColumn columnTMT;
            private global::System.Data.DataColumn columnANGIOGRAPHY;
            private global::System.Data.DataColumn columnPEPSSMEAR;
            private global::System.Data.DataColumn columnBloodPressureSystolic;
            private global::System.Data.DataColumn columnBloodPressureDiastolic;
            private global::System.Data.DataColumn columnbPPBS;
            private global::System.Data.DataColumn columnXrayVal;
            private global::System.Data.DataColumn columnECGVal;
            private global::System.Data.DataColumn columnAcuityVal;
            private global::System.Data.DataColumn columnColorVisionVal;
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
            public pRptSmallCardMainDataTable() { this.TableName = "pRptSmallCardMain"; this.BeginInit(); this.InitClass(); this.EndInit(); }
            internal pRptSmallCardMainDataTable(global::System.Data.DataTable table) { this.TableName = table.TableName; this.InitVars(); }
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
