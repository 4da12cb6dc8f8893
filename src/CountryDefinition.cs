/*
 * Holds one country's map data in sequential field layout: its name, prefab name, region,
 * stability, battleground flag, neighbours and map position.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

[StructLayout(LayoutKind.Sequential)] public class CountryDefinition//User-Defined Type
{
    /// <summary>
    /// The string fields marshal as pointers to ANSI C strings when passed to native code.
    /// </summary>
    [MarshalAsAttribute(UnmanagedType.LPStr)]
    public string CountryName;
    [MarshalAsAttribute(UnmanagedType.LPStr)]
    public string PrefabName;
    public ECountryRegion Region;
    public int Stability;
    public bool bIsBattleground;
    public ECountry[] AdjacentCountries;
    public float[] MapPosition;

    /// <summary>
    /// The arrays are stored as given, so the caller and this object share the same array
    /// instances.
    /// </summary>
    public CountryDefinition(string name, string prefabName, ECountryRegion region, int stability, bool isBattleground, ECountry[] adjacent_countries, float[] map_position)
    {
        this.CountryName = name;
        this.PrefabName = prefabName;
        this.Region = region;
        this.Stability = stability;
        this.bIsBattleground = isBattleground;
        this.AdjacentCountries = adjacent_countries;
        this.MapPosition = map_position;
    }
}
