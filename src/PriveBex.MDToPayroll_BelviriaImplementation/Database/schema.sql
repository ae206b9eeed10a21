-- The PriveBex HR tables that MDToPayroll_BelviriaImplementation reads, with the columns that its queries name.
-- Dates are 'yyyy-MM-dd' text and times are text ('' when not set), as the queries compare them.

CREATE TABLE IF NOT EXISTS PCMEPGENPARAM (
    Parameter VARCHAR(50) NOT NULL,
    Value1 VARCHAR(255)
);

CREATE TABLE IF NOT EXISTS PHRTMDAYTYP (
    DayType VARCHAR(10) NOT NULL,
    flag VARCHAR(10)
);

CREATE TABLE IF NOT EXISTS PHRPA0019 (
    EmployeeID VARCHAR(20) NOT NULL,
    StartDate VARCHAR(10) NOT NULL,
    EndDate VARCHAR(10) NOT NULL,
    StartTime VARCHAR(8) NOT NULL DEFAULT '',
    EndTime VARCHAR(8) NOT NULL DEFAULT '',
    AttendanceType VARCHAR(10)
);

CREATE TABLE IF NOT EXISTS PHRPA0125 (
    EmployeeID VARCHAR(20) NOT NULL,
    StartDate VARCHAR(10) NOT NULL,
    DayType VARCHAR(10)
);

CREATE TABLE IF NOT EXISTS PHRTMWSCAL (
    WorkScheduleType VARCHAR(10) NOT NULL,
    DateSpecified VARCHAR(10) NOT NULL,
    DayType VARCHAR(10)
);

CREATE TABLE IF NOT EXISTS PHRPYCU0300 (
    WageTypeDefinition VARCHAR(10) NOT NULL,
    StartDate VARCHAR(10) NOT NULL,
    EndDate VARCHAR(10) NOT NULL,
    Valuation VARCHAR(2)
);

CREATE TABLE IF NOT EXISTS PHRPYCU0303 (
    WageType VARCHAR(10) NOT NULL,
    StartDate VARCHAR(10) NOT NULL,
    EndDate VARCHAR(10) NOT NULL,
    Amount DECIMAL(18, 2)
);

CREATE TABLE IF NOT EXISTS PHRPYCU0304 (
    WageType VARCHAR(10) NOT NULL,
    PayrollType VARCHAR(10) NOT NULL,
    PayrollClass VARCHAR(10) NOT NULL,
    PayrollGrade VARCHAR(10) NOT NULL,
    PayrollArea VARCHAR(10) NOT NULL,
    StartDate VARCHAR(10) NOT NULL,
    EndDate VARCHAR(10) NOT NULL,
    Amount DECIMAL(18, 2)
);

CREATE TABLE IF NOT EXISTS PHRPA0014 (
    EmployeeID VARCHAR(20) NOT NULL,
    FacilityType VARCHAR(10)
);
