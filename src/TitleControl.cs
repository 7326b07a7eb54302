/*
 * Runs the title screen. Awake keeps the object across loads, registers the first copy as
 * instance, and fades the title overlay out while raising the music. Start launches spawnMore,
 * which sends a random character to a random target location now and again every 60 to 240 s. Each
 * MoverAnimations calls setPos back once it has arrived and waited. Load stops the spawner, fades
 * the overlay in, runs the Fungus Start block, loads scene 2 and then scene 3 additively, and
 * fades out. Quit fades in and then exits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.AI;

public class TitleControl : MonoBehaviour {

    
    public float fadeInAndOut;
    public CanvasGroup group;
    public Fungus.Flowchart startFlowchart;
    public static TitleControl instance;

    public AudioSource titleBGM;

    //Locations for the characters to move to
    public List<Transform> targetLocations;
    public List<MoverAnimations> characters;
    MoverAnimations targetCharacter;

    Coroutine spawner;
    bool doingInit = false;
    public bool loading = false;
    public float titleFade = 1.2f;

    //How long till a new character spawns
    float minTime = 60, maxTime = 240;
    public void Awake()
    {
        
        DontDestroyOnLoad(gameObject);
        // A later copy still survives loads, but it never becomes instance or starts the fade.
        if(instance == null)
        {
            instance = this;
            StartCoroutine(titleFadeOut());
        }
    }

    IEnumerator titleFadeOut()
    {
        yield return null;
        yield return null;
        float targetTime = Time.time + titleFade;
        float pcent = 0;
        while(Time.time < targetTime)
        {
            // With titleFade 1.2, at 0.3 s in pcent is 0.75: overlay alpha 0.75 and music volume
            // 0.25.
            pcent = (targetTime - Time.time) / titleFade;

            titleBGM.volume = 1 - pcent;
            group.alpha = pcent;
            yield return new WaitForEndOfFrame(); 
        }
        // Once the overlay has faded, it stops catching clicks.
        group.blocksRaycasts = false;
        group.alpha = 0;
    }

    #region fading coroutine

    IEnumerator fadeOut()
    {
        yield return null;
        yield return null;

        float targetTime = Time.time + fadeInAndOut;

        while(Time.time < targetTime)
        {
            group.alpha = (targetTime - Time.time) / fadeInAndOut;
            yield return new WaitForEndOfFrame();
        }
        
        group.blocksRaycasts = false;
        group.alpha = 0;
    }

    IEnumerator fadeIn()
    {
        bool audio = (titleBGM != null);
        
        // The cleared selection leaves no button selected beneath the overlay, and the overlay
        // catches clicks from the start of the fade-in.
        EventSystem.current.SetSelectedGameObject(null);
        group.blocksRaycasts = true;

        float targetTime = Time.time + fadeInAndOut;

        while (Time.time < targetTime)
        {
            // Opacity rises as volume falls; the music is only changed when a titleBGM is
            // assigned.
            float pcent = (targetTime - Time.time) / fadeInAndOut;

            if (audio)
            {
                titleBGM.volume = pcent;
            }
            group.alpha = 1 - pcent;
            yield return new WaitForEndOfFrame();
        }

        group.alpha = 1;
    }

    #endregion


    #region button Functionality
    public void Quit()
    {
        StartCoroutine(QuitGame());
    }
    public void Load()
    {
        // loading is set and never cleared here, so only the first Load call starts loading.
        if (!loading)
        {
            StartCoroutine(LoadGame());

        }
    }
    #endregion


    public IEnumerator QuitGame()
    {
        yield return StartCoroutine(fadeIn());
        yield return new WaitForEndOfFrame();
        Application.Quit();
    }

    IEnumerator LoadGame()
    {
        loading = true;
        //Dont want it to respawn
        StopCoroutine(spawner);
        //Fade
        yield return StartCoroutine(fadeIn());

        // ExecuteIfHasBlock runs the block named Start if it exists; the loop then waits until no
        // block in the flowchart is executing.
        startFlowchart.ExecuteIfHasBlock("Start");
        while (startFlowchart.HasExecutingBlocks())
        {
            yield return null;
        }
        yield return null;

        //Load scenes
        var mainScene = SceneManager.LoadSceneAsync(2);
        while (!mainScene.isDone)
        {
            yield return new WaitForEndOfFrame();
        }

        // Build index 3 is then added alongside scene 2.
        var altscene = SceneManager.LoadSceneAsync(3, LoadSceneMode.Additive);
        while (!altscene.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        yield return StartCoroutine(fadeOut());

        yield return null;
    }

    void Start()
    {
        spawner = StartCoroutine(spawnMore());
    }

    public IEnumerator spawnMore()
    {
        targetCharacter = characters[Random.Range(0, characters.Count)];
        targetCharacter.gameObject.SetActive(true);
        setPos(targetCharacter);
        yield return null;

        while (true)
        {
            float time = Random.Range(minTime, maxTime);

            yield return new WaitForSeconds(time);

            // Any character may be picked again, including one already walking; setPos then gives
            // it a new destination.
            targetCharacter = characters[Random.Range(0, characters.Count)];

            targetCharacter.gameObject.SetActive(true);
            setPos(targetCharacter);

            yield return null;
        }
    }

    Vector3 returnTarg()
    {
        return targetLocations[Random.Range(0, targetLocations.Count)].position;
    }
    /// <summary>
    /// Passes this controller so the mover can call setPos again after it arrives and lingers.
    /// </summary>
    public void setPos(MoverAnimations target)
    {
        Debug.Log("set pos");
        target.Initiate(returnTarg(), this);
    }
}
