/*
 * Enumerates four shapes, with implicit values from zero for Cube to three for Triangle.
 */
using UnityEngine;

namespace UnityAnalyticsHeatmap {
  public enum RenderShape
  {
    Cube,
    Arrow,
    Square,
    Triangle
  }
}
