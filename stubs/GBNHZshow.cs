// Stand-in for the ad display service: it shows no ads, it only records and prints the placements asked for.
using System.Collections.Generic;
using UnityEngine;

public class GBNHZshow
{
    private static GBNHZshow instance;

    public static GBNHZshow Instance
    {
        get
        {
            if (instance == null)
                instance = new GBNHZshow();
            return instance;
        }
    }

    public List<string> placements = new List<string>();

    public void Show(string placement)
    {
        placements.Add(placement);
        Debug.Log("[ads stand-in] show " + placement);
    }
}
