-- Contract Manager database schema (catalog <DatabasePrefix>_CM_<DatabaseVersionSuffix>), version 6.5.
-- Plain DDL that SQL Server and MariaDB (sql_mode MSSQL) both accept.

CREATE TABLE [Configuration] (
    [ConfigKey] NVARCHAR(50) NOT NULL PRIMARY KEY,
    [ConfigValue] NVARCHAR(50) NOT NULL
);

CREATE TABLE [Partner] (
    [PartnerId] NVARCHAR(50) NOT NULL PRIMARY KEY
);

CREATE TABLE [Customer] (
    [PartnerId] NVARCHAR(50) NOT NULL,
    [CustomerId] NVARCHAR(50) NOT NULL,
    PRIMARY KEY ([PartnerId], [CustomerId]),
    FOREIGN KEY ([PartnerId]) REFERENCES [Partner] ([PartnerId])
);

CREATE TABLE [Contract] (
    [PartnerId] NVARCHAR(50) NOT NULL,
    [CustomerId] NVARCHAR(50) NOT NULL,
    [ExternalCustomerId] NVARCHAR(50) NULL,
    [SharedResource] NVARCHAR(512) NULL,
    [CanExport] BIT NOT NULL,
    [CanImport] BIT NOT NULL,
    [ItpOnLineRedirectUrl] NVARCHAR(512) NULL,
    [OutputManagementHotfolder] NVARCHAR(512) NULL,
    [CCMToolboxManifestPath] NVARCHAR(512) NULL,
    PRIMARY KEY ([PartnerId], [CustomerId]),
    FOREIGN KEY ([PartnerId], [CustomerId]) REFERENCES [Customer] ([PartnerId], [CustomerId])
);

CREATE TABLE [Interface] (
    [InterfaceName] NVARCHAR(50) NOT NULL,
    [InterfaceVersion] NVARCHAR(10) NOT NULL,
    [InterfaceType] NVARCHAR(50) NOT NULL,
    [RequiresSessionState] BIT NOT NULL,
    [ItpServerService] NVARCHAR(50) NULL,
    [CreatesSessionState] BIT NOT NULL,
    [Legacy] BIT NOT NULL,
    PRIMARY KEY ([InterfaceName], [InterfaceVersion])
);

CREATE TABLE [InterfaceParam] (
    [InterfaceName] NVARCHAR(50) NOT NULL,
    [InterfaceVersion] NVARCHAR(10) NOT NULL,
    [ParamName] NVARCHAR(50) NOT NULL,
    [ParamDirection] NVARCHAR(10) NOT NULL,
    [ParamRank] INT NOT NULL,
    [ParamType] NVARCHAR(50) NOT NULL,
    [ItpServerParamRank] INT NULL,
    [Optional] BIT NOT NULL,
    PRIMARY KEY ([InterfaceName], [InterfaceVersion], [ParamDirection], [ParamName]),
    FOREIGN KEY ([InterfaceName], [InterfaceVersion]) REFERENCES [Interface] ([InterfaceName], [InterfaceVersion])
);

CREATE TABLE [ContractType] (
    [ContractTypeName] NVARCHAR(50) NOT NULL,
    [ContractTypeVersion] NVARCHAR(10) NOT NULL,
    [ContractManagerAPIVersion] NVARCHAR(10) NOT NULL,
    [InteractiveHttpApp] NVARCHAR(50) NULL,
    PRIMARY KEY ([ContractTypeName], [ContractTypeVersion])
);

CREATE TABLE [ContractTypeInterface] (
    [ContractTypeName] NVARCHAR(50) NOT NULL,
    [ContractTypeVersion] NVARCHAR(10) NOT NULL,
    [InterfaceName] NVARCHAR(50) NOT NULL,
    [InterfaceVersion] NVARCHAR(10) NOT NULL,
    PRIMARY KEY ([ContractTypeName], [ContractTypeVersion], [InterfaceName], [InterfaceVersion]),
    FOREIGN KEY ([ContractTypeName], [ContractTypeVersion]) REFERENCES [ContractType] ([ContractTypeName], [ContractTypeVersion]),
    FOREIGN KEY ([InterfaceName], [InterfaceVersion]) REFERENCES [Interface] ([InterfaceName], [InterfaceVersion])
);

CREATE TABLE [ContractContractType] (
    [PartnerId] NVARCHAR(50) NOT NULL,
    [CustomerId] NVARCHAR(50) NOT NULL,
    [ContractTypeName] NVARCHAR(50) NOT NULL,
    [ContractTypeVersion] NVARCHAR(10) NOT NULL,
    PRIMARY KEY ([PartnerId], [CustomerId], [ContractTypeName], [ContractTypeVersion]),
    FOREIGN KEY ([PartnerId], [CustomerId]) REFERENCES [Contract] ([PartnerId], [CustomerId]),
    FOREIGN KEY ([ContractTypeName], [ContractTypeVersion]) REFERENCES [ContractType] ([ContractTypeName], [ContractTypeVersion])
);

