/*
 * Persists across scenes as a singleton and loads stage scenes in a shuffled rotation, as well as
 * the scoreboard and main menu. It runs background music in alternating play and silence periods,
 * with timers on unscaled time so a changed time scale does not alter them. It also turns off UI
 * navigation events while a stage cover hides a freshly loaded scene, and turns them back on when
 * the cover shows the stage.
 */
using AudioTool;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class SceneLoader : Singleton<SceneLoader>
{
    [SerializeField] private List<UnityScene> scenes;
    [SerializeField] private UnityScene initialScene;
    [SerializeField] private UnityScene mainMenu;
    [SerializeField] private UnityScene scoreboard;

    public int NextSceneIndex { get; private set; }

    // Music
    private float? musicDurationTimer;
    private float? musicIntervalTimer;
    private AudioEvent musicAudioEvent;
    [SerializeField]
    private AudioBankField musicBank = new AudioBankField();
    public float MinMusicDuration = 5.0f;
    public float MaxMusicDuration = 10.0f;
    public float MinMusicInterval = 5.0f;
    public float MaxMusicInterval = 5.0f;

    protected override void OnAwake()
    {
        if (Application.isPlaying)
        {
            DontDestroyOnLoad(this);

            SceneManager.sceneLoaded += OnSceneLoaded;
            StageCover.StageShown += OnStageShown;

            // The initial scene is moved to the front of the first shuffle, and is added there
            // even if it was not in the list.
            scenes.Shuffle();
            if (initialScene != null)
            {
                scenes.Remove(scenes.Find(s => s.Path == initialScene.Path));
                scenes.Insert(0, initialScene);
            }

            UIMainMenu.MainMenuStart += UIMainMenuOnMainMenuStart;
        }
    }

    private void UIMainMenuOnMainMenuStart()
    {
        PlayBackgroundMusic();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        SceneManager.sceneLoaded -= OnSceneLoaded;
        StageCover.StageShown -= OnStageShown;
        UIMainMenu.MainMenuStart -= UIMainMenuOnMainMenuStart;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
        // Only scenes with a StageCover block navigation, and OnStageShown turns it back on.
        if (FindObjectOfType<StageCover>() != null)
        {
            // Disable events to prevent visual selection until stage visible
            EventSystem.current.sendNavigationEvents = false;
        }
    }

    private void OnStageShown()
    {
        // Enable events to allow visual selection after stage visible
        EventSystem.current.sendNavigationEvents = true;
    }

    public void LoadNextScene()
    {
        // Once the highest score reaches the target, the scoreboard is loaded instead of another
        // stage and the music restarts.
        if (GameManager.HighestScore >= GameManager.ScoreToReach)
        {
            LoadScoreboard();
            PlayBackgroundMusic();
        }
        else if (scenes != null && scenes.Count > 0)
        {
            EventSystem.current.sendNavigationEvents = false;
            SceneManager.LoadScene((string)scenes[NextSceneIndex]);

            // When the index comes back to 0, the list is reshuffled so the next round has a new
            // order.
            NextSceneIndex = YMath.Repeat(NextSceneIndex + 1, 0, scenes.Count);
            if (NextSceneIndex == 0)
            {
                scenes.Shuffle();
            }

            // Music stops when a stage loads; only the scoreboard, the main menu or the main-menu
            // start restarts it.
            StopBackgroundMusic();
        }
    }

    public void LoadScoreboard()
    {
        EventSystem.current.sendNavigationEvents = false;
        SceneManager.LoadScene((string)scoreboard);
    }

    public void LoadMainMenu()
    {
        EventSystem.current.sendNavigationEvents = false;
        SceneManager.LoadScene((string)mainMenu);
        PlayBackgroundMusic();
    }

    private void Update()
    {
        if (musicDurationTimer != null)
        {
            // When the play period ends, the track is stopped and a silence period is drawn; with
            // the default values it is always 5 s.
            musicDurationTimer -= Time.unscaledDeltaTime;
            if (musicDurationTimer != null && musicDurationTimer <= 0.0f)
            {
                musicDurationTimer = null;
                StopBackgroundMusic();
                musicIntervalTimer = UnityEngine.Random.Range(MinMusicInterval, MaxMusicInterval);
            }
        }

        // The silence countdown waits until the stopped track has actually stopped playing.
        if (musicIntervalTimer != null && musicAudioEvent != null && !musicAudioEvent.Track.IsPlaying())
        {
            musicIntervalTimer -= Time.unscaledDeltaTime;
            if (musicIntervalTimer != null && musicIntervalTimer <= 0.0f)
            {
                musicIntervalTimer = null;
                if (musicBank != null)
                {
                    musicAudioEvent = musicBank.PlayDefaultEvent();
                }
                musicDurationTimer = UnityEngine.Random.Range(MinMusicDuration, MaxMusicDuration);
            }
        }
    }

    public void PlayBackgroundMusic()
    {
        if (musicBank != null)
        {
            // Does nothing while music is already playing, so repeated calls do not restart it.
            if (musicAudioEvent == null || !musicAudioEvent.Track.IsPlaying())
            {
                musicAudioEvent = musicBank.PlayDefaultEvent();
                musicDurationTimer = UnityEngine.Random.Range(MinMusicDuration, MaxMusicDuration);
                musicIntervalTimer = null;
            }
        }
    }

    private void StopBackgroundMusic()
    {
        if (musicAudioEvent != null)
        {
            musicAudioEvent.Stop(true);
        }
        // Clearing both timers ends the play and silence cycle until PlayBackgroundMusic runs
        // again.
        musicDurationTimer = null;
        musicIntervalTimer = null;
    }
}
