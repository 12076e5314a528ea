/*
 * Saves and loads the game state, which is gathered from every SaveLoadHandler in the loaded
 * scenes. Save collects each handler's queue of values under its handler ID, plus an optional
 * component queue under a prefixed ID, and takes a scaled screenshot at the end of the frame. It
 * then hands the task to a background SaveThread, which later calls SaveComplete. LoadAsync
 * reloads the main scene, parses the JSON data file and feeds each queue back to the handler with
 * the same ID. UserSettings keeps a per-profile dictionary of named values in a separate JSON
 * file.
 */
using FullSerializer;
using ProBuilder2.MeshOperations;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;

public static class SaveLoadManager
{
    /// <summary>
    /// The root per-user folder, built from the OS application-data folder and the application's
    /// company and product names.
    /// </summary>
    static string m_PersonalPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/PelbeVik/" + Application.companyName + "/" + Application.productName;
    public static string m_Path = m_PersonalPath + "/Saves/";
    /// <summary>
    /// Legacy .save and .jpg files that no valid save refers to are moved here by GetSaves.
    /// </summary>
    static string m_PathOld = m_PersonalPath + "/OldSaves/";
    static string m_GameSettingsFile = "/GameSettings.ini";

    static ProfileManager m_ProfileManager = new ProfileManager();
    /// <summary>
    /// Created during static initialisation, and its constructor starts the worker thread, so the
    /// thread is running before the first save.
    /// </summary>
    static SaveThread m_SaveThread = new SaveThread();

    /// <summary>
    /// Save progress shared between the main thread and the save thread: Save sets InProgress,
    /// SaveComplete sets Finished, and IsSaveFinished resets it to NotStarted.
    /// </summary>
    enum SaveStates
    {
        NotStarted,
        InProgress,
        Finished
    }

    static SaveStates m_SaveState = SaveStates.NotStarted;
    /// <summary>
    /// Width passed to ScaleToSize for the stored screenshot.
    /// </summary>
    static readonly int m_TextureWidth = 512;
    /// <summary>
    /// Component data is stored under this prefix followed by the handler ID, so it never shares a
    /// key with the handler's own queue.
    /// </summary>
    static readonly string m_ComponentsPrefix = "Components";

    /// <summary>
    /// The ID comes from the UniqueId component on the same object, so every handler keyed this way
    /// needs that component.
    /// </summary>
    public static string GetUID(this GameObject _object)
    {
        UniqueId id = _object.GetComponent<UniqueId>();

        return id.UID;
    }

    public static void Handle(this SaveLoadHandler handler) { }

    public static ProfileManager GetProfileManager()
    {
        return m_ProfileManager;
    }

    /// <summary>
    /// Collects every SaveLoadHandler that belongs to a loaded scene, plus the EndGameController
    /// when there is one, with duplicates removed.
    /// </summary>
    static IEnumerable<SaveLoadHandler> GetHandlers()
    {
        // A missing EndGameController is only logged; the null appended below is removed by the h
        // != null filter.
        EndGameController endGameController = UnityEngine.Object.FindObjectOfType<EndGameController>();

        if(!endGameController)
        {
            Debug.LogError("EndGameController not found!");
        }

        // FindObjectsOfTypeAll also returns inactive objects and assets; requiring a scene with
        // root objects keeps only handlers in a loaded scene. Distinct drops the EndGameController
        // when it already came through the first query.
        return Resources.FindObjectsOfTypeAll<MonoBehaviour>()
            .Where(b => (b is SaveLoadHandler) && b.gameObject.scene.rootCount > 0)
            .Select(b => b as SaveLoadHandler)
            .Append(endGameController)
            .Where(h => h != null)
            .Distinct();
    }

