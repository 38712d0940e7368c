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
        // On frames the player is not sprinting, Play starts the sound again once it has ended.
        if (!player.GetComponent<StarterAssetsInputs>().sprint && !audioSource.isPlaying)
        {
            audioSource.Play();
        }
    }
}
