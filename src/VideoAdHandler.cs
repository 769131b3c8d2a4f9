using UnityEngine;

/// <summary>
/// Shows a reward video and, once it has been watched, gives the reward that "RewardVideoReward"
/// names: 1 unlocks and applies the selected skin, 2 adds instant cash.
/// </summary>
public class VideoAdHandler : MonoBehaviour
{
    public static VideoAdHandler instance;
    private GameManager GM;

    private void Awake()
    {
        instance = this;
        GM = FindObjectOfType<GameManager>();
    }

    public void ShowAdvertisement()
    {
        RewardedVideo.Show(VideoClosed);
    }

    private void VideoClosed(bool Watched)
    {
        if (Watched == false) return;
        if (PlayerPrefs.GetInt("RewardVideoReward") == 1)
        {
            PlayerPrefs.SetInt("VendingMachineSkin_" + GM.SelectedMaterial + "_Unlocked", 1);
            GM.SelectOrUnlockVendingMachineSkin(GM.SelectedMaterial);
        }
        if (PlayerPrefs.GetInt("RewardVideoReward") == 2)
        {
            GM.AddMoney(100);
        }
    }
}
