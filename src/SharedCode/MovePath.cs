using System;
using System.Collections;
using UnityEngine;

namespace SharedCode
{
    /// <summary>
    /// Flies an object along one of several paths of points at a steady speed; a path's index is
    /// the tour it leads to.
    /// </summary>
    public class MovePath : MonoBehaviour
    {
        [Serializable]
        public class Path
        {
            public Transform[] points;
        }

        public Transform movingObject;
        public Path[] paths;
        /// <summary>
        /// Units per second along every path.
        /// </summary>
        public float speed = 10.0f;

        public bool isActive { get; private set; }

        public void StartMovement(int pathIndex)
        {
            StopAllCoroutines();
            StartCoroutine(Move(paths[pathIndex]));
        }

        IEnumerator Move(Path path)
        {
            isActive = true;
            // Each point is reached exactly before heading on to the next; the last one ends the
            // flight.
            foreach (Transform point in path.points)
            {
                while (movingObject.position != point.position)
                {
                    Vector3 toPoint = point.position - movingObject.position;
                    float step = speed * Time.deltaTime;
                    movingObject.position = toPoint.magnitude <= step ? point.position : movingObject.position + toPoint.normalized * step;
                    yield return null;
                }
            }
            isActive = false;
        }
    }
}
