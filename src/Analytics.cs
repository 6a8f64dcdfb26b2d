/*
 * Each RegisterEvent overload takes an event name and, optionally, a map of string, integer or
 * double parameters. None of them does anything with either beyond iterating the map, which throws
 * on a null map.
 */
using System.Collections.Generic;
using UnityEngine;

public class Analytics : Singleton<Analytics>
{
    public void RegisterEvent(string eventName)
    {
    }

    public void RegisterEvent(string eventName, Dictionary<string, string> eventParameters)
    {
        foreach (var item in eventParameters)
        {

        }
    }

    public void RegisterEvent(string eventName, Dictionary<string, int> eventParameters)
    {
        foreach (var item in eventParameters)
        {

        }
    }

    public void RegisterEvent(string eventName, Dictionary<string, double> eventParameters)
    {
        foreach (var item in eventParameters)
        {

        }
    }
}
