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
