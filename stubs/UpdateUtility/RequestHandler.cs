// Stand-in for UpdateUtility.RequestHandler (vendor library, not in the repo): the web request
// handler UpdateUtil talks to the update service through. The service is the local update folder
// here, so there are no requests to make.
namespace UpdateUtility
{
    public class RequestHandler
    {
    }
}
