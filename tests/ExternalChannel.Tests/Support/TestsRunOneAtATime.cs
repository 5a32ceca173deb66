using Xunit;

// Echn.Create sets the service's static configuration (the PMS URL, the channels' default URLs)
// to the calling test's listener, as ECHNService does for the whole process: job tests running
// side by side would send each other's requests to the wrong listener.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
