/*
 * Builds the whole menu canvas in code and wires it to its controllers. Every panel is a child of
 * one canvas, which also carries the Animator, MenuUpgraded and RewardController. Buttons are
 * created from a table of object name, parent panel and MenuUpgraded handler, then kept in a
 * name-keyed dictionary that later steps read. ScrollList builds the levels and skins lists, each
 * with its own layer, collider and page dots. Last, every object is handed to Set under a
 * MenuUpgraded or RewardController member name, so all buttons and lists must exist before those
 * assignments run.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// ScrollList puts each list on its layer and builds its mask from the same number, e.g. 1
    /// &lt;&lt; 12 = 4096 for the levels list.
    /// </summary>
    public const int SkinsScrollLayer = 11, LevelsScrollLayer = 12;

    // The menu canvas: home, levels, skins, settings, store, info, game info, rewards, rate and exit panels.
    static void Menu()
    {
        // The Animator added here is later given to RewardController as MenuAnimator, so the menu
        // and the reward logic drive one animator.
        var canvas = Ui("MenuCanvas", null, typeof(Animator), typeof(MenuUpgraded), typeof(RewardController));
        var m = canvas.GetComponent<MenuUpgraded>();
        var r = canvas.GetComponent<RewardController>();
        Transform c = canvas.transform;
        Transform P(string name) => Ui(name, c).transform;
        Transform home = P("HomePanel"), levels = P("LevelsPanel"), skins = P("SkinsPanel"), settings = P("SettingsPanel"),
            store = P("StorePanel"), info = P("InfoPanel"), gameInfo = P("GameInfoPanel"), rewards = P("RewardPanel"), exit = P("ExitPanel");
        // The rate panel comes from Anim rather than P, and that one result serves both as the
        // parent of its two buttons and as the RatePanelAnimator member.
        var rate = Anim("RatePanel", c);

        // Each entry is object name, parent panel and handler. Lambdas fix an argument, so the
        // daily claim button calls ClickRewards_ClaimButtons(true) and the progress claim button
        // calls it with false.
        var buttons = new (string, Transform, UnityEngine.Events.UnityAction)[]
        {
            ("PlayButton", home, m.ClickHome_PlayButton), ("SettingsButton", home, m.ClickHome_OptionsButton),
            ("AchievementsButton", home, m.ClickHome_AchievementsButton), ("RewardsButton", home, () => m.ActuallyClickHome_RewardsButton(true)),
            ("InfoButton", home, m.ClickHome_LeaderBoardsButton), ("HomeBackButton", home, m.ClickHome_BackButton),
            ("LevelsBackButton", levels, m.ClickLevel_BackButton), ("SkinsButton", levels, m.ClickLevel_SkinsButton),
            ("SkinsBackButton", skins, m.ClickSkins_BackButton), ("BuyPencilButton", skins, m.ClickSkins_PlayerBuyButton),
            ("SettingsBackButton", settings, m.ClickOptions_BackButton), ("StoreButton", settings, m.ClickOptions_StoreButton),
            ("RestoreButton", settings, m.ClickOptions_RestorePurchasesButton), ("GameInfoButton", settings, m.ClickOptions_InfoButton),
            ("MuteButton", settings, m.ClickOptions_AudioButton), ("TutorialButton", settings, m.ClickOptions_TutorialButton),
            ("StoreBackButton", store, m.ClickStore_BackButton), ("InfoBackButton", info, m.ClickInfo_BackButton),
            ("InfoPlayButton", info, m.ClickInfo_PlayButton), ("GameInfoBackButton", gameInfo, m.ClickGameInfoPanel_BackButton),
            ("RewardsBackButton", rewards, m.ClickRewards_BackButton), ("RewardsSwitchButton", rewards, () => m.ClickRewards_SwitchButtons(true)),
            ("DailyClaimButton", rewards, () => m.ClickRewards_ClaimButtons(true)), ("ProgressClaimButton", rewards, () => m.ClickRewards_ClaimButtons(false)),
            ("ExitCancelButton", exit, m.ClickExit_CancelButton), ("ExitConfirmButton", exit, m.ClickExit_ConfirmButton),
            ("RateCancelButton", rate.transform, m.ClickRatePanel_CancelButton), ("RateConfirmButton", rate.transform, m.ClickRatePanel_ConfirmButton),
        };
        // Keys are the object names, so later lookups such as b["MuteButton"] must match them
        // exactly. ToDictionary throws if a name repeats.
        var b = buttons.ToDictionary(t => t.Item1, t => Btn(t.Item1, t.Item2, t.Item3));
        // k copies n because a for loop shares one variable across iterations; without the copy
        // every store button would call ClickStore_PurchaseButton(8). Keys are BuyProduct1 to
        // BuyProduct7, while the objects are named BuyProduct1Button and so on.
        for (int n = 1; n <= 7; n++) { int k = n; b["BuyProduct" + k] = Btn("BuyProduct" + k + "Button", store, () => m.ClickStore_PurchaseButton(k)); }
        // The follow buttons are not kept in b because nothing later looks them up.
        for (int n = 1; n <= 5; n++) { int k = n; Btn("FollowUs" + k + "Button", info, () => m.ClickAbout_FollowUsButton(k)); }

        // Add-ons in product order 5, 6, 7: doublement, long laster, health twinner; a tap on a bought one's slider switches it.
        string[] addOns = { "Doublement", "LongLaster", "HealthTwinner" };
        var sliders = new Slider[3];
        var sliderObjs = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // Handlers get 1 to 3 for the three add-ons, while the matching buy buttons are
            // products 5 to 7 (index i + 5 in the fields below).
            int k = i + 1;
            var s = Btn(addOns[i] + "Slider", store, () => m.ClickStore_AddOnsActivateButton(k)).gameObject;
            // The slider sits on the same object as the tap button and ranges from 0 to 1.
            sliders[i] = s.AddComponent<Slider>();
            sliders[i].maxValue = 1;
            sliderObjs[i] = Off(s);
        }

        // Uses the same formula as the skins list with two pages: width 1080 × (2 − 1) = 1080 and
        // gap 1 / (2 − 1) = 1.
        var levelsList = ScrollList("LevelsList", levels, 2, LevelsScrollLayer, 1080, 1f, m, false);
        var levelButtons = new List<Button>();
        var levelTexts = new List<TextMeshProUGUI>();
        // Runs from 0 to LevelCount inclusive, so a list index equals its level number, and level
        // 0 gets no handler. Levels 0 to 15 go on page 0 and the rest on page 1; if LevelCount
        // were 30, the pages would hold 16 and 15 buttons.
        for (int n = 0; n <= LevelCount; n++)
        {
            int k = n;
            var lb = Btn("Level" + k + "Button", levelsList.GetChild(n <= 15 ? 0 : 1), n == 0 ? null : () => m.ClickLevel_PlaySelectedLevelButton(k));
            // Every level button starts non-interactable, with its number at 40% opacity. Both
            // lists go to MenuUpgraded below.
            lb.interactable = false;
            var t = Tmp("Level" + k + "Text", lb.transform);
            t.text = "" + k;
            t.color = new Color(1, 1, 1, 0.4f);
            levelButtons.Add(lb);
            levelTexts.Add(t);
        }
        // With 14 pencils, the width is 1080 × 13 = 14040 and the gap is 1/13 ≈ 0.077. PencilCount
        // must be above 1, or the gap divides by zero.
        var skinsList = ScrollList("SkinsList", skins, PencilCount, SkinsScrollLayer, 1080 * (PencilCount - 1), 1f / (PencilCount - 1), m, true);
        // Every skin panel goes under the list's only page, because ScrollList makes a single page
        // when pencils is true.
        var panels = Many(PencilCount, i => Ui("SkinPanel" + i, skinsList.GetChild(0)));
        var borders = Many(PencilCount, i => Ui("PencilBorder" + i, panels[i].transform));
        // Each border gets a left and a right image named after it, e.g. PencilBorder0Left.
        foreach (var border in borders) { Img(border.name + "Left", border.transform); Img(border.name + "Right", border.transform); }

        // Keys must match MenuUpgraded member names exactly as spelled, including doublemintSprite
        // and UnmuteSprite. The three add-on buy buttons are products 5 to 7, and the first pencil
        // price is 0.
        var fields = new Dictionary<string, object>
        {
            ["NonUIObjectAnimator"] = Anim("NonUIObjects", c), ["RatePanelAnimator"] = rate,
            ["gemsText"] = Tmp("MenuGemsText", home), ["storeGemsText"] = Tmp("StoreGemsText", store), ["skinsGemText"] = Tmp("SkinsGemsText", skins),
            ["pencilBuyAmount"] = Tmp("PencilBuyAmount", b["BuyPencilButton"].transform), ["muteButtontext"] = Tmp("MuteText", b["MuteButton"].transform),
            ["playButton"] = b["PlayButton"], ["tutorialButton"] = b["TutorialButton"],
            ["addonsDoublement"] = b["BuyProduct5"], ["addonsLongLaster"] = b["BuyProduct6"], ["addonsHealthTwinner"] = b["BuyProduct7"],
            ["doublemintSprite"] = Spr("doublement"), ["longlastSprite"] = Spr("longlaster"), ["healthTwinSprite"] = Spr("healthtwinner"),
            ["dynamicPrices"] = Many(7, i => Add<Text>("PriceText" + i, store)),
            ["addOnSliderGameobjects"] = sliderObjs, ["addOnButtonGameobjects"] = Many(3, i => Ui(addOns[i] + "Price", b["BuyProduct" + (i + 5)].transform)),
            ["skinPanels"] = panels, ["addOnsSlider"] = sliders, ["pencilSprites"] = Many(PencilCount, i => Spr("pencil" + i)),
            ["muteSprite"] = Spr("mute"), ["UnmuteSprite"] = Spr("unmute"), ["muteButtonImage"] = b["MuteButton"].GetComponent<Image>(),
            ["pencilSelectionImage"] = Img("SelectedPencilImage", levels), ["playerBuyButton"] = b["BuyPencilButton"],
            ["pencilPrices"] = new[] { 0, 10, 50, 100, 150, 200, 250, 300, 400, 500, 600, 750, 900, 1000 }, ["rewardController"] = r, ["pencilSelectionBorders"] = borders.ToList(),
            ["scrollRects"] = new[] { Add<ScrollRect>("StoreScroll", store), Add<ScrollRect>("GameInfoScroll", gameInfo) },
            ["levelButtons"] = levelButtons, ["levelButtonsText"] = levelTexts,
        };
        // Runs only after every object above exists, setting one member per key.
        foreach (var f in fields) Set(m, f.Key, f.Value);
        m.pencilSelectedColor = new Color(1f, 0.8f, 0.2f, 1f);

        // The range 0 to 6 matches the six progress circles and the six rewardAmount entries built
        // below.
        Set(r, "LevelProgressSlider", Sld("LevelProgressSlider", rewards, 0, 6));
        Set(r, "mainMenuController", m);
        r.MenuAnimator = canvas.GetComponent<Animator>();
        r.time1 = 86400;
        // time2 is twice time1.
        r.time2 = 2 * 86400;
        r.rewardAmount = new[] { 50, 75, 100, 150, 200, 300 };
        // There are seven daily amounts but six progress amounts.
        r.dailyRewardAmount = new[] { 10, 20, 30, 40, 50, 75, 100 };
        r.progressCircles = Many(6, i =>
        {
            var circle = Ui("ProgressCircle" + i, rewards);
            Img("Open", circle.transform);
            // Each circle shows its Open image and starts with its Claimed image turned off.
            Off(Img("Claimed", circle.transform).gameObject);
            return circle;
        }).ToList();
        r.rewardPanel = rewards.gameObject;
        r.dailyRewardClaimButton = b["DailyClaimButton"];
        r.progressRewardClaimButton = b["ProgressClaimButton"];
        r.exitRewardPanelButton = b["RewardsBackButton"];
        // The progress claim button starts hidden, while the daily claim button stays shown.
        Off(r.progressRewardClaimButton.gameObject);
        // Each name serves both as the object name and as the RewardController member it fills.
        foreach (string t in new[] { "dailyRewardTimerText", "nextProgressLevelText", "nextDailyRewardText", "dailyRewardNumberText", "claimDailyRewardButtonText", "claimProgressRewardButtonText" })
            Set(r, t, Tmp(t, rewards));
    }

    // A sideways list of pages that snaps to the nearest page, with a 3D collider on its own layer for the touch ray.
    static Transform ScrollList(string name, Transform parent, int pages, int layer, float width, float gap, MenuUpgraded menu, bool pencils)
    {
        var go = Ui(name, parent, typeof(ScrollRect), typeof(BoxCollider), typeof(CustomScrollRectUpgraded));
        // The layer matches the scrollMask set below, so a ray cast with that mask hits only this
        // list's collider.
        go.layer = layer;
        // Colliders are 2 tall, so the pencil list at y −2 spans −3 to −1 and the levels list at y
        // 2 spans 1 to 3, and the two never overlap.
        go.transform.position = new Vector3(0, pencils ? -2f : 2f, 0);
        go.GetComponent<BoxCollider>().size = new Vector3(5f, 2f, 10f);
        var sr = go.GetComponent<ScrollRect>();
        sr.scrollableWidth = width;
        var list = go.GetComponent<CustomScrollRectUpgraded>();
        list.SR = sr;
        list.isPencilSelectionScreen = pencils;
        // gap comes from the caller, while buffer and movingSpeed are the same for both lists.
        Set(list, "gap", gap);
        Set(list, "buffer", 0f);
        Set(list, "movingSpeed", 2f);
        Set(list, "totalPlayers", pages);
        Set(list, "menuReference", menu);
        Set(list, "scrollMask", (LayerMask)(1 << layer));
        // The levels list gets one page object per page. The pencil list gets a single page, which
        // Menu fills with every skin panel.
        for (int i = 0; i < (pencils ? 1 : pages); i++) Ui(name + "Page" + i, go.transform);
        // The dots sit on the parent panel rather than inside the list, one per page, even when
        // the pencil list has only one page object.
        var dots = Ui(name + "Dots", parent).transform;
        Set(list, "Dots", Many(pages, i => Img(name + "Dot" + i, dots)).ToList());
        return go.transform;
    }
}
