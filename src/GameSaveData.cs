/*
 * Save data for the player, written and read with Json.NET: unlocked fighter names, currency,
 * login and ad counters, daily task progress, difficulty and last login time. The constructor sets
 * defaults, which stay in place for any key missing from loaded JSON, while InitData fills the
 * values a brand-new save needs.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

public class DailyTaskData {
    int number_;
    /// <summary>
    /// JsonProperty gives this property a short JSON key, and changing the key stops earlier saves
    /// from reading back. Properties without the attribute use their own names as keys.
    /// </summary>
    [JsonProperty(PropertyName = "n")]
    public int number
    {
        get
        {
            return number_;
        }
        set
        {
            number_ = value;
        }
    }

    bool isClaimed_;
    [JsonProperty(PropertyName = "ic")]
    public bool isClaimed
    {
        get
        {
            return isClaimed_;
        }
        set
        {
            isClaimed_ = value;
        }
    }

    public DailyTaskData() {
        number_ = 0;
        isClaimed_ = false;
    }
}

public class GameSaveData
{
    int codeVersion_;
    [JsonProperty(PropertyName = "cv")]
    public int codeVersion
    {
        get
        {
            return codeVersion_;
        }
        set
        {
            codeVersion_ = value;
        }
    }

    List<string> unlockCharacter_;
    public List<string> unlockCharacter
    {
        get
        {
            return unlockCharacter_;
        }
        set
        {
            unlockCharacter_ = value;
        }
    }

    bool isUnlockAds_;
    public bool isUnlockAds
    {
        get
        {
            return isUnlockAds_;
        }
        set
        {
            isUnlockAds_ = value;
        }
    }

    int zeni_;
    public int zeni
    {
        get
        {
            return zeni_;
        }
        set
        {
            zeni_ = value;
        }
    }

    int dayLogin_;
    public int dayLogin
    {
        get
        {
            return dayLogin_;
        }
        set
        {
            dayLogin_ = value;
        }
    }

    int rewardVideoView_;
    public int rewardVideoView
    {
        get
        {
            return rewardVideoView_;
        }
        set
        {
            rewardVideoView_ = value;
        }
    }

    Dictionary<int, DailyTaskData> dailyTask_;
    [JsonProperty(PropertyName = "dt")]
    public Dictionary<int, DailyTaskData> dailyTask {
        get {
            return dailyTask_;
        }
        set {
            dailyTask_ = value;
        }
    }

    GameDifficult gameDifficult_;
    public GameDifficult gameDifficult {
        get {
            return gameDifficult_;
        }
        set {
            gameDifficult_ = value;
        }
    }

    System.DateTime lastLogin_;
    public System.DateTime lastLogin {
        get {
            return lastLogin_;
        }
        set {
            lastLogin_ = value;
        }
    }

    /// <summary>
    /// unlockCharacter_ stays null here, so a new object needs InitData or loaded data before
    /// UnlockNewCharacter is called.
    /// </summary>
    public GameSaveData() {
        dayLogin_ = 0;
        zeni_ = 0;
        rewardVideoView_ = 0;
        gameDifficult_ = GameDifficult.MEDIUM;
        dailyTask_ = new Dictionary<int, DailyTaskData>();
    }

    //Hàm khởi tạo Data ban đầu
    public void InitData()
    {
        // Resets the counters but leaves dailyTask, gameDifficult, isUnlockAds and lastLogin as
        // they are.
        dayLogin_ = 0;
        zeni_ = 0;
        rewardVideoView_ = 0;

        unlockCharacter_ = new List<string>();

        // The first six fighter records start unlocked; the config table needs at least six
        // records or the index throws.
        for (int i = 0; i < 6; i++){
            unlockCharacter_.Add(ConfigDataManager.configFighter.records[i].name);
        }
    }

    //Hàm mở khóa nhân vật
    public void UnlockNewCharacter(string name) {
        // Does not check for duplicates, so unlocking the same name twice adds it twice.
        unlockCharacter_.Add(name);
    }

}
