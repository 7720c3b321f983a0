using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Battle HUD: fighter hubs, intro banners, pause menu and the way to the result screen.
/// </summary>
public class InGameGUI : SingletonMono<InGameGUI>
{
    public HubInfo p1Hub;
    public HubInfo p2Hub;
    public GameObject pushBtn;
    public GameObject menuBtn;
    public GameObject pausePanel;
    public GameObject readyFx;
    public GameObject fightFx;
    public Button BTN_MENU;
    public Button BTN_RESUME;
    public RewardView rewardView;

    // Set by a dead state once the loser lies on the ground.
    [HideInInspector]
    public bool startShowDeadOne;

    void Start()
    {
        BTN_MENU.onClick.AddListener(OnMenu);
        BTN_RESUME.onClick.AddListener(OnResume);
    }

    public void ActEndFight(bool isWin)
    {
        // Both OnDead callers enter their dead state after this call.
        startShowDeadOne = false;
        StartCoroutine(EndFight());
    }

    IEnumerator EndFight()
    {
        while (!startShowDeadOne)
        {
            yield return null;
        }
        yield return new WaitForSeconds(2f);
        ViewManager.SwitchView(rewardView);
    }

    public void ActShowNewEnemy()
    {
        // A survival KO closes one bout; the run goes on with the next enemy.
        InGameManager.I.BattleEnd(true);
        StartCoroutine(ShowNewEnemy());
    }

    IEnumerator ShowNewEnemy()
    {
        yield return new WaitForSeconds(3f);
        InGameManager.I.CreateNewNpcEnemy();
    }

    public void ExcuteReadyFX()
    {
        readyFx.SetActive(true);
    }

    public void ExcuteFightFX()
    {
        readyFx.SetActive(false);
        fightFx.SetActive(true);
        StartCoroutine(HideFightFX());
    }

    IEnumerator HideFightFX()
    {
        yield return new WaitForSeconds(1f);
        fightFx.SetActive(false);
    }

    public void HideAll()
    {
        p1Hub.gameObject.SetActive(false);
        p2Hub.gameObject.SetActive(false);
        pushBtn.SetActive(false);
        menuBtn.SetActive(false);
    }

    public void OnMenu()
    {
        Time.timeScale = 0;
        InGameManager.I.OnPause();
        pausePanel.SetActive(true);
    }

    public void OnResume()
    {
        pausePanel.SetActive(false);
        Time.timeScale = 1;
        InGameManager.I.OnResume();
    }
}
