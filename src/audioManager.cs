/*
 * Applies a global sound on/off setting stored in PlayerPrefs under StateMusic. Start gathers the
 * tagged door, hole and box objects. Update reapplies the setting every frame: it disables or
 * re-enables the listed sources, zeroes or restores fixed volumes on the tagged objects and the
 * music, and changes the toggle button's alpha. ControleAudio only flips the stored string, so the
 * change is applied on the next Update.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class audioManager : MonoBehaviour
{
   public AudioSource clickUI;
   public AudioSource[] _audios;
   public GameObject[] buracos;
   public GameObject[] buracos_v2;
   public GameObject[] box_destroy;
   public Button botao;

   string audioNextState;
   int au = 0;

   public GameObject music;

   public GameObject[] porta;

   private void Start() {
       porta = GameObject.FindGameObjectsWithTag("porta");
       buracos = GameObject.FindGameObjectsWithTag("buraco");
       buracos_v2 = GameObject.FindGameObjectsWithTag("buraco_v2");
       box_destroy = GameObject.FindGameObjectsWithTag("box_destroy");
   }
   void Update()
   {
       // Looked up each frame until found, so a music object created after this Start is still
       // picked up.
       if(music == null)
       {
           music = GameObject.FindGameObjectWithTag("gameMusic");
       }
        if(PlayerPrefs.GetString("StateMusic") == "Ligado")
        {
            AudioLiga();
            
        }
        else if(PlayerPrefs.GetString("StateMusic") == "Desligado")
        {
            AudioDesliga();
        }
        else{
            // Any other stored value is replaced by Ligado, which the next frame then applies.
            PlayerPrefs.SetString("StateMusic", "Ligado");
        }
   }
   public void ControleAudio()
   {
       if(PlayerPrefs.GetString("StateMusic") == "Ligado")
        {
            PlayerPrefs.SetString("StateMusic", "Desligado");
        }
        else if(PlayerPrefs.GetString("StateMusic") == "Desligado")
        {
            PlayerPrefs.SetString("StateMusic", "Ligado");
        }
        // clickUI plays here whatever the setting is, because the new setting only takes effect at
        // the next Update.
        clickUI.Play();

   }

   void AudioDesliga()
   {
       foreach (AudioSource musicAudio in _audios)
       {
           musicAudio.enabled = false;
       }
       //tarefa dos coletaveis, serao tratados como objetos exclusivamente
       foreach(GameObject colet in porta)
       {
           // Entries are checked for null because tagged objects, such as destroyed boxes, may be
           // gone since Start collected them.
           if(colet != null)
            colet.GetComponent<AudioSource>().volume = 0;
       }

        foreach(GameObject colet in buracos)
       {
           if(colet != null)
            colet.GetComponent<AudioSource>().volume = 0;
       }

        foreach(GameObject colet in buracos_v2)
       {
           if(colet != null)
            colet.GetComponent<AudioSource>().volume = 0;
       }

        foreach(GameObject colet in box_destroy)
       {
           if(colet != null)
            colet.GetComponent<AudioSource>().volume = 0;
       }
        music.GetComponent<AudioSource>().volume = 0;

        botao.image.color = new Color(255, 255, 255, 0.5f);

   }

    void AudioLiga()
    {
        foreach (AudioSource musicAudio in _audios)
        {
            musicAudio.enabled = true;
        }

        foreach(GameObject colet in porta)
        {
            // The on-state volumes are fixed per object group: 0.07 for doors, 0.364 and 0.397 for
            // the two hole kinds, 0.094 for destructible boxes and 0.6 for music.
            if(colet != null)
            colet.GetComponent<AudioSource>().volume = 0.07f;
        }

        foreach(GameObject colet in buracos)
       {
           if(colet != null)
            colet.GetComponent<AudioSource>().volume = 0.364f;
       }

        foreach(GameObject colet in buracos_v2)
       {
           if(colet != null)
            colet.GetComponent<AudioSource>().volume = 0.397f;
       }

        foreach(GameObject colet in box_destroy)
       {
           if(colet != null)
            colet.GetComponent<AudioSource>().volume = 0.094f;
       }

        music.GetComponent<AudioSource>().volume = 0.6f;

        botao.image.color = new Color(255, 255, 255, 255);
    }
}
