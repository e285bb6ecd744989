-- AlmeNia database, in the form SplashAlmeNia.ddbbConnection upgrades it to, for SQLite behind
-- stubs/OleDb. Declared types give the .NET type the code reads: INT Int32, SMALLINT Int16,
-- BIT Boolean, DOUBLE Double, TEXT String, TINYINT Byte; keys are autonumbers (read as Int32).
-- Numbers default to 0 and Yes/No fields to false, as in an Access table.

CREATE TABLE t_User (UserRef INTEGER PRIMARY KEY AUTOINCREMENT, UserName TEXT, PassW TEXT,
    IsAdm BIT DEFAULT 0 NOT NULL, Active INT DEFAULT 1 NOT NULL);

CREATE TABLE t_Couples (coupleId INTEGER PRIMARY KEY AUTOINCREMENT, AlmeNia TEXT, QCR TEXT);

CREATE TABLE t_ProcessTemplate (TemplateId INTEGER PRIMARY KEY AUTOINCREMENT, ProductName TEXT,
    LastUserMod INT DEFAULT 0, LastDateMod INT DEFAULT 0, Steps SMALLINT DEFAULT 0);

CREATE TABLE t_StepTemplate (TemplateStepId INTEGER PRIMARY KEY AUTOINCREMENT, TemplateId INT DEFAULT 0,
    CoupleId INT DEFAULT 0, StepName TEXT, StepNumber SMALLINT DEFAULT 0, tf INT DEFAULT 0,
    isFreez BIT DEFAULT 0 NOT NULL,
    Mean DOUBLE DEFAULT 0 NOT NULL, StandardDeviation DOUBLE DEFAULT 0 NOT NULL,
    triggerLevel INT DEFAULT 150 NOT NULL, sampleRate INT DEFAULT 100 NOT NULL,
    runningDataNumber INT DEFAULT 0 NOT NULL, dataExcluded INT DEFAULT 10 NOT NULL);

CREATE TABLE t_Process (ProcessId INTEGER PRIMARY KEY AUTOINCREMENT, UserRef INT DEFAULT 0,
    TemplateId INT DEFAULT 0, Lot TEXT, ProcessStart INT DEFAULT 0, ProcessEnd INT DEFAULT 0,
    isProcessEnd BIT DEFAULT 0 NOT NULL);

CREATE TABLE t_Steps (StepId INTEGER PRIMARY KEY AUTOINCREMENT, ProcessId INT DEFAULT 0,
    TemplateStepId INT DEFAULT 0, t50 DOUBLE DEFAULT 0, P DOUBLE DEFAULT 0, tf INT DEFAULT 0,
    isTemplate BIT DEFAULT 0 NOT NULL, isEnd BIT DEFAULT 0 NOT NULL,
    triggerLevel INT DEFAULT 150 NOT NULL, samplingRate INT DEFAULT 100 NOT NULL,
    Vini INT DEFAULT 0 NOT NULL, Vfinal INT DEFAULT 0 NOT NULL,
    Regression DOUBLE DEFAULT 0 NOT NULL, t99 INT DEFAULT 0 NOT NULL);

CREATE TABLE t_Value (DataId INTEGER PRIMARY KEY AUTOINCREMENT, ProcessId INT DEFAULT 0,
    StepId INT DEFAULT 0, xValue DOUBLE DEFAULT 0, yValue DOUBLE DEFAULT 0);

CREATE TABLE t_Logs (LogId INTEGER PRIMARY KEY AUTOINCREMENT, Message TEXT, DateLog INT DEFAULT 0,
    UserId INT DEFAULT 0);

CREATE TABLE t_ProcessParameters (ParametersId INTEGER PRIMARY KEY AUTOINCREMENT,
    samplingRate INT DEFAULT 0, triggerLevel INT DEFAULT 0);

CREATE TABLE t_TimerMethod (isThread TINYINT, samplingRateRevisionDone INT DEFAULT 0 NOT NULL);

INSERT INTO t_ProcessParameters (samplingRate, triggerLevel) VALUES (100, 30);
-- As the start-up upgrade leaves an empty database: isThread 1, revision not yet done.
INSERT INTO t_TimerMethod (isThread, samplingRateRevisionDone) VALUES (1, 0);
-- The administrator account; verifyLogin compares the password as stored.
INSERT INTO t_User (UserName, PassW, IsAdm, Active) VALUES ('admin', 'admin', 1, 1);
