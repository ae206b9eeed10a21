/*
 * Tests the plug-in's attendance counts and allowances against a database reached through the
 * SolreraDataAccess config section, calling each function with one employee's personal data and
 * comparing the string it returns. xUnit builds a new instance for each test. So the constructor
 * wipes and reloads the HR tables before every test, and personalData starts fresh each time. A
 * test sets up its case with extra SQL through Sql or by changing a personalData entry.
 */
using System.Collections.Generic;
using System.Configuration;
using SolreraIS.PriveBex.Data.Access;
using Xunit;

namespace PriveBex.MDToPayroll_BelviriaImplementation.Tests
{
    // Each test starts from the same HR rows for employee E001 in January 2024:
    // attendance A1 on three WORK days, A2 on two, A3 and A9 on one; wage type WT1 valued I1 at 10.00.
    // The other wage-type rows are for another wage type, another period or other payroll keys.
    public class MDToPayroll_BelviriaImplementationTests
    {
        private readonly MDToPayroll_BelviriaImplementation plugin = new MDToPayroll_BelviriaImplementation();

        /// <summary>
        /// Column1 and Column2 bound the period to January 2024. WorkScheduleType picks the
        /// PHRTMWSCAL calendar, and the four payroll keys are matched against PHRPYCU0304.
        /// </summary>
        private readonly Dictionary<string, object> personalData = new Dictionary<string, object>
        {
            { "EmployeeID", "E001" }, { "Column1", "2024-01-01" }, { "Column2", "2024-01-31" },
            { "WorkScheduleType", "WS1" }, { "PayrollGrade", "G1" }, { "PayrollType", "PT1" },
            { "PayrollClass", "PC1" }, { "PayrollArea", "PA1" }, { "WageType", "WT1" }
        };

