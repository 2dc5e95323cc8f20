/*
 * Wraps a native Android ad object so C# code can open its dislike dialog and register a listener.
 * Each call is forwarded to the Java object by method name through AndroidJavaObject, and the
 * listener is wrapped in DislikeInteractionCallback before being passed.
 */
using UnityEngine;

namespace ByteDance.Union
{
    /// <summary>
    /// 广告dislike管理器
    /// 
    /// </summary>
    public sealed class AdDislike
    {
        private readonly AndroidJavaObject ad;

        internal AdDislike(AndroidJavaObject ad)
        {
            this.ad = ad;
        }
        /// <summary>
        /// 显示DislikeDiaLog的方法 该方法必须在UI线程调用
        /// </summary>
        public void ShowDislikeDialog()
        {
            ad.Call("showDislikeDialog");
        }


        /// <summary>
        /// 设置dislike弹窗交互，可根据自身客户需求设置
        /// </summary>
        /// <param name="listener">回调处理类</param>
        public void SetDislikeInteractionCallback(IDislikeInteractionListener listener)
        {
            var natvieListener = new DislikeInteractionCallback(listener);
            ad.Call("setDislikeInteractionCallback", natvieListener);

        }

    }
}
