-- Seed rows for a newly created WELVEBEX database (loaded once, right after the schema is created).

-- Staff user (signs in with the user name)
INSERT INTO "MST_Users" ("UserName", "ContactName", "Active") VALUES ('admin', 'Revenue Staff', true);

-- Lookups
INSERT INTO "TaxPayer_Types" ("TaxPayerTypeName", "Active") VALUES ('Individual', true), ('Company', true), ('Government', true), ('Special', true);
INSERT INTO "Asset_Types" ("AssetTypeName", "Active") VALUES ('Building', true), ('Vehicle', true), ('Business', true), ('Land', true);

-- Taxpayers (sign in with the RIN)
INSERT INTO "Companies" ("CompanyRIN", "CompanyName", "TIN", "MobileNumber1", "EmailAddress1", "TaxPayerTypeID", "ContactAddress", "CACRegistrationNumber", "Active", "CreatedDate")
VALUES ('CMP0000001', 'Harbour Trading Ltd', 'TIN-10001', '08030000001', 'accounts@harbourtrading.test', 2, '12 Marina Road', 'RC100001', true, now());
INSERT INTO "Individuals" ("IndividualRIN", "FirstName", "LastName", "TIN", "MobileNumber1", "EmailAddress1", "TaxPayerTypeID", "ContactAddress", "DOB", "Active", "CreatedDate")
VALUES ('IND0000001', 'Amaka', 'Okafor', 'TIN-20001', '08030000002', 'amaka.okafor@mail.test', 1, '4 Palm Close', '1985-03-14', true, now());

-- SFTP data submission types
INSERT INTO "SFTP_DataSubmissionType" ("DataSubmissionTypeName", "Active") VALUES ('PAYE Schedule', true), ('Withholding Tax Schedule', true), ('Direct Assessment Returns', true), ('Retired Type', false);

-- ===== Tax profiles (Profile screens) =====
-- More taxpayers and some assets, linked to their taxpayers
INSERT INTO "Companies" ("CompanyRIN", "CompanyName", "TIN", "MobileNumber1", "EmailAddress1", "TaxPayerTypeID", "ContactAddress", "Active", "CreatedDate")
VALUES ('CMP0000101', 'Lagoon Foods Ltd', 'TIN-10101', '08030000101', 'info@lagoonfoods.test', 2, '3 Wharf Street', true, now()),
       ('CMP0000102', 'Savannah Motors Ltd', 'TIN-10102', '08030000102', 'fleet@savannahmotors.test', 2, '88 Airport Road', true, now());
INSERT INTO "Individuals" ("IndividualRIN", "FirstName", "LastName", "TIN", "MobileNumber1", "EmailAddress1", "TaxPayerTypeID", "ContactAddress", "DOB", "Active", "CreatedDate")
VALUES ('IND0000101', 'Bola', 'Adeyemi', 'TIN-20101', '08030000103', 'bola.adeyemi@mail.test', 1, '21 Cocoa Lane', '1979-07-02', true, now()),
       ('IND0000102', 'Chidi', 'Eze', 'TIN-20102', '08030000104', 'chidi.eze@mail.test', 1, NULL, '1990-11-23', true, now());
INSERT INTO "Buildings" ("BuildingRIN", "BuildingName", "BuildingNumber", "StreetName", "AssetTypeID", "Active", "CreatedDate")
VALUES ('BLD0000101', 'Marina Plaza', '5', 'Marina Road', 1, true, now()), ('BLD0000102', 'Palm Court', '9', 'Palm Close', 1, true, now());
INSERT INTO "Vehicles" ("VehicleRIN", "VehicleRegNumber", "VIN", "AssetTypeID", "VehicleDescription", "Active", "CreatedDate")
VALUES ('VHC0000101', 'LAG-101-AA', 'VIN0000101', 2, 'Commercial bus', true, now()), ('VHC0000102', 'ABJ-202-BB', 'VIN0000102', 2, 'Saloon car', true, now());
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
