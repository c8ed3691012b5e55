/*
 * Keeps references to three shared game collections, passed in by the caller, together with an
 * HttpConnectionHelper. Clear empties all three at once, and the caller's views see the change.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Network;
using Contract.GameManager;

namespace Ixtelin.Welbevia.Common
{
    public partial class GameManagerClient
    {
        /// <summary>
        /// These are the caller's own collections, not copies, so clearing them here clears them
        /// for every holder.
        /// </summary>
        private ThreadSafeObservableCollection<GameSignatureInfo> _lINKEDGAMESTOPROFILEDATASOURCE;
        private ThreadSafeObservableCollection<GameSignatureInfo> _aLLGAMESLISTDATASOURCE;
        ThreadSafeObservableCollection<GameSignatureInfo> _aLLExecutables;

        private HttpConnectionHelper _http;

        public GameManagerClient(ThreadSafeObservableCollection<GameSignatureInfo> lINKEDGAMESTOPROFILEDATASOURCE,
                      ThreadSafeObservableCollection<GameSignatureInfo> aLLGAMESLISTDATASOURCE,
                      ThreadSafeObservableCollection<GameSignatureInfo> aLLExecutables)
        {
            _http = new HttpConnectionHelper();
            _aLLGAMESLISTDATASOURCE = aLLGAMESLISTDATASOURCE;
            _lINKEDGAMESTOPROFILEDATASOURCE = lINKEDGAMESTOPROFILEDATASOURCE;
            _aLLExecutables = aLLExecutables;
        }

        /// <summary>
        /// Sets up only the HTTP helper and leaves all three collections null.
        /// </summary>
        public GameManagerClient()
        {
            _http = new HttpConnectionHelper();
        }

        /// <summary>
        /// Requires the three-argument constructor; after the parameterless one the collections are
        /// null.
        /// </summary>
        public void Clear()
        {
            _lINKEDGAMESTOPROFILEDATASOURCE.Clear();
            _aLLGAMESLISTDATASOURCE.Clear();
            _aLLExecutables.Clear();
        }

    }
}