    public static IEnumerator Save()
    {
        m_SaveState = SaveStates.InProgress;

        Dictionary<string, Queue<object>> objects = new Dictionary<string, Queue<object>>();
        List<SaveLoadHandler> handlers = GetHandlers().ToList();

        for (int i = 0, j = handlers.Count; i < j; ++i)
        {
            SaveLoadHandler handler = handlers[i];

            Queue<object> dataQueue = new Queue<object>();
            // Each handler enqueues its values in a fixed order, and its OnLoad must dequeue them
            // in the same order.
            handler.OnSave(dataQueue);

            if (handler is MonoBehaviour)
            {
                SaveLoadComponents componentsSave = (handler as MonoBehaviour).GetComponent<SaveLoadComponents>();

                // Component data is stored only while the handler's own ID is still free, so a
                // duplicate-ID handler adds no component entry.
                if (componentsSave && !objects.ContainsKey(handler.HandlerID()))
                {
                    Queue<object> componentQueue = new Queue<object>();
                    componentsSave.OnSave(componentQueue);

                    objects.Add(m_ComponentsPrefix + handler.HandlerID(), componentQueue);
                }
            }

            // With two handlers sharing an ID, the earlier one in the list keeps the slot and the
            // later one's data is dropped. The lookup below finds that earlier handler for the
            // message.
            if (objects.ContainsKey(handler.HandlerID()))
            {
                string uid = handler.HandlerID();
      
                SaveLoadHandler existsHandler = handlers.FirstOrDefault(hh => hh.HandlerID() == uid); 

                Debug.LogError("Handler " + existsHandler + " and handler " + handler + " has the same UID");
            }
            else
            {
                objects.Add(handler.HandlerID(), dataQueue);
            }
        }

        byte[] screenshot = null;

        // ReadPixels has to run after the frame has finished rendering, or it would read an
        // incomplete back buffer.
        yield return new WaitForEndOfFrame();

        int screenWidth = Screen.width;
        int screenHeight = Screen.height;
        Texture2D screenshotTexture = new Texture2D(screenWidth, screenHeight, TextureFormat.RGB24, false);
        screenshotTexture.ReadPixels(new Rect(0.0f, 0.0f, screenWidth, screenHeight), 0, 0);
        screenshotTexture.Apply();
        screenshot = screenshotTexture.ScaleToSize(m_TextureWidth).EncodeToJPG();
        // Only the encoded JPG bytes are kept, so the full-size texture is destroyed at once.
        UnityEngine.Object.Destroy(screenshotTexture);

        ProfileManager.ProfileInfo profile = m_ProfileManager.GetCurrentProfile();

        SaveThread.SaveTask task;
        // A fresh GUID path with no extension; SaveThread appends .bin and .data unless it reuses
        // an existing save.
        task.SavePath = profile.folderName + "/" + Guid.NewGuid().ToString();
        // The save is named after the active quest, and SaveThread overwrites any existing save
        // with the same name and mode.
        task.SaveName = QuestManager.ActiveQuest;
        task.Objects = objects;
        task.Screenshot = screenshot;
        task.Mode = BalanceSingleton<GameSettings>.instance.CURRENT_MODE;
        
        // File writing happens off the main thread; callers poll IsSaveFinished to learn when it
        // is done.
        m_SaveThread.AddTask(task);

        yield return null;
    }

    /// <summary>
    /// Called from the save thread each time it finds its task queue empty, just before it waits
    /// for more work.
    /// </summary>
    public static void SaveComplete()
    {
        m_SaveState = SaveStates.Finished;
    }

