-- Seed rows for a newly created WELVEBEX database (loaded once, right after the schema is created).

-- Staff user (signs in with the user name)
INSERT INTO "MST_Users" ("UserName", "ContactName", "Active") VALUES ('admin', 'Revenue Staff', true);

-- Lookups
INSERT INTO "TaxPayer_Types" ("TaxPayerTypeName", "Active") VALUES ('Individual', true), ('Company', true), ('Government', true), ('Special', true);
INSERT INTO "Asset_Types" ("AssetTypeName", "Active") VALUES ('Building', true), ('Vehicle', true), ('Business', true), ('Land', true);

-- Taxpayers (sign in with the RIN)
INSERT INTO "Companies" ("CompanyRIN", "CompanyName", "TIN", "MobileNumber1", "EmailAddress1", "TaxPayerTypeID", "ContactAddress", "CACRegistrationNumber", "Active", "CreatedDate")
VALUES ('CMP0000001', 'Harbour Trading Ltd', 'TIN-10001', '08030000001', 'accounts@harbourtrading.test', 2, '12 Seaview Road', 'RC100001', true, now());
INSERT INTO "Individuals" ("IndividualRIN", "FirstName", "LastName", "TIN", "MobileNumber1", "EmailAddress1", "TaxPayerTypeID", "ContactAddress", "DOB", "Active", "CreatedDate")
VALUES ('IND0000001', 'Amaka', 'Okafor', 'TIN-20001', '08030000002', 'amaka.okafor@mail.test', 1, '4 Palm Close', '1985-03-14', true, now());

-- SFTP data submission types
INSERT INTO "SFTP_DataSubmissionType" ("DataSubmissionTypeName", "Active") VALUES ('PAYE Schedule', true), ('Withholding Tax Schedule', true), ('Direct Assessment Returns', true), ('Retired Type', false);

-- ============================================================================
-- Taxpayer panels (CorporatePanel, IndividualPanel)
-- ============================================================================

-- Lookups of the profile forms
INSERT INTO "Tax_Offices" ("TaxOfficeName", "Active") VALUES ('Northgate Tax Office', true), ('Seaview Tax Office', true), ('Closed Tax Office', false);
INSERT INTO "Economic_Activities" ("EconomicActivitiesName", "TaxPayerTypeID", "Active") VALUES ('Trading', 2, true), ('Manufacturing', 2, true), ('Salary Earner', 1, true), ('Self Employed', 1, true);
INSERT INTO "Notification_Method" ("NotificationMethodName", "Active") VALUES ('Email', true), ('SMS', true);
INSERT INTO "Gender" ("GenderName", "Active") VALUES ('Male', true), ('Female', true);
INSERT INTO "Title" ("TitleName", "GenderID", "Active") VALUES ('Mr', 1, true), ('Mrs', 2, true), ('Ms', 2, true);
INSERT INTO "MaritalStatus" ("MaritalStatusName", "Active") VALUES ('Single', true), ('Married', true);
INSERT INTO "Nationality" ("NationalityName", "Active") VALUES ('Nigerian', true), ('Ghanaian', true);

-- Lookups of the assets
INSERT INTO "LGA" ("LGAName", "Active") VALUES ('Northgate', true), ('Parkside', true);
INSERT INTO "Town" ("TownName", "Active") VALUES ('Cedarwood', true), ('Seaview', true);
INSERT INTO "Ward" ("WardName", "LGAID", "Active") VALUES ('Ward A', 1, true), ('Ward B', 2, true);
INSERT INTO "Size" ("SizeName", "Active") VALUES ('Small', true), ('Medium', true), ('Large', true);
INSERT INTO "Business_Types" ("BusinessTypeName", "Active") VALUES ('Retail', true), ('Manufacturing', true);
INSERT INTO "Business_Category" ("BusinessCategoryName", "BusinessTypeID", "Active") VALUES ('General Trade', 1, true), ('Factory', 2, true);
INSERT INTO "Business_Sector" ("BusinessSectorName", "BusinessTypeID", "BusinessCategoryID", "Active") VALUES ('Consumer Goods', 1, 1, true), ('Food Processing', 2, 2, true);
INSERT INTO "Business_SubSector" ("BusinessSubSectorName", "BusinessSectorID", "Active") VALUES ('Groceries', 1, true), ('Bakery', 2, true);
INSERT INTO "Business_Structure" ("BusinessStructureName", "BusinessTypeID", "Active") VALUES ('Limited Liability', 1, true), ('Sole Proprietor', 1, true);
INSERT INTO "Business_Operation" ("BusinessOperationName", "BusinessTypeID", "Active") VALUES ('Wholesale', 1, true), ('Production', 2, true);
INSERT INTO "Land_Purpose" ("LandPurposeName", "Active") VALUES ('Residential', true), ('Commercial', true);
INSERT INTO "Land_Function" ("LandFunctionName", "LandPurposeID", "Active") VALUES ('Dwelling', 1, true), ('Shop', 2, true);
INSERT INTO "Land_Development" ("LandDevelopmentName", "Active") VALUES ('Developed', true), ('Undeveloped', true);
INSERT INTO "Land_Ownership" ("LandOwnershipName", "Active") VALUES ('Freehold', true), ('Leasehold', true);
INSERT INTO "Land_StreetCondition" ("LandStreetConditionName", "Active") VALUES ('Tarred', true), ('Untarred', true);
INSERT INTO "Vehicle_Types" ("VehicleTypeName", "Active") VALUES ('Car', true), ('Truck', true);
INSERT INTO "Vehicle_SubTypes" ("VehicleSubTypeName", "VehicleTypeID", "Active") VALUES ('Saloon', 1, true), ('Tipper', 2, true);
INSERT INTO "Vehicle_Purpose" ("VehiclePurposeName", "Active") VALUES ('Private', true), ('Commercial', true);
INSERT INTO "Vehicle_Function" ("VehicleFunctionName", "VehiclePurposeID", "Active") VALUES ('Personal Use', 1, true), ('Haulage', 2, true);
INSERT INTO "Vehicle_Ownership" ("VehicleOwnershipName", "Active") VALUES ('Owned', true), ('Leased', true);
INSERT INTO "Building_Types" ("BuildingTypeName", "Active") VALUES ('Bungalow', true), ('Duplex', true), ('Office Block', true);
INSERT INTO "Building_Completion" ("BuildingCompletionName", "Active") VALUES ('Completed', true), ('Under Construction', true);
INSERT INTO "Building_Purpose" ("BuildingPurposeName", "Active") VALUES ('Residential', true), ('Commercial', true);
INSERT INTO "Building_Ownership" ("BuildingOwnershipName", "Active") VALUES ('Owner Occupied', true), ('Rented', true);
INSERT INTO "Unit_Purpose" ("UnitPurposeName", "Active") VALUES ('Residential', true), ('Office', true);
INSERT INTO "Unit_Function" ("UnitFunctionName", "Active") VALUES ('Flat', true), ('Shop', true);
INSERT INTO "Unit_Occupancy" ("UnitOccupancyName", "Active") VALUES ('Occupied', true), ('Vacant', true);
-- roles 1-4: company owner of building, vehicle, business, land; roles 5-8: the same for an individual
INSERT INTO "TaxPayer_Roles" ("TaxPayerRoleName", "TaxPayerTypeID", "AssetTypeID", "Active") VALUES
('Property Owner', 2, 1, true), ('Vehicle Owner', 2, 2, true), ('Business Owner', 2, 3, true), ('Land Owner', 2, 4, true),
('Property Owner', 1, 1, true), ('Vehicle Owner', 1, 2, true), ('Business Owner', 1, 3, true), ('Land Owner', 1, 4, true);

