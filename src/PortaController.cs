/*
 * Holds a door's key requirement and unlock sound; playerController reads both when the player
 * walks into a door.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class portaController : MonoBehaviour
{   
    
    public int numberKeyUnlock = 1;

    [HideInInspector]
    public AudioSource unlockAudio;

    
    
    private void Start() {
        unlockAudio = GetComponent<AudioSource>();
    }
}
