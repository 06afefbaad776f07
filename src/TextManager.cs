/*
 * Holds inspector-edited strings for menu, reward, store, sound and game-over messages, plus four
 * link strings and arrays of pencil and tutorial texts, on one MonoSingleton instance that other
 * code reads.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextManager : MonoSingleton<TextManager>
{
    /// <summary>
    /// TextArea makes the inspector show a multi-line box for each string it marks.
    /// </summary>
    [TextArea]
    public string StarCode;
    [TextArea]
    public string CollectRewardText;
    [TextArea]
    public string MenuProgressionText;
    [TextArea]
    public string MenuGemsText;
    [TextArea]
    public string GameCenterNotLoggedInText;
    [TextArea]
    public string NotEnoughGemsText;
    [TextArea]
    public string RateUsText;
    [TextArea]
    public string GameOverGemsText;
    [TextArea]
    public string GemsPurchasedText;

    [TextArea]
    public string AddOnPurchasedText;

    [TextArea]
    public string DailyRewardNoInternetText;

    [TextArea]
    public string StoreNoInternetText;

    [TextArea]
    public string NextProgressReward;
    [TextArea]
    public string ProgressRewardsCompleted;
    [TextArea]
    public string ProgressRewardClaim;
    [TextArea]
    public string NextDailyReward;


    [TextArea]
    public string ClaimText;
    [TextArea]
    public string SelectText;
    [TextArea]
    public string SelectedText;

    [TextArea]
    public string SoundOnText;
    [TextArea]
    public string SoundOffText;

    [TextArea]
    public string facebookLink;

    [TextArea]
    public string twitterLink;

    [TextArea]
    public string instaLink;

    [TextArea]
    public string youTubeLink;
    [Space]

    public string[] PencilNameTexts;
    public string[] PencilDescriptionTexts;
    public string[] pencilPowerupDescriptionTexts;

    /// <summary>
    /// TextArea on an array applies to every element.
    /// </summary>
    [TextArea]
    public string[] titleText;
    [TextArea]
    public string[] bodyText;
}
