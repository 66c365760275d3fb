/*
 * Sets the Store product state, issues ClickRemoveAds or ClickRefreshButton, then checks the
 * AdsRemoved preference, the unlocked colours and the remove-ads button. UnlockedColors counts the
 * true entries across the torso, head and arm unlock arrays.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using static TestGame;

/// <summary>
/// Remove ads and restore purchases, through the Game scene and the billing stand-in.
/// </summary>
public class PurchasorTests
{
    private readonly GameManager gameManager = Start();

    private int UnlockedColors()
    {
        return new[] { "UnlockedTorsos", "UnlockedHeads", "UnlockedArms" }.Sum(key => PlayerPrefsX.GetBoolArray(key).Count(unlocked => unlocked));
    }

    private bool RemoveAdsInteractable()
    {
        return gameManager.groupCustomization.transform.Find("RemoveAdsButton").GetComponent<Button>().interactable;
    }

    [Fact]
    public void UnpaidRemoveAdsLeavesAdsAndLocks()
    {
        Do("ClickRemoveAds");

        Assert.Equal(0, PlayerPrefs.GetInt("AdsRemoved"));
        // A fresh player has 3 unlocked entries across the three arrays, so an unpaid click
        // unlocks nothing more.
        Assert.Equal(3, UnlockedColors());
        Assert.True(RemoveAdsInteractable());
        Do("ClickRefreshButton");
        Assert.Equal(0, PlayerPrefs.GetInt("AdsRemoved"));
    }

    [Theory]
    [InlineData("ClickRemoveAds")]
    [InlineData("ClickRefreshButton")]
    public void BoughtOrRestoredRemoveAdsUnlocksEveryColorAndDropsTheAdsIcon(string command)
    {
        // SetPaid goes with ClickRemoveAds as a purchase, SetOwned with the refresh as a restore;
        // both must end in the same state.
        if (command == "ClickRemoveAds")
        {
            Store.SetPaid(Purchasor.PRODUCT_REMOVE_ADS);
        }
        else
        {
            Store.SetOwned(Purchasor.PRODUCT_REMOVE_ADS);
        }

        Do(command);

        Assert.Equal(1, PlayerPrefs.GetInt("AdsRemoved"));
        // A full unlock means every one of the NUMBER_OF_ROBOT_COLOR_SETS entries in each of the
        // three arrays.
        Assert.Equal(3 * GameManager.NUMBER_OF_ROBOT_COLOR_SETS, UnlockedColors());
        Assert.False(RemoveAdsInteractable());
        Do("ClickStart");
        // AskToContinue is called directly to show the continue panel, whose ads icon must be
        // hidden once ads are removed.
        gameManager.AskToContinue();
        Assert.Equal(1, gameManager.groupContinue.alpha);
        Assert.False(gameManager.groupContinue.transform.Find("ContinueButton/AdsIcon").GetComponent<Image>().enabled);
    }
}