-- Lookups of the bills (ids as in EnumList: SettlementStatus 1-4, SettlementMethod.PoA = 7)
INSERT INTO "Settlement_Status" ("SettlementStatusName", "Active") VALUES ('Pending', true), ('Part Paid', true), ('Paid', true), ('Unsettled', true);
INSERT INTO "Settlement_Method" ("SettlementMethodName", "Active") VALUES ('Cash', true), ('Bank Transfer', true), ('Cheque', true), ('POS', true), ('Online Payment', true), ('Direct Debit', true), ('Payment On Account', true);
INSERT INTO "Computation" ("ComputationName", "Active") VALUES ('Fixed Amount', true), ('Percentage', true);
INSERT INTO "MDA_Services" ("MDAServiceCode", "MDAServiceName", "TaxYear", "Active") VALUES ('MDA001', 'Certificate of Occupancy Processing', 2024, true), ('MDA002', 'Signage Permit', 2024, true);
INSERT INTO "MDA_Service_Items" ("MDAServiceID", "MDAServiceItemReferenceNo", "MDAServiceItemName", "ComputationID", "ServiceAmount", "Percentage", "Active") VALUES
(1, 'ITM001', 'Processing Fee', 1, 25000, 0, true), (1, 'ITM002', 'Survey Fee', 1, 15000, 0, true), (2, 'ITM003', 'Signage Fee', 1, 10000, 0, true);
INSERT INTO "Assessment_Rules" ("AssessmentRuleCode", "AssessmentRuleName", "TaxYear", "Active") VALUES ('LUC2024', 'Land Use Charge 2024', 2024, true), ('DA2024', 'Direct Assessment 2024', 2024, true);

-- A second company (its own assets and bills show that lists are per taxpayer)
INSERT INTO "Companies" ("CompanyRIN", "CompanyName", "TIN", "MobileNumber1", "EmailAddress1", "TaxOfficeID", "TaxPayerTypeID", "EconomicActivitiesID", "NotificationMethodID", "ContactAddress", "CACRegistrationNumber", "Active", "CreatedDate")
VALUES ('CMP0000002', 'Delta Foods Ltd', 'TIN-10002', '08030000003', 'info@deltafoods.test', 2, 2, 2, 1, '7 Creek Road', 'RC100002', true, now());

-- Assets: 1 = company 1, 2 = individual 1, 3 = company 2
INSERT INTO "Buildings" ("BuildingRIN", "BuildingTagNumber", "BuildingName", "BuildingNumber", "StreetName", "OffStreetName", "TownID", "LGAID", "WardID", "AssetTypeID", "BuildingTypeID", "BuildingCompletionID", "BuildingPurposeID", "BuildingOwnershipID", "NoOfUnits", "Latitude", "Longitude", "Active") VALUES
('BLD0000001', 'TAG-001', 'Harbour House', '12', 'Seaview Road', 'Quay Lane', 2, 2, 2, 1, 3, 1, 2, 1, 2, '11.4500', '21.3900', true),
('BLD0000002', 'TAG-002', 'Okafor Residence', '4', 'Palm Close', NULL, 1, 1, 1, 1, 1, 1, 1, 1, 1, '11.6000', '21.3500', true),
('BLD0000003', 'TAG-003', 'Delta Plaza', '7', 'Creek Road', NULL, 2, 2, 2, 1, 3, 1, 2, 2, 4, '11.4400', '21.4000', true);
INSERT INTO "Businesses" ("BusinessRIN", "AssetTypeID", "BusinessTypeID", "BusinessName", "LGAID", "BusinessCategoryID", "BusinessSectorID", "BusinessSubSectorID", "BusinessStructureID", "BusinessOperationID", "SizeID", "ContactName", "BusinessAddress", "BusinessNumber", "Active") VALUES
('BUS0000001', 3, 1, 'Harbour Trading Store', 2, 1, 1, 1, 1, 1, 2, 'Tunde Bello', '12 Seaview Road', '01-2700001', true),
('BUS0000002', 3, 1, 'Amaka Tailoring', 1, 1, 1, 1, 2, 1, 1, 'Amaka Okafor', '4 Palm Close', '01-2700002', true),
('BUS0000003', 3, 2, 'Delta Bakery', 2, 2, 2, 2, 1, 2, 3, 'Musa Ali', '7 Creek Road', '01-2700003', true);
INSERT INTO "Lands" ("LandRIN", "PlotNumber", "StreetName", "TownID", "LGAID", "WardID", "AssetTypeID", "LandSize_Length", "LandSize_Width", "C_OF_O_Ref", "LandPurposeID", "LandFunctionID", "LandOwnershipID", "LandDevelopmentID", "LandStreetConditionID", "Latitude", "Longitude", "ValueOfLand", "Neighborhood", "LandOccupier", "Active") VALUES
('LND0000001', 'PLT-101', 'Seaview Road', 2, 2, 2, 4, '60', '30', 'CFO-101', 2, 2, 1, 1, 1, '11.4510', '21.3910', 25000000, 'Seaview', 'Harbour Trading Ltd', true),
('LND0000002', 'PLT-202', 'Palm Close', 1, 1, 1, 4, '30', '18', 'CFO-202', 1, 1, 1, 1, 2, '11.6010', '21.3510', 9000000, 'Cedarwood', 'Amaka Okafor', true),
('LND0000003', 'PLT-303', 'Creek Road', 2, 2, 2, 4, '50', '40', 'CFO-303', 2, 2, 2, 1, 1, '11.4410', '21.4010', 30000000, 'Seaview', 'Delta Foods Ltd', true);
INSERT INTO "Vehicles" ("VehicleRIN", "VehicleRegNumber", "VIN", "AssetTypeID", "VehicleTypeID", "VehicleSubTypeID", "LGAID", "VehiclePurposeID", "VehicleFunctionID", "VehicleOwnershipID", "VehicleDescription", "Active") VALUES
('VHC0000001', 'WLX-101-AA', 'VIN0000000000001', 2, 2, 2, 2, 2, 2, 1, 'Harbour delivery truck', true),
('VHC0000002', 'WLX-202-BB', 'VIN0000000000002', 2, 1, 1, 1, 1, 1, 1, 'Okafor family saloon', true),
('VHC0000003', 'WLX-303-CC', 'VIN0000000000003', 2, 2, 2, 2, 2, 2, 2, 'Delta bread van', true);

