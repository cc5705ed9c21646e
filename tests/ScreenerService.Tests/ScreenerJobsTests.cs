/*
 * Each test writes a store text to a temp file, points EQNXSVC_STORE at it and resolves a service
 * through a fresh Unity container. It then checks the pick list, a screen lookup or a screen's
 * criteria. Store lines split on '|' into folder type, folder name, id, name, then criteria.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Talrotro.FunctionBuilder.Common.Interfaces;
using Talrotro.FunctionBuilder.Common.Logging;
using Talrotro.FunctionBuilder.Common.Tuples;
using Talrotro.FunctionBuilder.Metadata.Interfaces;
using Talrotro.FunctionBuilder.ScreenerService;
using Unity;
using Xunit;

namespace ScreenerService.Tests
{
    // One class: the tests share the process-wide EQNXSVC_STORE variable.
    public class ScreenerJobsTests
    {
        /// <summary>
        /// Three folder types plus one blank line: the OTHER screen (id 9) must stay out of the
        /// pick list, and the blank line must be skipped.
        /// </summary>
        private const string Store =
            "SAVED_SCREENS|Value|12|Low P/E|PE < 10|Yield > 3\n" +
            "SAVED_SCREENS|Growth|7|Earnings up|EPS growth > 20\n\n" +
            "GENERAL|General|3|Big caps|Market cap > 10B\n" +
            "OTHER|Archive|9|Old screen|Price > 1\n";

        private static T Resolve<T>(string store)
        {
            string path = null;
            if (store != null)
            {
                path = Path.GetTempFileName();
                File.WriteAllText(path, store);
            }
            // A null store removes the variable, so the service has no file to read;
            // PickList(null) is then expected to be empty.
            Environment.SetEnvironmentVariable("EQNXSVC_STORE", path);
            var container = new UnityContainer();
            container.RegisterType<IFbLogger, FbLogger>();
            return container.Resolve<T>();
        }

        private static List<KeyDescriptionTuple> PickList(string store)
        {
            IStandardSetProviderAsyncService service = Resolve<ScreenerAsyncService>(store);
            return service.EndGetValuesOfSet(service.BeginGetValuesOfSet()).ToList();
        }

        [Fact]
        public void PickListMergesSavedAndGeneralScreensSortedByName()
        {
            var list = PickList(Store);
            // Sorted by Key, the screen name: Big caps, Earnings up, Low P/E. The Ids 3, 7, 12
            // follow that order, not the file's order.
            Assert.Equal(new[] { "Big caps", "Earnings up", "Low P/E" }, list.Select(tuple => tuple.Key));
            Assert.Equal(new[] { 3, 7, 12 }, list.Select(tuple => tuple.Id));
            Assert.Equal("Growth", list[1].Category);
            Assert.Equal("Folder: Growth", list[1].Description);
            Assert.Equal(KeyDescriptionActionEnum.Set, list[1].Action);
            Assert.Empty(PickList(null));
        }

        [Fact]
        public void PickListWithANonIntegerIdIsEmpty()
        {
            // One unparsable id empties the whole list instead of dropping just that line.
            Assert.Empty(PickList(Store + "SAVED_SCREENS|Value|abc|Bad id|PE < 5\n"));
        }

        [Fact]
        public void GetScreenerReloadsOnAMissThenServesTheCache()
        {
            var service = Resolve<ScreenerAsyncService>(Store);
            Assert.Equal("Earnings up", service.GetScreener(7).Value.Name);
            Assert.Null(service.GetScreener(99));
            Environment.SetEnvironmentVariable("EQNXSVC_STORE", null);
            // The variable is gone, so finding id 12, loaded earlier, shows that a cached screen
            // needs no file read.
            Assert.Equal("Low P/E", service.GetScreener(12).Value.Name);
        }

        [Fact]
        public void CriteriaOfAScreenAndNullForAnUnknownId()
        {
            IAsyncService<int, IEnumerable<string>> service = Resolve<ScreenerCriteriaAsyncService>(Store);
            Assert.Equal(new[] { "PE < 10", "Yield > 3" }, service.EndGetValuesOfSet(service.BeginGetValuesOfSet(12)));
            // An unknown id yields null, not an empty list.
            Assert.Null(service.EndGetValuesOfSet(service.BeginGetValuesOfSet(99)));
        }
    }
}
