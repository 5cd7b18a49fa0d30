/*
 * Declares an interface whose two parameterless methods turn analytics on and off.
 */
using UnityEngine;

namespace UnityAnalyticsHeatmap 
{
  public interface IAnalyticsDispatcher 
  {
    void EnableAnalytics ();
    void DisableAnalytics();
  }
}
