// Stand-in for the Unity engine, written for this project: the one UnityWebRequest call the scripts
// make. Nothing goes on the network.
using System.Net;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        /// <summary>
        /// Form encoding: a space becomes "+".
        /// </summary>
        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
    }
}
