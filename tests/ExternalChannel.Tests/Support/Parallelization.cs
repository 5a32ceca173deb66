// The service's configuration (URLs, timeouts, the database) is static: each Echn.Create sets it for
// the whole process, as ECHNService does. Job tests of different classes running at once would point
// each other's calls at the wrong listener, so the tests of this assembly run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
