// Part of the stand-in for the Zentevik Hue service (not in the repo): the routes of the client's
// Hue model (072 EndpointHelper), api/ZentevikHue/{action}, over the simulated bridge.
using System.Web.Http;

namespace ZentevikHueSimulator
{
    public class ZentevikHueController : ApiController
    {
        private readonly SimulatedHueBridge _bridge;

        public ZentevikHueController(SimulatedHueBridge bridge)
        {
            _bridge = bridge;
        }

        [HttpGet]
        [ActionName("discover")]
        public IHttpActionResult Discover()
        {
            _bridge.Discover();
            return Ok(true);
        }

        [HttpGet]
        [ActionName("unpair")]
        public IHttpActionResult Unpair()
        {
            _bridge.Unpair();
            return Ok(true);
        }

        [HttpGet]
        [ActionName("select")]
        public IHttpActionResult Select(string group)
        {
            return Ok(_bridge.Select(group));
        }

        [HttpGet]
        [ActionName("bridgelighting")]
        public IHttpActionResult BridgeLighting(bool bridgelighting)
        {
            return Ok(_bridge.SetBridgeLighting(bridgelighting));
        }

        [HttpGet]
        [ActionName("status")]
        public IHttpActionResult Status()
        {
            _bridge.QueryStatus();
            return Ok(_bridge.Status);
        }

        [HttpGet]
        [ActionName("bridge")]
        public IHttpActionResult GetBridge()
        {
            return Ok(_bridge.GetBridge());
        }
    }
}
