// Stand-in for the Xbox One plugins' async operations, namespaces UnityAOT and UnityPlugin (outside code: Xbox One SDK).
namespace UnityAOT
{
    /// <summary>An asynchronous operation; the stand-in completes every one at once.</summary>
    public class AsyncOp
    {
        public bool Success { get; }
        public bool IsComplete { get { return true; } }
        /// <summary>HRESULT of the operation: 0 on success, E_FAIL otherwise.</summary>
        public int Result { get { return Success ? 0 : unchecked((int)0x80004005); } }

        internal AsyncOp(bool success)
        {
            Success = success;
        }
    }

    public class ActionAsyncOp : AsyncOp
    {
        internal ActionAsyncOp(bool success) : base(success) { }
    }

    public class GetObjectAsyncOp<T> : AsyncOp
    {
        internal GetObjectAsyncOp(bool success) : base(success) { }
    }
}

namespace UnityPlugin
{
    public enum AsyncStatus
    {
        Started,
        Completed,
        Canceled,
        Error,
    }
}
