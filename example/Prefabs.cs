using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefabs, built once as assets: what the scenes link to, and what PhotonNetwork.Instantiate
/// finds in Resources by name.
/// </summary>
static class Prefabs
{
    public static GameObject killIcon;
    public static GameObject scoreRow;

    public static void Register()
    {
        Engine.buildingAssets = true;
        try
        {
            killIcon = global::Build.Obj("killIcon", null, typeof(RectTransform), typeof(Image));
            scoreRow = global::Build.Obj("scoreRow", null, typeof(RectTransform), typeof(LeaderboardPrefab));
            global::Build.Fill(scoreRow);
            scoreRow.GetComponent<LeaderboardPrefab>().myColor = Color.yellow;
        }
        finally
        {
            Engine.buildingAssets = false;
        }
    }
}
