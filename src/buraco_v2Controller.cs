/*
 * Draws a hole tile that keeps its own open/closed flag, flipped by mudaEstadoBuraco on the
 * player's moves, and shows a player-on-top sprite on contact. playerCol is set on entry and
 * cleared on exit, which stops the per-frame update from overwriting the contact sprite.
 */
using UnityEngine;

public class Buraco_v2Controller : MonoBehaviour
{
     
    [Header("------Config Buraco-------")]
    public Sprite spritePlayerBuraco;
    public Sprite SpriteBuracoInativado;
    public Sprite SpriteBuracoAtivado;
    public Sprite SpritePlayerCima;

     public AudioSource audios;
    
    [Header("-------Player-------")]
    public bool buracoAtivado = false;

    [HideInInspector]
    public bool playerCol;
    
    SpriteRenderer spr;

    void Start()
    {
        spr = GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// playerController.actionMove calls this for every buraco_v2 object on each move unless its
    /// notMudaState is set, so these holes alternate between open and closed move by move.
    /// </summary>
    public void mudaEstadoBuraco()
    {
        buracoAtivado = !buracoAtivado;
    }

    void Update()
    {
        //mudando estado do buraco
        if(buracoAtivado && !playerCol)
        {
            spr.sprite = SpriteBuracoAtivado;
        }
        else if(!buracoAtivado && !playerCol)
        {
            spr.sprite = SpriteBuracoInativado;
        }
    }

    private void OnTriggerEnter2D(Collider2D col) 
    {

        //Player passou por cima do buraco ATIVADO
        if(col.gameObject.CompareTag("Player") && buracoAtivado)
        {
            spr.sprite = spritePlayerBuraco;
            if(audios.enabled)
                audios.Play();
            Debug.Log("Player");
            playerCol = true;
        }

        if(col.gameObject.CompareTag("Player") && !buracoAtivado)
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
