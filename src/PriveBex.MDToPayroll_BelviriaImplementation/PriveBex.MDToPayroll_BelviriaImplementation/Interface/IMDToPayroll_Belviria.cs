namespace PriveBex.MDToPayroll_BelviriaImplementation.Interface
{
    using System.Collections.Generic;

    /// <summary>
    /// Has no access modifier, so it is internal to this assembly. Every member takes named values
    /// in a loosely typed dictionary and returns a string; the interface does not fix which keys
    /// are expected.
    /// </summary>
    interface IMDToPayroll_Belviria
    {
        /// <summary>
        /// Get Total Attendace Work Days
        /// </summary>
        string GetTotalAttendaceWorkDays(Dictionary<string, object> param);

        /// <summary>
        /// Get Total Attendace By Type
        /// </summary>
        string GetTotalAttendaceByType(Dictionary<string, object> param);

        /// <summary>
        /// Wage Type Meal Allowance Number
        /// </summary>
        string WageTypeMealAllowanceNumber(Dictionary<string, object> param);


        /// <summary>
        /// Wage Type Meal Allowance Amount
        /// </summary>
        string WageTypeMealAllowanceAmount(Dictionary<string, object> param);

        /// <summary>
        /// Wage Type Transport Allowance Number
        /// </summary>
        string WageTypeTransportAllowanceNumber(Dictionary<string, object> param);


        /// <summary>
        /// Wage Type Transport Allowance Amount
        /// </summary>
        string WageTypeTransportAllowanceAmount(Dictionary<string, object> param);
    }
}
