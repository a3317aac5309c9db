/*
 * Delegate that takes an id, a double progress value and a bool callback.
 */
namespace GooglePlayGames
{
    using System;

    using GooglePlayGames.Native.PInvoke;

    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
