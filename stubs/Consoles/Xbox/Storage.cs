// Stand-in for the Xbox One connected storage plugin, namespace Storage (outside code: Xbox One SDK).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityAOT;

namespace Storage
{
    /// <summary>Named buffers to write in one submit.</summary>
    public class DataMap
    {
        internal readonly Dictionary<string, byte[]> buffers = new Dictionary<string, byte[]>();

        public static DataMap Create()
        {
            return new DataMap();
        }

        public void AddOrReplaceBuffer(string name, byte[] data)
        {
            buffers[name] = data;
        }
    }

    /// <summary>Buffers read from a container.</summary>
    public class DataMapView
    {
        private readonly Dictionary<string, byte[]> _buffers;

        internal DataMapView(Dictionary<string, byte[]> buffers)
        {
            _buffers = buffers;
        }

        public byte[] GetBuffer(string name)
        {
            return _buffers.TryGetValue(name, out var data) ? data : null;
        }
    }

    public struct BlobInfo
    {
        public string Name;
        public uint Size;
    }

    /// <summary>The blobs found by a query; Dispose frees them.</summary>
    public class BlobInfoQueryResult : IDisposable
    {
        private BlobInfo[] _items;

        internal BlobInfoQueryResult(BlobInfo[] items)
        {
            _items = items;
        }

        public uint Length { get { return (uint)(_items?.Length ?? 0); } }
        public BlobInfo this[uint index] { get { return _items[index]; } }

        public void Dispose()
        {
            _items = null;
        }
    }

    public class CreateConnectedStorageOp : AsyncOp
    {
        internal CreateConnectedStorageOp(bool success) : base(success) { }
    }

    public class GetDataMapViewAsyncOp : AsyncOp
    {
        internal GetDataMapViewAsyncOp(bool success) : base(success) { }
    }

    public class SubmitDataMapUpdatesAsyncOp : AsyncOp
    {
        internal SubmitDataMapUpdatesAsyncOp(bool success) : base(success) { }
    }

    public class BlobInfoQueryAsyncOp : AsyncOp
    {
        public BlobInfoQueryResult Query { get; }

        internal BlobInfoQueryAsyncOp(bool success, BlobInfoQueryResult query) : base(success)
        {
            Query = query;
        }
    }

    /// <summary>A storage container holding named blobs in memory; operations complete at once.</summary>
    public class ContainerContext
    {
        internal readonly Dictionary<string, byte[]> blobs = new Dictionary<string, byte[]>();

        public void QueryBlobInfoAsync(string blobNamePrefix, Action<ContainerContext, BlobInfoQueryAsyncOp> callback)
        {
            var items = blobs.Where(b => b.Key.StartsWith(blobNamePrefix ?? string.Empty, StringComparison.Ordinal))
                .Select(b => new BlobInfo { Name = b.Key, Size = (uint)(b.Value?.Length ?? 0) })
                .ToArray();
            callback?.Invoke(this, new BlobInfoQueryAsyncOp(true, new BlobInfoQueryResult(items)));
        }
    }

    /// <summary>A user's connected storage, here a single container.</summary>
    public class ConnectedStorage : ContainerContext
    {
        /// <summary>Writes the buffers of updates and removes the named blobs.</summary>
        public void SubmitUpdatesAsync(DataMap updates, string[] blobsToDelete, Action<ContainerContext, SubmitDataMapUpdatesAsyncOp> callback, string displayName)
        {
            // The displayName argument is ignored here, though the platform shows it for the saved
            // data in its storage screens.
            if (blobsToDelete != null)
            {
                foreach (var name in blobsToDelete) blobs.Remove(name);
            }
            if (updates != null)
            {
                foreach (var buffer in updates.buffers) blobs[buffer.Key] = buffer.Value;
            }
            callback?.Invoke(this, new SubmitDataMapUpdatesAsyncOp(true));
        }
    }
}
