/*
 * Loads a scene by name or by build index after playing a transition. Each call sets the start
 * trigger on loadObject's Animator, waits transitionTime seconds in a coroutine, then loads the
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class transitionScenes : MonoBehaviour
{
    public GameObject loadObject;
    public float transitionTime;

    /// <summary>
    /// Returns at once; the load happens transitionTime seconds later.
    /// </summary>
    public void transitionNumber( int level)
    {
        StartCoroutine(loadLevelNumber(level));
    }
    public void transitionString( string levelName)
    {
        StartCoroutine(LoadLevel(levelName));
    }


    IEnumerator LoadLevel (string levelName)
    {
        loadObject.GetComponent<Animator>().SetTrigger("start");
        yield return new WaitForSeconds(transitionTime);
        SceneManager.LoadScene(levelName);
    }

    IEnumerator loadLevelNumber(int levelIndex)
    {
        loadObject.GetComponent<Animator>().SetTrigger("start");
        yield return new WaitForSeconds(transitionTime);
        SceneManager.LoadScene(levelIndex);
    }

  
}
