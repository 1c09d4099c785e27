/*
 * Refreshes the move counter and level number every frame, and handles keyboard restart and quit
 * plus the UI button callbacks. All scene changes go through the GameMaster's transition object.
 * Each button click plays audioUI only while it is enabled, which is how muting is honoured.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

public class UI_Controller : MonoBehaviour
{
    public TextMeshProUGUI vidaText;
    public TextMeshProUGUI LevelText;

    public playerController player;
    public AudioSource audioUI;

    public GameMaster gameController;
    /// <summary>
    /// When true, LevelText keeps whatever the scene set instead of showing the level index.
    /// </summary>
    public bool level30 = false;
    bool click = true;
    void Update()
    {   
        //Contador de Movimentos do Player
        vidaText.text = player.NumberMovement.ToString();

        //Exibe o Level Atual
        if(!level30)
            LevelText.text = gameController.LevelIndex.ToString();

        // F5 reloads the current level by name, the same as RestartGameButton, and stores
        // actualAudio plus one under AudioBackGround.
        if (Input.GetKeyDown(KeyCode.F5))
        {
            gameController.transition.transitionString(gameController.LevelAtual);
            PlayerPrefs.SetInt("AudioBackGround", gameController.actualAudio + 1);
        }
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
    
    public void ReturnLevel()
    {
        gameController.transition.transitionNumber(SceneManager.GetActiveScene().buildIndex - 1);
        if(audioUI.enabled)
            audioUI.Play();
    }

    public void NextLevel()
    {
        gameController.transition.transitionNumber(SceneManager.GetActiveScene().buildIndex + 1);
        if(audioUI.enabled)
            audioUI.Play();
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void MenuGameButton()
    {
        gameController.transition.transitionString("menu");
        if(audioUI.enabled)
            audioUI.Play();
    }

    public void RestartGameButton()
    {
        
        gameController.transition.transitionString(gameController.LevelAtual);
        PlayerPrefs.SetInt("AudioBackGround", gameController.actualAudio + 1);
        if(audioUI.enabled)
            audioUI.Play();
    }
    /// <summary>
    /// click tracks whether the next call opens or closes the panel, so repeated presses toggle it;
    /// it starts true, so the first call opens.
    /// </summary>
    public void Menu(GameObject painel)
    {
        if(click)
        {
            painel.SetActive(true);
            click = false;
        }
        else if(!click)
        {
            painel.SetActive(false);
            click = true;
        }
        if(audioUI.enabled)
            audioUI.Play();
    }

}
