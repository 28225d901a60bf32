/*
 * Names error-queue changes: the queue emptied or a new error added.
 */
namespace Keysight.M9420.Util
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum ErrorQueueEvent
    {
        QueueCleared,
        NewErrorQueued
    }
}
