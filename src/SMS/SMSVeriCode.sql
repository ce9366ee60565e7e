-- Schema of the SQL Server database SMSVeriCode, whose table tIP holds the per-address SMS
-- counters that SMSVeriCodeClass (ResetSendTimes, UpdateSendTimes, UpdateSMSCodeTime) writes.
CREATE DATABASE SMSVeriCode;
GO
USE SMSVeriCode;
GO
CREATE TABLE tIP
(
    IP              NVARCHAR(45) NOT NULL PRIMARY KEY,
    SendSMSTimes    INT          NOT NULL DEFAULT 0,
    SMSVeriCodeTime DATETIME     NULL
);
GO
