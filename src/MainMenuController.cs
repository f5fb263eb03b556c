using UnityEngine;

/// <summary>
/// The menu scene's hub: the money totals, the switch from the store to the mission panel and the
/// load of the game scene.
/// </summary>
public class MainMenuController : MonoBehaviour
{
    public static MainMenuController Instance;
    public MissionSelection missionSelection;
    [SerializeField]
    private GameObject storePanel;
    [SerializeField]
    private GameObject missionPanel;
    [SerializeField]
    private Loading loading;

    void Awake()
    {
        Instance = this;
    }

    public int GetTotalCash()
    {
        // Same keys and starting amounts as the game scene's UIController.
        return PlayerPrefs.GetInt("TotalCash", 100);
    }

    /// <summary>
    /// Adds to the stored total; pass a negative value to spend.
    /// </summary>
    public void SetTotalCash(int cash)
    {
        PlayerPrefs.SetInt("TotalCash", GetTotalCash() + cash);
    }

    public int GetTotalGold()
    {
        return PlayerPrefs.GetInt("TotalGold", 10);
    }

    public void SetTotalGold(int gold)
    {
        PlayerPrefs.SetInt("TotalGold", GetTotalGold() + gold);
    }

    public void OnMissionButtonClick()
    {
        SoundController.Instance.PlaySound(SoundController.SoundType.Click);
        storePanel.SetActive(false);
        missionPanel.SetActive(true);
    }

    public void OnLoadLevel()
    {
        loading.gameObject.SetActive(true);
        loading.Level(1);
    }
}
