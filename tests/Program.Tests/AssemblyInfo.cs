using Xunit;

// The tests share process-wide state (SignalR's GlobalHost, the lighting engine, the account's settings
// folder under CommonApplicationData), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
