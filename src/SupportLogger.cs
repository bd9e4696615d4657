using UnityEngine;

/// <summary>
/// Used to log various client runtime diagnostics about your game for support purpuses.
/// Will instantiate a gameobject in your scene and add SupportLogging which will log periodic updates.
/// </summary>
public class SupportLogger : MonoBehaviour
{
    /// <summary>
    /// Will log some traffic stats, which could be usefull when debugging issues with the network.
    /// </summary>
    public bool LogTrafficStats = true;

    public void Start()
    {
        // Looked up by name so a scene reload, or several SupportLoggers, create only one
        // persistent logger.
        GameObject logger = GameObject.Find("PunSupportLogger");
        if (logger == null)
        {
            logger = new GameObject("PunSupportLogger");
            DontDestroyOnLoad(logger);

            SupportLogging supportLog = logger.AddComponent<SupportLogging>();
            // Copied only when the logger is first created. Later instances' settings are ignored.
            supportLog.LogTrafficStats = this.LogTrafficStats;
        }
    }
}
