using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loading screen shown while the next scene loads.
/// </summary>
public class LoadMainMenu : MonoBehaviour
{
    public void ShowBackground(SceneIndex index)
    {
        gameObject.SetActive(true);
        SceneManager.LoadScene(index.ToString());
    }
}
