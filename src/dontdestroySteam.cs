/*
 * Keeps this whole GameObject alive across scene loads.
 */
using UnityEngine;

public class dontdestroySteam : MonoBehaviour
{
   private void Awake() {
        DontDestroyOnLoad (gameObject);
   }
}
