using UnityEngine;

namespace UnityAnalyticsHeatmap {
  /// A representation of the data needed to plot a single point on the heatmap.
  public struct HeatPoint
  {
		/// Position of the HeatPoint.
    public Vector3 position;
		/// Rotation of the HeatPoint.
    public Vector3 rotation;
		/// Density of the HeatPoint.
    public float density; // Density of Points Plotted. Values should be normalized between 0 and 1, and do not need to broken up into 256 levels like the shader.
		/// Time marker for temporal datasets. Setting this to 0 should default into static display.
    public float time;
  }
}
