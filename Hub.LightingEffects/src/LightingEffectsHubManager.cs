/*
 * Tracks connected clients and passes frame-pixel lookups to the lighting effects manager. Connect
 * and reconnect each add a client built from the connection id. Disconnect removes a client built
 * the same way, so removal depends on how the list compares clients.
 */
using System.Collections.Generic;
using Common.Internal;
using Common.LightingLib;
using Contract.Common;
using Contract.LightingEffectsLib;
using Microsoft.AspNet.SignalR;

namespace Hub.LightingEffects
{
    public class LightingEffectsHubManager : ILightingEffectsHubManager
    {
        private readonly ITextLogger _logger;
        private IHubContext _context;
        private readonly IThreadSafeList<LightingEffectsClient> _clients;
        private ILightingEffectsManager _manager;

        public LightingEffectsHubManager(ITextLogger logger, IThreadSafeList<LightingEffectsClient> clients, ILightingEffectsManager manager)
        {
            _logger = logger;
            _clients = clients;
            _manager = manager;
        }

        public void OnConnected(string connectionid)
        {
            // Fetched from the global connection manager on every connect, so _context stays null
            // until the first client connects.
            _context = GlobalHost.ConnectionManager.GetHubContext<LightingEffectsHub>();
            _clients?.Add(new LightingEffectsClient(connectionid));
        }

        public void OnDisconnected(bool stopCalled, string connectionid)
        {
            // A fresh instance is passed, so it matches a stored client only if the list's
            // comparison treats equal connection ids as equal.
            _clients?.Remove(new LightingEffectsClient(connectionid));
        }

        public void OnReconnected(string connectionid)
        {
            // Adds without checking for an existing entry, so any duplicate handling after a
            // reconnect is left to the list.
            _clients?.Add(new LightingEffectsClient(connectionid));
        }
        public List<FramePixel> GetListFramePixel(Device device)
        {
            // Yields null when no lighting effects manager was supplied.
            return _manager?.GetListFramePixel(device);
        }
    }
}
