/*
 * Persistent singleton that, at startup, reads profiles and user settings and applies audio
 * volumes, language, key bindings, quality and vsync. It starts saves, loads and scene changes as
 * coroutines. ShowLoadScreen stores the current mixer volumes and mutes them; HideLoadScreen
 * restores them, so the two must be paired.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class SaveLoadController : MonoBehaviour
{
    public static SaveLoadController instance;

    public LoadingScreen LoadScreen;

    public GameObject AutoSave;

    public AudioMixer SoundMixer;
    public AudioMixer EnvironmentMixer;
    public AudioMixer MusicMixer;

    float m_SoundVolume;
    float m_EnvironmentVolume;
    float m_MusicVolume;

    public GameSettings GameSettings;

    // events
    public System.Action OnNewSave = () => { };

    void Awake()
    {
        // The first instance survives scene loads; any later copy destroys itself.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

	// Use this for initialization
	void Start ()
    {
        ApplyGameSettings();
    }

    void Update()
    {
        // OnNewSave fires on every frame for which IsSaveFinished reports true.
        if (SaveLoadManager.IsSaveFinished())
        {
            OnNewSave();
        }
    }

    public void ApplyGameSettings()
    {
        SaveLoadManager.GetProfileManager().SetPath(SaveLoadManager.m_Path);
        SaveLoadManager.GetProfileManager().ReadProfileInfo();
                
		BehaviourSingleton<PurchaseManager>.instance.onPurchase += () => {
            Debug.LogError("SaveLoad onPurchase");
            SaveLoadManager.GetProfileManager().SavePurchase();
		};

        // This second read happens after the handler is attached, so a purchase marker found on
        // disk also reaches SavePurchase through it.
        SaveLoadManager.GetProfileManager ().SetPath (SaveLoadManager.m_Path);
		SaveLoadManager.GetProfileManager ().ReadProfileInfo ();

        SaveLoadManager.UserSettings.Load();

        // A missing key returns -100, so the mixer keeps its default; a missing "music_volume"
        // skips SetFloat.
        const float vol_invalid = -100f;

        this.m_MusicVolume = SaveLoadManager.UserSettings.GetValue("music_volume", vol_invalid);
        this.m_SoundVolume = SaveLoadManager.UserSettings.GetValue("sound_volume", vol_invalid);
        this.m_EnvironmentVolume = SaveLoadManager.UserSettings.GetValue("environment_volume", vol_invalid);

        // -1 means no stored language; any other value is cast to SystemLanguage.
        int defLanguage = SaveLoadManager.UserSettings.GetValue("localization", -1);
        Dictionary<KB.KeyTypes, KeyCode> keys = SaveLoadManager.UserSettings.GetValue("keys", new Dictionary<KB.KeyTypes, KeyCode>());

        // Apply AudioMixer settings
        if (this.m_MusicVolume != vol_invalid)
        {
            MusicMixer.SetFloat("Volume", this.m_MusicVolume);
        }
        if (this.m_SoundVolume != vol_invalid)
        {
            SoundMixer.SetFloat("Volume", this.m_SoundVolume);
        }
        if (this.m_EnvironmentVolume != vol_invalid)
        {
            EnvironmentMixer.SetFloat("Volume", this.m_EnvironmentVolume);
        }
        if (defLanguage > -1)
        {
            BehaviourSingleton<Localization>.instance.ChangeLocalization((SystemLanguage)defLanguage);
        }
        
        Dictionary<KB.KeyTypes, KeyCode> keysCopy = new Dictionary<KB.KeyTypes, KeyCode>(keys);

        foreach(KeyValuePair<KB.KeyTypes, KeyCode> kV in keysCopy)
        {
            KB.BindKey(kV.Key, kV.Value);
        }

        // -1 leaves the current quality level unchanged.
        int quality = SaveLoadManager.UserSettings.GetValue("quality", -1);

        if(quality != -1) QualitySettings.SetQualityLevel(quality);

        QualityManager.EnableVSync(SaveLoadManager.UserSettings.GetValue("vsync", false));
    }

    public void Save()
    {
        StartCoroutine(SaveLoadManager.Save());

        // Fires "play" on every Animator under AutoSave as the save starts.
        Misc.Modify(AutoSave.GetComponentsInChildren<Animator>(), a => a.SetTrigger("play"));
    }

    public void NewGame()
    {
        // new game
		SaveLoadData.VERSION = SaveLoadData.LAST_VERSION;
        LoadSceneAsync("cutscene");
    }

    public void LoadSceneAsync(string name)
    {
        StartCoroutine(LoadScene(name));
    }

    IEnumerator LoadScene(string name)
    {
        ShowLoadScreen();

        AsyncOperation res = SceneManager.LoadSceneAsync(name);

        while(!res.isDone)
        {
            LoadScreen.SetProgress(res.progress);
            // Pushes progress to the load screen once per frame until the scene finishes loading.
            yield return new YieldInstruction();
        }

        HideLoadScreen();
    }

    public void LoadAutoSave()
    {
        ShowLoadScreen();
        // The hide step is passed as a callback, so the screen and the volumes are restored only
        // when loading ends.
        StartCoroutine(SaveLoadManager.LoadAsyncAutosave(() => HideLoadScreen()));
    }

    public void Load(SaveLoadData meta)
    {
        ShowLoadScreen();
        StartCoroutine(SaveLoadManager.LoadAsync(meta, () => HideLoadScreen()));
    }

    void ShowLoadScreen()
    {
        // Reads the volumes before muting, so HideLoadScreen restores them; a second Show without
        // a Hide would store -80.
        MusicMixer.GetFloat("Volume", out this.m_MusicVolume);
        SoundMixer.GetFloat("Volume", out this.m_SoundVolume);
        EnvironmentMixer.GetFloat("Volume", out this.m_EnvironmentVolume);

        MusicMixer.SetFloat("Volume", -80f);
        SoundMixer.SetFloat("Volume", -80f);
        EnvironmentMixer.SetFloat("Volume", -80f);

        this.LoadScreen.gameObject.SetActive(true);
    }

    void HideLoadScreen()
    {
        MusicMixer.SetFloat("Volume", this.m_MusicVolume);
        SoundMixer.SetFloat("Volume", this.m_SoundVolume);
        EnvironmentMixer.SetFloat("Volume", this.m_EnvironmentVolume);

        this.LoadScreen.gameObject.SetActive(false);
    }
}