-- Assets for the pick-list searches: 7 active matches of every search field and one inactive
INSERT INTO "Buildings" ("BuildingRIN", "BuildingName", "StreetName", "AssetTypeID", "Active")
SELECT 'BLDA0000' || n, 'Cedarwood Tower ' || n, 'Cedarwood Avenue', 1, n <= 7 FROM generate_series(1, 8) AS n;
INSERT INTO "Businesses" ("BusinessRIN", "BusinessName", "BusinessAddress", "AssetTypeID", "Active")
SELECT 'BUSA0000' || n, 'Cedarwood Traders ' || n, 'Cedarwood Avenue', 3, n <= 7 FROM generate_series(1, 8) AS n;
INSERT INTO "Lands" ("LandRIN", "PlotNumber", "LandOccupier", "AssetTypeID", "Active")
SELECT 'LNDA0000' || n, 'CDW-' || n, 'Cedarwood Occupier', 4, n <= 7 FROM generate_series(1, 8) AS n;
INSERT INTO "Vehicles" ("VehicleRIN", "VehicleRegNumber", "VehicleDescription", "AssetTypeID", "Active")
SELECT 'VHCA0000' || n, 'CDW-' || n || '-VV', 'Cedarwood Fleet Van', 2, n <= 7 FROM generate_series(1, 8) AS n;

-- Asset owners (MAP_TaxPayer_Asset)
INSERT INTO "MAP_TaxPayer_Asset" ("TaxPayerID", "TaxPayerTypeID", "AssetID", "AssetTypeID", "TaxPayerRoleID", "Active", "CreatedDate") VALUES
(1, 2, 1, 1, 1, true, now()), (1, 2, 1, 2, 2, true, now()), (1, 2, 1, 3, 3, true, now()), (1, 2, 1, 4, 4, true, now()),
(1, 1, 2, 1, 5, true, now()), (1, 1, 2, 2, 6, true, now()), (1, 1, 2, 3, 7, true, now()), (1, 1, 2, 4, 8, true, now()),
(2, 2, 3, 1, 1, true, now()), (2, 2, 3, 2, 2, true, now()), (2, 2, 3, 3, 3, true, now()), (2, 2, 3, 4, 4, true, now());

-- Units of Harbour House
INSERT INTO "Building_BuildingUnit" ("UnitNumber", "UnitPurposeID", "UnitFunctionID", "UnitOccupancyID", "SizeID", "Active") VALUES
('Unit 1A', 2, 2, 1, 2, true), ('Unit 1B', 2, 2, 2, 1, true), ('Flat 2', 1, 1, 1, 1, true);
INSERT INTO "MAP_Building_BuildingUnit" ("BuildingID", "BuildingUnitID", "CreatedDate") VALUES (1, 1, now()), (1, 2, now()), (2, 3, now());

-- Bills: assessments dated in March 2024, service bills in May 2024 (1 = company 1, 2 = individual 1, 3 = company 2)
INSERT INTO "Assessments" ("AssessmentRefNo", "TaxPayerID", "TaxPayerTypeID", "AssessmentDate", "AssessmentAmount", "AssessmentNotes", "SettlementDueDate", "SettlementStatusID", "Active", "CreatedDate") VALUES
('AB00000001', 1, 2, '2024-03-15', 150000, 'Land use charge for PLT-101', '2024-06-30', 2, true, now()),
('AB00000002', 1, 1, '2024-03-20', 80000, 'Land use charge for PLT-202', '2024-06-30', 1, true, now()),
('AB00000003', 2, 2, '2024-03-18', 200000, 'Land use charge for PLT-303', '2024-06-30', 1, true, now());
INSERT INTO "MAP_Assessment_AssessmentRule" ("AssessmentID", "AssetTypeID", "AssetID", "AssessmentRuleID", "AssessmentRuleAmount", "TaxYear", "CreatedDate") VALUES
(1, 4, 1, 1, 150000, 2024, now()), (2, 4, 2, 1, 80000, 2024, now()), (3, 4, 3, 1, 200000, 2024, now());
INSERT INTO "ServiceBills" ("ServiceBillRefNo", "TaxPayerID", "TaxPayerTypeID", "ServiceBillAmount", "ServiceBillDate", "Notes", "SettlementDueDate", "SettlementStatusID", "Active", "CreatedDate") VALUES
('SB00000001', 1, 2, 40000, '2024-05-10', 'C of O processing for PLT-101', '2024-07-31', 1, true, now()),
('SB00000002', 1, 1, 10000, '2024-05-12', 'Signage for Amaka Tailoring', '2024-07-31', 3, true, now()),
('SB00000003', 2, 2, 10000, '2024-05-14', 'Signage for Delta Bakery', '2024-07-31', 1, true, now());
INSERT INTO "MAP_ServiceBill_MDAService" ("ServiceBillID", "MDAServiceID", "ServiceAmount", "ServiceBillYear", "CreatedDate") VALUES
(1, 1, 40000, 2024, now()), (2, 2, 10000, 2024, now()), (3, 2, 10000, 2024, now());
INSERT INTO "MAP_ServiceBill_MDAServiceItem" ("SBSID", "MDAServiceItemID", "ServiceBaseAmount", "ServiceAmount", "Percentage", "PaymentStatusID", "CreatedDate") VALUES
(1, 1, 25000, 25000, 0, 1, now()), (1, 2, 15000, 15000, 0, 1, now()), (2, 3, 10000, 10000, 0, 3, now()), (3, 3, 10000, 10000, 0, 1, now());

