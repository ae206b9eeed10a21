/*
 * Computes attendance-day counts and allowance amounts for payroll wage types by running text SQL
 * through a DbAccess built from an application configuration section. The four GetTotalAttendace
 * methods count an employee's attendance rows for a period on work day types. Each tries an
 * employee day-type table first and falls back to a work-schedule calendar only when that finds no
 * rows. The Number methods return such a count only when PayrollGrade is in a comma-separated
 * general parameter, and the transport and WIFI ones return "0" when the employee has a facility
 * row of type 30. Each Amount method multiplies its Number result by a rate chosen through the
 * wage type's Valuation code.
 */
using System;
using System.Collections.Generic;
using PriveBex.MDToPayroll_BelviriaImplementation.Interface;
using SolreraIS.PriveBex.Data.Access;
using System.Configuration;
using System.Linq;
using System.Text;

namespace PriveBex.MDToPayroll_BelviriaImplementation
{
    /// <summary>
    /// Holds no fields. Every method reads the configuration section and builds its own DbAccess on
    /// each call, so the methods share no state and can be called in any order. Counts leave as
    /// Count().ToString() text and amounts as decimal.ToString() text.
    /// </summary>
    public class MDToPayroll_BelviriaImplementation : IMDToPayroll_Belviria
    {
        /// <summary>
        /// Counts PHRPA0019 rows for personalData["EmployeeID"] whose StartDate is on or after
        /// Column1 and whose EndDate is on or before Column2. Both StartTime and EndTime must be
        /// non-blank, and the date's day type must carry the WORK flag. EmployeeID, Column1 and
        /// Column2 must be present in personalData, or the dictionary indexer throws
        /// KeyNotFoundException. The count is of joined rows, so two matching PHRPA0125 rows for
        /// one date add two.
        /// </summary>
        public string GetTotalAttendaceWorkDays (Dictionary<string, object> personalData)
        {
            string result = string.Empty;
            string ErrMsg = string.Empty;

            // Null when the section is absent or is of another type. The DbAccess construction
            // below then throws inside the try, and the exception reaches the caller.
            DataConfigSection SolreraDataAccess = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;
            DbParameter[] pList;
            DbParameter[] pOut;

            StringBuilder builder = new StringBuilder();
            IEnumerable<Dictionary<string, object>> queryResult = new List<Dictionary<string, object>>();
            IEnumerable<Dictionary<string, object>> queryResult2 = new List<Dictionary<string, object>>();
            // Overwritten by one of the two counts on every path that gets past the first query,
            // so this "0" is only the starting value.
            string attendance = "0";
            try
            {
                // Both parameter arrays stay empty because every value is formatted straight into
                // the SQL text. pOut still has to be passed by ref to ExecuteToDictionary.
                pList = new DbParameter[] { };

                pOut = new DbParameter[] { };

                DbAccess dbAccess = new DbAccess(
                 SolreraDataAccess.DatabaseType
                , SolreraDataAccess.Server
                , SolreraDataAccess.Database
                , SolreraDataAccess.User
                , SolreraDataAccess.Password);

                // The first source matches each attendance row to the employee's own PHRPA0125 row
                // on EmployeeID and StartDate. It keeps only days whose DayType is listed in
                // PHRTMDAYTYP with flag WORK. Values sit inside quoted literals, so each goes
                // through SqlValue to double any embedded single quote.
                string query = string.Format(@"SELECT  md19.* FROM    PHRPA0019 md19 
                                                        INNER JOIN PHRPA0125 md125 ON md19.EmployeeID = md125.EmployeeID 
                                                        AND md19.StartDate = md125.StartDate 
                                                        AND md125.DayType IN ( SELECT DayType FROM PHRTMDAYTYP WHERE flag = 'WORK' )
                                              WHERE   md19.EmployeeID = '{0}' 
                                                       AND md19.StartDate >= '{1}' 
                                                       AND md19.EndDate <= '{2}' 
                                                       AND (md19.StartTime <> '' AND md19.EndTime <> '') "
                                              , SqlValue(personalData["EmployeeID"])
                                              , SqlValue(personalData["Column1"])
                                              , SqlValue(personalData["Column2"])
                                              );
                // Rows come back as dictionaries keyed by column name, and only their number is
                // used here.
                queryResult = dbAccess.ExecuteToDictionary(pList, ref pOut, query, ref ErrMsg);
                builder.Append(query);

                // The calendar is consulted only when the employee-level join finds nothing, and
                // the two sources are never added together. For example, 3 rows here return "3"
                // even if the calendar would match 5. With 0 rows here and 5 from the calendar,
                // the method returns "5".
                if (queryResult.Count() > 0)
                {
                    attendance = queryResult.Count().ToString();
                }
                else
                {
                    // The fallback source matches attendance dates against PHRTMWSCAL by date
                    // alone, restricted to the caller's WorkScheduleType and to WORK day types.
                    // The employee filter therefore comes only from md19.EmployeeID. The
                    // WorkScheduleType key is read only in this branch, so it is needed only when
                    // the first query returns no rows.
                    string query2 = string.Format(@"SELECT md19.* FROM PHRPA0019 md19 
                                                                    INNER JOIN PHRTMWSCAL ws ON md19.StartDate = ws.DateSpecified 
                                                                     AND ws.DayType IN ( SELECT DayType FROM PHRTMDAYTYP WHERE flag = 'WORK' )
                                                                     AND ws.WorkScheduleType = '{3}' 
                                                    WHERE md19.EmployeeID = '{0}' 
                                                     AND md19.StartDate >= '{1}' 
                                                     AND md19.EndDate <= '{2}' 
                                                     AND (md19.StartTime <> '' AND md19.EndTime <> '') "
                                                    , SqlValue(personalData["EmployeeID"])
                                                    , SqlValue(personalData["Column1"])
                                                    , SqlValue(personalData["Column2"])
                                                    , SqlValue(personalData["WorkScheduleType"])
                                                    );
                    queryResult2 = dbAccess.ExecuteToDictionary(pList, ref pOut, query2, ref ErrMsg);
                    builder.Append(query);

                    // Zero calendar matches give "0", the same text as the starting value.
                    attendance = queryResult2.Count().ToString();
                }

                result = attendance;

            }
            catch (Exception e)
            {
                throw e;
            }

            // Returns the count text. Any configuration or database exception surfaces to the
            // caller instead of a value.
            return result;
        }

