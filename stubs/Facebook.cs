/*
 * Stand-in for the Facebook SDK (Facebook.Unity): FB.Init only logs, there is no Facebook here.
 */
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        public static void Init()
        {
            Debug.Log("FB.Init");
        }
    }
}
