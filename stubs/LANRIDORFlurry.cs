// Stand-in for the analytics service: it sends nothing, it only records and prints the events asked for.
using System.Collections.Generic;
using UnityEngine;

public class LANRIDORFlurry
{
    private static LANRIDORFlurry instance;

    public static LANRIDORFlurry Instance
    {
        get
        {
            if (instance == null)
                instance = new LANRIDORFlurry();
            return instance;
        }
    }

    public List<string> events = new List<string>();

    public void pSetEventKeyVal(string key, string value)
    {
        events.Add(key + "=" + value);
        Debug.Log("[analytics stand-in] " + key + " = " + value);
    }
}
