// Stand-in for the analytics service: each event is a line in the log.
using UnityEngine;

public static class RenveVanHelper
{
    public static void Track(string name, params object[] values)
    {
        Debug.Log("Track " + name + ": " + string.Join("/", values));
    }
}
