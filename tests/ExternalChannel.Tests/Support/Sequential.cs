// The program's configuration is static, one service per process (ExternalChannelCommunication's
// Set*Configuration, GeneralConfiguration, CHN_* settings), and each Echn.Create sets it anew for
// its test's listener: the job tests run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
