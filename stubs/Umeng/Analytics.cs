// Stand-in for the Umeng analytics SDK (Umeng.Analytics): the service is not here, so each call
// only writes what it was sent to the log.
using UnityEngine;

namespace Umeng
{
    public static class Analytics
    {
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Debug.LogFormat("[Umeng] StartWithAppKeyAndChannelId {0} {1}", appKey, channelId);
        }

        public static void AddUmengAndroidLifeCycleCallBack()
        {
            Debug.LogFormat("[Umeng] AddUmengAndroidLifeCycleCallBack");
        }

        public static void Event(string eventId)
        {
            Debug.LogFormat("[Umeng] Event {0}", eventId);
        }
    }
}
