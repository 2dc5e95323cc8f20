// Stand-in for the two ad-SDK types that AdDislike needs: the listener the game implements and
// the proxy that hands it to Java.
using UnityEngine;

namespace ByteDance.Union
{
    public interface IDislikeInteractionListener
    {
    }

    public sealed class DislikeInteractionCallback : AndroidJavaProxy
    {
        public DislikeInteractionCallback(IDislikeInteractionListener listener)
            : base("com.bytedance.sdk.openadsdk.TTAdDislike$DislikeInteractionCallback")
        {
        }
    }
}
