/*
 * Moves the player one grid unit per key press, using a raycast to choose between a free step,
 * pushing a box, opening a door with collected keys or stepping into a hole. Each successful step
 * goes through actionMove, which charges moves, toggles the player's hole flag and, unless
 * notMudaState is set, flips every buraco_v2 hole. Trigger contacts handle reaching the level
 * portal, collecting keys and hiding the sprite over holes. Update asks GameMaster to check for
 * game over before reading input.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Steamworks;

public class playerController : MonoBehaviour
{   
    
    public int NumberMovement;

    [Header("------Config UI------")]
    public AudioSource audioMovement;
    public GameObject nextLevelButton;

    [Header("------Config Mask------")]
    public LayerMask MaskColision; 
    [HideInInspector]
    public bool stop = false;

    [Header("------Config Controller------")]
    public GameMaster gameController;
    /// <summary>
    /// Counts collected keys; doors compare against this count but never subtract from it, so keys
    /// are not spent.
    /// </summary>
    int key = 0;

    [Header("------Config Porta------")]
    public Sprite UnlockSprite;
    
    [Header("------Config Buraco-------")]
    public bool buracoAtivado;
    public AudioSource music;
    public AudioSource spawned;
    public GameObject[] buraco_v2;
    public GameObject manager_achv;
    public bool notMudaState;
    private void Start() {

        buraco_v2 = GameObject.FindGameObjectsWithTag("buraco_v2");
        
        GameObject myMusic = GameObject.FindGameObjectWithTag("gameMusic");

        // The achievement manager and the music are spawned only when no instance is found by tag,
        // so reloading a level does not add another one.
        if(GameObject.FindGameObjectWithTag("manager_achv") == null)
        {
            Instantiate(manager_achv);
        }
        

        if(myMusic == null)
        {
            spawned = Instantiate(music);
            spawned.Play();
        }
        
    }



    void Update()
    {
        // GameOver runs first so that, when moves reach zero, stop is set before this frame's
        // input is read.
        gameController.GameOver();
        InputPlayer();
    }

    void actionMove(int moveValue)
    {
        foreach(GameObject buraco in buraco_v2)
        {
            if(!notMudaState)
                buraco.GetComponent<Buraco_v2Controller>().mudaEstadoBuraco();
        }
        
        if(audioMovement.enabled)
            audioMovement.Play();

        // Example: with NumberMovement 3, a normal step leaves 2, and a step into a hole while
        // buracoAtivado is false (cost 2) leaves 1.
        NumberMovement-= moveValue;
        buracoAtivado = !buracoAtivado;
    }

    public void movement(Vector3 dir)
    {
        /*---------VERIFICACOES COM RAYCAST    -> */
        RaycastHit2D hit = Physics2D.Raycast(transform.position, dir, 1f, MaskColision);

        if(!stop)
        {
            if(!hit.collider)
            {
                GetComponent<SpriteRenderer>().enabled = true; 
                transform.position+= dir;
                actionMove(1);
                return;
            }
            GameObject objectH = hit.collider.gameObject;

            // CAIXA DESTRUTIVEL //
            if(objectH.layer == 15)
            {
                // If the box cannot move, it is destroyed instead; the player stays put and no
                // move is charged.
                if(objectH.GetComponent<box_destructible>().movement(dir))
                {
                    transform.position+= dir;
                    actionMove(1);
                }
                else
                    objectH.GetComponent<box_destructible>().DestroyBox();
            }
            // CAIXA INDESTRUTIVEL //
            else if(objectH.layer == 10)
            {
                // A blocked indestructible box leaves the player in place without charging a move.
                if(objectH.GetComponent<boxController>().movement(dir))
                {
                    transform.position+= dir;
                    actionMove(1);
                }
            }
            // PORTA METODO //
            else if(objectH.CompareTag("porta"))
            {
                if(objectH.GetComponent<portaController>() != null)
                {
                    // Walking through costs one move once key reaches numberKeyUnlock; turning the
                    // door's collider off lets later raycasts pass through the open door.
                    if(key >= objectH.GetComponent<portaController>().numberKeyUnlock)
                    {
                        objectH.GetComponent<SpriteRenderer>().sprite = UnlockSprite;
                        objectH.GetComponent<portaController>().unlockAudio.Play();
                        objectH.GetComponent<BoxCollider2D>().enabled = false;
                        
                        transform.position += dir;
                        actionMove(1);
                    }
                }
            }
            //  HIT BURACO SE BURACO ATIVADO //
            else if(objectH.CompareTag("buraco"))
            {
                
                // The cost is chosen before actionMove flips buracoAtivado: 1 when the flag is
                // set, 2 otherwise.
                if(buracoAtivado)
                {
                    actionMove(1);
                }
                else 
                    actionMove(2);

                transform.position += dir;

            }else 
            {
                // Any other hit blocks the step: the position does not change and no move is
                // charged.
                GetComponent<SpriteRenderer>().enabled = true;
                transform.position += Vector3.zero;
            }

            transform.position += Vector3.zero;
        }

    }

    public void InputPlayer()
    {
        if(Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
        {
            movement(Vector3.up);
        }

        if(Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
        {
            movement(Vector3.down);
        }

        if(Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow))
        {
            movement(Vector3.left);
        }

        if(Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow))
        {
            movement(Vector3.right);
        }
    }

    private void OnTriggerEnter2D(Collider2D col) {
        //Se player tocar no objeto WIN, funcao que leva o player pra outra fase
        if(col.gameObject.CompareTag("portalLevel"))
        {
            gameController.Win(col);
        }

        //Se o player coletar uma chave
        if(col.gameObject.CompareTag("key"))
        {
            Destroy(col.gameObject);
            key++;
        }

        if(col.gameObject.CompareTag("buraco") || col.gameObject.CompareTag("buraco_v2"))
        {
            // Hides the player while overlapping either hole type; leaving the trigger shows the
            // player again.
            GetComponent<SpriteRenderer>().enabled = false;
        }
    }

    private void OnTriggerExit2D(Collider2D col) {
        if(col.gameObject.CompareTag("buraco") || col.gameObject.CompareTag("buraco_v2"))
        {
            GetComponent<SpriteRenderer>().enabled = true;

            // Leaving a hole while buracoAtivado is set refunds one move.
            if(buracoAtivado)
                NumberMovement+=1;
        }
    }

}
