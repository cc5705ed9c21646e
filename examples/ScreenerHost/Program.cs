/*
 * Lists every screen from the set provider as tab-separated id, key and description, then reads
 * each argument as a screen id and prints its criteria on indented lines, or "not found" when the
 * criteria service returns null.
 */
using System;
using System.Collections.Generic;
using ScreenerService;
using Talrotro.FunctionBuilder.Common.Interfaces;
using Talrotro.FunctionBuilder.Common.Logging;
using Talrotro.FunctionBuilder.Metadata.Interfaces;
using Talrotro.FunctionBuilder.ScreenerService;
using Unity;

namespace ScreenerHost
{
    // Does the host's part: creates the services through a Unity container and runs their jobs.
    public static class Program
    {
        public static void Main(string[] args)
        {
            var container = new UnityContainer();
            // Unity can't build an interface unmapped, so IFbLogger is mapped for any constructor
            // that asks for it.
            container.RegisterType<IFbLogger, FbLogger>();
            IStandardSetProviderAsyncService screens = container.Resolve<ScreenerAsyncService>();
            IAsyncService<int, IEnumerable<string>> criteria = container.Resolve<ScreenerCriteriaAsyncService>();

            foreach (var screen in screens.EndGetValuesOfSet(screens.BeginGetValuesOfSet()))
            {
                Console.WriteLine("{0}\t{1}\t{2}", screen.Id, screen.Key, screen.Description);
            }

            foreach (var arg in args)
            {
                // A non-numeric argument throws FormatException here, after the screen list has
                // printed.
                var id = Int32.Parse(arg);
                var texts = criteria.EndGetValuesOfSet(criteria.BeginGetValuesOfSet(id));
                Console.WriteLine(texts == null
                    ? String.Format("{0}: not found", id)
                    : String.Format("{0}:\n  {1}", id, String.Join("\n  ", texts)));
            }
        }
    }
}
