/*
 * Turns a gRPC ExecutingServiceResult into typed read-only fields, casting its raw ulong Status to
 * ExecutingServiceState flags.
 */
namespace GalmeRen.Core.Commanders;

public class ExecutingServiceResultWrapper
{
    public readonly ExecutingServiceState Status;
    public readonly bool IsDeleteItemsComplete;

    public ExecutingServiceResultWrapper(ExecutingServiceResult grpcVal)
    {
        Status = (ExecutingServiceState)grpcVal.Status;
        IsDeleteItemsComplete = grpcVal.IsDeleteItemsComplete;
    }
}