-- Settlements, notifications, payments on account
INSERT INTO "Settlements" ("SettlementRefNo", "AssessmentID", "ServiceBillID", "SettlementAmount", "SettlementMethodID", "SettlementDate", "SettlementNotes", "TransactionRefNo", "Active", "CreatedDate") VALUES
('ST00000001', 1, NULL, 50000, 2, '2024-04-02', 'Part payment of AB00000001', 'TRX-0001', true, now()),
('ST00000002', NULL, 2, 10000, 1, '2024-05-20', 'Payment of SB00000002', 'TRX-0002', true, now()),
('ST00000003', 3, NULL, 20000, 2, '2024-04-05', 'Part payment of AB00000003', 'TRX-0003', true, now());
INSERT INTO "Notifications" ("TaxPayerID", "TaxPayerTypeID", "NotificationMethodID", "NotificationDate", "NotificationContent", "Active") VALUES
(1, 2, 1, '2024-03-15', 'Assessment bill AB00000001 has been generated', true),
(1, 1, 2, '2024-05-12', 'Service bill SB00000002 has been generated', true),
(2, 2, 1, '2024-03-18', 'Assessment bill AB00000003 has been generated', true);
INSERT INTO "Payment_Account" ("TaxPayerID", "TaxPayerTypeID", "TransactionRefNo", "PaymentDate", "Amount", "SettlementMethodID", "Notes", "Active", "CreatedDate") VALUES
(1, 2, 'POA-CMP1-001', '2024-02-01', 100000, 2, 'Deposit into wallet', true, now()),
(1, 1, 'POA-IND1-001', '2024-02-03', 20000, 1, 'Deposit into wallet', true, now()),
(2, 2, 'POA-CMP2-001', '2024-02-05', 75000, 2, 'Deposit into wallet', true, now());

-- ===== Tax profiles (Profile screens) =====
-- More taxpayers and some assets, linked to their taxpayers
INSERT INTO "Companies" ("CompanyRIN", "CompanyName", "TIN", "MobileNumber1", "EmailAddress1", "TaxPayerTypeID", "ContactAddress", "Active", "CreatedDate")
VALUES ('CMP0000101', 'Lagoon Foods Ltd', 'TIN-10101', '08030000101', 'info@lagoonfoods.test', 2, '3 Wharf Street', true, now()),
       ('CMP0000102', 'Savannah Motors Ltd', 'TIN-10102', '08030000102', 'fleet@savannahmotors.test', 2, '88 Airport Road', true, now());
INSERT INTO "Individuals" ("IndividualRIN", "FirstName", "LastName", "TIN", "MobileNumber1", "EmailAddress1", "TaxPayerTypeID", "ContactAddress", "DOB", "Active", "CreatedDate")
VALUES ('IND0000101', 'Bola', 'Adeyemi', 'TIN-20101', '08030000103', 'bola.adeyemi@mail.test', 1, '21 Cocoa Lane', '1979-07-02', true, now()),
       ('IND0000102', 'Chidi', 'Eze', 'TIN-20102', '08030000104', 'chidi.eze@mail.test', 1, NULL, '1990-11-23', true, now());
INSERT INTO "Buildings" ("BuildingRIN", "BuildingName", "BuildingNumber", "StreetName", "AssetTypeID", "Active", "CreatedDate")
VALUES ('BLD0000101', 'Seaview Plaza', '5', 'Seaview Road', 1, true, now()), ('BLD0000102', 'Palm Court', '9', 'Palm Close', 1, true, now());
INSERT INTO "Vehicles" ("VehicleRIN", "VehicleRegNumber", "VIN", "AssetTypeID", "VehicleDescription", "Active", "CreatedDate")
VALUES ('VHC0000101', 'WLX-101-AA', 'VIN0000101', 2, 'Commercial bus', true, now()), ('VHC0000102', 'KVR-202-BB', 'VIN0000102', 2, 'Saloon car', true, now());
INSERT INTO "Businesses" ("BusinessRIN", "BusinessName", "AssetTypeID", "BusinessAddress", "Active", "CreatedDate")
VALUES ('BUS0000101', 'Lagoon Foods Kitchen', 3, '3 Wharf Street', true, now());
INSERT INTO "Lands" ("LandRIN", "PlotNumber", "StreetName", "AssetTypeID", "Active", "CreatedDate")
VALUES ('LND0000101', 'Plot 7', 'Cocoa Lane', 4, true, now());
INSERT INTO "MAP_TaxPayer_Asset" ("TaxPayerID", "TaxPayerTypeID", "AssetID", "AssetTypeID", "Active", "CreatedDate")
SELECT tp.id, tp.tpt, a.id, a.aty, true, now() FROM (VALUES
    ('CMP0000101', 'BLD0000101'), ('IND0000101', 'BLD0000101'), ('IND0000102', 'BLD0000102'),
    ('CMP0000102', 'VHC0000101'), ('CMP0000102', 'VHC0000102'), ('CMP0000101', 'BUS0000101'), ('IND0000101', 'LND0000101')) v(rin, arin)
JOIN (SELECT "CompanyRIN" rin, "CompanyID" id, 2 tpt FROM "Companies" UNION ALL SELECT "IndividualRIN", "IndividualID", 1 FROM "Individuals") tp ON tp.rin = v.rin
JOIN (SELECT "BuildingRIN" rin, "BuildingID" id, 1 aty FROM "Buildings" UNION ALL SELECT "VehicleRIN", "VehicleID", 2 FROM "Vehicles"
      UNION ALL SELECT "BusinessRIN", "BusinessID", 3 FROM "Businesses" UNION ALL SELECT "LandRIN", "LandID", 4 FROM "Lands") a ON a.rin = v.arin;

-- Profiles: the descriptions the Profile screens list (type 1 = equal, type 2 = contains)
INSERT INTO "Profiles" ("ProfileReferenceNo", "ProfileDescription", "Active") VALUES
    ('PRF-0001', 'Pay As You Earn - PAYE Collections - Multiple Employees', true),
    ('PRF-0002', 'Pay As You Earn - PAYE Contribution - Formal Business Employee', true),
    ('PRF-0003', 'Direct Assessment', true),
    ('PRF-0004', 'Direct Assessment - Formal Business - Self Employed', true),
    ('PRF-0005', 'Withholding Tax Collections', true),
    ('PRF-0006', 'Withholding Tax Collections - Commercial Banks', true),
    ('PRF-0007', 'Withholding Tax Collections - Commercial Banks - Mainland', true),
    ('PRF-0008', 'Withholding Tax Collections - Commercial Banks - Island', false),
    ('PRF-0009', 'Vehicle Licenses', true),
    ('PRF-0010', 'Vehicle Licenses', false),
    ('PRF-0011', 'Vehicle Licenses - Commercial', true),
    ('PRF-0012', 'Consumption Tax Collections - Bars', true),
    ('PRF-0013', 'Land Use Charge', true),
    ('PRF-0014', 'Pools Betting - Online Sports Betting Operators', true),
    ('PRF-0015', 'Waste Management Fees', true),
    ('PRF-0016', 'Waste Management Fees - School', false);
