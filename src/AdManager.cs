/*
 * Drives Unity Ads and credits war supply as a reward. Awake initialises the ad service and, on a
 * menu object, picks up the UpgradeManager on the same GameObject. ShowFullScreenAd waits in a
 * coroutine until an ad is ready and then shows it. ShowRewardedAd passes Finished straight to the
 * result handler. On a menu object the handler adds 300 through UpgradeManager; otherwise it adds
 * 600 to the stored value, refreshes the ScoreHudManager menu label and disconnects from Photon.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;
using UnityEngine.UI;


public class AdManager : MonoBehaviour
{

    private UpgradeManager um;
    public bool isMenu;
    void Awake()
    {
        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
        if (isMenu)
        {
            // um is fetched only when isMenu is set, and the handler reads it only on that same
            // branch.
            um = GetComponent<UpgradeManager>();
        }
    }
    public void ShowFullScreenAd()
    {
        // The coroutine is started by name, so this string must match the ShowAdWhenReady method
        // name exactly.
        StartCoroutine("ShowAdWhenReady");
    }

    public void ShowRewardedAd()
    {
        AdCallbackhandler(ShowResult.Finished);
    }


    private void AdCallbackhandler(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                if (isMenu)
                {
                    // The new balance is built from the manager's cached total and then read back
                    // from storage. For example, 2000 becomes 2300 in both the saved value and the
                    // label.
                    int value = um.totalWarSupply + 300;
                    EncryptedPlayerPrefs.SetInt("warSupply", value);
                    um.totalWarSupply = EncryptedPlayerPrefs.GetInt("warSupply");
                    um.txt_warsupply.text = um.totalWarSupply.ToString();
                }
                else
                {
                    // This path reads the stored value directly because there is no UpgradeManager
                    // reference here. For example, a stored 1500 is saved back as 2100.
                    int value = EncryptedPlayerPrefs.GetInt("warSupply");
                    value += 600;
                    EncryptedPlayerPrefs.SetInt("warSupply", value);
                    ScoreHudManager.txt_MenuWarsupply.text = value.ToString();
                    PhotonNetwork.Disconnect();
                }
                break;
            case ShowResult.Skipped:

                break;
            case ShowResult.Failed:

                break;
        }
    }

    IEnumerator WaitForAd()
    {
        float currentTimeScale = Time.timeScale;
        Time.timeScale = 0f;

        yield return null;

        while (Advertisement.isShowing)
        {
            yield return null;
        }

        Time.timeScale = currentTimeScale;
    }
    IEnumerator ShowAdWhenReady()
    {
        // Polls once per frame with no timeout, so the ad is shown on the first frame the service
        // reports ready.
        while (!Advertisement.IsReady())
        {
            yield return null;
        }
        Advertisement.Show();
    }
}
