/*
 * Anything that receives periodic updates with the elapsed TimeSpan since the last one.
 */
using System;

namespace BestHTTP.Extensions
{
    public interface IHeartbeat
    {
        void OnHeartbeatUpdate(TimeSpan dif);
    }
}
