using UnityEngine;
using Xunit;

public class MenuTests
{
    static string Run(params string[] lines)
    {
        string output = "";
        foreach (string line in lines)
        {
            output += Host.Execute(line);
        }
        return output;
    }

    [Fact]
    public void UpgradePaysTheNextLevelsPriceAndSavesTheLevel()
    {
        Host.Start();
        Run("click Armory act_SelectUnit 0", "click Armory act_Upgrade");

        UpgradeManager um = Host.Find("Armory").GetComponent<UpgradeManager>();
        Assert.Equal(1500, um.totalWarSupply);
        Assert.Equal("1500", um.txt_warsupply.text);
        Assert.Equal(2, EncryptedPlayerPrefs.GetInt("assaultLevel"));
        Assert.Equal(1500, EncryptedPlayerPrefs.GetInt("warSupply"));
    }
}
