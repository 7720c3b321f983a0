/*
 * Shows the end-of-match result screen. Setup reads GameManager's outcome to choose the title,
 * reward, bonus and visible buttons, and counts the match toward a daily mission picked by game
 * mode. The reward and bonus stay in fields, so OnClaim pays their sum, and a finished reward
 * video doubles both first. The ad button hides once saveData.rewardVideoView reaches 5.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardView : View
{
    public Text LBL_TITLE;
    public Text LBL_ZENIE;
    public Text LBL_REWARD;
    public Text LBL_BONUS;
    public GameObject BTN_CLAIM;
    public GameObject BTN_CLAIM_ADS;
    public GameObject BTN_MAIN_MENU;
    public GameObject BTN_REPLAY;

    /// <summary>
    /// Set in Setup, possibly doubled by OnRewardVideoFinished, then paid together by OnClaim.
    /// </summary>
    private int reward;
    private int bonus;

    public override void Setup(ViewParams viewParams)
    {
        SingletonMono<InGameGUI>.I.HideAll();
        LBL_ZENIE.text = string.Format("x{0}", SingletonMono<DataManager>.I.zeni);
        if (SingletonMono<GameManager>.I.isWin)
        {
            LBL_TITLE.text = "YOU WIN";
            // A win gives a fixed bonus of 5 for a perfect win and 0 otherwise.
            if (SingletonMono<GameManager>.I.isPrefectWin)
            {
                bonus = 5;
            }
            else
            {
                bonus = 0;
            }
            reward = SingletonMono<GameManager>.I.GetZenieReward();
            LBL_REWARD.text = string.Format("x{0}", reward);
            LBL_BONUS.text = string.Format("x{0}", bonus);

            BTN_MAIN_MENU.SetActive(false);
            BTN_REPLAY.SetActive(false);
            BTN_CLAIM.SetActive(true);
            BTN_CLAIM_ADS.SetActive(true);
            // Caps ad claims at five views: with rewardVideoView at 5 or more only the plain claim
            // button shows.
            if (SingletonMono<DataManager>.I.saveData.rewardVideoView >= 5)
            {
                BTN_CLAIM_ADS.SetActive(false);
            }
        }
        else
        {
            // The float total is truncated by the cast, so 3.7 becomes 3.
            bonus = (int)SingletonMono<GameManager>.I.totalBonus;
            reward = SingletonMono<GameManager>.I.GetZenieReward();
            // A survival run that earned something counts as a result that can be claimed; every
            // other loss shows zero amounts and offers only menu and replay.
            if (SingletonMono<GameManager>.I.gameMode == GameMode.SURVIVAL && reward != 0)
            {
                LBL_TITLE.text = "RESULT";
                LBL_REWARD.text = string.Format("x{0}", reward);
                LBL_BONUS.text = string.Format("x{0}", bonus);
                BTN_CLAIM.SetActive(true);
                BTN_CLAIM_ADS.SetActive(true);
                BTN_MAIN_MENU.SetActive(false);
                BTN_REPLAY.SetActive(false);
                if (SingletonMono<DataManager>.I.saveData.rewardVideoView >= 5)
                {
                    BTN_CLAIM_ADS.SetActive(false);
                }
            }
            else
            {
                LBL_TITLE.text = "DEFEAT";
                LBL_REWARD.text = "x0";
                LBL_BONUS.text = "x0";
                BTN_CLAIM.SetActive(false);
                BTN_CLAIM_ADS.SetActive(false);
                BTN_MAIN_MENU.SetActive(true);
                BTN_REPLAY.SetActive(true);
            }
        }

        // Runs on every Setup, win or loss, with a mission id chosen by mode: 2 for campaign, 1
        // for versus, 3 for survival.
        if (SingletonMono<GameManager>.I.gameMode == GameMode.CAMPAIN)
        {
            SingletonMono<DataManager>.I.UpdateDailyMission(2, 1);
        }
        else if (SingletonMono<GameManager>.I.gameMode == GameMode.VERSUS)
        {
            SingletonMono<DataManager>.I.UpdateDailyMission(1, 1);
        }
        else if (SingletonMono<GameManager>.I.gameMode == GameMode.SURVIVAL)
        {
            SingletonMono<DataManager>.I.UpdateDailyMission(3, 1);
        }
    }

    public override void WalkedIn()
    {
        SingletonMono<AdsManager>.I.ShowAds();
        // The ad is shown before the base view finishes walking in.
        base.WalkedIn();
    }

    public void OnClaim()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
        // Reward 20 with bonus 5 pays 25; after a finished video the same claim pays 40 plus 10,
        // that is 50.
        var totalReward = reward + bonus;
        SingletonMono<DataManager>.I.AddZeni(totalReward);
        // Clears the match state before changing scene.
        SingletonMono<GameManager>.I.ClearToMenu();
        SingletonMono<InGameManager>.I.ChangeScene();
    }

    public void OnClaimAds()
    {
        // Amounts double only once the video reports that it finished.
        SingletonMono<AdsManager>.I.ShowRewardVideo(OnRewardVideoFinished);

        AndroidJavaClass jc = new AndroidJavaClass("com.hatred.regret.Ryze");
        jc.CallStatic("oVideo");
    }

    public void OnMainMenu()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
        SingletonMono<GameManager>.I.ClearToMenu();
        SingletonMono<InGameManager>.I.ChangeScene();
    }

    public void OnReplay()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.SELECT);
        // Versus restarts through ResetVersusMatch, every other mode through ResetNewMatch, before
        // the scene change.
        if (SingletonMono<GameManager>.I.gameMode == GameMode.VERSUS)
        {
            SingletonMono<GameManager>.I.ResetVersusMatch();
        }
        else
        {
            SingletonMono<GameManager>.I.ResetNewMatch();
        }
        SingletonMono<InGameManager>.I.ChangeScene();

        AndroidJavaClass jc = new AndroidJavaClass("com.hatred.regret.Ryze");
        jc.CallStatic("oAgainGame");
    }

    /// <summary>
    /// This applies the doubling, view count and mission update of OnClaimAds, but only when the
    /// video reports that it finished. Hiding the button stops a second doubling.
    /// </summary>
    private void OnRewardVideoFinished(bool isFinished)
    {
        // An unfinished video leaves the amounts unchanged and the button visible for another try.
        if (isFinished)
        {
            // Doubles the fields themselves, so 20 and 5 become 40 and 10 and OnClaim pays the
            // doubled sum.
            reward *= 2;
            bonus *= 2;
            LBL_REWARD.text = string.Format("x{0}", reward);
            LBL_BONUS.text = string.Format("x{0}", bonus);
            BTN_CLAIM_ADS.SetActive(false);
            // This count is what Setup compares against 5 to hide the ad button.
            SingletonMono<DataManager>.I.saveData.rewardVideoView++;
            SingletonMono<DataManager>.I.UpdateDailyMission(4, 1);
        }
    }
}