INSERT INTO "MAP_Profile_TaxPayer" ("ProfileID", "TaxPayerID", "TaxPayerTypeID")
SELECT p."ProfileID", tp.id, tp.tpt FROM (VALUES
    ('PRF-0001', 'CMP0000001'), ('PRF-0001', 'CMP0000101'), ('PRF-0002', 'IND0000001'), ('PRF-0003', 'IND0000001'), ('PRF-0003', 'IND0000101'),
    ('PRF-0004', 'IND0000102'), ('PRF-0005', 'CMP0000001'), ('PRF-0006', 'CMP0000001'), ('PRF-0006', 'CMP0000101'), ('PRF-0006', 'IND0000101'),
    ('PRF-0007', 'CMP0000102'), ('PRF-0009', 'CMP0000102'), ('PRF-0009', 'IND0000101'), ('PRF-0010', 'IND0000102'), ('PRF-0011', 'CMP0000102'),
    ('PRF-0012', 'CMP0000101'), ('PRF-0013', 'IND0000101'), ('PRF-0013', 'IND0000102'), ('PRF-0014', 'CMP0000001'), ('PRF-0015', 'CMP0000101'),
    ('PRF-0016', 'IND0000001')) v(ref, rin)
JOIN "Profiles" p ON p."ProfileReferenceNo" = v.ref
JOIN (SELECT "CompanyRIN" rin, "CompanyID" id, 2 tpt FROM "Companies" UNION ALL SELECT "IndividualRIN", "IndividualID", 1 FROM "Individuals") tp ON tp.rin = v.rin;
INSERT INTO "MAP_Profile_Asset" ("ProfileID", "AssetID", "AssetTypeID")
SELECT p."ProfileID", a.id, a.aty FROM (VALUES
    ('PRF-0001', 'BLD0000101'), ('PRF-0003', 'BLD0000102'), ('PRF-0003', 'LND0000101'), ('PRF-0006', 'BLD0000101'), ('PRF-0006', 'BUS0000101'),
    ('PRF-0009', 'VHC0000101'), ('PRF-0009', 'VHC0000102'), ('PRF-0011', 'VHC0000101'), ('PRF-0012', 'BUS0000101'), ('PRF-0013', 'LND0000101'),
    ('PRF-0014', 'BUS0000101'), ('PRF-0015', 'BLD0000102')) v(ref, arin)
JOIN "Profiles" p ON p."ProfileReferenceNo" = v.ref
JOIN (SELECT "BuildingRIN" rin, "BuildingID" id, 1 aty FROM "Buildings" UNION ALL SELECT "VehicleRIN", "VehicleID", 2 FROM "Vehicles"
      UNION ALL SELECT "BusinessRIN", "BusinessID", 3 FROM "Businesses" UNION ALL SELECT "LandRIN", "LandID", 4 FROM "Lands") a ON a.rin = v.arin;

-- ============================================================================
-- Taxpayer panels: service bills, bill details and the bill PDF
-- ============================================================================

-- MDA services open to one taxpayer type (MDA001/MDA002 above are open to every type), with a fixed and a percentage item each
INSERT INTO "MDA_Services" ("MDAServiceCode", "MDAServiceName", "TaxYear", "TaxPayerTypeID", "Active") VALUES
('MDA003', 'Business Premises Registration', 2024, 2, true), ('MDA004', 'Artisan Permit', 2024, 1, true);
-- a percentage item bills Percentage % of its ServiceAmount (the base): ITM005 = 5 % of 200000, ITM007 = 10 % of 50000
INSERT INTO "MDA_Service_Items" ("MDAServiceID", "MDAServiceItemReferenceNo", "MDAServiceItemName", "ComputationID", "ServiceAmount", "Percentage", "Active")
SELECT s."MDAServiceID", v.refno, v.name, c."ComputationID", v.amount, v.pct, true
FROM (VALUES ('MDA003', 'ITM004', 'Registration Fee', 'Fixed Amount', 20000, 0), ('MDA003', 'ITM005', 'Premises Levy', 'Percentage', 200000, 5),
             ('MDA004', 'ITM006', 'Permit Fee', 'Fixed Amount', 5000, 0), ('MDA004', 'ITM007', 'Development Levy', 'Percentage', 50000, 10)) AS v(code, refno, name, computation, amount, pct)
JOIN "MDA_Services" s ON s."MDAServiceCode" = v.code
JOIN "Computation" c ON c."ComputationName" = v.computation;

-- Settlement methods each assessment rule and MDA service allows (a bill offers the methods all its rules/services allow)
INSERT INTO "MAP_AssessmentRule_SettlementMethod" ("AssessmentRuleID", "SettlementMethodID")
SELECT r."AssessmentRuleID", m."SettlementMethodID" FROM "Assessment_Rules" r CROSS JOIN "Settlement_Method" m
WHERE r."AssessmentRuleCode" = 'LUC2024' AND m."SettlementMethodName" IN ('Bank Transfer', 'POS', 'Payment On Account');
INSERT INTO "MAP_MDAService_SettlementMethod" ("MDAServiceID", "SettlementMethodID")
SELECT s."MDAServiceID", m."SettlementMethodID" FROM "MDA_Services" s CROSS JOIN "Settlement_Method" m
WHERE m."SettlementMethodName" IN ('Online Payment', 'Payment On Account') OR (s."MDAServiceCode" IN ('MDA001', 'MDA003') AND m."SettlementMethodName" = 'Bank Transfer');

-- Items of the land use charge rule, and the items of AB00000001 (company 1) and AB00000002 (individual 1)
INSERT INTO "Assessment_Items" ("AssessmentRuleID", "AssessmentItemReferenceNo", "AssessmentItemName", "ComputationID", "Active")
SELECT r."AssessmentRuleID", v.refno, v.name, 1, true FROM (VALUES ('LUC-ITM1', 'Property Tax'), ('LUC-ITM2', 'Ground Rent')) AS v(refno, name)
JOIN "Assessment_Rules" r ON r."AssessmentRuleCode" = 'LUC2024';
INSERT INTO "MAP_Assessment_AssessmentItem" ("AARID", "AssessmentItemID", "TaxBaseAmount", "TaxAmount", "PaymentStatusID", "CreatedDate")
SELECT r."AARID", ai."AssessmentItemID", v.amount, v.amount, v.status, now()
FROM (VALUES ('AB00000001', 'LUC-ITM1', 100000, 2), ('AB00000001', 'LUC-ITM2', 50000, 1), ('AB00000002', 'LUC-ITM1', 60000, 1), ('AB00000002', 'LUC-ITM2', 20000, 1)) AS v(refno, item, amount, status)
JOIN "Assessments" a ON a."AssessmentRefNo" = v.refno
JOIN "MAP_Assessment_AssessmentRule" r ON r."AssessmentID" = a."AssessmentID"
JOIN "Assessment_Items" ai ON ai."AssessmentItemReferenceNo" = v.item;

