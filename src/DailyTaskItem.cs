using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the daily task panel.
/// </summary>
public class DailyTaskItem : MonoBehaviour
{
    public Text LBL_TASK_DESCRIPTION;
    public Text LBL_REWARD;
    public Text LBL_TASK_PROGRESS;
    public Text LBL_CLAIM;
    public Button BTN_CLAIM;
}