        /// <summary>
        /// Same two-source count as GetTotalAttendaceWorkDays, further restricted to the attendance
        /// types listed in a general parameter row. When that parameter row does not exist, no
        /// attendance query runs and the method returns string.Empty, not "0".
        /// WageTypeMealAllowanceNumber passes that text on unchanged.
        /// </summary>
        public string GetTotalAttendaceByType (Dictionary<string, object> personalData)
        {
            string result = string.Empty;
            string ErrMsg = string.Empty;

            string[] paramsArray = new string[] { };

            StringBuilder builder = new StringBuilder();

            DataConfigSection SolreraDataAccess = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;
            DbParameter[] pList;
            DbParameter[] pOut;
            IEnumerable<Dictionary<string, object>> queryResult = new List<Dictionary<string, object>>();
            IEnumerable<Dictionary<string, object>> queryResult2 = new List<Dictionary<string, object>>();
            string attendance = "0";
            try
            {
                pList = new DbParameter[] { };

                pOut = new DbParameter[] { };


                DbAccess dbAccess = new DbAccess(
                 SolreraDataAccess.DatabaseType
                , SolreraDataAccess.Server
                , SolreraDataAccess.Database
                , SolreraDataAccess.User
                , SolreraDataAccess.Password);

                // Reads the attendance-type list from PCMEPGENPARAM. Its Value1 column supplies
                // the IN list used by both attendance queries below.
                string paramQuery = " SELECT * FROM PCMEPGENPARAM WHERE Parameter = 'TTP_BELVIRIA_ATTDTYPE' ";

                List<Dictionary<string, object>> paramResult = dbAccess.ExecuteToDictionary(pList, ref pOut, paramQuery, ref ErrMsg);
                builder.Append(paramQuery);

                // Only the first returned row is used. With no row, paramData is null and result
                // keeps string.Empty.
                var paramData = paramResult.FirstOrDefault();
                if (paramData != null)
                {
                    // Value1 is inserted without SqlValue inside IN ( ... ). It must therefore
                    // already be valid SQL list text, such as quoted items separated by commas.
                    string attendanceTypes = paramData["Value1"].ToString();

                    // Same employee-level join and period rule as GetTotalAttendaceWorkDays, with
                    // the extra AttendanceType filter in placeholder {3}.
                    string query = string.Format(@"SELECT  md19.* FROM    PHRPA0019 md19 
                                                        INNER JOIN PHRPA0125 md125 ON md19.EmployeeID = md125.EmployeeID 
                                                        AND md19.StartDate = md125.StartDate 
                                                        AND md125.DayType IN ( SELECT DayType FROM PHRTMDAYTYP WHERE flag = 'WORK' )
                                              WHERE   md19.EmployeeID = '{0}' 
                                                       AND md19.StartDate >= '{1}' 
                                                       AND md19.EndDate <= '{2}'
                                                       AND md19.AttendanceType IN ({3}) 
                                                       AND (md19.StartTime <> '' AND md19.EndTime <> '') "
                                                      , SqlValue(personalData["EmployeeID"])
                                                      , SqlValue(personalData["Column1"])
                                                      , SqlValue(personalData["Column2"])
                                                      , attendanceTypes
                                                      );
                    queryResult = dbAccess.ExecuteToDictionary(pList, ref pOut, query, ref ErrMsg);
                    builder.Append(query);


                    // As in GetTotalAttendaceWorkDays, the calendar fallback runs only when the
                    // employee-level query returns zero rows. For example, 2 rows here return "2"
                    // regardless of the calendar.
                    if (queryResult.Count() > 0)
                    {
                        attendance = queryResult.Count().ToString();
                    }
                    else
                    {
                        // Placeholder {3} takes WorkScheduleType and {4} takes the attendance-type
                        // list, matching the order of the arguments after the format string.
                        string query2 = string.Format(@"SELECT md19.* FROM PHRPA0019 md19 
                                                                    INNER JOIN PHRTMWSCAL ws ON md19.StartDate = ws.DateSpecified 
                                                                     AND ws.DayType IN ( SELECT DayType FROM PHRTMDAYTYP WHERE flag = 'WORK' )
                                                                     AND ws.WorkScheduleType = '{3}' 
                                                     WHERE md19.EmployeeID = '{0}' 
                                                     AND md19.StartDate >= '{1}' 
                                                     AND md19.EndDate <= '{2}' 
                                                     AND md19.AttendanceType IN ({4}) 
                                                     AND (md19.StartTime <> '' AND md19.EndTime <> '') "
                                                        , SqlValue(personalData["EmployeeID"])
                                                        , SqlValue(personalData["Column1"])
                                                        , SqlValue(personalData["Column2"])
                                                        , SqlValue(personalData["WorkScheduleType"])
                                                        , attendanceTypes
                                                        );
                        queryResult2 = dbAccess.ExecuteToDictionary(pList, ref pOut, query2, ref ErrMsg);
                        builder.Append(query2);

                        attendance = queryResult2.Count().ToString();
                    }

                    // result is assigned only inside this branch, which is why a missing parameter
                    // row returns string.Empty.
                    result = attendance;
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return result;
        }

        /// <summary>
        /// Same logic as GetTotalAttendaceByType, except that it reads the general parameter whose
        /// key ends in _TRANS. WageTypeTransportAllowanceNumber uses it for the transport count. A
        /// missing parameter row again returns string.Empty.
        /// </summary>
        public string GetTotalAttendaceByType2(Dictionary<string, object> personalData)
        {
            string result = string.Empty;
            string ErrMsg = string.Empty;

            string[] paramsArray = new string[] { };

            StringBuilder builder = new StringBuilder();

            DataConfigSection SolreraDataAccess = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;
            DbParameter[] pList;
            DbParameter[] pOut;
            IEnumerable<Dictionary<string, object>> queryResult = new List<Dictionary<string, object>>();
            IEnumerable<Dictionary<string, object>> queryResult2 = new List<Dictionary<string, object>>();
            string attendance = "0";
            try
            {
                pList = new DbParameter[] { };

                pOut = new DbParameter[] { };


                DbAccess dbAccess = new DbAccess(
                 SolreraDataAccess.DatabaseType
                , SolreraDataAccess.Server
                , SolreraDataAccess.Database
                , SolreraDataAccess.User
                , SolreraDataAccess.Password);

                // The key differs from GetTotalAttendaceByType's only by the _TRANS suffix. Its
                // Value1 decides which attendance types this count includes.
                string paramQuery = " SELECT * FROM PCMEPGENPARAM WHERE Parameter = 'TTP_BELVIRIA_ATTDTYPE_TRANS' ";

                List<Dictionary<string, object>> paramResult = dbAccess.ExecuteToDictionary(pList, ref pOut, paramQuery, ref ErrMsg);
                builder.Append(paramQuery);

                var paramData = paramResult.FirstOrDefault();
                if (paramData != null)
                {
                    // Placed raw inside both IN lists below, so it must already be SQL list text.
                    string attendanceTypes = paramData["Value1"].ToString();

                    string query = string.Format(@"SELECT  md19.* FROM    PHRPA0019 md19 
                                                        INNER JOIN PHRPA0125 md125 ON md19.EmployeeID = md125.EmployeeID 
                                                        AND md19.StartDate = md125.StartDate 
                                                        AND md125.DayType IN ( SELECT DayType FROM PHRTMDAYTYP WHERE flag = 'WORK' )
                                              WHERE   md19.EmployeeID = '{0}' 
                                                       AND md19.StartDate >= '{1}' 
                                                       AND md19.EndDate <= '{2}'
                                                       AND md19.AttendanceType IN ({3}) 
                                                       AND (md19.StartTime <> '' AND md19.EndTime <> '') "
                                                      , SqlValue(personalData["EmployeeID"])
                                                      , SqlValue(personalData["Column1"])
                                                      , SqlValue(personalData["Column2"])
                                                      , attendanceTypes
                                                      );
                    queryResult = dbAccess.ExecuteToDictionary(pList, ref pOut, query, ref ErrMsg);
                    builder.Append(query);


                    // 0 rows from the PHRPA0125 join send the count to the PHRTMWSCAL calendar.
                    // Otherwise the first count stands.
                    if (queryResult.Count() > 0)
                    {
                        attendance = queryResult.Count().ToString();
                    }
                    else
                    {
                        // The fallback adds WorkScheduleType as {3} and the attendance-type list
                        // as {4}, as in GetTotalAttendaceByType.
                        string query2 = string.Format(@"SELECT md19.* FROM PHRPA0019 md19 
                                                                    INNER JOIN PHRTMWSCAL ws ON md19.StartDate = ws.DateSpecified 
                                                                     AND ws.DayType IN ( SELECT DayType FROM PHRTMDAYTYP WHERE flag = 'WORK' )
                                                                     AND ws.WorkScheduleType = '{3}' 
                                                     WHERE md19.EmployeeID = '{0}' 
                                                     AND md19.StartDate >= '{1}' 
                                                     AND md19.EndDate <= '{2}' 
                                                     AND md19.AttendanceType IN ({4}) 
                                                     AND (md19.StartTime <> '' AND md19.EndTime <> '') "
                                                        , SqlValue(personalData["EmployeeID"])
                                                        , SqlValue(personalData["Column1"])
                                                        , SqlValue(personalData["Column2"])
                                                        , SqlValue(personalData["WorkScheduleType"])
                                                        , attendanceTypes
                                                        );
                        queryResult2 = dbAccess.ExecuteToDictionary(pList, ref pOut, query2, ref ErrMsg);
                        builder.Append(query2);

                        attendance = queryResult2.Count().ToString();
                    }

                    // Assigned only when the parameter row exists, leaving string.Empty otherwise.
                    result = attendance;
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return result;
        }

        /// <summary>
        /// Same two-source, type-filtered count, reading the general parameter whose key ends in
        /// _WIFI. WageTypeWIFIAllowanceNumber uses it. Returns string.Empty when that parameter row
        /// is absent.
        /// </summary>
        public string GetTotalAttendaceByTypeWIFI(Dictionary<string, object> personalData)
        {
            string result = string.Empty;
            string ErrMsg = string.Empty;

            string[] paramsArray = new string[] { };

            StringBuilder builder = new StringBuilder();

            DataConfigSection SolreraDataAccess = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;
            DbParameter[] pList;
            DbParameter[] pOut;
            IEnumerable<Dictionary<string, object>> queryResult = new List<Dictionary<string, object>>();
            IEnumerable<Dictionary<string, object>> queryResult2 = new List<Dictionary<string, object>>();
            string attendance = "0";
            try
            {
                pList = new DbParameter[] { };

                pOut = new DbParameter[] { };


                DbAccess dbAccess = new DbAccess(
                 SolreraDataAccess.DatabaseType
                , SolreraDataAccess.Server
                , SolreraDataAccess.Database
                , SolreraDataAccess.User
                , SolreraDataAccess.Password);

                // Only the key suffix _WIFI separates this list from the other two attendance-type
                // parameters.
                string paramQuery = " SELECT * FROM PCMEPGENPARAM WHERE Parameter = 'TTP_BELVIRIA_ATTDTYPE_WIFI' ";

                List<Dictionary<string, object>> paramResult = dbAccess.ExecuteToDictionary(pList, ref pOut, paramQuery, ref ErrMsg);
                builder.Append(paramQuery);

                var paramData = paramResult.FirstOrDefault();
                if (paramData != null)
                {
                    // Inserted unescaped into IN ( ... ) in both queries below.
                    string attendanceTypes = paramData["Value1"].ToString();

                    string query = string.Format(@"SELECT  md19.* FROM    PHRPA0019 md19 
                                                        INNER JOIN PHRPA0125 md125 ON md19.EmployeeID = md125.EmployeeID 
                                                        AND md19.StartDate = md125.StartDate 
                                                        AND md125.DayType IN ( SELECT DayType FROM PHRTMDAYTYP WHERE flag = 'WORK' )
                                              WHERE   md19.EmployeeID = '{0}' 
                                                       AND md19.StartDate >= '{1}' 
                                                       AND md19.EndDate <= '{2}'
                                                       AND md19.AttendanceType IN ({3}) 
                                                       AND (md19.StartTime <> '' AND md19.EndTime <> '') "
                                                      , SqlValue(personalData["EmployeeID"])
                                                      , SqlValue(personalData["Column1"])
                                                      , SqlValue(personalData["Column2"])
                                                      , attendanceTypes
                                                      );
                    queryResult = dbAccess.ExecuteToDictionary(pList, ref pOut, query, ref ErrMsg);
                    builder.Append(query);


                    // Calendar fallback again runs only on a zero count from the employee-level
                    // join.
                    if (queryResult.Count() > 0)
                    {
                        attendance = queryResult.Count().ToString();
                    }
                    else
                    {
                        string query2 = string.Format(@"SELECT md19.* FROM PHRPA0019 md19 
                                                                    INNER JOIN PHRTMWSCAL ws ON md19.StartDate = ws.DateSpecified 
                                                                     AND ws.DayType IN ( SELECT DayType FROM PHRTMDAYTYP WHERE flag = 'WORK' )
                                                                     AND ws.WorkScheduleType = '{3}' 
                                                     WHERE md19.EmployeeID = '{0}' 
                                                     AND md19.StartDate >= '{1}' 
                                                     AND md19.EndDate <= '{2}' 
                                                     AND AttendanceType IN ({4}) 
                                                     AND (md19.StartTime <> '' AND md19.EndTime <> '') "
                                                        , SqlValue(personalData["EmployeeID"])
                                                        , SqlValue(personalData["Column1"])
                                                        , SqlValue(personalData["Column2"])
                                                        , SqlValue(personalData["WorkScheduleType"])
                                                        , attendanceTypes
                                                        );
                        queryResult2 = dbAccess.ExecuteToDictionary(pList, ref pOut, query2, ref ErrMsg);
                        builder.Append(query2);

                        attendance = queryResult2.Count().ToString();
                    }

                    // Reached only when the parameter row exists. Otherwise the method returns
                    // string.Empty.
                    result = attendance;
                }

            }
            catch (Exception e)
            {
                throw e;
            }

            return result;
        }

        /// <summary>
        /// Returns the meal-allowance attendance count, or "0" when the employee's PayrollGrade is
        /// not in the grade list held in a general parameter. That list comes from Value1, split on
        /// commas with empty entries dropped. Each item is compared with PayrollGrade by exact,
        /// case-sensitive string equality. Example: Value1 "G1,,G2" gives items G1 and G2. Grade
        /// "G2" returns GetTotalAttendaceByType's count, and grade "G3" returns "0".
        /// </summary>
        public string WageTypeMealAllowanceNumber (Dictionary<string, object> personalData)
        {
            string result = string.Empty;
            string ErrMsg = string.Empty;
            string[] paramsArray = new string[] { };

            StringBuilder builder = new StringBuilder();

            IEnumerable<Dictionary<string, object>> queryResult = new List<Dictionary<string, object>>();
            IEnumerable<Dictionary<string, object>> queryResult2 = new List<Dictionary<string, object>>();
            IEnumerable<Dictionary<string, object>> queryResult3 = new List<Dictionary<string, object>>();

            string result2 = "0";

            DataConfigSection SolreraDataAccess = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;

            try
            {
                DbParameter[] pList;
                DbParameter[] pOut;

                pList = new DbParameter[] { };

                pOut = new DbParameter[] { };


                DbAccess dbAccess = new DbAccess(
                 SolreraDataAccess.DatabaseType
                , SolreraDataAccess.Server
                , SolreraDataAccess.Database
                , SolreraDataAccess.User
                , SolreraDataAccess.Password);

                // WITH (NOLOCK) is a SQL Server table hint that reads without taking shared locks,
                // so the row can reflect uncommitted changes. All three Number methods read this
                // same grade-list parameter.
                string query = " SELECT Value1 FROM PCMEPGENPARAM WITH (NOLOCK) WHERE Parameter = 'TTP_BELVIRIA_RANGE_PAYGRADE' ";
                queryResult = dbAccess.ExecuteToDictionary(pList, ref pOut, query, ref ErrMsg);
                builder.Append(query);


                // With no parameter row no grade can match, and the method returns "0".
                // PayrollGrade is read only when the row exists.
                var paramData = queryResult.FirstOrDefault();
                if (paramData != null)
                {
                    string param = paramData["Value1"].ToString();
                    // No trimming is applied. Value1 "G1, G2" yields " G2" with a leading space,
                    // which does not equal grade "G2".
                    paramsArray = param.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

                    // The loop does not stop at the first match. A grade listed twice runs the
                    // attendance count twice, and the last result is kept.
                    foreach (string item in paramsArray)
                    {
                        if (personalData["PayrollGrade"].ToString() == item)
                        {
                            // Whatever string GetTotalAttendaceByType returns is kept as is,
                            // including string.Empty when its attendance-type parameter is
                            // missing.
                            result2 = GetTotalAttendaceByType(personalData);
                        }
                    }

                }


                result = result2;
            }
            catch (Exception e)
            {
                throw e;
            }

            return result;
        }

        /// <summary>
        /// Computes the meal allowance as the attendance count times a rate. The rate source
        /// depends on the Valuation of the wage-type definition row in PHRPYCU0300. D and I3 give
        /// 0, I1 takes a flat amount from PHRPYCU0303, and I2 takes an amount from PHRPYCU0304
        /// matched on payroll attributes. Any other code, or no definition row, also gives 0.
        /// Requires WageType, Column1 and Column2 in personalData, plus PayrollType, PayrollClass,
        /// PayrollGrade and PayrollArea for I2.
        /// </summary>
        public string WageTypeMealAllowanceAmount(Dictionary<string, object> personalData)
        {
            string result = string.Empty;
            string ErrMsg = string.Empty;
            string[] paramsArray = new string[] { };

            StringBuilder builder = new StringBuilder();

            IEnumerable<Dictionary<string, object>> queryResult = new List<Dictionary<string, object>>();
            IEnumerable<Dictionary<string, object>> queryResult2 = new List<Dictionary<string, object>>();
            IEnumerable<Dictionary<string, object>> queryResult3 = new List<Dictionary<string, object>>();

            decimal result2 = 0;
            string attendance = "0";

            DataConfigSection SolreraDataAccess = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;

            try
            {
                DbParameter[] pList;
                DbParameter[] pOut;

                pList = new DbParameter[] { };

                pOut = new DbParameter[] { };


                DbAccess dbAccess = new DbAccess(
                 SolreraDataAccess.DatabaseType
                , SolreraDataAccess.Server
                , SolreraDataAccess.Database
                , SolreraDataAccess.User
                , SolreraDataAccess.Password);

                // Computed before the definition is read, so the grade check and attendance
                // queries run even when the Valuation ends up giving 0. In the I1 and I2 branches
                // this text is parsed with Convert.ToDecimal.
                attendance = WageTypeMealAllowanceNumber(personalData);

                // A definition qualifies only if it covers the whole period: its StartDate on or
                // before Column1 and its EndDate on or after Column2. This is the reverse of the
                // attendance queries, which keep rows lying inside the period.
                string query = string.Format(@"  SELECT * FROM PHRPYCU0300
                                               WHERE WageTypeDefinition = '{0}' 
                                               AND StartDate <= '{1}' 
                                               AND EndDate >= '{2}'  "
                                               , SqlValue(personalData["WageType"])
                                               , SqlValue(personalData["Column1"])
                                               , SqlValue(personalData["Column2"])
                                               );
                queryResult = dbAccess.ExecuteToDictionary(pList, ref pOut, query, ref ErrMsg);
                builder.Append(query);

                // Only the first definition row is used. With none, result2 stays 0 and the method
                // returns "0".
                var queryData = queryResult.FirstOrDefault();
                if (queryData != null)
                {
                    // The four checks are separate ifs rather than an else chain, but a single
                    // Valuation value can match at most one of them.
                    if(queryData["Valuation"].ToString() == "D")
                    {
                        result2 = 0;
                    }
                    if(queryData["Valuation"].ToString() == "I1")
                    {
                        // The I1 rate is one amount per wage type, chosen by the same
                        // period-covering rule as the definition, with no payroll-attribute
                        // matching.
                        string query2 = string.Format(@" SELECT amount FROM PHRPYCU0303 
                                                       WHERE WageType = '{0}' 
                                                       AND StartDate <= '{1}' 
                                                       AND EndDate >= '{2}' "
                                                        , SqlValue(personalData["WageType"])
                                                        , SqlValue(personalData["Column1"])
                                                        , SqlValue(personalData["Column2"])
                                                        );
                        queryResult2 = dbAccess.ExecuteToDictionary(pList, ref pOut, query2, ref ErrMsg);
                        var queryData2 = queryResult2.FirstOrDefault();
                        if(queryData2 != null)
                        {
                            string amount = queryData2["amount"].ToString();
                            // Example: attendance "20" and amount "15000.00" give 300000.00.
                            // Decimal multiplication keeps the amount's two decimal places, so the
                            // returned text is "300000.00".
                            result2 = Convert.ToDecimal(attendance) * Convert.ToDecimal(amount);
                        }
                    }
                    if(queryData["Valuation"].ToString() == "I2")
                    {
                        // For the I2 rate, each payroll attribute must equal the employee's value
                        // or the wildcard '*'. There is no ORDER BY, so when both a specific row
                        // and a wildcard row qualify, FirstOrDefault takes whichever the database
                        // returns first.
                        string query3 = string.Format(@" SELECT Amount FROM PHRPYCU0304
                                                       WHERE WageType = '{0}' 
                                                       AND ( PayrollType = '{1}' 
                                                                 OR PayrollType = '*' ) 
                                                       AND ( PayrollClass = '{2}' 
                                                                 OR PayrollClass = '*' ) 
                                                       AND ( PayrollGrade = '{3}' 
                                                                OR PayrollGrade = '*' ) 
                                                       AND ( PayrollArea = '{4}' 
                                                                 OR PayrollArea = '*' ) 
                                                       AND StartDate <= '{5}' 
                                                       AND EndDate >= '{6}' "
                                                        , SqlValue(personalData["WageType"])
                                                        , SqlValue(personalData["PayrollType"])
                                                        , SqlValue(personalData["PayrollClass"])
                                                        , SqlValue(personalData["PayrollGrade"])
                                                        , SqlValue(personalData["PayrollArea"])
                                                        , SqlValue(personalData["Column1"])
                                                        , SqlValue(personalData["Column2"])
                                                        );
                            queryResult3 = dbAccess.ExecuteToDictionary(pList, ref pOut, query3, ref ErrMsg);
                            builder.Append(query3);

                            var queryData3 = queryResult3.FirstOrDefault();
                            // No qualifying rate row leaves result2 at 0.
                            if (queryData3 != null)
                            {
                                string amount = queryData3["Amount"].ToString();
                                result2 = Convert.ToDecimal(attendance) * Convert.ToDecimal(amount);
                            }
                    }
                    if(queryData["Valuation"].ToString() == "I3")
                    {
                        result2 = 0;
                    }
                }

                // decimal.ToString and Convert.ToDecimal both follow the current culture, so the
                // decimal separator in the text matches the thread's culture settings.
                result = result2.ToString();
            }
            catch (Exception e)
            {
                throw e;
            }

            return result;
        }

        /// <summary>
        /// Builds the transport count with the same grade gate as WageTypeMealAllowanceNumber, but
        /// counts through GetTotalAttendaceByType2 and then checks facilities. If PHRPA0014 holds
        /// any row for the employee with FacilityType '30', the result is "0" whatever the count
        /// was. EmployeeID must be in personalData even for an unlisted grade, because the facility
        /// query always runs.
        /// </summary>
        public string WageTypeTransportAllowanceNumber(Dictionary<string, object> personalData)
        {
            string result = string.Empty;
            string ErrMsg = string.Empty;
            string[] paramsArray = new string[] { };

            StringBuilder builder = new StringBuilder();

            IEnumerable<Dictionary<string, object>> queryResult = new List<Dictionary<string, object>>();


            string result2 = "0";

            DataConfigSection SolreraDataAccess = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;

            try
            {
                DbParameter[] pList;
                DbParameter[] pOut;

                pList = new DbParameter[] { };

                pOut = new DbParameter[] { };


                DbAccess dbAccess = new DbAccess(
                 SolreraDataAccess.DatabaseType
                , SolreraDataAccess.Server
                , SolreraDataAccess.Database
                , SolreraDataAccess.User
                , SolreraDataAccess.Password);

                // Same grade-list parameter as the meal and WIFI gates, read with the NOLOCK hint.
                string query = " SELECT Value1 FROM PCMEPGENPARAM WITH (NOLOCK) WHERE Parameter = 'TTP_BELVIRIA_RANGE_PAYGRADE' ";
                queryResult = dbAccess.ExecuteToDictionary(pList, ref pOut, query, ref ErrMsg);
                builder.Append(query);


                var paramData = queryResult.FirstOrDefault();
                if (paramData != null)
                {
                    string param = paramData["Value1"].ToString();
                    // Same split rule as the meal gate: commas only, empty items dropped, no
                    // trimming.
                    paramsArray = param.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

                    foreach (string item in paramsArray)
                    {
                        if (personalData["PayrollGrade"].ToString() == item)
                        {
                            // Runs once per matching list item. With duplicates, the last call's
                            // value stands.
                            result2 = GetTotalAttendaceByType2(personalData);
                        }
                    }

                }

                IEnumerable<Dictionary<string, object>> queryResult2 = new List<Dictionary<string, object>>();
                DbParameter[] pList2;
                DbParameter[] pOut2;

                pList2 = new DbParameter[] { };

                pOut2 = new DbParameter[] { };


                DbAccess dbAccess2 = new DbAccess(
                 SolreraDataAccess.DatabaseType
                , SolreraDataAccess.Server
                , SolreraDataAccess.Database
                , SolreraDataAccess.User
                , SolreraDataAccess.Password);
                // The facility lookup runs after the count and overrides it. EmployeeID is quoted
                // through SqlValue.
                string query2 = " SELECT DISTINCT * FROM PHRPA0014 WHERE FacilityType='30' AND EmployeeID = '" + SqlValue(personalData["EmployeeID"]) + "' ";
                queryResult2 = dbAccess.ExecuteToDictionary(pList2, ref pOut2, query2, ref ErrMsg);
                // Example: count "18" with no facility row returns "18". Count "18" with one
                // facility row of type 30 returns "0".
                if(queryResult2.Count() == 0)
                {
                    result = result2;
                }
                else
                {
                    result = "0";
                }

            }
            catch (Exception e)
            {
                throw e;
            }

            return result;
        }

        /// <summary>
        /// Computes the transport amount as attendance from WageTypeTransportAllowanceNumber times
        /// a rate chosen by Valuation, as in WageTypeMealAllowanceAmount, then applies the same
        /// FacilityType '30' check. That final check replaces the computed amount with the literal
        /// "0". An employee with such a facility row therefore gets "0" rather than a scaled zero
        /// like "0.00".
        /// </summary>
        public string WageTypeTransportAllowanceAmount(Dictionary<string, object> personalData)
        {
            string result = string.Empty;
            string ErrMsg = string.Empty;
            string[] paramsArray = new string[] { };

            StringBuilder builder = new StringBuilder();

            IEnumerable<Dictionary<string, object>> queryResult = new List<Dictionary<string, object>>();
            IEnumerable<Dictionary<string, object>> queryResult2 = new List<Dictionary<string, object>>();
            IEnumerable<Dictionary<string, object>> queryResult3 = new List<Dictionary<string, object>>();

            decimal result2 = 0;
            string attendance = "0";

            DataConfigSection SolreraDataAccess = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;

            try
            {
                DbParameter[] pList;
                DbParameter[] pOut;

                pList = new DbParameter[] { };

                pOut = new DbParameter[] { };


                DbAccess dbAccess = new DbAccess(
                 SolreraDataAccess.DatabaseType
                , SolreraDataAccess.Server
                , SolreraDataAccess.Database
                , SolreraDataAccess.User
                , SolreraDataAccess.Password);

                // Already "0" when a type-30 facility row exists, because the Number method
                // performs the same check first.
                attendance = WageTypeTransportAllowanceNumber(personalData);

                // The definition must cover the whole period from Column1 to Column2, as in the
                // meal calculation.
                string query = string.Format(@"SELECT * FROM PHRPYCU0300
                                               WHERE WageTypeDefinition = '{0}' 
                                              AND StartDate <= '{1}' 
                                               AND EndDate >= '{2}'", SqlValue(personalData["WageType"]), SqlValue(personalData["Column1"]), SqlValue(personalData["Column2"])
                                            );
                queryResult = dbAccess.ExecuteToDictionary(pList, ref pOut, query, ref ErrMsg);
                builder.Append(query);

                // No definition row leaves result2 at 0, which the facility check below then
                // returns as "0".
                var queryData = queryResult.FirstOrDefault();
                if (queryData != null)
                {
                    if (queryData["Valuation"].ToString() == "D")
                    {
                        result2 = 0;
                    }
                    if (queryData["Valuation"].ToString() == "I1")
                    {
                        string query2 = string.Format(@" SELECT Amount FROM PHRPYCU0303 
                                                        WHERE WageType = '{0}' 
                                                        AND StartDate <= '{1}' 
                                                        AND EndDate >= '{2}' "
                                                     , SqlValue(personalData["WageType"])
                                                     , SqlValue(personalData["Column1"])
                                                     , SqlValue(personalData["Column2"])
                                                     );
                        queryResult2 = dbAccess.ExecuteToDictionary(pList, ref pOut, query2, ref ErrMsg);
                        builder.Append(query2);

                        var queryData2 = queryResult2.FirstOrDefault();
                        if (queryData2 != null)
                        {
                            string amount = queryData2["Amount"].ToString();
                            // Example: "12" days at a rate of "2500" give 30000.
                            result2 = Convert.ToDecimal(attendance) * Convert.ToDecimal(amount);
                        }
                    }
                    if (queryData["Valuation"].ToString() == "I2")
                    {
                        // Each payroll attribute matches either the employee's value or the '*'
                        // wildcard. The first returned row supplies the rate.
                        string query3 = string.Format(@" SELECT Amount FROM PHRPYCU0304 
                                                      WHERE WageType = '{0}' 
                                                      AND ( PayrollType = '{1}' 
                                                                OR PayrollType = '*' ) 
                                                       AND ( PayrollClass = '{2}' 
                                                                OR PayrollClass = '*' ) 
                                                       AND ( PayrollGrade = '{3}' 
                                                               OR PayrollGrade = '*' ) 
                                                       AND ( PayrollArea = '{4}' 
                                                                OR PayrollArea = '*' ) 
                                                       AND StartDate <= '{5}' 
                                                       AND EndDate >= '{6}' "
                                                      , SqlValue(personalData["WageType"])
                                                      , SqlValue(personalData["PayrollType"])
                                                      , SqlValue(personalData["PayrollClass"])
                                                      , SqlValue(personalData["PayrollGrade"])
                                                      , SqlValue(personalData["PayrollArea"])
                                                      , SqlValue(personalData["Column1"])
                                                      , SqlValue(personalData["Column2"])
                                                      );
                        queryResult3 = dbAccess.ExecuteToDictionary(pList, ref pOut, query3, ref ErrMsg);
                        builder.Append(query3);

                        var queryData3 = queryResult3.FirstOrDefault();
                        if (queryData3 != null)
                        {
                            string amount = queryData3["Amount"].ToString();
                            result2 = Convert.ToDecimal(attendance) * Convert.ToDecimal(amount);
                        }
                    }
                    // I3, like D, gives 0 without querying any rate table.
                    if (queryData["Valuation"].ToString() == "I3")
                    {
                        result2 = 0;
                    }
                }

                IEnumerable<Dictionary<string, object>> queryResult4 = new List<Dictionary<string, object>>();
                DbParameter[] pList4;
                DbParameter[] pOut4;

                pList4 = new DbParameter[] { };

                pOut4 = new DbParameter[] { };


                DbAccess dbAccess4 = new DbAccess(
                 SolreraDataAccess.DatabaseType
                , SolreraDataAccess.Server
                , SolreraDataAccess.Database
                , SolreraDataAccess.User
                , SolreraDataAccess.Password);
                // Runs after the amount is computed. Any row for the employee with FacilityType
                // '30' forces the result to "0".
                string query4 = " SELECT DISTINCT * FROM PHRPA0014 WHERE FacilityType='30' AND EmployeeID = '" + SqlValue(personalData["EmployeeID"]) + "' ";
                queryResult4 = dbAccess.ExecuteToDictionary(pList4, ref pOut4, query4, ref ErrMsg);
                if (queryResult4.Count() == 0)
                {
                    // Without such a row the decimal amount is returned as text, for example
                    // "30000" for 12 days at 2500.
                    result = result2.ToString();
                }
                else
                {
                    result = "0";
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return result;
        }

        /// <summary>
        /// Builds the WIFI count with the same grade gate and FacilityType '30' check as the
        /// transport count, but counts through GetTotalAttendaceByTypeWIFI. Returns "0" for an
        /// unlisted grade or when the facility row exists. Otherwise it returns that method's text,
        /// which is string.Empty if its attendance-type parameter is missing.
        /// </summary>
        public string WageTypeWIFIAllowanceNumber(Dictionary<string, object> personalData)
        {
            string result = string.Empty;
            string ErrMsg = string.Empty;
            string[] paramsArray = new string[] { };

            StringBuilder builder = new StringBuilder();

            IEnumerable<Dictionary<string, object>> queryResult = new List<Dictionary<string, object>>();


            string result2 = "0";

            DataConfigSection SolreraDataAccess = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;

            try
            {
                DbParameter[] pList;
                DbParameter[] pOut;

                pList = new DbParameter[] { };

                pOut = new DbParameter[] { };


                DbAccess dbAccess = new DbAccess(
                 SolreraDataAccess.DatabaseType
                , SolreraDataAccess.Server
                , SolreraDataAccess.Database
                , SolreraDataAccess.User
                , SolreraDataAccess.Password);

                // Same grade-list parameter as the other two gates.
                string query = " SELECT Value1 FROM PCMEPGENPARAM WITH (NOLOCK) WHERE Parameter = 'TTP_BELVIRIA_RANGE_PAYGRADE' ";
                queryResult = dbAccess.ExecuteToDictionary(pList, ref pOut, query, ref ErrMsg);
                builder.Append(query);


                var paramData = queryResult.FirstOrDefault();
                if (paramData != null)
                {
                    string param = paramData["Value1"].ToString();
                    // Commas only, empty items dropped, no trimming, so item spacing must match
                    // PayrollGrade exactly.
                    paramsArray = param.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

                    foreach (string item in paramsArray)
                    {
                        if (personalData["PayrollGrade"].ToString() == item)
                        {
                            // A repeated matching item reruns the count and keeps the last value.
                            result2 = GetTotalAttendaceByTypeWIFI(personalData);
                        }
                    }

                }

                IEnumerable<Dictionary<string, object>> queryResult2 = new List<Dictionary<string, object>>();
                DbParameter[] pList2;
                DbParameter[] pOut2;

                pList2 = new DbParameter[] { };

                pOut2 = new DbParameter[] { };


                DbAccess dbAccess2 = new DbAccess(
                 SolreraDataAccess.DatabaseType
                , SolreraDataAccess.Server
                , SolreraDataAccess.Database
                , SolreraDataAccess.User
                , SolreraDataAccess.Password);
                // Same FacilityType '30' check as the transport count, applied to the WIFI count.
                string query2 = " SELECT DISTINCT * FROM PHRPA0014 WHERE FacilityType='30' AND EmployeeID = '" + SqlValue(personalData["EmployeeID"]) + "' ";
                queryResult2 = dbAccess.ExecuteToDictionary(pList2, ref pOut2, query2, ref ErrMsg);
                // Example: count "22" with no facility row returns "22". With a type-30 row it
                // returns "0".
                if (queryResult2.Count() == 0)
                {
                    result = result2;
                }
                else
                {
                    result = "0";
                }

            }
            catch (Exception e)
            {
                throw e;
            }

            return result;
        }

        /// <summary>
        /// Computes the WIFI amount as the count from WageTypeWIFIAllowanceNumber times the rate
        /// picked by Valuation, using the same D, I1, I2 and I3 rules as the other Amount methods.
        /// It ends with the same facility check, returning "0" when a type-30 row exists.
        /// </summary>
        public string WageTypeWIFIAllowanceAmount(Dictionary<string, object> personalData)
        {
            string result = string.Empty;
            string ErrMsg = string.Empty;
            string[] paramsArray = new string[] { };

            StringBuilder builder = new StringBuilder();

            IEnumerable<Dictionary<string, object>> queryResult = new List<Dictionary<string, object>>();
            IEnumerable<Dictionary<string, object>> queryResult2 = new List<Dictionary<string, object>>();
            IEnumerable<Dictionary<string, object>> queryResult3 = new List<Dictionary<string, object>>();

            decimal result2 = 0;
            string attendance = "0";

            DataConfigSection SolreraDataAccess = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;

            try
            {
                DbParameter[] pList;
                DbParameter[] pOut;

                pList = new DbParameter[] { };

                pOut = new DbParameter[] { };


                DbAccess dbAccess = new DbAccess(
                 SolreraDataAccess.DatabaseType
                , SolreraDataAccess.Server
                , SolreraDataAccess.Database
                , SolreraDataAccess.User
                , SolreraDataAccess.Password);

                // Parsed as a decimal only in the I1 and I2 branches. The D, I3 and unmatched
                // cases ignore it.
                attendance = WageTypeWIFIAllowanceNumber(personalData);

                // The definition must span the whole period from Column1 to Column2, and only its
                // first row is used.
                string query = string.Format(@"SELECT * FROM PHRPYCU0300
                                               WHERE WageTypeDefinition = '{0}' 
                                              AND StartDate <= '{1}' 
                                               AND EndDate >= '{2}'", SqlValue(personalData["WageType"]), SqlValue(personalData["Column1"]), SqlValue(personalData["Column2"])
                                            );
                queryResult = dbAccess.ExecuteToDictionary(pList, ref pOut, query, ref ErrMsg);
                builder.Append(query);

                var queryData = queryResult.FirstOrDefault();
                if (queryData != null)
                {
                    if (queryData["Valuation"].ToString() == "D")
                    {
                        result2 = 0;
                    }
                    if (queryData["Valuation"].ToString() == "I1")
                    {
                        string query2 = string.Format(@" SELECT Amount FROM PHRPYCU0303 
                                                        WHERE WageType = '{0}' 
                                                        AND StartDate <= '{1}' 
                                                        AND EndDate >= '{2}' "
                                                     , SqlValue(personalData["WageType"])
                                                     , SqlValue(personalData["Column1"])
                                                     , SqlValue(personalData["Column2"])
                                                     );
                        queryResult2 = dbAccess.ExecuteToDictionary(pList, ref pOut, query2, ref ErrMsg);
                        builder.Append(query2);

                        var queryData2 = queryResult2.FirstOrDefault();
                        if (queryData2 != null)
                        {
                            string amount = queryData2["Amount"].ToString();
                            // Example: "22" days at "100.50" give 2211.00, returned as "2211.00"
                            // when no facility row exists.
                            result2 = Convert.ToDecimal(attendance) * Convert.ToDecimal(amount);
                        }
                    }
                    if (queryData["Valuation"].ToString() == "I2")
                    {
                        // Wildcard '*' rows qualify alongside exact matches, and the first
                        // returned row supplies the rate.
                        string query3 = string.Format(@" SELECT Amount FROM PHRPYCU0304 
                                                      WHERE WageType = '{0}' 
                                                      AND ( PayrollType = '{1}' 
                                                                OR PayrollType = '*' ) 
                                                       AND ( PayrollClass = '{2}' 
                                                                OR PayrollClass = '*' ) 
                                                       AND ( PayrollGrade = '{3}' 
                                                               OR PayrollGrade = '*' ) 
                                                       AND ( PayrollArea = '{4}' 
                                                                OR PayrollArea = '*' ) 
                                                       AND StartDate <= '{5}' 
                                                       AND EndDate >= '{6}' "
                                                      , SqlValue(personalData["WageType"])
                                                      , SqlValue(personalData["PayrollType"])
                                                      , SqlValue(personalData["PayrollClass"])
                                                      , SqlValue(personalData["PayrollGrade"])
                                                      , SqlValue(personalData["PayrollArea"])
                                                      , SqlValue(personalData["Column1"])
                                                      , SqlValue(personalData["Column2"])
                                                      );
                        queryResult3 = dbAccess.ExecuteToDictionary(pList, ref pOut, query3, ref ErrMsg);
                        builder.Append(query3);

                        var queryData3 = queryResult3.FirstOrDefault();
                        if (queryData3 != null)
                        {
                            string amount = queryData3["Amount"].ToString();
                            result2 = Convert.ToDecimal(attendance) * Convert.ToDecimal(amount);
                        }
                    }
                    if (queryData["Valuation"].ToString() == "I3")
                    {
                        result2 = 0;
                    }
                }

                IEnumerable<Dictionary<string, object>> queryResult4 = new List<Dictionary<string, object>>();
                DbParameter[] pList4;
                DbParameter[] pOut4;

                pList4 = new DbParameter[] { };

                pOut4 = new DbParameter[] { };


                DbAccess dbAccess4 = new DbAccess(
                 SolreraDataAccess.DatabaseType
                , SolreraDataAccess.Server
                , SolreraDataAccess.Database
                , SolreraDataAccess.User
                , SolreraDataAccess.Password);
                string query4 = " SELECT DISTINCT * FROM PHRPA0014 WHERE FacilityType='30' AND EmployeeID = '" + SqlValue(personalData["EmployeeID"]) + "' ";
                queryResult4 = dbAccess.ExecuteToDictionary(pList4, ref pOut4, query4, ref ErrMsg);
                // Any type-30 facility row for the employee replaces the computed amount with "0".
                if (queryResult4.Count() == 0)
                {
                    result = result2.ToString();
                }
                else
                {
                    result = "0";
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return result;
        }

        /// <summary>
        /// Turns a value into text for a single-quoted SQL literal by doubling each single quote,
        /// so ab'c becomes ab''c and the quote stays inside the literal. value.ToString() throws
        /// NullReferenceException when value is null, while DBNull gives an empty string.
        /// </summary>
        private static string SqlValue(object value)
        {
            return value.ToString().Replace("'", "''");
        }
    }
}