-- An adjustment and a late charge on each (adjustment type 1 = debit, 2 = credit)
INSERT INTO "MAP_Assessment_Adjustment" ("AAIID", "AdjustmentTypeID", "Amount", "AdjustmentDate", "CreatedDate")
SELECT i."AAIID", v.type, v.amount, v.dt::timestamp, now()
FROM (VALUES ('AB00000001', 'LUC-ITM1', 1, 5000, '2024-04-10'), ('AB00000002', 'LUC-ITM1', 2, 2000, '2024-04-12')) AS v(refno, item, type, amount, dt)
JOIN "Assessments" a ON a."AssessmentRefNo" = v.refno
JOIN "MAP_Assessment_AssessmentRule" r ON r."AssessmentID" = a."AssessmentID"
JOIN "MAP_Assessment_AssessmentItem" i ON i."AARID" = r."AARID"
JOIN "Assessment_Items" ai ON ai."AssessmentItemID" = i."AssessmentItemID" AND ai."AssessmentItemReferenceNo" = v.item;
INSERT INTO "MAP_Assessment_LateCharge" ("AAIID", "PenaltyAmount", "InterestAmount", "ChargeDate", "CreatedDate")
SELECT i."AAIID", v.penalty, v.interest, v.dt::timestamp, now()
FROM (VALUES ('AB00000001', 'LUC-ITM2', 2500, 500, '2024-07-01'), ('AB00000002', 'LUC-ITM2', 1000, 200, '2024-07-01')) AS v(refno, item, penalty, interest, dt)
JOIN "Assessments" a ON a."AssessmentRefNo" = v.refno
JOIN "MAP_Assessment_AssessmentRule" r ON r."AssessmentID" = a."AssessmentID"
JOIN "MAP_Assessment_AssessmentItem" i ON i."AARID" = r."AARID"
JOIN "Assessment_Items" ai ON ai."AssessmentItemID" = i."AssessmentItemID" AND ai."AssessmentItemReferenceNo" = v.item;

-- An adjustment and a late charge on SB00000001 (company 1), a late charge on SB00000002 (individual 1)
INSERT INTO "MAP_ServiceBill_Adjustment" ("SBSIID", "AdjustmentTypeID", "Amount", "AdjustmentDate", "CreatedDate")
SELECT si."SBSIID", 2, 1000, '2024-06-01', now() FROM "MAP_ServiceBill_MDAServiceItem" si
JOIN "MAP_ServiceBill_MDAService" s ON s."SBSID" = si."SBSID" JOIN "ServiceBills" b ON b."ServiceBillID" = s."ServiceBillID"
JOIN "MDA_Service_Items" mi ON mi."MDAServiceItemID" = si."MDAServiceItemID"
WHERE b."ServiceBillRefNo" = 'SB00000001' AND mi."MDAServiceItemReferenceNo" = 'ITM001';
INSERT INTO "MAP_ServiceBill_LateCharge" ("SBSIID", "PenaltyAmount", "InterestAmount", "ChargeDate", "CreatedDate")
SELECT si."SBSIID", v.penalty, v.interest, '2024-08-01', now()
FROM (VALUES ('SB00000001', 'ITM002', 750, 250), ('SB00000002', 'ITM003', 400, 100)) AS v(refno, item, penalty, interest)
JOIN "ServiceBills" b ON b."ServiceBillRefNo" = v.refno
JOIN "MAP_ServiceBill_MDAService" s ON s."ServiceBillID" = b."ServiceBillID"
JOIN "MAP_ServiceBill_MDAServiceItem" si ON si."SBSID" = s."SBSID"
JOIN "MDA_Service_Items" mi ON mi."MDAServiceItemID" = si."MDAServiceItemID" AND mi."MDAServiceItemReferenceNo" = v.item;

-- The items the seed settlements paid: ST00000001 (50000 of AB00000001's property tax), ST00000002 (SB00000002's signage fee)
INSERT INTO "MAP_Settlement_SettlementItem" ("SettlementID", "AAIID", "SettlementAmount", "TaxAmount", "CreatedDate")
SELECT st."SettlementID", i."AAIID", 50000, i."TaxAmount", now() FROM "Settlements" st
JOIN "Assessments" a ON a."AssessmentRefNo" = 'AB00000001'
JOIN "MAP_Assessment_AssessmentRule" r ON r."AssessmentID" = a."AssessmentID"
JOIN "MAP_Assessment_AssessmentItem" i ON i."AARID" = r."AARID"
JOIN "Assessment_Items" ai ON ai."AssessmentItemID" = i."AssessmentItemID" AND ai."AssessmentItemReferenceNo" = 'LUC-ITM1'
WHERE st."SettlementRefNo" = 'ST00000001';
INSERT INTO "MAP_Settlement_SettlementItem" ("SettlementID", "SBSIID", "SettlementAmount", "TaxAmount", "CreatedDate")
SELECT st."SettlementID", si."SBSIID", 10000, si."ServiceAmount", now() FROM "Settlements" st
JOIN "ServiceBills" b ON b."ServiceBillRefNo" = 'SB00000002'
JOIN "MAP_ServiceBill_MDAService" s ON s."ServiceBillID" = b."ServiceBillID"
JOIN "MAP_ServiceBill_MDAServiceItem" si ON si."SBSID" = s."SBSID"
WHERE st."SettlementRefNo" = 'ST00000002';

-- ===== Settlement from the payment account (OperationManager PoA screens) =====
-- CMP0000201: a wallet of 500000 and unsettled bills (an assessment of 60000 with two items, a service bill of 30000 with a fixed and a 5 % item)
-- CMP0000202: a wallet of 1000, less than either of its bills
INSERT INTO "Companies" ("CompanyRIN", "CompanyName", "TIN", "MobileNumber1", "EmailAddress1", "TaxPayerTypeID", "ContactAddress", "Active", "CreatedDate")
VALUES ('CMP0000201', 'Settle Works Ltd', 'TIN-10201', '08030000201', 'info@settleworks.test', 2, '21 Quay Lane', true, now()),
    ('CMP0000202', 'Thin Wallet Ltd', 'TIN-10202', '08030000202', 'info@thinwallet.test', 2, '22 Quay Lane', true, now());
