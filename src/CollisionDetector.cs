/*
 * Handles the player's physics contacts and reports them to the scene's GameController. Touching a
 * "bank" ends the game unless powerUpActive is set, in which case the bank is destroyed and
 * counted instead; touching a "Coin" plays coinEffect, credits a coin and removes it. Death
 * effects spawn halfway between this object and the main camera.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CollisionDetector : MonoBehaviour
{
    public GameObject deathEffect;
    public GameObject coinEffect;

    private void OnCollisionEnter(Collision col)
    {
        // Check Collision 
        if (col.gameObject.tag == "bank")
        {
            if (!FindObjectOfType<GameController>().powerUpActive)
            {
                Instantiate(deathEffect, (gameObject.transform.position + Camera.main.transform.position) * 0.5f, transform.rotation);
                FindObjectOfType<GameController>().GameOver();
                // Unparenting the main camera keeps Destroy below, which also removes child
                // objects, from taking the camera with it.
                Camera.main.transform.parent = null;
                Destroy(gameObject);
            }
            else
            {
                FindObjectOfType<GameController>().BanksDestroyed();
                Instantiate(deathEffect, (gameObject.transform.position + Camera.main.transform.position) * 0.5f, transform.rotation);
                Destroy(col.gameObject);
            }
        }
        if (col.gameObject.tag == "Coin")
        {
            Instantiate(coinEffect, transform.position, transform.rotation);
            FindObjectOfType<GameController>().CoinCollision();
            Destroy(col.gameObject);
        }
    }

}
