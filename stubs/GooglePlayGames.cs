// Stand-in for Google Play Games (GooglePlayGames): no sign-in service, only the members that the
// scripts call. Sign-in itself answers through UnityEngine.Social.
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public static void Activate() => Debug.Log("Google Play Games is the social platform");

        public void SignOut() => Debug.Log("Google Play signs the player out");
    }
}
