// Stand-in for the Mr1 path plug-in: named paths of points, and FollowPath, which moves a transform
// along the named path at the given speed, looping forward.
using System.Collections.Generic;
using UnityEngine;

namespace Mr1
{
    public enum FollowType { Loop }
    public enum FollowDirection { Forward }

    public class PathData
    {
        internal static readonly Dictionary<string, PathData> paths = new Dictionary<string, PathData>();
        public string pathName;
        public List<Vector3> linePoints;

        /// <summary>Makes the path and registers it under its name.</summary>
        public PathData(string pathName, params Vector3[] points)
        {
            this.pathName = pathName;
            linePoints = new List<Vector3>(points);
            paths[pathName] = this;
        }
    }

    public static class PathFollowing
    {
        public static void FollowPath(this Transform transform, string pathName, float speed, FollowType followType, FollowDirection followDirection)
        {
            PathFollower follower = transform.gameObject.AddComponent<PathFollower>();
            follower.path = PathData.paths[pathName];
            follower.speed = speed;
        }
    }

    public class PathFollower : MonoBehaviour
    {
        public PathData path;
        public float speed;
        int next;

        void Update()
        {
            transform.position = Vector3.MoveTowards(transform.position, path.linePoints[next], speed * Time.deltaTime);
            if (transform.position == path.linePoints[next]) next = (next + 1) % path.linePoints.Count;
        }
    }
}
