-- UltraCheque database: the tables the data providers (src/SqlClient/*.cs and
-- src/ODBCClient/ODBCValdaLorProvider.cs) read and write, and the rows a new installation needs.
-- Run it in an empty database named UltraCheque (the name the connection strings and
-- SqlSystemProvider.DetachDatabase use).
--
-- Ids that the program makes with Guid.NewGuid().ToString() are uniqueidentifier; they are
-- compared with varchar parameters and read back with ToString(). Dates are datetime, flags bit,
-- amounts money, layout and content XML nvarchar(max), pictures varbinary(max).

-- Users. Password holds DataProtection.ComputePassword(password, null, null): MD5 of password+salt
-- with the salt appended, in Base64.
CREATE TABLE TB_USER (
    UserID          nvarchar(50)     NOT NULL PRIMARY KEY,
    DisplayName     nvarchar(100)    NULL,
    Department      nvarchar(100)    NULL,
    Email           nvarchar(100)    NULL,
    Password        nvarchar(100)    NULL,
    CreatedBy       nvarchar(50)     NULL,
    CreatedOn       datetime         NULL,
    UpdatedBy       nvarchar(50)     NULL,
    UpdatedOn       datetime         NULL
);

-- The program's functions (menu forms); FunctionTag lists the tool buttons the function has.
CREATE TABLE TB_FUNCTION (
    FunctionID      varchar(36)      NOT NULL PRIMARY KEY,
    FunctionName    nvarchar(100)    NULL,
    FunctionAction  nvarchar(200)    NULL,
    FunctionTag     nvarchar(200)    NULL
);

-- A user's rights on a function.
CREATE TABLE TB_USERFUNCTION (
    ControlID       uniqueidentifier NOT NULL PRIMARY KEY,
    UserID          nvarchar(50)     NOT NULL,
    FunctionID      varchar(36)      NOT NULL,
    IsAllow         bit              NOT NULL DEFAULT 0,
    [Search]        bit              NOT NULL DEFAULT 0,
    [New]           bit              NOT NULL DEFAULT 0,
    [Edit]          bit              NOT NULL DEFAULT 0,
    [Delete]        bit              NOT NULL DEFAULT 0,
    [Print]         bit              NOT NULL DEFAULT 0,
    CreatedBy       nvarchar(50)     NULL,
    CreatedOn       datetime         NULL,
    UpdatedBy       nvarchar(50)     NULL,
    UpdatedOn       datetime         NULL
);

CREATE TABLE TB_COMPANYPROFILE (
    CompanyID       uniqueidentifier NOT NULL PRIMARY KEY,
    CompanyCode     varchar(50)      NOT NULL,
    CompanyName     nvarchar(200)    NULL,
    ChineseName     nvarchar(200)    NULL,
    ChineseNameT    nvarchar(200)    NULL,
    CreatedBy       nvarchar(50)     NULL,
    CreatedOn       datetime         NULL,
    UpdatedBy       nvarchar(50)     NULL,
    UpdatedOn       datetime         NULL
);

CREATE TABLE TB_PAYEE (
    PayeeID         uniqueidentifier NOT NULL PRIMARY KEY,
    CompanyID       uniqueidentifier NOT NULL,
    PayeeCode       nvarchar(50)     NULL,
    Company         nvarchar(200)    NULL,
    Address         nvarchar(500)    NULL,
    ContactPerson   nvarchar(100)    NULL,
    Phone           nvarchar(50)     NULL,
    Fax             nvarchar(50)     NULL,
    Email           nvarchar(100)    NULL,
    CreatedBy       nvarchar(50)     NULL,
    CreatedOn       datetime         NULL,
    UpdatedBy       nvarchar(50)     NULL,
    UpdatedOn       datetime         NULL
);

-- The kinds of printed matter (cheque, envelope, receipt), named in English, simplified and
-- traditional Chinese.
CREATE TABLE TB_FORMATINFO (
    FormatInfoID    uniqueidentifier NOT NULL PRIMARY KEY,
    FormatName      nvarchar(100)    NULL,
    FormatChnName   nvarchar(100)    NULL,
    FormatChnTName  nvarchar(100)    NULL
);

-- A company's print layouts (a bank's cheque, an envelope, a receipt); FormatCode1 is the account
-- number of a cheque layout.
CREATE TABLE TB_FORMAT (
    FormatID        uniqueidentifier NOT NULL PRIMARY KEY,
    FormatInfoID    uniqueidentifier NOT NULL,
    CompanyID       uniqueidentifier NULL,
    FormatCode      nvarchar(50)     NULL,
    FormatCode1     nvarchar(50)     NULL,
    [Name]          nvarchar(200)    NULL,
    Description     nvarchar(500)    NULL,
    FormatXml       nvarchar(max)    NULL,
    CreatedBy       nvarchar(50)     NULL,
    CreatedOn       datetime         NULL,
    UpdatedBy       nvarchar(50)     NULL,
    UpdatedOn       datetime         NULL
);

-- Layout templates, shared by all companies (same columns as TB_FORMAT).
CREATE TABLE TB_FORMAT_TEMPLATE (
    FormatID        uniqueidentifier NOT NULL PRIMARY KEY,
    FormatInfoID    uniqueidentifier NOT NULL,
    CompanyID       uniqueidentifier NULL,
    FormatCode      nvarchar(50)     NULL,
    FormatCode1     nvarchar(50)     NULL,
    [Name]          nvarchar(200)    NULL,
    Description     nvarchar(500)    NULL,
    FormatXml       nvarchar(max)    NULL,
    CreatedBy       nvarchar(50)     NULL,
    CreatedOn       datetime         NULL,
    UpdatedBy       nvarchar(50)     NULL,
    UpdatedOn       datetime         NULL
);

-- Pictures placed on layouts.
CREATE TABLE TB_IMAGES (
    ImageID         uniqueidentifier NOT NULL PRIMARY KEY,
    ImageName       nvarchar(260)    NULL,
    ImageContent    varbinary(max)   NULL
);

-- Printed records (cheques, envelopes, receipts). Content1 holds the payee's PayeeID, Content2 the
-- date as text, Content3/Content4 the print options, ContentNum the amount.
CREATE TABLE TB_CONTENT (
    ContentID       uniqueidentifier NOT NULL PRIMARY KEY,
    FormatInfoID    uniqueidentifier NOT NULL,
    CompanyID       uniqueidentifier NOT NULL,
    FormatID        uniqueidentifier NULL,
    ContentCode     varchar(50)      NULL,
    Content1        nvarchar(200)    NULL,
    Content2        nvarchar(200)    NULL,
    Content3        nvarchar(200)    NULL,
    Content4        nvarchar(200)    NULL,
    ContentNum      money            NULL,
    ContentXml      nvarchar(max)    NULL,
    Category        nvarchar(100)    NULL,
    Remark          nvarchar(1000)   NULL,
    CreatedBy       nvarchar(50)     NULL,
    CreatedOn       datetime         NULL,
    UpdatedBy       nvarchar(50)     NULL,
    UpdatedOn       datetime         NULL
);

-- One row per print.
CREATE TABLE TB_CONTENT_LOG (
    LogID           int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ContentID       uniqueidentifier NULL,
    FormatInfoID    uniqueidentifier NULL,
    FormatID        uniqueidentifier NULL,
    CompanyID       uniqueidentifier NULL,
    ContentCode     varchar(50)      NULL,
    ContentXml      nvarchar(max)    NULL,
    Category        nvarchar(100)    NULL,
    Remark          nvarchar(1000)   NULL,
    PrintedBy       nvarchar(50)     NULL,
    PrintedOn       datetime         NULL
);

-- Payee code numbering per kind of printed matter (SqlContentProvider.GeneratePayeeCode): the next
-- code is SequenceFormat followed by CurrentSequence + 1 in six digits.
CREATE TABLE TB_SEQUENCE (
    FormatInfoID    uniqueidentifier NOT NULL PRIMARY KEY,
    SequenceFormat  nvarchar(20)     NOT NULL,
    CurrentSequence int              NOT NULL DEFAULT 0
);

-- The kinds of printed matter. The ids are fixed: the program and SystemMenus.xml name them.
INSERT INTO TB_FORMATINFO (FormatInfoID, FormatName, FormatChnName, FormatChnTName)
    VALUES ('66E10DA9-7206-4064-8F51-103705D11C91', N'Cheque', N'支票', N'支票');
INSERT INTO TB_FORMATINFO (FormatInfoID, FormatName, FormatChnName, FormatChnTName)
    VALUES ('0f94fcb5-bd44-40ea-9833-3b549f0e5f62', N'Envelope', N'信封', N'信封');
INSERT INTO TB_FORMATINFO (FormatInfoID, FormatName, FormatChnName, FormatChnTName)
    VALUES ('8d3f5a1e-2b4c-4f6d-9e7a-1c2b3d4e5f60', N'Receipt', N'收据', N'收據');

-- Payee numbering for the kinds whose forms add payees (cheques: PrintContent, receipts:
-- PrintReceipts); the prefixes differ so the two never give the same code.
INSERT INTO TB_SEQUENCE (FormatInfoID, SequenceFormat, CurrentSequence)
    VALUES ('66E10DA9-7206-4064-8F51-103705D11C91', N'C', 0);
INSERT INTO TB_SEQUENCE (FormatInfoID, SequenceFormat, CurrentSequence)
    VALUES ('8d3f5a1e-2b4c-4f6d-9e7a-1c2b3d4e5f60', N'R', 0);

-- The first company, which the login offers until others are added.
INSERT INTO TB_COMPANYPROFILE (CompanyID, CompanyCode, CompanyName, ChineseName, ChineseNameT, CreatedBy, CreatedOn)
    VALUES ('5C6E2A43-7B1D-4F0A-9E38-2D4B6A8C0E11', '001', N'My Company', N'我的公司', N'我的公司', N'admin', GETDATE());

-- The first administrator: user admin, password admin.
INSERT INTO TB_USER (UserID, DisplayName, Department, Email, Password, CreatedBy, CreatedOn)
    VALUES (N'admin', N'Administrator', NULL, NULL, N'ezw3mAwEbbdyCv8/NLug1M9Cm2E=', N'admin', GETDATE());

-- Functions and the administrator's rights (TB_FUNCTION, TB_USERFUNCTION)
-- One function per form that a menu opens (FunctionAction = the form's class, as SystemMenus.xml
-- names it); FunctionTag lists its tool buttons. The administrator may do everything.
INSERT INTO TB_FUNCTION (FunctionID, FunctionName, FunctionAction, FunctionTag)
    VALUES ('FN_COMPANY', N'Company Profiles', N'CN.COM.Obnovo.UltraCheque.TestForm', N'Search,New,Edit,Save,Delete,Print');
INSERT INTO TB_FUNCTION (FunctionID, FunctionName, FunctionAction, FunctionTag)
    VALUES ('FN_USER', N'Users', N'CN.COM.Obnovo.UltraCheque.FormUser', N'Search,New,Edit,Save,Delete');
INSERT INTO TB_FUNCTION (FunctionID, FunctionName, FunctionAction, FunctionTag)
    VALUES ('FN_PASSWORD', N'Change Password', N'CN.COM.Obnovo.UltraCheque.FormPassword', N'');
INSERT INTO TB_FUNCTION (FunctionID, FunctionName, FunctionAction, FunctionTag)
    VALUES ('FN_FORMAT', N'Layouts', N'CN.COM.Obnovo.UltraCheque.PrintFormat', N'Search,New,Edit,Save,Delete');
INSERT INTO TB_FUNCTION (FunctionID, FunctionName, FunctionAction, FunctionTag)
    VALUES ('FN_CHEQUE', N'Cheques', N'CN.COM.Obnovo.UltraCheque.PrintContent', N'Search,New,Edit,Save,Delete,Print');
INSERT INTO TB_FUNCTION (FunctionID, FunctionName, FunctionAction, FunctionTag)
    VALUES ('FN_BATCH', N'Batch Cheques', N'CN.COM.Obnovo.UltraCheque.ChequeBatchForm', N'Print');
INSERT INTO TB_FUNCTION (FunctionID, FunctionName, FunctionAction, FunctionTag)
    VALUES ('FN_RECEIPT', N'Receipts', N'CN.COM.Obnovo.UltraCheque.PrintReceipts', N'Search,New,Edit,Save,Delete,Print');
INSERT INTO TB_FUNCTION (FunctionID, FunctionName, FunctionAction, FunctionTag)
    VALUES ('FN_ENVELOPE', N'Envelopes', N'CN.COM.Obnovo.UltraCheque.AddressPrint', N'Print');
INSERT INTO TB_FUNCTION (FunctionID, FunctionName, FunctionAction, FunctionTag)
    VALUES ('FN_IMPORT', N'Import', N'CN.COM.Obnovo.UltraCheque.FormImport', N'');
INSERT INTO TB_FUNCTION (FunctionID, FunctionName, FunctionAction, FunctionTag)
    VALUES ('FN_BACKUP', N'Backup', N'CN.COM.Obnovo.UltraCheque.BackupForm', N'');
INSERT INTO TB_USERFUNCTION (ControlID, UserID, FunctionID, IsAllow, [Search], [New], [Edit], [Delete], [Print], CreatedBy, CreatedOn)
    VALUES ('0AEE6947-6CFD-5FE6-9691-395E7D0CE8C2', N'admin', 'FN_COMPANY', 1, 1, 1, 1, 1, 1, N'admin', GETDATE());
INSERT INTO TB_USERFUNCTION (ControlID, UserID, FunctionID, IsAllow, [Search], [New], [Edit], [Delete], [Print], CreatedBy, CreatedOn)
    VALUES ('A4C139A7-D7E5-525C-AAB6-667274285FB9', N'admin', 'FN_USER', 1, 1, 1, 1, 1, 1, N'admin', GETDATE());
INSERT INTO TB_USERFUNCTION (ControlID, UserID, FunctionID, IsAllow, [Search], [New], [Edit], [Delete], [Print], CreatedBy, CreatedOn)
    VALUES ('4D8CB1E4-0FD6-5D33-A03E-CD95A0452161', N'admin', 'FN_PASSWORD', 1, 1, 1, 1, 1, 1, N'admin', GETDATE());
INSERT INTO TB_USERFUNCTION (ControlID, UserID, FunctionID, IsAllow, [Search], [New], [Edit], [Delete], [Print], CreatedBy, CreatedOn)
    VALUES ('1089375F-E8A3-5800-B0A8-36ACA70A700A', N'admin', 'FN_FORMAT', 1, 1, 1, 1, 1, 1, N'admin', GETDATE());
INSERT INTO TB_USERFUNCTION (ControlID, UserID, FunctionID, IsAllow, [Search], [New], [Edit], [Delete], [Print], CreatedBy, CreatedOn)
    VALUES ('DA87A0D2-837D-5BDB-904F-0E8323C78337', N'admin', 'FN_CHEQUE', 1, 1, 1, 1, 1, 1, N'admin', GETDATE());
INSERT INTO TB_USERFUNCTION (ControlID, UserID, FunctionID, IsAllow, [Search], [New], [Edit], [Delete], [Print], CreatedBy, CreatedOn)
    VALUES ('3A342E6F-6E25-5369-B8D3-CE15A9C19394', N'admin', 'FN_BATCH', 1, 1, 1, 1, 1, 1, N'admin', GETDATE());
INSERT INTO TB_USERFUNCTION (ControlID, UserID, FunctionID, IsAllow, [Search], [New], [Edit], [Delete], [Print], CreatedBy, CreatedOn)
    VALUES ('968F80C2-EECE-585F-AB2A-7628992C528C', N'admin', 'FN_RECEIPT', 1, 1, 1, 1, 1, 1, N'admin', GETDATE());
INSERT INTO TB_USERFUNCTION (ControlID, UserID, FunctionID, IsAllow, [Search], [New], [Edit], [Delete], [Print], CreatedBy, CreatedOn)
    VALUES ('9602309C-2487-5C24-B11D-231D1CB676A6', N'admin', 'FN_ENVELOPE', 1, 1, 1, 1, 1, 1, N'admin', GETDATE());
INSERT INTO TB_USERFUNCTION (ControlID, UserID, FunctionID, IsAllow, [Search], [New], [Edit], [Delete], [Print], CreatedBy, CreatedOn)
    VALUES ('0CB1BF74-B169-5653-9B2B-711691764ED9', N'admin', 'FN_IMPORT', 1, 1, 1, 1, 1, 1, N'admin', GETDATE());
INSERT INTO TB_USERFUNCTION (ControlID, UserID, FunctionID, IsAllow, [Search], [New], [Edit], [Delete], [Print], CreatedBy, CreatedOn)
    VALUES ('1E72A641-3D7E-5517-B9D7-F730E15D92ED', N'admin', 'FN_BACKUP', 1, 1, 1, 1, 1, 1, N'admin', GETDATE());
