// The service's Hue routes that the client's Hue model calls (072 EndpointHelper),
// api/ZentevikHue/{action}, over the Hue bridge (here the simulated one, stubs/ZentevikHueSimulator).
using System.Web.Http;
using ZentevikHueSimulator;

namespace Controller.ZentevikHueLib
{
    /// <summary>
    /// Maps each GET action to one bridge call; the calls with no result of their own, Discover and
    /// Unpair, answer Ok(true) once they return.
    /// </summary>
    public class ZentevikHueController : ApiController
    {
        /// <summary>
        /// The injected bridge that every action calls; the controller holds no other state.
        /// </summary>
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
            // The group name reaches Select unchecked, and Select's result is the response body.
            return Ok(_bridge.Select(group));
        }

        [HttpGet]
        [ActionName("bridgelighting")]
        public IHttpActionResult BridgeLighting(bool bridgelighting)
        {
            // The flag passes straight to SetBridgeLighting, whose result becomes the body.
            return Ok(_bridge.SetBridgeLighting(bridgelighting));
        }

        [HttpGet]
        [ActionName("status")]
        public IHttpActionResult Status()
        {
            // QueryStatus runs first so Status is read after the query, not before it.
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
