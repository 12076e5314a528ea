/*
 * Keeps a list of player profiles, each a folder under savesPath that holds a "profile" text file.
 * The file's first line is the display name, and an optional second line "current" marks the
 * selected profile. SetPath must run before ReadProfileInfo, which rebuilds the list and the
 * selected index from disk. SetCurrentProfile, CreateProfile, RenameProfile and DeleteProfile keep
 * that on-disk marker in step with currentProfileNumber. A separate "v.vld" marker file records a
 * purchase: SavePurchase creates it, and ReadProfileInfo replays it through the purchase callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Linq;

public class ProfileManager
{
    /// <summary>
    /// name is the first line of the folder's profile file; folderName is the path that every later
    /// read and write of that file is built from.
    /// </summary>
    public class ProfileInfo
    {
        public string name = String.Empty;
        public string folderName = String.Empty;
    }

    private string savesPath = String.Empty;

    List<ProfileInfo> profiles = new List<ProfileInfo>();
    /// <summary>
    /// Index into profiles of the selected profile, or -1 when none is selected.
    /// </summary>
    int currentProfileNumber = -1;

    public ProfileManager()
    {
        
    }

    public void SetPath(string path)
    {
        savesPath = path;
    }

    /// <summary>
    /// Rebuilds the list from disk, so any index obtained before this call may now point at a
    /// different profile.
    /// </summary>
    public void ReadProfileInfo()
    {
        profiles.Clear();
        currentProfileNumber = -1;

		try
		{
			// Finding the marker invokes onPurchase, so handlers attached before this call see the
			// earlier purchase again. SavePurchase builds the same path string.
			if(System.IO.File.Exists(savesPath + "v.vld"))
			{
				BehaviourSingleton<PurchaseManager>.instance.onPurchase();
			}
		}
		catch (System.IO.IOException e)
		{
            Debug.LogError(e.Message);
		}

        try
        {
			// Newest folders come first, so profile indices follow last-write order, not creation
			// order.
			string[] directories = Directory.GetDirectories(savesPath).OrderByDescending(path => Directory.GetLastWriteTime(path)).ToArray();

            int count = 0;
            foreach (string dir in directories)
            {
                ProfileInfo p = new ProfileInfo();

                string[] lines;

                // A folder whose profile file is missing or unreadable is skipped; the rest are still listed.
                try
                {
                    lines = System.IO.File.ReadAllLines(dir + "/profile");
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    Debug.Log(e.Message);
                    continue;
                }

                p.name = lines[0];
                p.folderName = dir;
                

                profiles.Add(p);

                // Only an exact "current" second line selects a profile; if several folders carry
                // it, the last one read wins.
                if(lines.Length > 1 && lines[1] == "current")
                {
                    currentProfileNumber = count;
                }

                // count advances only for added profiles, so skipped folders shift nothing:
                // folders A (no file), B, C(current) give B index 0 and C index 1.
                ++count;
            }
        }
        catch(System.IO.IOException e)
        {
            Debug.Log(e.Message);
        }

        // With no marked profile, SetCurrentProfile(0) finds the old index at -1 and only writes
        // the marker into the newest profile's file.
        if(currentProfileNumber == -1 && profiles.Count > 0)
        {
            SetCurrentProfile(0);
        }
    }

    public List<ProfileInfo> GetProfiles()
    {
        return profiles;
    }

    /// <summary>
    /// Rewrites the old selection's file with just its name, then the new one's with the name plus
    /// "current". An index of -1 only clears the marker. IO errors are swallowed, so the in-memory
    /// index changes even when the disk write fails.
    /// </summary>
    public void SetCurrentProfile(int index)
    {
        if(currentProfileNumber != -1)
        {
            try
            {
                using (var sw = File.CreateText(profiles[currentProfileNumber].folderName + "/profile"))
                {
                    sw.WriteLine(profiles[currentProfileNumber].name);
                }
            }
            catch(IOException)
            {
            }
        }

        currentProfileNumber = index;

        if(currentProfileNumber != -1)
        {
            try
            {
                using (var sw = File.CreateText(profiles[currentProfileNumber].folderName + "/profile"))
                {
                    sw.WriteLine(profiles[currentProfileNumber].name);
                    sw.WriteLine("current");
                }
            }
            catch (IOException)
            {
            }
        }
    }

    public ProfileInfo GetCurrentProfile()
    {
        if(currentProfileNumber == -1) return null;

        return profiles[currentProfileNumber];
    }

    public int GetCurrentProfileNumber()
    {
        return currentProfileNumber;
    }

    /// <summary>
    /// Returns false only on an IOException; the empty marker file is what ReadProfileInfo checks.
    /// </summary>
    public bool SavePurchase()
    {
        try
		{
			File.Create(savesPath + "v.vld").Dispose();
		}
		catch(IOException e)
		{
            Debug.LogError(e.Message);
            return false;
		}

        return true;
    }

    /// <summary>
    /// Rejects a name already in the list, using exact, case-sensitive comparison. The folder gets
    /// a fresh GUID name, and a successful create makes the new profile current.
    /// </summary>
    public bool CreateProfile(string name)
    {
        foreach(var profile in profiles)
        {
            if(profile.name == name)
            {
                return false;
            }
        }

        string guid = Guid.NewGuid().ToString();

        

        try
        {
			DirectoryInfo info = Directory.CreateDirectory(savesPath + "/" + guid);

            using (var sw = File.CreateText(info.FullName + "/profile"))
            {
                sw.WriteLine(name);
			}

            ProfileInfo p = new ProfileInfo();
            p.name = name;
            p.folderName = info.FullName;

            profiles.Add(p);

            // The index Count-1 is valid only because Add ran first; the previous current profile
            // loses its marker here.
            SetCurrentProfile(profiles.Count-1);
        }
        catch (IOException e)
        {
            Debug.Log(e.Message);

            return false;
        }

        return true;
    }

    /// <summary>
    /// Updates memory first, then rewrites the file and keeps "current" if this is the selected
    /// profile; IO errors are not caught here.
    /// </summary>
    public void RenameProfile(int index, string newName)
    {
        profiles[index].name = newName;

        ProfileInfo p = profiles[index];

        using (var sw = File.CreateText(p.folderName + "/profile"))
        {
            sw.WriteLine(newName);

            if(index == currentProfileNumber)
            {
                sw.WriteLine("current");
            }
        }
    }

    /// <summary>
    /// Deletes the folder with its contents, then rereads everything. Indices shift, and if the
    /// current profile was removed, the newest remaining one becomes current.
    /// </summary>
    public void DeleteProfile(int index)
    {
        ProfileInfo p = profiles[index];

        Directory.Delete(p.folderName, true);

        ReadProfileInfo();
    }
}
