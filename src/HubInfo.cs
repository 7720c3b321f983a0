/*
 * Shows one fighter's HP and KI as bar fill with a whole-number "value/max" label, and loads the
 * avatar from Resources/Avatar.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One fighter's HUD: avatar, HP and KI bars with their "value/max" labels.
/// </summary>
public class HubInfo : MonoBehaviour
{
    public Image hpBar;
    public Image kiBar;
    public Image avatar;
    public Text LBL_HP;
    public Text LBL_KI;

    public void SetAvatar(string image)
    {
        avatar.sprite = Resources.Load("Avatar/" + image) as Sprite;
    }

    public void SetHP(float hp, float max)
    {
        SetBar(hpBar, LBL_HP, hp, max);
    }

    public void SetKI(float ki, float max)
    {
        SetBar(kiBar, LBL_KI, ki, max);
    }

    private void SetBar(Image bar, Text label, float value, float max)
    {
        // For example, 150 of 600 fills a quarter of the bar and reads "150/600".
        bar.fillAmount = value / max;
        label.text = string.Format("{0:0}/{1:0}", value, max);
    }
}
