using Contract.Common;
using Contract.GameManager;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// The game calls on the service's api/GameManager actions. The list reads also fill the
    /// caller's lists given to the constructor (all games, executables), where given.
    /// </summary>
    public partial class GameManagerClient
    {
        /// <summary>All games the service knows (getallgames); also fills the all-games list.</summary>
        public List<GameSignatureInfo> GetAllGames()
        {
            var games = HttpConnectionHelper.RunSync(() => _http.GetAsync<List<GameSignatureInfo>>("api/GameManager/getallgames")) ?? new List<GameSignatureInfo>();
            Fill(_aLLGAMESLISTDATASOURCE, games);
            return games;
        }

        /// <summary>The most played games first (getmostplayedgames); also fills the all-games list.</summary>
        public List<GameSignatureInfo> GetMostPlayedGames()
        {
            var games = HttpConnectionHelper.RunSync(() => _http.GetAsync<List<GameSignatureInfo>>("api/GameManager/getmostplayedgames")) ?? new List<GameSignatureInfo>();
            Fill(_aLLGAMESLISTDATASOURCE, games);
            return games;
        }

        /// <summary>The programs found on the machine (getexecutables); also fills the executables list.</summary>
        public List<GameSignatureInfo> GetAllExecutables()
        {
            var executables = HttpConnectionHelper.RunSync(() => _http.GetAsync<List<GameSignatureInfo>>("api/GameManager/getexecutables")) ?? new List<GameSignatureInfo>();
            Fill(_aLLExecutables, executables);
            return executables;
        }

        /// <summary>The games linked to the profile (getgameslinkedtoprofile); also fills the linked-games list.</summary>
        public List<GameSignatureInfo> GetLinkedGamestoProfile(Guid profileId)
        {
            var games = HttpConnectionHelper.RunSync(() => _http.GetAsync<List<GameSignatureInfo>>("api/GameManager/getgameslinkedtoprofile?profileId=" + profileId)) ?? new List<GameSignatureInfo>();
            Fill(_lINKEDGAMESTOPROFILEDATASOURCE, games);
            return games;
        }

        /// <summary>The games linked to the light pac (getgameslinkedtolightpack); also fills the linked-games list.</summary>
        public List<GameSignatureInfo> GetLinkedGamestoLightPac(Guid effectId)
        {
            var games = HttpConnectionHelper.RunSync(() => _http.GetAsync<List<GameSignatureInfo>>("api/GameManager/getgameslinkedtolightpack?effectId=" + effectId)) ?? new List<GameSignatureInfo>();
            Fill(_lINKEDGAMESTOPROFILEDATASOURCE, games);
            return games;
        }

        /// <summary>Adds a program to the user's game list (addgametousergamelist).</summary>
        public bool AddGameToUserList(string filePath)
        {
            string url = "api/GameManager/addgametousergamelist?filePath=" + Uri.EscapeDataString(filePath ?? string.Empty);
            return HttpConnectionHelper.RunSync(() => _http.SendAsync(HttpMethod.Post, url, null));
        }

        public bool LinkGameToProfile(Guid gameGuid, Profile profile)
        {
            return HttpConnectionHelper.RunSync(() => _http.SendAsync(HttpMethod.Post, "api/GameManager/linkgametoprofile?gameGUID=" + gameGuid, profile));
        }

        public bool UnlinkGameToProfile(Guid gameGuid, Profile profile)
        {
            return HttpConnectionHelper.RunSync(() => _http.SendAsync(HttpMethod.Put, "api/GameManager/unlinkgametoprofile?gameGUID=" + gameGuid, profile));
        }

        public bool LinkGameToLightPac(Guid gameGuid, Guid effectGuid)
        {
            return HttpConnectionHelper.RunSync(() => _http.SendAsync(HttpMethod.Post, "api/GameManager/linkgametolightpack?gameGUID=" + gameGuid + "&effectGuid=" + effectGuid, null));
        }

        public bool UnlinkGameToLightPac(Guid gameGuid, Guid effectGuid)
        {
            return HttpConnectionHelper.RunSync(() => _http.SendAsync(HttpMethod.Put, "api/GameManager/unlinkgametolightpack?gameGUID=" + gameGuid + "&effectGuid=" + effectGuid, null));
        }

        /// <summary>The game's cover art (a path or address; getcoverart); null when there is none.</summary>
        public string GetCoverArt(Guid gameGuid)
        {
            return HttpConnectionHelper.RunSync(() => _http.GetAsync<string>("api/GameManager/getcoverart?gameGUID=" + gameGuid));
        }

        /// <summary>The game's colour as "#RRGGBB" text (getgamecolor); null when the call fails.</summary>
        public string GetGameColor(GameSignatureInfo game)
        {
            return HttpConnectionHelper.RunSync(() => _http.SendAsync<string>(HttpMethod.Post, "api/GameManager/getgamecolor", game));
        }

        /// <summary>The colour of a program's icon (getgamecolorfromexe).</summary>
        public string GetGameColorFromExe(string path)
        {
            return HttpConnectionHelper.RunSync(() => _http.GetAsync<string>("api/GameManager/getgamecolorfromexe?path=" + Uri.EscapeDataString(path ?? string.Empty)));
        }

        public bool SetGameColor(GameSignatureInfo game, string color)
        {
            string url = "api/GameManager/setgamecolor?color=" + Uri.EscapeDataString(color ?? string.Empty);
            return HttpConnectionHelper.RunSync(() => _http.SendAsync(HttpMethod.Post, url, game));
        }

        private static void Fill(ThreadSafeObservableCollection<GameSignatureInfo> target, IEnumerable<GameSignatureInfo> items)
        {
            if (target == null)
                return;
            target.Clear();
            foreach (var item in items)
                target.Add(item);
        }
    }
}
