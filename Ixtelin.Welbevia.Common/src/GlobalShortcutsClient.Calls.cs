using Contract.GlobalShortcutsLib;
using System;
using System.Net.Http;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>The global shortcut calls on the service's api/GlobalShortcuts actions.</summary>
    public partial class GlobalShortcutsClient
    {
        /// <summary>All global shortcuts (get); null when the call fails.</summary>
        public GlobalShortcuts Get()
        {
            return HttpConnectionHelper.RunSync(() => _http.GetAsync<GlobalShortcuts>("api/GlobalShortcuts/get"));
        }

        public bool Add(GlobalShortcut shortcut)
        {
            return HttpConnectionHelper.RunSync(() => _http.SendAsync(HttpMethod.Post, "api/GlobalShortcuts/addglobalshortcut", shortcut));
        }

        /// <summary>Replaces the shortcut with the given id.</summary>
        public bool Edit(Guid id, GlobalShortcut shortcut)
        {
            return HttpConnectionHelper.RunSync(() => _http.SendAsync(HttpMethod.Post, "api/GlobalShortcuts/editglobalshortcut?id=" + id, shortcut));
        }

        public bool Remove(GlobalShortcut shortcut)
        {
            if (shortcut == null)
                return false;
            return HttpConnectionHelper.RunSync(() => _http.SendAsync(HttpMethod.Delete, "api/GlobalShortcuts/deleteglobalshortcut?id=" + shortcut.Guid, null));
        }
    }
}
