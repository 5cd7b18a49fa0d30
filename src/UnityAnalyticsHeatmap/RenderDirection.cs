using UnityEngine;

namespace UnityAnalyticsHeatmap {
  /// Which direction to draw the mesh axis in.
  public enum RenderDirection
  {
    /// Draw the heatmap in the Y-Z-plane.
    YZ,
    /// Draw the heatmap in the X-Z-plane.
    XZ,
    /// Draw the heatmap in the X-Y-plane.
    XY,
  }

}
