/*
 * Writes save tasks on one background worker thread. AddTask enqueues a task under a lock on
 * m_Tasks and pulses the monitor. The worker moves all pending tasks into m_SavedTasks under that
 * lock and writes them outside it. If nothing new has arrived by then, it calls
 * SaveLoadManager.SaveComplete and waits for the next pulse. Each task produces a binary metadata
 * file and a compressed JSON data file.
 */
using FullSerializer;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using UnityEngine;

public class SaveThread
{
    public struct SaveTask
    {
        public string SavePath;
        public string SaveName;
        public Dictionary<string, Queue<object>> Objects;
        public byte[] Screenshot;
        public int Mode;
    }
    
    Thread m_Thread;
    Queue<SaveTask> m_Tasks = new Queue<SaveTask>();
    /// <summary>
    /// Used only by the worker thread, so the files are written without holding the m_Tasks lock.
    /// </summary>
    Queue<SaveTask> m_SavedTasks = new Queue<SaveTask>();
    fsSerializer m_Serializer = new fsSerializer();

    public SaveThread()
    {
        m_Thread = new Thread(ThreadBody);
        // A background thread, so that its endless wait does not keep the application from quitting.
        m_Thread.IsBackground = true;
        m_Thread.Start();
    }

    public void AddTask(SaveTask task)
    {
        lock (m_Tasks)
        {
            m_Tasks.Enqueue(task);
            Monitor.Pulse(m_Tasks);
        }
    }

    void ThreadBody()
    {
        while (true)
        {
            lock (m_Tasks)
            {
                int count = m_Tasks.Count;
                // The count is taken once, so only the tasks present at this moment are moved in
                // this pass.
                for (int i = 0; i < count; ++i)
                {
                    m_SavedTasks.Enqueue(m_Tasks.Dequeue());
                }
            }

            // Writing happens outside the lock, so AddTask on the main thread never blocks on file
            // IO.
            while (m_SavedTasks.Count > 0)
            {
                RunTask(m_SavedTasks.Dequeue());
            }

            lock (m_Tasks)
            {
                // The queue is checked again under the lock: a pulse sent while nobody waits is
                // lost, so the worker waits only if no task arrived during the writes, and
                // otherwise loops at once.
                if (m_Tasks.Count == 0)
                {
                    SaveLoadManager.SaveComplete();

                    Monitor.Wait(m_Tasks);
                }
            }
        }
    }

    void RunTask(SaveTask task)
    {
        string dirName = Path.GetDirectoryName(task.SavePath);

        if (!Directory.Exists(dirName))
        {
            Directory.CreateDirectory(dirName);
        }

        // An existing save with the same name and mode is overwritten in place, reusing its
        // metadata and data paths. Otherwise new files are created as the task path plus .bin and
        // .data.
        SaveLoadData oldSave = SaveLoadManager.GetSaves().FirstOrDefault(s => s.name == task.SaveName && s.mode == task.Mode);
        string meta = oldSave != null ? oldSave.path : task.SavePath + ".bin";
        string data = oldSave != null ? oldSave.file : task.SavePath + ".data";

        SaveLoadData save = new SaveLoadData(task.SaveName, data, task.Screenshot, task.Mode);

        BinaryFormatter binaryFormatter = new BinaryFormatter();
        using (FileStream file = File.Create(meta))
        {
            // The metadata goes through BinaryFormatter, while the handler data below is written
            // as FullSerializer JSON.
            binaryFormatter.Serialize(file, save.GetMeta());
        }

        using (StreamWriter stream = new StreamWriter(data))
        {
            fsData serializeData;
            m_Serializer.TrySerialize<Dictionary<string, Queue<object>>>(task.Objects, out serializeData);
            fsJsonPrinter.CompressedJson(serializeData, stream);
        }
    }
}
