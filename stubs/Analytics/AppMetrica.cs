// Stand-in for the AppMetrica analytics SDK: events are printed, nothing leaves the machine.
using UnityEngine;

/// <summary>
/// One shared Instance, always converting to true; every event method only logs.
/// </summary>
public class AppMetrica
{
    private static readonly AppMetrica instance = new AppMetrica();

    public static AppMetrica Instance
    {
        get
        {
            return instance;
        }
    }

    public static implicit operator bool(AppMetrica metrica)
    {
        return metrica != null;
    }

    public void pSetEventStr(string eventName)
    {
        Debug.Log("AppMetrica: event " + eventName);
    }

    public void pSetEventKeyVal(string eventName, string value)
    {
        Debug.Log("AppMetrica: event " + eventName + " = " + value);
    }

    public void pSetEventNameKeyVal(string eventName, string key, string value)
    {
        Debug.Log("AppMetrica: event " + eventName + " " + key + " = " + value);
    }
}
