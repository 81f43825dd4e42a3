using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Plays the start's commands, as a user types them.</summary>
static class Play
{
    public static string Run(params string[] lines)
    {
        return string.Concat(lines.Select(Host.Execute));
    }

    public static T Get<T>(string objectName)
    {
        return Host.Find(objectName).GetComponent<T>();
    }

    public static object Field(object target, string field)
    {
        return target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(target);
    }

    /// <summary>From the start to the battle: the probe, Europe, the name, Online Battle.</summary>
    public static void ToBattle(string playerName)
    {
        Host.Start();
        Run("wait 0.2", "click Menu act_EUServer", "wait 0.1", "type if_playerName " + playerName, "click Menu act_OnlineBattle", "wait 0.2");
        Assert.Equal(2, Engine.sceneIndex);
    }

    public static void NoErrors()
    {
        Assert.Empty(Engine.errors);
    }
}