        public MDToPayroll_BelviriaImplementationTests()
        {
            // Deleting from every table first removes rows that earlier tests inserted. The
            // attendance-type parameters store the type with its single quotes ('A1'), doubled
            // inside the SQL literal. Only day types from 2024-01-02 to 2024-01-09 fall in the
            // period, and the 8th is a HOLIDAY.
            Sql(@"DELETE FROM PCMEPGENPARAM; DELETE FROM PHRTMDAYTYP; DELETE FROM PHRPA0019; DELETE FROM PHRPA0125;
                  DELETE FROM PHRTMWSCAL; DELETE FROM PHRPYCU0300; DELETE FROM PHRPYCU0303; DELETE FROM PHRPYCU0304; DELETE FROM PHRPA0014;
                  INSERT INTO PCMEPGENPARAM VALUES ('TTP_BELVIRIA_ATTDTYPE', '''A1'''), ('TTP_BELVIRIA_ATTDTYPE_TRANS', '''A2'''),
                      ('TTP_BELVIRIA_ATTDTYPE_WIFI', '''A3'''), ('TTP_BELVIRIA_RANGE_PAYGRADE', 'G1,G2');
                  INSERT INTO PHRTMDAYTYP VALUES ('WD', 'WORK'), ('HO', 'HOLIDAY');
                  INSERT INTO PHRPA0125 VALUES ('E001', '2023-12-31', 'WD'), ('E001', '2024-01-02', 'WD'), ('E001', '2024-01-03', 'WD'),
                      ('E001', '2024-01-04', 'WD'), ('E001', '2024-01-05', 'WD'), ('E001', '2024-01-06', 'WD'), ('E001', '2024-01-07', 'WD'),
                      ('E001', '2024-01-08', 'HO'), ('E001', '2024-01-09', 'WD'), ('E001', '2024-02-01', 'WD');
                  INSERT INTO PHRPA0019 VALUES ('E001', '2024-01-02', '2024-01-02', '08:00', '17:00', 'A1'),
                      ('E001', '2024-01-03', '2024-01-03', '08:00', '17:00', 'A1'), ('E001', '2024-01-04', '2024-01-04', '08:00', '17:00', 'A1'),
                      ('E001', '2024-01-05', '2024-01-05', '08:00', '17:00', 'A2'), ('E001', '2024-01-06', '2024-01-06', '08:00', '17:00', 'A2'),
                      ('E001', '2024-01-07', '2024-01-07', '08:00', '17:00', 'A3'), ('E001', '2024-01-09', '2024-01-09', '08:00', '17:00', 'A9');
                  INSERT INTO PHRPYCU0300 VALUES ('XX', '2024-01-01', '2024-12-31', 'D'), ('WT1', '2024-01-01', '2024-12-31', 'I1'),
                      ('WT2', '2024-01-01', '2024-12-31', 'I1');
                  INSERT INTO PHRPYCU0303 VALUES ('XX', '2024-01-01', '2024-12-31', 1.00), ('WT1', '2024-01-15', '2024-12-31', 2.00),
                      ('WT1', '2023-01-01', '2024-01-15', 3.00), ('WT1', '2024-01-01', '2024-12-31', 10.00);
                  INSERT INTO PHRPYCU0304 VALUES ('WT1', 'PT2', 'PC1', 'G1', 'PA1', '2024-01-01', '2024-12-31', 99.00),
                      ('WT1', 'PT1', 'PC2', 'G1', 'PA1', '2024-01-01', '2024-12-31', 98.00), ('WT1', 'PT1', 'PC1', 'G2', 'PA1', '2024-01-01', '2024-12-31', 97.00),
                      ('WT1', 'PT1', 'PC1', 'G1', 'PA2', '2024-01-01', '2024-12-31', 96.00), ('WT1', 'PT1', 'PC1', 'G1', 'PA1', '2024-01-01', '2024-12-31', 7.50),
                      ('WT2', '*', '*', '*', '*', '2024-01-15', '2024-12-31', 2.00), ('WT2', '*', '*', '*', '*', '2023-01-01', '2024-01-15', 3.00),
                      ('WT2', '*', '*', '*', '*', '2024-01-01', '2024-12-31', 5.00);
                  INSERT INTO PHRPA0014 VALUES ('E001', '10');");
        }

        /// <summary>
        /// Builds a new DbAccess for every call and discards ErrMsg and pOut. A failing statement
        /// is rethrown by ExecuteToDictionary, so it fails the test.
        /// </summary>
        private static void Sql(string query)
        {
            DataConfigSection config = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;
            DbParameter[] pOut = new DbParameter[] { };
            string ErrMsg = string.Empty;
            new DbAccess(config.DatabaseType, config.Server, config.Database, config.User, config.Password)
                .ExecuteToDictionary(new DbParameter[] { }, ref pOut, query, ref ErrMsg);
        }

        [Fact]
        public void GetTotalAttendaceWorkDaysCountsAttendedWorkDays()
        {
            // All seven attendances are on WORK days in January: A1 on the 2nd to 4th, A2 on the
            // 5th and 6th, A3 on the 7th, and A9 on the 9th, which counts here although no
            // parameter names it.
            Assert.Equal("7", plugin.GetTotalAttendaceWorkDays(personalData));
        }

        [Fact]
        public void GetTotalAttendaceByTypeCountsTheParameterAttendanceTypes()
        {
            // Only the three parameter types count, so A9 is left out.
            Assert.Equal("3", plugin.GetTotalAttendaceByType(personalData));
            Assert.Equal("2", plugin.GetTotalAttendaceByType2(personalData));
            Assert.Equal("1", plugin.GetTotalAttendaceByTypeWIFI(personalData));
        }

        [Fact]
        public void MealAllowance()
        {
            Assert.Equal("3", plugin.WageTypeMealAllowanceNumber(personalData));
            // 30.00 is three A1 days times 10.00, the only WT1 row in PHRPYCU0303 covering all of
            // January. The 2.00 row starts on the 15th and the 3.00 row ends on it.
            Assert.Equal("30.00", plugin.WageTypeMealAllowanceAmount(personalData));
        }

        [Fact]
        public void TransportAllowance()
        {
            Assert.Equal("2", plugin.WageTypeTransportAllowanceNumber(personalData));
            Assert.Equal("20.00", plugin.WageTypeTransportAllowanceAmount(personalData));
        }

        [Fact]
        public void WIFIAllowance()
        {
            Assert.Equal("1", plugin.WageTypeWIFIAllowanceNumber(personalData));
            Assert.Equal("10.00", plugin.WageTypeWIFIAllowanceAmount(personalData));
        }

        // Without the employee's own day types, the work schedule calendar of WorkScheduleType counts instead.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AttendanceWithoutBothTimesOnANonWorkDayOrOutsideThePeriodIsNotCounted(bool fromCalendar)
        {
            if (fromCalendar)
            {
                // WS1 gets the employee's day types, but WS2 marks the holiday 2024-01-08 as a
                // work day. The counts therefore hold only if WS1 alone is read. Emptying
                // PHRPA0125 forces the calendar path.
                Sql(@"INSERT INTO PHRTMWSCAL SELECT 'WS1', StartDate, DayType FROM PHRPA0125;
                      INSERT INTO PHRTMWSCAL VALUES ('WS2', '2024-01-08', 'WD');
                      DELETE FROM PHRPA0125;");
            }
            foreach (string type in new string[] { "A1", "A2", "A3" })
            {
                // For each counted type, this adds rows that must all be skipped: two on the 9th
                // missing a start or end time, one on the 8th, and two just outside January. Any
                // of them counted would raise a by-type total. The last three would also lift the
                // work-day total above 7.
                Sql(string.Format(@"INSERT INTO PHRPA0019 VALUES ('E001', '2024-01-09', '2024-01-09', '', '17:00', '{0}'),
                      ('E001', '2024-01-09', '2024-01-09', '08:00', '', '{0}'), ('E001', '2024-01-08', '2024-01-08', '08:00', '17:00', '{0}'),
                      ('E001', '2023-12-31', '2023-12-31', '08:00', '17:00', '{0}'), ('E001', '2024-02-01', '2024-02-01', '08:00', '17:00', '{0}')", type));
            }

            Assert.Equal("7", plugin.GetTotalAttendaceWorkDays(personalData));
            Assert.Equal("3", plugin.GetTotalAttendaceByType(personalData));
            Assert.Equal("2", plugin.GetTotalAttendaceByType2(personalData));
            Assert.Equal("1", plugin.GetTotalAttendaceByTypeWIFI(personalData));
        }

        [Fact]
        public void ByTypeCountIsEmptyWithoutItsAttendanceTypeParameter()
        {
            // The LIKE pattern removes all three attendance-type parameters but keeps the
            // pay-grade range. The expected result is an empty string, not 0.
            Sql("DELETE FROM PCMEPGENPARAM WHERE Parameter LIKE 'TTP_BELVIRIA_ATTDTYPE%'");

            Assert.Equal("", plugin.GetTotalAttendaceByType(personalData));
            Assert.Equal("", plugin.GetTotalAttendaceByType2(personalData));
            Assert.Equal("", plugin.GetTotalAttendaceByTypeWIFI(personalData));
        }

        [Fact]
        public void AllowanceNumberIsZeroForAPayrollGradeOutsideTheRange()
        {
            // G3 is outside G1,G2, so every allowance number is expected to be 0 despite unchanged
            // attendance.
            personalData["PayrollGrade"] = "G3";

            Assert.Equal("0", plugin.WageTypeMealAllowanceNumber(personalData));
            Assert.Equal("0", plugin.WageTypeTransportAllowanceNumber(personalData));
            Assert.Equal("0", plugin.WageTypeWIFIAllowanceNumber(personalData));
        }

        [Theory]
        [InlineData("D", "2024-01-01", "2024-12-31")]
        [InlineData("I3", "2024-01-01", "2024-12-31")]
        [InlineData("I1", "2024-01-15", "2024-12-31")]
        [InlineData("I1", "2024-01-01", "2024-01-15")]
        public void AllowanceAmountIsZeroForValuationDOrI3OrWithoutAWageTypeValidOverThePeriod(string valuation, string startDate, string endDate)
        {
            // With no WHERE, this rewrites every PHRPYCU0300 row. In the I1 cases, WT1 is valid
            // only from the 15th or only until the 15th, which never covers the whole period.
            Sql(string.Format("UPDATE PHRPYCU0300 SET Valuation = '{0}', StartDate = '{1}', EndDate = '{2}'", valuation, startDate, endDate));

            Assert.Equal("0", plugin.WageTypeMealAllowanceAmount(personalData));
            Assert.Equal("0", plugin.WageTypeTransportAllowanceAmount(personalData));
            Assert.Equal("0", plugin.WageTypeWIFIAllowanceAmount(personalData));
        }

        [Fact]
        public void AllowanceAmountI2TakesTheRowMatchedOnPayrollTypeClassGradeAndAreaOrStar()
        {
            Sql("UPDATE PHRPYCU0300 SET Valuation = 'I2'");

            // The WT1 rows at 99, 98, 97 and 96 each differ from personalData in one key, so 7.50
            // applies: 3, 2 and 1 days give 22.50, 15.00 and 7.50.
            Assert.Equal("22.50", plugin.WageTypeMealAllowanceAmount(personalData));
            Assert.Equal("15.00", plugin.WageTypeTransportAllowanceAmount(personalData));
            Assert.Equal("7.50", plugin.WageTypeWIFIAllowanceAmount(personalData));
            personalData["WageType"] = "WT2";
            // WT2 has only star-key rows. Of these, only the 5.00 row covers all of January.
            Assert.Equal("15.00", plugin.WageTypeMealAllowanceAmount(personalData));
            Assert.Equal("10.00", plugin.WageTypeTransportAllowanceAmount(personalData));
            Assert.Equal("5.00", plugin.WageTypeWIFIAllowanceAmount(personalData));
        }

        [Fact]
        public void TransportAndWIFIAreZeroWithFacilityType30()
        {
            // A row of 30 sits beside the constructor's 10. Only transport and WIFI are asserted,
            // and both must drop to 0.
            Sql("INSERT INTO PHRPA0014 VALUES ('E001', '30')");

            Assert.Equal("0", plugin.WageTypeTransportAllowanceNumber(personalData));
            Assert.Equal("0", plugin.WageTypeTransportAllowanceAmount(personalData));
            Assert.Equal("0", plugin.WageTypeWIFIAllowanceNumber(personalData));
            Assert.Equal("0", plugin.WageTypeWIFIAllowanceAmount(personalData));
        }
    }
}
