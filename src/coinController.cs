/*
 * Spins the object 100 degrees per second and destroys mCoin once 10 seconds of level time have
 * passed since Start; e.g. a coin started at 4.5 s goes after 14.5 s.
 */
using UnityEngine;

public class coinController : MonoBehaviour
{
    public GameObject mCoin;
    float TimeAvailable = 10;

    void Start()
    {

        float currentLevelTime = Time.timeSinceLevelLoad;
        TimeAvailable = currentLevelTime + TimeAvailable;
    }

    void Update()
    {
        float currentLevelTime = Time.timeSinceLevelLoad;

        if (currentLevelTime > TimeAvailable)
        {
            Destroy(mCoin);
        }

        transform.Rotate(Vector3.up, 100f * Time.deltaTime);
    }
}
