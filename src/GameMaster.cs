/*
 * Tracks level progress in PlayerPrefs and routes scene changes through a transitionScenes
 * instance. Awake records the current level under levelAtual. Update keeps LevelComplets at least
 * 1, sends the index-0 scene on to a saved level, and shows the next-level button only for levels
 * already unlocked. Win loads the next build index, raises LevelComplets to LevelUnlock and grants
 * a Steam achievement for specific build indexes.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Steamworks;
public class GameMaster : MonoBehaviour
{
       
    public string LevelAtual;
    public int LevelIndex;
    public int LevelUnlock;

    [HideInInspector]
    public int actualAudio;
    public ParticleSystem ParticleFinish;

    public GameObject nextLevelButton;

    public transitionScenes transition;
    public playerController player;


    private void Awake() {
        
        // Only scenes with LevelIndex 1 or more are remembered, so the index-0 scene never
        // overwrites the last visited level.
        if(LevelIndex >= 1)
        {
            PlayerPrefs.SetInt("levelAtual", LevelIndex);
            PlayerPrefs.Save();
        }

        Debug.Log(PlayerPrefs.GetInt("levelAtual"));
    }

    
    public void Start()
    {
        GameOver();
        if(SteamManager.Initialized)
        {
            
        }
    }
    void Update()
    {

        //Verifica qual e o proximo level a ser aberto
        if(PlayerPrefs.GetInt("LevelComplets") == 0)
        {
            PlayerPrefs.SetInt("LevelComplets",1);
        }

        //Verificao para ajustar ao passa para a prox cena caso o usuario clique no menu, case contrario, ele carrega o ultimo level visitado
        if(LevelIndex == 0)
        {
            // A levelAtual below 1 means no level was recorded yet (an unset int key reads as 0),
            // so the highest unlocked level is loaded instead.
            if(PlayerPrefs.GetInt("levelAtual") < 1)
            {
                this.transition.transitionNumber(PlayerPrefs.GetInt("LevelComplets"));
                Debug.Log("menor");
                
            }
            else
            {
                 this.transition.transitionNumber(PlayerPrefs.GetInt("levelAtual"));
            }
        }

        // Example: with LevelComplets 5, levels 1 to 4 show the button and level 5 hides it.
        if(LevelIndex < PlayerPrefs.GetInt("LevelComplets"))
        {
            nextLevelButton.SetActive(true);
        }else
            nextLevelButton.SetActive(false);
        
    }
    
    //Reinicia o level atual quando o usuario fica com 0 movimentos
    public void GameOver()
    {
        // This is also called every frame from playerController.Update. Once moves run out, it
        // reloads the current level by name and sets stop so that further input does nothing.
        if(player.NumberMovement <=0)
        {
            this.transition.transitionString(LevelAtual); 

            player.stop = true;
        }
            
    }

    public void Start_achv()
    {
        SteamUserStats.SetAchievement("Start-achv");
        SteamUserStats.StoreStats();
    }

    public void gate_achv()
    {
        SteamUserStats.SetAchievement("gate_achv");
        SteamUserStats.StoreStats();
    }

    public void hole_achv()
    {
        SteamUserStats.SetAchievement("hole_achv");
        SteamUserStats.StoreStats();
    }

    public void destroy_achv()
    {
        SteamUserStats.SetAchievement("destroy_achv");
        SteamUserStats.StoreStats();
    }

    public void full_achv()
    {
        SteamUserStats.SetAchievement("full_achv");
        SteamUserStats.StoreStats();
    }

    public void Win(Collider2D col)
    {
        //chama a cena posterior e registra o progresso
        
        this.transition.transitionNumber(SceneManager.GetActiveScene().buildIndex +1);

        // Progress only grows: replaying a level whose LevelUnlock is 3 leaves a stored 7
        // untouched.
        if(LevelUnlock > PlayerPrefs.GetInt("LevelComplets"))
        {

            PlayerPrefs.SetInt("LevelComplets", LevelUnlock);
            PlayerPrefs.Save();
        }
        verificaConquista();
        // Plays the sound on the touched portal object, which must carry an AudioSource; a
        // disabled source means sound is switched off.
        if(col.gameObject.GetComponent<AudioSource>().enabled)
            col.gameObject.GetComponent<AudioSource>().Play();
        ParticleFinish.Play();
    }

    void verificaConquista()
    {
        if(SceneManager.GetActiveScene().buildIndex == 1) //first achievement
        {
            Start_achv();
        }

        if(SceneManager.GetActiveScene().buildIndex == 11) //gate achievement
        {
            gate_achv();
        }

        if(SceneManager.GetActiveScene().buildIndex == 21) //hole achievement
        {
            hole_achv();
        }

        if(SceneManager.GetActiveScene().buildIndex == 25) //box achievement
        {
            destroy_achv();
        }

        if(SceneManager.GetActiveScene().buildIndex == 30) //fulls achievement
        {
            full_achv();
        }
    }

}
