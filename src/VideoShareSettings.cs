/*
 * Static Set accepts a level's results, but its empty body ignores them.
 */
using UnityEngine;

public class VideoShareSettings : MonoBehaviour
{
    public static void Set(string level_name, int rescued, int maxRescued, int coins, int maxCoins, double time, int stars)
    {
    }
}
