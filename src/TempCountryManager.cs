/*
 * Looks up a country's flag sprite by exact name match in an array set in the inspector. When no
 * entry matches, it logs an error and returns null.
 */
using System;
using UnityEngine;

public class TempCountryManager : MonoBehaviour
{
    [Serializable]
    public struct CountryPrefab
    {
        public string name;
        public Sprite flag;
    }

    [SerializeField]
    private CountryPrefab[] prefabs;

    public Sprite GetFlag(string name)
    {
        foreach (var p in prefabs)
        {
            if (p.name == name)
            {
                return p.flag;
            }
        }

        Debug.LogError("Unable to find country with name:" + name);

        return null;
    }
}
