namespace PriveBex.MDToPayroll_BelviriaExample
{
    using System;
    using System.Collections.Generic;
    using PriveBex.MDToPayroll_BelviriaImplementation;

    // Does the payroll host's part: calls one function of the plug-in by its name with one employee's data.
    // Usage: FunctionName Key=Value ...
    class Program
    {
        static void Main(string[] args)
        {
            Dictionary<string, object> personalData = new Dictionary<string, object>();
            for (int i = 1; i < args.Length; i++)
            {
                // Split at the first '=' only, so a value may itself contain '='. An argument with
                // no '=' throws, and a repeated key keeps its last value.
                string[] pair = args[i].Split(new char[] { '=' }, 2);
                personalData[pair[0]] = pair[1];
            }

            MDToPayroll_BelviriaImplementation plugin = new MDToPayroll_BelviriaImplementation();
            Console.WriteLine(typeof(MDToPayroll_BelviriaImplementation).GetMethod(args[0]).Invoke(plugin, new object[] { personalData }));
        }
    }
}
