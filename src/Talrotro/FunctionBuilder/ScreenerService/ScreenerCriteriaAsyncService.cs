/*
 * Turns a screener id into the text content of that screen's criteria, synchronously or through
 * the same Begin/End delegate pattern. GetScreenerCriteria finds the screen through the injected
 * ScreenerAsyncService, which may reload its cache, and then asks that service's adaptor for the
 * criteria. It returns null when the id is not found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Talrotro.FunctionBuilder.Common.Interfaces;
using Unity;
using ScreenerService;

namespace Talrotro.FunctionBuilder.ScreenerService
{
    public class ScreenerCriteriaAsyncService : IAsyncService<int, IEnumerable<string>>
    {
        [Dependency]
        public ScreenerAsyncService ScreenerAsyncService { get; set; }

        public IAsyncResult BeginGetValuesOfSet(int screenerId)
        {
            var doWorkFunc = new Func<int, IEnumerable<string>>(GetScreenerCriteria);
            // The delegate goes in as the async state so that EndGetValuesOfSet can call EndInvoke
            // on it.
            return doWorkFunc.BeginInvoke(screenerId, null, doWorkFunc);
        }

        public IEnumerable<string> EndGetValuesOfSet(IAsyncResult iAsyncResult)
        {
            var doWorkFunc = iAsyncResult.AsyncState as Func<int, IEnumerable<string>>;
            if (doWorkFunc != null)
            {
                return doWorkFunc.EndInvoke(iAsyncResult);
            }
            return new string[] { };
        }

        public IEnumerable<string> GetScreenerCriteria(int screenerId)
        {
            var screener = ScreenerAsyncService.GetScreener(screenerId);
            // GetScreenCriteria runs now, but the projection to Content runs only when the caller
            // enumerates the result. An unknown id gives null, not an empty sequence.
            return screener != null
                ? (ScreenerAsyncService.ServiceAdaptor.GetScreenCriteria(screener.Value).Select(c => c.Content))
                : null;
        }
    }
}
