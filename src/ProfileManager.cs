/*
 * The offline profiles: a name, the avatar chosen for each side and the game counts (standard
 * scenario, and "_var" for the other scenarios). One profile is the current one; there is always at
 * least one. The list is kept in the persistent data folder and read on Awake.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// Awake must run before any other member, because m_data stays null until Load fills it. Create
/// and Delete write the file at once. SetCurrentProfile, and changes made to the counts of an entry
/// returned by Get or GetCurrentProfile, reach disk only when a caller invokes Save.
/// </summary>
public class ProfileManager : MonoBehaviour
{
    /// <summary>
    /// BinaryFormatter writes these fields as part of ProfileData. Renaming or retyping one changes
    /// what an existing file can be read back into.
    /// </summary>
    [Serializable]
    public class OfflineProfileEntry
    {
        public string name;
        public uint avatarIndex_USSR;
        public uint avatarIndex_USA;

        public int completed;
        public int forfeits;
        public int USA_wins;
        public int USA_losses;
        public int USSR_wins;
        public int USSR_losses;

        public int completed_var;
        public int forfeits_var;
        public int USA_wins_var;
        public int USA_losses_var;
        public int USSR_wins_var;
        public int USSR_losses_var;
    }

    [Serializable]
    private class ProfileData
    {
        public List<OfflineProfileEntry> profiles = new List<OfflineProfileEntry>();
        public int currentProfile;
    }

    private const string k_fileName = "OfflineProfiles.dat";
    private const string k_defaultProfileName = "Player";

    private ProfileData m_data;

    void Awake()
    {
        // Set before Load, so every BinaryFormatter call in this object runs with it in place.
        Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");

        Load();
        // Covers a missing file, an unreadable file and a file with zero entries. The default
        // profile is not saved here; it reaches disk on the next Save.
        if (m_data.profiles.Count == 0)
        {
            m_data.profiles.Add(NewProfile(k_defaultProfileName));
            m_data.currentProfile = 0;
        }
    }

    public int Count()
    {
        return m_data.profiles.Count;
    }

    public OfflineProfileEntry Get(int index)
    {
        // An index outside 0..Count()-1 throws ArgumentOutOfRangeException.
        return m_data.profiles[index];
    }

    public int GetIndex(OfflineProfileEntry profile)
    {
        // OfflineProfileEntry does not override Equals, so this matches by reference. Only entries
        // obtained from this manager are found; any other object gives -1.
        return m_data.profiles.IndexOf(profile);
    }

    public OfflineProfileEntry GetProfile(string name)
    {
        for (int i = 0; i < m_data.profiles.Count; ++i)
        {
            // Exact, case-sensitive comparison, and the first match wins.
            if (m_data.profiles[i].name == name)
            {
                return m_data.profiles[i];
            }
        }
        return null;
    }

    public OfflineProfileEntry GetCurrentProfile()
    {
        // Relies on Load and Delete keeping currentProfile inside the list.
        return m_data.profiles[m_data.currentProfile];
    }

    public void SetCurrentProfile(OfflineProfileEntry profile)
    {
        int index = GetIndex(profile);
        // A profile not in the list (index -1) leaves the current one unchanged.
        if (index >= 0)
        {
            m_data.currentProfile = index;
        }
    }

    // False when a profile has that name already
    public bool Create(string name)
    {
        // The check is case-sensitive, so "player" and "Player" can both exist. The new profile is
        // appended and does not become current.
        if (GetProfile(name) != null)
        {
            return false;
        }
        m_data.profiles.Add(NewProfile(name));
        Save();
        return true;
    }

    public void Delete(int index)
    {
        m_data.profiles.RemoveAt(index);
        // Keeps the same profile current. With A, B, C and C current (2), deleting index 0 moves
        // currentProfile to 1, still C. Deleting the current profile falls back to index 0.
        if (m_data.currentProfile == index)
        {
            m_data.currentProfile = 0;
        }
        else if (m_data.currentProfile > index)
        {
            m_data.currentProfile--;
        }
        Save();
    }

    public void Save()
    {
        BinaryFormatter bf = new BinaryFormatter();
        // File.Create truncates any existing file, and the whole list is written again.
        using (FileStream file = File.Create(GetFilePath()))
        {
            bf.Serialize(file, m_data);
        }
    }

    private void Load()
    {
        m_data = new ProfileData();
        string path = GetFilePath();
        if (!File.Exists(path))
        {
            return;
        }
        try
        {
            BinaryFormatter bf = new BinaryFormatter();
            using (FileStream file = File.OpenRead(path))
            {
                // Data of another type throws InvalidCastException, which the catch below handles
                // like any read failure.
                m_data = (ProfileData)bf.Deserialize(file);
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning("ProfileManager: could not read " + path + ": " + e.Message);
            // The unreadable file stays on disk until the next Save overwrites it.
            m_data = new ProfileData();
        }
        // A stored index outside the list is reset to 0. For an empty list it stays 0, and Awake
        // then adds the profile it points at.
        if (m_data.currentProfile < 0 || m_data.currentProfile >= m_data.profiles.Count)
        {
            m_data.currentProfile = 0;
        }
    }

    private static OfflineProfileEntry NewProfile(string name)
    {
        OfflineProfileEntry profile = new OfflineProfileEntry();
        profile.name = name;
        // Starting avatar for each side of a new profile; the player changes them later.
        profile.avatarIndex_USSR = 1;
        profile.avatarIndex_USA = 2;
        return profile;
    }

    private static string GetFilePath()
    {
        // Application.persistentDataPath is per user and per application, and it survives updates.
        return Path.Combine(Application.persistentDataPath, k_fileName);
    }
}
