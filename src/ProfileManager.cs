/*
 * Keeps a static list of player profiles read from save_*.xml files in the persistent data path,
 * plus the index of the current one. Initialize must run first: it loads every readable save, then
 * restores the profile whose ID was last written to lastprofile.dat, falling back to the first
 * profile or creating a default one. Every valid change of CurrentProfileIndex rewrites that file
 * with the new ID and calls GameMaster.ProfileChangedCallback. A profile's ID fixes its save file
 * name, and UpdateSaveFile copies the current ID and name into a save document.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;


public class ProfileManager
{
    // current profile is named, referred by the same name as ID
    protected static int _currentIndex = 0;
    /// <summary>
    /// Get current profile name.
    /// </summary>
    public static string CurrentProfileName
    {
        get
        {
            // With no profiles a display placeholder is returned instead of indexing the empty
            // list.
            if (Profiles.Count == 0)
            {
                return "no player";
            }
            return Profiles[CurrentProfileIndex].Name;
        }
    }
    protected static List<PlayerProfile> Profiles = new List<PlayerProfile>();
    protected static PlayerProfile CurrentProfile
    {
        get
        {
            // Returns null rather than throwing when the index is out of range, which callers use
            // to mean no current profile.
            if (CurrentProfileIndex < 0 || CurrentProfileIndex >= Profiles.Count)
            {
                return null;
            }
            return Profiles[CurrentProfileIndex];
        }
    }
    /// <summary>
    /// Get current profile ID
    /// </summary>
    public static string CurrentProfileID
    {
        get
        {
            if (Profiles.Count == 0)
            {
                return null;
            }
            return Profiles[CurrentProfileIndex].ID;
        }
        protected set
        {
            // Linear search by ID; on a miss the index falls back to 0, which the index setter
            // rejects with an error when the list is empty.
            for (int i=0 ; i < Profiles.Count ; ++i)
            {
                if (Profiles[i].ID == value)
                {
                    CurrentProfileIndex = i;
                    return;
                }
            }
            Debug.Log("Profile change to " + value + " has failed!");
            CurrentProfileIndex = 0;
        }
    }

    public static string CurrentProfileSaveFile
    {
        get
        {
            PlayerProfile current = CurrentProfile;
            if (current == null)
            {
                return null;
            }
            return current.SaveFileName;
        }
    }
    /// <summary>
    /// Gets and sets the index of current profile
    /// </summary>
    public static int CurrentProfileIndex
    {
        get
        {
            return _currentIndex;
        }
        set
        {
            // Every value is rejected while the list is empty.
            if (value < 0 || value >= ProfileCount)
            {
                Debug.LogError("Profile index invalid!");
                return;
            }
            _currentIndex = value;
            // This runs on every valid assignment, even to the same index, so the file is
            // rewritten and the callback fires each time.
            string name = CurrentProfileID;
            if (name != null)
            {
                LastProfile = name;
            }
            GameMaster.ProfileChangedCallback();
        }
    }
    protected static string LastProfileSaveFile
    {
        get
        {
            return Application.persistentDataPath + "/lastprofile.dat";
        }
    }
    protected static string LastProfile
    {
        get
        {
            try
            {
                // The whole file content is taken as the ID without trimming, so it must hold
                // exactly what the setter wrote.
                string name = File.ReadAllText(LastProfileSaveFile);
                if (string.IsNullOrEmpty(name))
                {
                    return "???"; // this stands for null
                }
                return name;
            }
            catch
            {
                // Combining IO, Null, Argument, which are pretty much undocumented...
                return "???"; // protect agains empty files, run for the first time..
            }
        }
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                Debug.LogWarning("Can't save null last profile!");
                return;
            }
            try
            {
                // Write failures are logged and swallowed; the in-memory index change still
                // stands.
                File.WriteAllText(LastProfileSaveFile, value);
            }
            catch (Exception e)
            {
                Debug.LogError("Last profile saving failed: " + e.Message);
            }
        }
    }

    /// <summary>
    /// Count of currently available profiles.
    /// </summary>
    public static int ProfileCount { get { return Profiles.Count; } }
	
	public static string[] GetProfileNames()
	{
		string[] array = new string[Profiles.Count];
		for (int i = 0; i < array.Length; i ++) 
		{
			array[i] = Profiles[i].Name;
		}
		return array;
	}
	
	public static string ProfileName (int index) 
	{
		// There is no range check here, so an invalid index throws from the list indexer.
		return Profiles[index].Name;
	}


	public class PlayerProfile
    {
        public string ID;
        public string Name;

        /// <summary>
        /// The default ID is the same fallback TryLoadProfile uses when a save lacks an ID.
        /// </summary>
        public PlayerProfile () : this("uknown", "unknown") { }

        public PlayerProfile (string id, string name)
        {
            ID = id;
            Name = name;
        }

        public string SaveFileName
        {
            get
            {
                // For ID "abc" this gives persistentDataPath + "/save_abc.xml", a name the
                // save_*.xml pattern in Initialize matches.
                return Application.persistentDataPath + "/save_" + ID + ".xml";
            }
        }


    }

    protected static PlayerProfile TryLoadProfile(string filepath)
    {
        // Returns null when the file doesn't parse or lacks the root or Profile node; a missing
        // Name or ID gets a placeholder instead. The ID comes from the file content, not the file
        // name, so SaveFileName can differ from filepath.
        XMLNode doc = TinyXmlReader.ReadDocumentFromFile(filepath);
        if (doc == null)
        {
            Debug.LogError(filepath + " is not valid XML file!");
            return null;
        }
        doc = doc.FindNode("ICARUSSAVEDGAME");
        if (doc == null)
        {
            Debug.LogError(filepath + " is corrupted!");
            return null;
        }
        XMLNode profileNode = doc.FindNode("Profile");
        if (profileNode == null)
        {
            Debug.LogError("Save file doesn't contain profile!");
            return null;
        }
        string name = profileNode.FindValue("Name");
        if (string.IsNullOrEmpty(name))
        {
            name = "???";
        }

        string id = profileNode.FindValue("ID");
        if (string.IsNullOrEmpty(id))
        {
            id = "uknown";
        }

        return new PlayerProfile(id, name);
    }

    /// <summary>
    /// True if at least one profile is available.
    /// </summary>
    public static bool HasValidProfile
    {
        get
        {
            return !(Profiles.Count == 0);
        }
    }
    public static void Initialize()
    {
        // Unreadable saves are skipped, and Profiles follows the order in which GetFiles returns
        // the matches.
        string[] allSaves = Directory.GetFiles(Application.persistentDataPath, "save_*.xml");
        foreach (string save in allSaves)
        {
            PlayerProfile profile = TryLoadProfile(save);
            if (profile != null)
            {
                Profiles.Add(profile);
            }
        }

        string lastname = LastProfile;
        if (lastname == "???")
        {
            // something is wrong with last saved profile file
            if (HasValidProfile)
            {
                Debug.Log("no profile saved, setting zero!");
                CurrentProfileIndex = 0;
            }
            else
            {
                // no profile, no last name saved, must be first start..
                CreateProfile("Amanda");
            }
        }
        else
        {
            // == try load from last
            CurrentProfileID = lastname;
            // The ID setter already falls back to index 0 when the ID isn't found, so this is null
            // only when no profile was loaded at all.
            if (CurrentProfile == null)
            {
                // can't find such profile
                if (HasValidProfile)
                {
                    Debug.Log("setting first profile as saved profile failed");
                    CurrentProfileIndex = 0;
                }
                else
                {
                    // no profile, no last name saved, must be first start..
                    CreateProfile("Amanda");
                }
            }
        }
    }

    public static void UpdateSaveFile(XMLNode mainSaveNode)
    {
        PlayerProfile current = CurrentProfile;
        if (current == null)
        {
            Debug.LogError("can't update save, null profile!");
            return;
        }
        // Writes the current profile's ID and Name as children of a Profile node under the given
        // save root.
        XMLNode profileNode = mainSaveNode.FindOrCreateNode("Profile");
        profileNode.FindOrCreateNode("ID").Content = current.ID;
        profileNode.FindOrCreateNode("Name").Content = current.Name;
    }
    public static bool ProfileExists(string name)
    {
        // A profile counts as a duplicate when either the derived ID or the raw name matches, so
        // distinct names that derive the same ID collide.
        string id = Utils.StringToAlphaNumeric(name, false);
        foreach (PlayerProfile p in Profiles)
        {
            if (p.ID == id)
            {
                return true;
            }
            if (p.Name == name)
            {
                return true;
            }
        }
        return false;
    }
    public static void CreateProfile(string name)
    {
        if (ProfileExists(name))
        {
            Debug.LogWarning("Profile with name " + name + " already exists, ignoring");
            return;
        }

        // The profile is only added in memory; no save file is written here, so Initialize finds
        // it again only after something saves it.
        string id = Utils.StringToAlphaNumeric(name, false);

        PlayerProfile newPlayer = new PlayerProfile(id, name);
        Profiles.Add(newPlayer);
        Debug.Log("Creating new profile " + name);
        // switch to new profile
        CurrentProfileIndex = Profiles.Count - 1;
    }
    public static void DeleteProfile(int index)
    {
        if (index < 0 || index >= ProfileCount)
        { return; }
        PlayerProfile p = Profiles[index];

        try
        {
            // A failed file delete is logged and the profile is removed from the list anyway.
            File.Delete(p.SaveFileName);
        }
        catch (Exception e)
        {
            Debug.LogError("Can't delete " + p.SaveFileName + " : " + e.Message);
        }
        Profiles.RemoveAt(index);
        // Deleting the current profile moves to index 0, which is rejected with an error if the
        // list is now empty. Deleting one before it shifts the index down, e.g. current 3, delete
        // 1, current becomes 2; that shift writes _currentIndex directly, so no callback fires and
        // the file isn't rewritten.
        if (CurrentProfileIndex == index)
        {
            CurrentProfileIndex = 0;
        }
        if (CurrentProfileIndex > index)
        {
            _currentIndex--;
        }
    }
}
