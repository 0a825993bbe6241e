/*
 * Gives each data panel a static per-type singleton and shared logging. Awake stores the instance
 * in PanelData<T>.i, and Start runs UpdateData before marking the type Ready.
 */
using UnityEngine;

public abstract class PanelBase : MonoBehaviour
{
  public bool Logging = true;

  public void LogWarning(string Message) { LogWarning(this, Message); }
  public void LogWarning(object Source, string Message)
  {
    if (Logging || (DataGame.Ready && DataGame.i.LogAll))
      Debug.LogWarning(string.Format("[{0}]<{1}>:{2}", System.DateTime.Now.ToLongTimeString(), Source is string ? Source : Source.GetType().Name, Message));
  }

  public void LogError(string Message) { LogError(this, Message); }
  public void LogError(object Source, string Message)
  {
    if (Logging || (DataGame.Ready && DataGame.i.LogAll))
      Debug.LogError(string.Format("[{0}]<{1}>:{2}", System.DateTime.Now.ToLongTimeString(), Source is string ? Source : Source.GetType().Name, Message));
  }

  public void Log(string Message) { Log(this, Message); }
  /// <summary>
  /// Logs when this panel's Logging is on or the game-wide LogAll is set, in the format
  /// "[time]&lt;source&gt;:message". A string source is printed as is; any other source prints its
  /// type name.
  /// </summary>
  public void Log(object Source, string Message)
  {
    if (Logging || (DataGame.Ready && DataGame.i.LogAll))
      Debug.Log(string.Format("[{0}]<{1}>:{2}", System.DateTime.Now.ToLongTimeString(), Source is string ? Source : Source.GetType().Name, Message));
  }
  public void Log(object Source, object Message)
  {
    if (Logging || (DataGame.Ready && DataGame.i.LogAll))
      Debug.Log(string.Format("[{0}]<{1}>:{2}", System.DateTime.Now.ToLongTimeString(), Source is string ? Source : Source.GetType().Name, Message));
  }
}

public class PanelData<T> : PanelBase where T : MonoBehaviour
{
  /// <summary>
  /// Each closed type such as PanelData&lt;DataStage&gt; has its own i and Ready; a later Awake of
  /// the same type replaces i.
  /// </summary>
  public static T i;
  public static bool Ready = false;

  public virtual void UpdateData()
  {
    Log("No data to manage");
  }

  void Awake()
  {
    PanelData<T>.i = this as T;
    Log("Singleton created");
  }

  public virtual void Start()
  {
    UpdateData();
    PanelData<T>.Ready = true;
    Log("Data panel ready");
  }
}
