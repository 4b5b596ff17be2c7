/*
 * Starts the app off-device and reads commands from standard input, one a line; "help" lists them.
 */
using System;

namespace companion_start
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var driver = Driver.Start(args.Length > 0 ? args[0] : Environment.CurrentDirectory);
            Console.WriteLine(driver.Show());
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
                Console.WriteLine("> " + line.Trim());
                Console.WriteLine(driver.Execute(line.Trim()));
            }
            driver.Dispose();
            return 0;
        }
    }
}
