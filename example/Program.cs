/*
 * Loads the plug-in assembly from beside the executable, prints each plug-in info type it finds,
 * then creates every component type, solves it once with the command-line numbers, and prints its
 * path in the menus, any runtime messages and its first output.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Grasshopper.Kernel;

namespace Example
{
    // Does Grasshopper's part: loads the plug-in, creates its types and solves each component once with N1 and N2 from the command line.
    public static class Program
    {
        public static void Main(string[] args)
        {
            // The .gha file must sit in the executable's own folder; LoadFrom throws if it is
            // missing.
            Assembly plugin = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MySubstractionComponent.gha"));
            Type[] types = plugin.GetTypes();
            foreach (Type type in types.Where(t => t.IsSubclassOf(typeof(GH_AssemblyInfo))))
            {
                var info = (GH_AssemblyInfo)Activator.CreateInstance(type);
                Console.WriteLine($"Plug-in: {info.Name} ({info.Id})");
            }
            foreach (Type type in types.Where(t => t.IsSubclassOf(typeof(GH_Component))))
            {
                var component = (GH_Component)Activator.CreateInstance(type);
                // Each argument is parsed with the invariant culture so "2.5" reads the same on
                // any locale; a non-number throws FormatException, and inputs not given fall back
                // to their registered defaults.
                component.Solve(args.Select(a => (object)double.Parse(a, CultureInfo.InvariantCulture)).ToArray());
                Console.WriteLine($"{component.Category} > {component.SubCategory} > {component.NickName}");
                foreach (var message in component.RuntimeMessages)
                {
                    Console.WriteLine($"{message.Level}: {message.Text}");
                }
                // A solve that set no result leaves the slot null, which prints as "(none)".
                Console.WriteLine($"R = {component.OutputData[0] ?? "(none)"}");
            }
        }
    }
}
