// Stand-in for BezierSolution: a walker that moves its object through the path's points over
// travelTime, then invokes onPathCompleted (which the prefab wires).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace BezierSolution
{
    public class BezierPoint : MonoBehaviour
    {
        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }
    }

    public class BezierWalkerWithTime : MonoBehaviour
    {
        public float travelTime = 5f;
        public UnityEvent onPathCompleted = new UnityEvent();

        float normalizedT;
        bool completed;

        /// <summary>Setting it below 1 lets onPathCompleted fire again at the next end.</summary>
        public float NormalizedT
        {
            get => normalizedT;
            set
            {
                normalizedT = value;
                if (value < 1)
                    completed = false;
            }
        }

        void Update()
        {
            normalizedT = travelTime > 0 ? Math.Min(1f, normalizedT + Time.deltaTime / travelTime) : 1f;
            var points = PathPoints();
            if (points.Count > 0)
                transform.position = PointAt(points, normalizedT);
            if (normalizedT >= 1 && !completed)
            {
                completed = true;
                onPathCompleted.Invoke();
            }
        }

        /// <summary>
        /// The path: the BezierPoints under the walker's parent (its siblings and their children),
        /// in hierarchy order, leaving out any under the walker itself.
        /// </summary>
        List<Vector3> PathPoints()
        {
            var points = new List<Vector3>();
            if (transform.parent == null)
                return points;
            foreach (var p in transform.parent.GetComponentsInChildren<BezierPoint>(true))
                if (!IsUnderWalker(p.transform))
                    points.Add(p.position);
            return points;
        }

        bool IsUnderWalker(Transform t)
        {
            for (; t != null; t = t.parent)
                if (t == transform)
                    return true;
            return false;
        }

        /// <summary>Equal shares of t for each straight stretch between consecutive points.</summary>
        static Vector3 PointAt(List<Vector3> points, float t)
        {
            if (points.Count == 1)
                return points[0];
            float s = t * (points.Count - 1);
            int i = Math.Min((int)s, points.Count - 2);
            return points[i] + (points[i + 1] - points[i]) * (s - i);
        }
    }
}
