using UnityEngine;
using StarterAssets;
/// <summary>
/// Needs a Player-tagged object with StarterAssetsInputs and an AudioSource on this object.
/// </summary>
public class HorseHand : MonoBehaviour
{
    GameObject player;
    AudioSource audioSource;
    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        audioSource = gameObject.GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        // Play is called on every frame the player is not sprinting.
        if (!player.GetComponent<StarterAssetsInputs>().sprint)
        {
            audioSource.Play();
        }
    }
}