CREATE TABLE [ItpInstance] (
    [ItpInstanceId] NVARCHAR(50) NOT NULL PRIMARY KEY,
    [ItpValidationId] NVARCHAR(50) NOT NULL,
    [SoftwareVersion] NVARCHAR(10) NOT NULL,
    [Available] BIT NOT NULL,
    [DatabaseHost] NVARCHAR(30) NULL,
    [DatabaseName] NVARCHAR(30) NULL
);

CREATE TABLE [ItpInstanceContractType] (
    [ItpInstanceId] NVARCHAR(50) NOT NULL,
    [ContractTypeName] NVARCHAR(50) NOT NULL,
    [ContractTypeVersion] NVARCHAR(10) NOT NULL,
    PRIMARY KEY ([ItpInstanceId], [ContractTypeName], [ContractTypeVersion]),
    FOREIGN KEY ([ItpInstanceId]) REFERENCES [ItpInstance] ([ItpInstanceId]),
    FOREIGN KEY ([ContractTypeName], [ContractTypeVersion]) REFERENCES [ContractType] ([ContractTypeName], [ContractTypeVersion])
);

CREATE TABLE [HttpAppInstance] (
    [ItpInstanceId] NVARCHAR(50) NOT NULL,
    [HttpAppName] NVARCHAR(50) NOT NULL,
    [Host] NVARCHAR(50) NULL,
    [Port] NVARCHAR(50) NULL,
    [Site] NVARCHAR(50) NULL,
    [StartPage] NVARCHAR(50) NULL,
    PRIMARY KEY ([ItpInstanceId], [HttpAppName]),
    FOREIGN KEY ([ItpInstanceId]) REFERENCES [ItpInstance] ([ItpInstanceId])
);

CREATE TABLE [ContractInstance] (
    [ItpInstanceId] NVARCHAR(50) NOT NULL,
    [PartnerId] NVARCHAR(50) NOT NULL,
    [CustomerId] NVARCHAR(50) NOT NULL,
    [Status] NVARCHAR(10) NOT NULL,
    PRIMARY KEY ([ItpInstanceId], [PartnerId], [CustomerId]),
    FOREIGN KEY ([ItpInstanceId]) REFERENCES [ItpInstance] ([ItpInstanceId]),
    FOREIGN KEY ([PartnerId], [CustomerId]) REFERENCES [Contract] ([PartnerId], [CustomerId])
);

-- The routing details of each active Contract; ContractId is PartnerId + '_' + CustomerId.
CREATE TABLE [DispatchInfo] (
    [ContractId] NVARCHAR(200) NOT NULL PRIMARY KEY,
    [SoftwareVersion] NVARCHAR(10) NULL,
    [ItpValidationId] NVARCHAR(50) NULL,
    [ExternalCustomerId] NVARCHAR(50) NULL,
    [InteractiveHttpApp] NVARCHAR(50) NULL,
    [InteractiveHost] NVARCHAR(50) NULL,
    [InteractivePort] NVARCHAR(50) NULL,
    [InteractiveSite] NVARCHAR(50) NULL,
    [InteractivePage] NVARCHAR(50) NULL,
    [ItpOnLineRedirectUrl] NVARCHAR(512) NULL,
    [ItpRepositoryHost] NVARCHAR(50) NULL,
    [ItpRepositoryPort] NVARCHAR(50) NULL,
    [ItpRepositorySite] NVARCHAR(50) NULL,
    [ItpRepositoryPage] NVARCHAR(50) NULL,
    [RepositoryServerHost] NVARCHAR(50) NULL,
    [RepositoryServerPort] NVARCHAR(50) NULL,
    [OutputManagementHotFolder] NVARCHAR(512) NULL,
    [CCMToolboxManifestPath] NVARCHAR(512) NULL,
    [ItpServerHost] NVARCHAR(50) NULL,
    [ItpServerPort] NVARCHAR(50) NULL
);

-- Trusted applications of the API; [key] is the Base64 SHA-256 of salt + key.
CREATE TABLE [ApiApplications] (
    [application] NVARCHAR(50) NOT NULL PRIMARY KEY,
    [key] NVARCHAR(100) NOT NULL,
    [salt] NVARCHAR(50) NOT NULL
);

-- What an application may do: a Partner, optionally narrowed to a Customer, a Contract Type and an Interface.
CREATE TABLE [ApiPrivileges] (
    [application] NVARCHAR(50) NOT NULL,
    [PartnerId] NVARCHAR(50) NOT NULL,
    [CustomerId] NVARCHAR(50) NULL,
    [ContractTypeName] NVARCHAR(50) NULL,
    [ContractTypeVersion] NVARCHAR(10) NULL,
    [InterfaceName] NVARCHAR(50) NULL,
    [InterfaceVersion] NVARCHAR(10) NULL,
    FOREIGN KEY ([application]) REFERENCES [ApiApplications] ([application]),
    FOREIGN KEY ([PartnerId]) REFERENCES [Partner] ([PartnerId])
);

INSERT INTO [Configuration] ([ConfigKey], [ConfigValue]) VALUES ('DBMajorVersion', 'V6'), ('DBMinorVersion', 'V5');
