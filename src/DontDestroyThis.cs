/*
 * Keeps the GameObject holding this object's AudioSource alive across scene loads.
 */
using UnityEngine;

public class DontDestroyThis : MonoBehaviour
{
   private void Awake() {
        DontDestroyOnLoad (gameObject.GetComponent<AudioSource>());
   }
}