    /// <summary>
    /// Reports a finished save once: it resets the state to NotStarted, so the next poll returns
    /// false until another completion.
    /// </summary>
    public static bool IsSaveFinished()
    {
        if (m_SaveState == SaveStates.Finished)
        {
            m_SaveState = SaveStates.NotStarted;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the current profile's valid saves, newest first by the write time of their .bin
    /// metadata file, and on the way moves stray legacy files out of the profile folder.
    /// </summary>
    public static SaveLoadData[] GetSaves()
    {
        ProfileManager.ProfileInfo profile = m_ProfileManager.GetCurrentProfile();

        List<SaveLoadData> data = new List<SaveLoadData>();

        if (Directory.Exists(profile.folderName))
        {
            Misc.Modify<string>(Directory.GetFiles(profile.folderName, "*.bin"), file =>
            {
                // Each .bin file becomes a SaveLoadData, and only those that report Valid are
                // listed.
                SaveLoadData saveData = new SaveLoadData(file);

                if (saveData.Valid)
                {
                    data.Add(saveData);
                }
            });

            // A .save or .jpg file stays in place when a listed save uses it as its metadata path
            // or its data file; every other one counts as old.
            string[] oldFiles = Directory.GetFiles(profile.folderName)
                .Where(f => (f.EndsWith(".save") || f.EndsWith(".jpg")) && (data.FirstOrDefault(d => d.path == f || d.file == f) == null))
                .ToArray();

            if (oldFiles.Length > 0)
            {
                if (!Directory.Exists(m_PathOld))
                {
                    Directory.CreateDirectory(m_PathOld);
                }

                Misc.Modify<string>(oldFiles, file =>
                {
                    File.Move(file, m_PathOld + Path.GetFileName(file));
                });
            }
        }

        // The newest save comes first, which LoadAsyncAutosave relies on.
        return data
            .OrderByDescending(d => File.GetLastWriteTime(d.path))
            .ToArray();
    }

    public static IEnumerator LoadAsyncAutosave(Action callback = null)
    {
        // Expects at least one save and loads the first entry of GetSaves, the most recently
        // written.
        return LoadAsync(GetSaves()[0], callback);
    }

    public static IEnumerator LoadAsync(SaveLoadData meta, Action callback = null)
    {
        if (!File.Exists(meta.file))
        {
            // Nothing is loaded, but the caller's callback still runs (it hides the loading screen).
            if (callback != null)
            {
                callback();
            }

            yield break;
        }

        // The save's version and game mode are applied globally before the scene is reloaded.
        SaveLoadData.VERSION = meta.version;

        BalanceSingleton<GameSettings>.instance.CURRENT_MODE = meta.mode;

        // The main scene replaces the current one, so the handlers found afterwards are the fresh
        // scene's, and they are loaded only once the load reports done.
        AsyncOperation res = SceneManager.LoadSceneAsync("main_screen");

        while (!res.isDone)
        {
            yield return new YieldInstruction();
        }

        var values = new Dictionary<string, Queue<object>>();

        using (StreamReader file = new StreamReader(meta.file))
        {
            // The data file holds the JSON dictionary written by SaveThread, keyed by handler ID,
            // with component queues under the prefixed key.
            fsData data = fsJsonParser.Parse(file.ReadToEnd());

            fsSerializer serializer = new fsSerializer();
            serializer.TryDeserialize<Dictionary<string, Queue<object>>>(data, ref values);
        }

        foreach (SaveLoadHandler h in GetHandlers())
        {
            if (values.ContainsKey(h.HandlerID()))
            {
                // The handler's own queue is restored before its component queue; a handler with
                // no entry keeps its scene state and only logs an error.
                h.OnLoad(values[h.HandlerID()]);

                if (h is MonoBehaviour)
                {
                    SaveLoadComponents componentsSave = (h as MonoBehaviour).GetComponent<SaveLoadComponents>();

                    string componentsHandlerId = m_ComponentsPrefix + h.HandlerID();

                    if (componentsSave && values.ContainsKey(componentsHandlerId))
                    {
                        componentsSave.OnLoad(values[componentsHandlerId]);
                    }
                }
            }
            else
            {
                Debug.LogError("Handler " + h + " have no save.");
            }
        }

        if (callback != null)
        {
            callback();
        }
    }
    
    /// <summary>
    /// Named settings kept in memory; Save and Load move them to and from GameSettings.ini in the
    /// current profile's folder.
    /// </summary>
    public static class UserSettings
    {
        private static Dictionary<string, object> gameSettings = new Dictionary<string, object>();
        
        public static void SetValue<T>(string name, T value)
        {
            gameSettings[name] = value;
        }

        public static T GetValue<T>(string name, T defaultValue = default(T))
        {
            object ret;
            
            if (gameSettings.TryGetValue(name, out ret))
            {
                // The stored object is cast straight to T, so callers must ask for the type that
                // is stored; an unknown name returns defaultValue.
                return (T)ret;
            }
            
            return defaultValue;
        }

        public static void Save()
        {
            ProfileManager.ProfileInfo profile = SaveLoadManager.m_ProfileManager.GetCurrentProfile();

            // This creates the shared Saves folder, while the file below is written in the current
            // profile's folder.
            if (!Directory.Exists(SaveLoadManager.m_Path))
            {
                Directory.CreateDirectory(SaveLoadManager.m_Path);
            }

            StreamWriter file = new StreamWriter(profile.folderName + SaveLoadManager.m_GameSettingsFile);

            fsData data;
            fsSerializer serializer = new fsSerializer();
            serializer.TrySerialize<Dictionary<string, object>>(gameSettings, out data);
            fsJsonPrinter.CompressedJson(data, file);

            file.Close();
        }

        public static void Load()
        {
            ProfileManager.ProfileInfo profile = SaveLoadManager.m_ProfileManager.GetCurrentProfile();

            // Without a current profile or a settings file, the in-memory values are left as they
            // are.
            if (profile != null && File.Exists(profile.folderName + SaveLoadManager.m_GameSettingsFile))
            {
                StreamReader file = new StreamReader(profile.folderName + SaveLoadManager.m_GameSettingsFile);

                fsData data = fsJsonParser.Parse(file.ReadToEnd());

                fsSerializer serializer = new fsSerializer();
                serializer.TryDeserialize<Dictionary<string, object>>(data, ref gameSettings);

                file.Close();
            }
        }
    }
}
