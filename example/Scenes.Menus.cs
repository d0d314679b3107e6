// The menus' part of the scenes: the other menu's added profiles button and the end comic.
using UnityEngine;

public static partial class Scenes
{
    static void MenuStyles(OtherMenu other)
    {
        Size(80, 80, other.profilesButton);
    }

    // The comic that ends the game: loops until skipped (Space or a tap), then the credits.
    static void EndComicScene()
    {
        GameObject comic = new GameObject("End Comic");
        Animate(comic, "end_comic", 20f, true).clip.wrapMode = WrapMode.PingPong;
        comic.AddComponent<EndComic>();
    }
}
