// Stand-in for the Umeng game analytics SDK (Umeng.GA): the service is not here, so each call
// only writes what it was sent to the log.
using UnityEngine;

namespace Umeng
{
    public static class GA
    {
        public static void StartLevel(string level)
        {
            Debug.LogFormat("[Umeng] GA.StartLevel {0}", level);
        }

        public static void FinishLevel(string level)
        {
            Debug.LogFormat("[Umeng] GA.FinishLevel {0}", level);
        }

        public static void FailLevel(string level)
        {
            Debug.LogFormat("[Umeng] GA.FailLevel {0}", level);
        }
    }
}
