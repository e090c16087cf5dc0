/*
 * Queue item contract: comparable, with a priority plus settable queue and insertion indexes.
 */
using System;

namespace PRIDETIX.Common.Utility
{
    public interface IQueueable : IComparable
    {
        int Priority { get; }
        int QueueIndex { get; set; }
        int InsertionIndex { get; set; }
    }
}
