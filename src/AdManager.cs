using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Sits in the scene; GameController asks it for a video ad on restart.
/// </summary>
public class AdManager : MonoBehaviour
{
    public static AdManager Instance;

    void Awake()
    {
        Instance = this;
    }

    public void ShowVideo()
    {
        Advertisement.Show("video");
    }
}
