/*
 * Per-location records and a list wrapper for them; every value except num is kept as a string.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class LocationData
{
    /// <summary>
    /// Parameterless constructors let XmlSerializer, which Base.SerializeToXmlFile uses
    /// generically, create these objects.
    /// </summary>
    public LocationData() { }
    public LocationData(int newnum, 
        string newactive,
        string newdateopen,
        string newkey1,
        string newkey2,
        string newkey3)
    {
        num = newnum;
        active = newactive;
        dateopen = newdateopen;
        key1 = newkey1;
        key2 = newkey2;
        key3 = newkey3;
    }
    public int num;
    public string active;
    public string dateopen;
    public string key1;
    public string key2;
    public string key3;
}

[Serializable]
public class Locations
{

    public Locations() { }
    public List<LocationData> locationsData = new List<LocationData>();
}
