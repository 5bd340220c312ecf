/*
 * Shows one on-screen debug overlay on a GameObject with a guiText: name/value pairs posted
 * through UpdateValue, then a ring of the last five log messages. All state is static and shared
 * by every caller. The first Awake on an object with a guiText claims that object and keeps it
 * across scene loads, Start may deactivate it from the debug config, and LateUpdate rebuilds the
 * text only when something has set the dirty flag. Log, LogWarning and LogError feed the ring and
 * always forward to Unity's console, while the Priv methods only forward, and only while the
 * overlay object is active.
 */
using UnityEngine;

public class GameDebugText : MonoBehaviour
{
    /// <summary>
    /// Capacity of the log ring and the number of log lines drawn; slots are reused modulo this
    /// value.
    /// </summary>
    static int MaxLogsInScreen = 5;
    
    static UnityScript.Lang.Array updates = new UnityScript.Lang.Array();
    static UnityScript.Lang.Array logs = new UnityScript.Lang.Array();
    /// <summary>
    /// Count of every message ever stored, never reset; the next slot is curLogIndex %
    /// MaxLogsInScreen, so the ring overwrites its oldest entry once five are held.
    /// </summary>
    static int curLogIndex;

    static bool isDirty;
    static GameObject gObj;
    static bool hide;

    public static void UpdateValue(object fieldName, object valueString)
    {
        if(GameDebug.ShowDebugText && gObj != null && gObj.active && hide == false)
        {
            // Appends at the end; the list is cleared on every redraw, so values must be re-posted
            // each frame to stay visible. While the overlay is hidden nothing is kept.
            updates[updates.length] = fieldName + ": " + valueString;
            isDirty = true;
        }
    }
    
    public static void Log(object msg)
    {
        LogInternal(msg);
        Debug.Log(msg);
    }

    public static void LogWarning(object msg)
    {
        LogInternal("Warning: " + msg);
        Debug.LogWarning(msg);
    }

    public static void LogError(object msg)
    {
        LogInternal("Error: " + msg);
        Debug.LogError(msg);
    }
    
    public static void PrivLog(object msg)
    {
        if(gObj != null && gObj.active)
            Debug.Log(msg);
    }
    
    public static void PrivWarning(object msg)
    {
        if(gObj != null && gObj.active)
            Debug.LogWarning(msg);
    }
    
    public static void PrivError(object msg)
    {
        if(gObj != null && gObj.active)
            Debug.LogError(msg);
    }

    public static void Hide(bool bHide)
    {
        hide = bHide;
    }

    public virtual void Awake()
    {
        if(gObj == null)
        {                                    
            // Without a guiText the singleton stays unclaimed, so a later Awake on another object
            // can still claim it.
            if(gameObject.guiText != null)
            {
                gObj = gameObject;
                DontDestroyOnLoad(gObj);
                isDirty = true;
            }		
            else
                Debug.LogError("Object must have a guiText component attached!");
        }
        else
            Debug.LogError("Reinitializing singleton!");		
    }
    
    public virtual void Start()
    {
        if(gObj != null)
        {
            // Deactivating the object turns off the overlay and the Priv methods, since each
            // checks gObj.active; Log, LogWarning and LogError still reach the console.
            if(ConfigData.GetRootConfig("debug").GetBoolean("enabled") == false)
            {
                gObj.active = false;
            }
        }
    }

    public virtual void LateUpdate()
    {
        if(gObj != null && gObj.active)
        {
            if(GameDebug.ShowDebugText && hide == false)
            {
                if(isDirty)
                {
                    string txt = string.Empty;

                    // Sorting gives the value lines a fixed order no matter what order they were
                    // posted in.
                    updates.sort();                     
                    for(int i = 0; i < updates.length; i++)
                        txt += updates[i] + "\n";
                    updates.length = 0;
    
                    txt += "---------";
                    // Walks the last min(5, logs.length) messages oldest first, e.g. curLogIndex 7
                    // with five slots filled gives i 2..6, read from slots 2, 3, 4, 0, 1.
                    for(int i = curLogIndex - Mathf.Min(MaxLogsInScreen, logs.length);
                        i < curLogIndex; i++)
                    {
                        txt += "\n" + logs[i % MaxLogsInScreen];
                    }
                    
                    gObj.guiText.text = txt;
                    
                isDirty = false;
                }
            }
            else if(!hide && gObj.guiText.text != string.Empty)
                gObj.guiText.text = string.Empty;
        }
    }

    public static void LogInternal(object msg)
    {
        // This does not check hide, so messages logged while the overlay is hidden still enter the
        // ring and show once it is unhidden.
        if(GameDebug.ShowDebugText && gObj != null && gObj.active)
        {
            logs[curLogIndex % MaxLogsInScreen] = msg;
            curLogIndex++;
            isDirty=true;
        }
    }
}
