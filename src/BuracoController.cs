/*
 * Draws a hole tile whose open or closed look follows the player's buracoAtivado flag each frame,
 * and shows a player-on-top sprite on contact. While playerCol is set, the per-frame update leaves
 * the sprite alone, so the contact sprite stays until the player leaves the trigger.
 */
using UnityEngine;

public class BuracoController : MonoBehaviour
{   
     
    [Header("------Config Buraco-------")]
    public Sprite spritePlayerBuraco;
    public Sprite SpriteBuracoInativado;
    public Sprite SpriteBuracoAtivado;
    public Sprite SpritePlayerCima;

     public AudioSource audios;

    [Header("-------Player-------")]
    public playerController player;

    [HideInInspector]
    public bool playerCol;
    
    SpriteRenderer spr;

    void Start()
    {
        spr = GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// The state sprite is applied only while no player is on the hole. The two conditions exclude
    /// each other, so at most one assignment happens per frame.
    /// </summary>
    void Update()
    {
        //mudando estado do buraco
        if(player.buracoAtivado && !playerCol)
        {
            spr.sprite = SpriteBuracoAtivado;
        }

        if(!player.buracoAtivado && !playerCol)
        {
            spr.sprite = SpriteBuracoInativado;
        }

    }

    private void OnTriggerEnter2D(Collider2D col) 
    {

        //Player passou por cima do buraco ATIVADO
        if(col.gameObject.CompareTag("Player") && player.buracoAtivado)
        {
            spr.sprite = spritePlayerBuraco;
            if(audios.enabled)
                audios.Play();
            Debug.Log("Player");
            playerCol = true;
        }

        if(col.gameObject.CompareTag("Player") && !player.buracoAtivado)
        {
            spr.sprite = SpritePlayerCima;
            playerCol = true;
        }
    }

    private void OnTriggerExit2D(Collider2D col) {
         if(col.gameObject.CompareTag("Player"))
        {
            playerCol = false;
        }
    }

      

}