INSERT INTO "Assessment_Items" ("AssessmentRuleID", "AssessmentItemReferenceNo", "AssessmentItemName", "ComputationID", "Active")
SELECT r."AssessmentRuleID", v.refno, v.name, 1, true FROM (VALUES ('DA-ITM1', 'Income Tax'), ('DA-ITM2', 'Development Levy')) AS v(refno, name)
JOIN "Assessment_Rules" r ON r."AssessmentRuleCode" = 'DA2024';
INSERT INTO "Assessments" ("AssessmentRefNo", "TaxPayerID", "TaxPayerTypeID", "AssessmentDate", "AssessmentAmount", "AssessmentNotes", "SettlementDueDate", "SettlementStatusID", "Active", "CreatedDate")
SELECT v.ref, c."CompanyID", 2, '2024-04-10', v.amount, v.notes, '2024-07-31', 1, true, now()
FROM (VALUES ('AB00000201', 'CMP0000201', 60000, 'Direct assessment for Settle Works'), ('AB00000202', 'CMP0000202', 50000, 'Direct assessment for Thin Wallet')) v(ref, rin, amount, notes)
JOIN "Companies" c ON c."CompanyRIN" = v.rin;
INSERT INTO "MAP_Assessment_AssessmentRule" ("AssessmentID", "AssetTypeID", "AssetID", "AssessmentRuleID", "AssessmentRuleAmount", "TaxYear", "CreatedDate")
SELECT a."AssessmentID", 3, 1, 2, a."AssessmentAmount", 2024, now() FROM "Assessments" a WHERE a."AssessmentRefNo" IN ('AB00000201', 'AB00000202');
INSERT INTO "MAP_Assessment_AssessmentItem" ("AARID", "AssessmentItemID", "TaxBaseAmount", "TaxAmount", "PaymentStatusID", "CreatedDate")
SELECT m."AARID", ai."AssessmentItemID", v.amount, v.amount, 1, now()
FROM (VALUES ('AB00000201', 'DA-ITM1', 40000), ('AB00000201', 'DA-ITM2', 20000), ('AB00000202', 'DA-ITM1', 50000)) v(ref, item, amount)
JOIN "Assessments" a ON a."AssessmentRefNo" = v.ref
JOIN "MAP_Assessment_AssessmentRule" m ON m."AssessmentID" = a."AssessmentID"
JOIN "Assessment_Items" ai ON ai."AssessmentItemReferenceNo" = v.item;
INSERT INTO "ServiceBills" ("ServiceBillRefNo", "TaxPayerID", "TaxPayerTypeID", "ServiceBillAmount", "ServiceBillDate", "Notes", "SettlementDueDate", "SettlementStatusID", "Active", "CreatedDate")
SELECT v.ref, c."CompanyID", 2, v.amount, '2024-05-20', v.notes, '2024-08-31', 1, true, now()
FROM (VALUES ('SB00000201', 'CMP0000201', 30000, 'Premises registration for Settle Works'), ('SB00000202', 'CMP0000202', 10000, 'Signage for Thin Wallet')) v(ref, rin, amount, notes)
JOIN "Companies" c ON c."CompanyRIN" = v.rin;
INSERT INTO "MAP_ServiceBill_MDAService" ("ServiceBillID", "MDAServiceID", "ServiceAmount", "ServiceBillYear", "CreatedDate")
SELECT s."ServiceBillID", md."MDAServiceID", s."ServiceBillAmount", 2024, now()
FROM (VALUES ('SB00000201', 'MDA003'), ('SB00000202', 'MDA002')) v(ref, code) JOIN "MDA_Services" md ON md."MDAServiceCode" = v.code JOIN "ServiceBills" s ON s."ServiceBillRefNo" = v.ref;
INSERT INTO "MAP_ServiceBill_MDAServiceItem" ("SBSID", "MDAServiceItemID", "ServiceBaseAmount", "ServiceAmount", "Percentage", "PaymentStatusID", "CreatedDate")
SELECT m."SBSID", i."MDAServiceItemID", v.base, v.amount, i."Percentage", 1, now()
FROM (VALUES ('SB00000201', 'ITM004', 20000, 20000), ('SB00000201', 'ITM005', 200000, 10000), ('SB00000202', 'ITM003', 10000, 10000)) v(ref, item, base, amount)
JOIN "ServiceBills" s ON s."ServiceBillRefNo" = v.ref
JOIN "MAP_ServiceBill_MDAService" m ON m."ServiceBillID" = s."ServiceBillID"
JOIN "MDA_Service_Items" i ON i."MDAServiceItemReferenceNo" = v.item;
INSERT INTO "Payment_Account" ("TaxPayerID", "TaxPayerTypeID", "TransactionRefNo", "PaymentDate", "Amount", "SettlementMethodID", "Notes", "Active", "CreatedDate")
SELECT c."CompanyID", 2, v.ref, '2024-04-01', v.amount, 2, 'Deposit into wallet', true, now()
FROM (VALUES ('CMP0000201', 'POA-CMP201-001', 500000), ('CMP0000202', 'POA-CMP202-001', 1000)) v(rin, ref, amount)
JOIN "Companies" c ON c."CompanyRIN" = v.rin;

-- ============================================================================
-- Revenue reports (OperationManager): revenue streams, taxpayers with and without assets, bills of several ages
-- ============================================================================
INSERT INTO "Revenue_Stream" ("RevenueStreamName", "Active") VALUES ('Land Use Charge', true), ('Direct Assessment', true), ('MDA Service Fees', true), ('Waste Management', true);
UPDATE "Assessment_Rules" SET "RevenueStreamID" = (SELECT "RevenueStreamID" FROM "Revenue_Stream" WHERE "RevenueStreamName" = 'Land Use Charge') WHERE "AssessmentRuleCode" = 'LUC2024';
UPDATE "Assessment_Rules" SET "RevenueStreamID" = (SELECT "RevenueStreamID" FROM "Revenue_Stream" WHERE "RevenueStreamName" = 'Direct Assessment') WHERE "AssessmentRuleCode" = 'DA2024';
UPDATE "MDA_Services" SET "RevenueStreamID" = (SELECT "RevenueStreamID" FROM "Revenue_Stream" WHERE "RevenueStreamName" = 'MDA Service Fees');
-- Waste Management: a rule and an MDA service of its own, billed only below
INSERT INTO "Assessment_Rules" ("AssessmentRuleCode", "AssessmentRuleName", "TaxYear", "RevenueStreamID", "Active")
SELECT 'WMS', 'Waste Management Levy', extract(year FROM now())::int, "RevenueStreamID", true FROM "Revenue_Stream" WHERE "RevenueStreamName" = 'Waste Management';
INSERT INTO "MDA_Services" ("MDAServiceCode", "MDAServiceName", "TaxYear", "RevenueStreamID", "Active")
SELECT 'MDA-WMS', 'Waste Collection Permit', extract(year FROM now())::int, "RevenueStreamID", true FROM "Revenue_Stream" WHERE "RevenueStreamName" = 'Waste Management';
-- CMP0000301 (tax office 1) and IND0000301 (tax office 2) hold no asset; CMP0000302 holds building BLD0000301
INSERT INTO "Companies" ("CompanyRIN", "CompanyName", "TIN", "MobileNumber1", "EmailAddress1", "TaxOfficeID", "TaxPayerTypeID", "ContactAddress", "Active", "CreatedDate")
VALUES ('CMP0000301', 'Refuse Free Ltd', 'TIN-10301', '08030000301', 'info@refusefree.test', 1, 2, '30 Dump Road', true, now()),
       ('CMP0000302', 'Asset Holding Ltd', 'TIN-10302', '08030000302', 'info@assetholding.test', 1, 2, '31 Dump Road', true, now());
