/*
 * Builds a pick-list of saved screens, read through a lazily created adaptor, and caches each
 * screen by its integer id for later lookup. BeginGetValuesOfSet runs GetSavedScreeners on a
 * delegate, and EndGetValuesOfSet finishes that call. GetSavedScreeners reads the saved-screen
 * folders and a folder named "General", merges the results and sorts them by name. It then adds
 * each new id to _screenCache and maps the screens to KeyDescriptionTuple entries. GetScreener
 * reads the cache and, on a miss, reloads the list once and retries. Any exception while loading
 * is logged and gives an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Talrotro.FunctionBuilder.Common.Logging;
using Talrotro.FunctionBuilder.Common.Tuples;
using Talrotro.FunctionBuilder.Metadata.Data.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Interfaces;
using EqnxsvcAdaptor;
using Unity;
using Folder = EqnxsvcAdaptor.Folder;

namespace ScreenerService
{
    public class ScreenerAsyncService : IStandardSetProviderAsyncService
    {
        /// <summary>
        /// Guards adaptor creation in Initialize and the adaptor calls in GetSavedScreeners; the
        /// cache has its own lock, so a cache read does not wait for a reload in progress.
        /// </summary>
        private readonly object _syncObject = new object();
        /// <summary>
        /// Entries are only ever added, never replaced or removed, so the first screen stored for
        /// an id stays even if a later load returns a changed one.
        /// </summary>
        private readonly Dictionary<int, Screen> _screenCache = new Dictionary<int, Screen>();

        /// <summary>
        /// Volatile so that the unlocked null check in Initialize sees the instance once it has
        /// been assigned under the lock.
        /// </summary>
        private volatile EqnxsvcAdaptor.EqnxsvcAdaptor _eqnxsvcAdaptor;

        [Dependency]
        public IFbLogger Logger { get; set; }

        public EqnxsvcAdaptor.EqnxsvcAdaptor ServiceAdaptor
        {
            get
            {
                Initialize();
                return _eqnxsvcAdaptor;
            }
        }

        public IAsyncResult BeginGetValuesOfSet(IFunctionData functionData = null, object additionalInformation = null)
        {
            var doWorkFunc = new Func<IEnumerable<KeyDescriptionTuple>>(GetSavedScreeners);
            // The delegate itself is passed as the async state, because EndGetValuesOfSet needs it
            // to call EndInvoke; no completion callback is given.
            return doWorkFunc.BeginInvoke(null, doWorkFunc);
        }

        public IEnumerable<KeyDescriptionTuple> EndGetValuesOfSet(IAsyncResult asyncResult)
        {
            // A result whose state is not this delegate type casts to null, and an empty array is
            // returned instead of throwing.
            var doWorkFunc = asyncResult.AsyncState as Func<IEnumerable<KeyDescriptionTuple>>;
            if (doWorkFunc != null)
            {
                return doWorkFunc.EndInvoke(asyncResult);
            }
            return new KeyDescriptionTuple[] { };
        }

        public IEnumerable<KeyDescriptionTuple> GetSavedScreeners()
        {
            try
            {
                List<Screen> screens;
                Initialize();
                lock (_syncObject)
                {
                    var folders = _eqnxsvcAdaptor.GetFolders(EqnxsvcAdaptor.FolderType.SAVED_SCREENS) ??
                                  new List<Folder>();
                    var savedScreens = _eqnxsvcAdaptor.GetScreens(folders) ?? new List<Screen>();

                    var generalScreens = _eqnxsvcAdaptor.GetScreens(new List<Folder>(){new Folder(){Name = "General"}}) ?? new List<Screen>();
                    Logger.GetCurrentClassLogger().Info(String.Format("ScreenerAsyncService: GetSavedScreeners nfolders={0}, nScreens1={1}, nScreens2={2}", folders.Count, savedScreens.Count, generalScreens.Count));
                    // Concat keeps duplicates, so a screen returned by both queries is listed
                    // twice but cached only once.
                    screens = savedScreens.Concat(generalScreens).OrderBy(screen => screen.Name).ToList();
                }

                screens.ForEach(screen =>
                {
                    Int32 id;
                    // Screens whose id is not an integer are left out of the cache; Int32.Parse
                    // below then fails on them inside the try, giving an empty pick-list.
                    if (Int32.TryParse(screen.Id, out id))
                    {
                        lock (_screenCache)
                        {
                            Screen foundScreen;
                            // When the same id is seen again, the existing entry is kept.
                            if (!_screenCache.TryGetValue(id, out foundScreen))
                            {
                                _screenCache.Add(id, screen);
                            }
                        }
                    }
                });
                Logger.GetCurrentClassLogger().Info(String.Format("ScreenerAsyncService: GetSavedScreeners nScreens={0}, nCachedScreens={1}", screens.Count, _screenCache.Count));

                // The projection runs here, so parse errors or a null folder reach the catch below.
                return screens.Select(screen => new KeyDescriptionTuple
                {
                    Key = screen.Name,
                    Category = screen.folder.Name,
                    Description = screen.folder.Name != null? string.Format("Folder: {0}", screen.folder.Name): null,
                    Action = KeyDescriptionActionEnum.Set,
                    Id = Int32.Parse(screen.Id),
                    ExtendedDescription = String.Empty,
                }).ToList();
            }
            catch (Exception ex)
            {
                Logger.GetCurrentClassLogger().ErrorException("ScreenerAsyncService: Exception in GetSavedScreeners", ex);
                return new KeyDescriptionTuple[] { };
            }

        }

        /// <summary>
        /// Returns null if the id is still unknown after the reload; each miss causes a full
        /// reload, so repeated lookups of a missing id query the adaptor every time.
        /// </summary>
        public Screen? GetScreener(int screenerId)
        {
            var screen = GetCachedScreen(screenerId);

            if (screen == null)
            {
                //Screen cache is not initialized, load it, then reattempt
                GetSavedScreeners();
                screen = GetCachedScreen(screenerId);
            }

            return screen;
        }

        /// <summary>
        /// Null means the id is not in the cache.
        /// </summary>
        private Screen? GetCachedScreen(int screenerId)
        {
            Screen? screen = null;
            lock (_screenCache)
            {
                Screen foundScreen;
                if (_screenCache.TryGetValue(screenerId, out foundScreen))
                {
                    screen = foundScreen;
                }
            }

            return screen;
        }

        private void Initialize()
        {
            // Double-checked: the outer test skips the lock once the adaptor exists, and the inner
            // test stops two threads that both saw null from each creating one.
            if (_eqnxsvcAdaptor == null)
            {
                lock (_syncObject)
                {
                    if (_eqnxsvcAdaptor == null)
                    {
                        _eqnxsvcAdaptor = new EqnxsvcAdaptor.EqnxsvcAdaptor();
                    }
                }
            }
        }
    }
}
