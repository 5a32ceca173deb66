/*
 * Contracts for supervised work: a managed object exposes named processes that can be run,
 * stopped, cycled and checked for dependencies, while an executive records a timestamp of the last
 * modification.
 */
using System;

namespace GalreNex.Process
{
    public interface IManagedObject
    {
        string Name { get; }

        IManagedProcess[] GetProcesses();
    }

    public interface IManagedProcess
    {
        string Alias { get; }

        string Description { get; }

        bool Running { get; }

        bool Processing { get; }

        object StatusObject { get; }

        Exception StopError { get; }

        void RunProcess();

        void StopProcess();

        bool ProcessIsReady();

        bool Cycle(ref bool resume);

        void AddDependency(IManagedProcess process);

        bool VerifyDependencies();
    }

    public interface IProcessExecutive
    {
        void NotifyModification();

        long LastModificationFlag { get; }
    }
}