INSERT INTO "Individuals" ("IndividualRIN", "FirstName", "LastName", "TIN", "MobileNumber1", "TaxOfficeID", "TaxPayerTypeID", "ContactAddress", "DOB", "Active", "CreatedDate")
VALUES ('IND0000301', 'Kemi', 'Bello', 'TIN-20301', '08030000303', 2, 1, '32 Dump Road', '1982-05-09', true, now());
INSERT INTO "Buildings" ("BuildingRIN", "BuildingName", "BuildingNumber", "StreetName", "AssetTypeID", "Active", "CreatedDate")
VALUES ('BLD0000301', 'Asset Holding House', '31', 'Dump Road', 1, true, now());
INSERT INTO "MAP_TaxPayer_Asset" ("TaxPayerID", "TaxPayerTypeID", "AssetID", "AssetTypeID", "Active", "CreatedDate")
SELECT c."CompanyID", 2, b."BuildingID", 1, true, now() FROM "Companies" c, "Buildings" b WHERE c."CompanyRIN" = 'CMP0000302' AND b."BuildingRIN" = 'BLD0000301';
-- Payments on account for Waste Management (46000 in all)
INSERT INTO "Payment_Account" ("TaxPayerID", "TaxPayerTypeID", "TransactionRefNo", "PaymentDate", "Amount", "SettlementMethodID", "Notes", "RevenueStreamID", "Active", "CreatedDate")
SELECT tp.id, tp.tpt, v.ref, now() - interval '10 days', v.amount, 2, 'Deposit into wallet', rs."RevenueStreamID", true, now()
FROM (VALUES ('CMP0000301', 'POA-WMS-001', 30000), ('IND0000301', 'POA-WMS-002', 7000), ('CMP0000302', 'POA-WMS-003', 9000)) v(rin, ref, amount)
JOIN (SELECT "CompanyRIN" rin, "CompanyID" id, 2 tpt FROM "Companies" UNION ALL SELECT "IndividualRIN", "IndividualID", 1 FROM "Individuals") tp ON tp.rin = v.rin
JOIN "Revenue_Stream" rs ON rs."RevenueStreamName" = 'Waste Management';
-- Waste Management bills: assessments of CMP0000301 aged 2, 4, 8 and 14 months and a paid one of 1 month; service bills of IND0000301 aged 2 and 8 months
INSERT INTO "Assessments" ("AssessmentRefNo", "TaxPayerID", "TaxPayerTypeID", "AssessmentDate", "AssessmentAmount", "AssessmentNotes", "SettlementStatusID", "Active", "CreatedDate")
SELECT v.ref, c."CompanyID", 2, now() - v.age::interval, v.amount, 'Waste management levy', v.status, true, now()
FROM (VALUES ('AB00000301', '2 months', 10000, 1), ('AB00000302', '4 months', 20000, 1), ('AB00000303', '8 months', 40000, 2), ('AB00000304', '14 months', 80000, 1), ('AB00000305', '1 month', 5000, 3)) v(ref, age, amount, status)
JOIN "Companies" c ON c."CompanyRIN" = 'CMP0000301';
INSERT INTO "MAP_Assessment_AssessmentRule" ("AssessmentID", "AssetTypeID", "AssetID", "AssessmentRuleID", "AssessmentRuleAmount", "TaxYear", "CreatedDate")
SELECT a."AssessmentID", NULL, NULL, r."AssessmentRuleID", a."AssessmentAmount", extract(year FROM a."AssessmentDate")::int, now()
FROM "Assessments" a JOIN "Assessment_Rules" r ON r."AssessmentRuleCode" = 'WMS' WHERE a."AssessmentRefNo" LIKE 'AB000003%';
INSERT INTO "ServiceBills" ("ServiceBillRefNo", "TaxPayerID", "TaxPayerTypeID", "ServiceBillAmount", "ServiceBillDate", "Notes", "SettlementStatusID", "Active", "CreatedDate")
SELECT v.ref, i."IndividualID", 1, v.amount, now() - v.age::interval, 'Waste collection permit', 1, true, now()
FROM (VALUES ('SB00000301', '2 months', 1000), ('SB00000302', '8 months', 3000)) v(ref, age, amount)
JOIN "Individuals" i ON i."IndividualRIN" = 'IND0000301';
INSERT INTO "MAP_ServiceBill_MDAService" ("ServiceBillID", "MDAServiceID", "ServiceAmount", "ServiceBillYear", "CreatedDate")
SELECT b."ServiceBillID", s."MDAServiceID", b."ServiceBillAmount", extract(year FROM b."ServiceBillDate")::int, now()
FROM "ServiceBills" b JOIN "MDA_Services" s ON s."MDAServiceCode" = 'MDA-WMS' WHERE b."ServiceBillRefNo" LIKE 'SB000003%';
-- The settlement of the paid one (5000, no items: reported under its bill's revenue stream)
INSERT INTO "Settlements" ("SettlementRefNo", "AssessmentID", "SettlementAmount", "SettlementMethodID", "SettlementDate", "SettlementNotes", "TransactionRefNo", "Active", "CreatedDate")
SELECT 'ST00000301', "AssessmentID", 5000, 2, now() - interval '10 days', 'Payment of AB00000305', 'TRX-0301', true, now() FROM "Assessments" WHERE "AssessmentRefNo" = 'AB00000305';
