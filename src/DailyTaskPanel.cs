/*
 * Shows a sliding panel of daily missions, pairing each item slot with the config mission record
 * at the same index and reading that mission's progress from DataManager. CheckDailyTask must run
 * before Open or Close, since it fetches the RectTransform, parks the panel at the hidden spot,
 * wires the items once and refreshes their states. It returns whether any mission is ready to
 * claim. A claim pays the reward, marks the mission claimed, calls UpdateDailyMission with 5 and
 * 1, then redraws every item.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DailyTaskPanel : MonoBehaviour
{
    /// <summary>
    /// Slot i is paired with configDailyMission.records[i], so the records list must hold at least
    /// as many entries as this array.
    /// </summary>
    public DailyTaskItem[] dailyTaskList;

    private RectTransform _rectTrans;
    private bool isSetup;

    /// <summary>
    /// Anchored positions: hidePosX and showPosX mirror each other, so Open and Close slide the
    /// panel 420 units sideways over showTime seconds.
    /// </summary>
    private float posY = -270;
    private float hidePosX = 210;
    private float showPosX = -210;
    private float showTime = 0.3f;

    public bool CheckDailyTask()
    {
        _rectTrans = GetComponent<RectTransform>();
        // Each check snaps the panel back to the hidden position, so it starts closed even if it
        // was left open.
        _rectTrans.anchoredPosition = new Vector2(hidePosX, posY);
        // Descriptions, rewards and click listeners are static per slot, so they are set only on
        // the first check.
        if (!isSetup)
        {
            SetupDailyTaskList();
            isSetup = true;
        }
        return LoadDailyTaskData();
    }

    private bool LoadDailyTaskData()
    {
        bool isAvailable = false;
        var length = dailyTaskList.Length;
        for (int i = 0; i < length; i++)
        {
            var mission = ConfigDataManager.configDailyMission.records[i];
            var record = SingletonMono<DataManager>.I.GetDailyMission(mission.id);
            // A claimed mission shows full progress and a disabled button whatever its stored
            // count.
            if (record.isClaimed)
            {
                dailyTaskList[i].LBL_TASK_PROGRESS.text = string.Format("PROGRESS: {0}/{1}", mission.target, mission.target);
                dailyTaskList[i].LBL_CLAIM.text = "CLAIMED";
                dailyTaskList[i].BTN_CLAIM.interactable = false;
            }
            else
            {
                // The shown count is capped at the target: number 7 with target 5 displays 5/5.
                if (record.number >= mission.target)
                {
                    dailyTaskList[i].LBL_TASK_PROGRESS.text = string.Format("PROGRESS: {0}/{1}", mission.target, mission.target);
                    dailyTaskList[i].BTN_CLAIM.interactable = true;
                    // One ready mission is enough to make the method return true.
                    isAvailable = true;
                }
                else
                {
                    dailyTaskList[i].LBL_TASK_PROGRESS.text = string.Format("PROGRESS: {0}/{1}", record.number, mission.target);
                    dailyTaskList[i].BTN_CLAIM.interactable = false;
                }
                dailyTaskList[i].LBL_CLAIM.text = "CLAIM";
            }
        }
        return isAvailable;
    }

    private void SetupDailyTaskList()
    {
        var length = dailyTaskList.Length;
        for (int i = 0; i < length; i++)
        {
            // Copy of i for the lambda; capturing i directly would give every listener the loop's
            // final value.
            var index = i;
            var mission = ConfigDataManager.configDailyMission.records[i];
            dailyTaskList[i].LBL_TASK_DESCRIPTION.text = mission.desciption;
            dailyTaskList[i].LBL_REWARD.text = string.Format("x{0}", mission.reward);
            // Clearing first keeps repeat setups from stacking duplicate listeners.
            dailyTaskList[i].BTN_CLAIM.onClick.RemoveAllListeners();
            dailyTaskList[i].BTN_CLAIM.onClick.AddListener(() =>
                OnClaim(index)
            );
        }
    }

    private void OnClaim(int taskIndex)
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CHOOSE);
        var mission = ConfigDataManager.configDailyMission.records[taskIndex];
        var record = SingletonMono<DataManager>.I.GetDailyMission(mission.id);
        // Rechecks stored state so a repeated click cannot pay twice.
        if (record.isClaimed)
            return;

        if (record.number >= mission.target)
        {
            SingletonMono<DataManager>.I.AddZeni(mission.reward);
            SingletonMono<DataManager>.I.ClaimedDailyMission(mission.id);
            SingletonMono<DataManager>.I.UpdateDailyMission(5, 1);
        }
        else
            return;

        // Redraws so the claimed slot shows CLAIMED with its button disabled.
        LoadDailyTaskData();
    }

    public void Open()
    {
        // Needs _rectTrans, which only CheckDailyTask assigns.
        _rectTrans.DOAnchorPosX(showPosX, showTime);
    }

    public void Close()
    {
        _rectTrans.DOAnchorPosX(hidePosX, showTime);
    }
}
