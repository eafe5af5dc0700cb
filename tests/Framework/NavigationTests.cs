/*
 * Builds NavMesh2D floors, bakes them and checks the paths, waypoints and point-index wrapping
 * that result. UFloor reshapes the default three-point outline into a U whose arms are joined by a
 * bottom strip, so paths between the arms must pass around the notch. Editing any point clears the
 * bake, and an unbaked floor gives no path.
 */
using System.Collections.Generic;
using BRADEVIO.Navigation;
using BRADEVIO.Pathfinding;
using UnityEngine;
using Xunit;

namespace Tests.Framework
{
    public class NavigationTests : EngineTest
    {
        /// <summary>A U-shaped floor, counter-clockwise, edited from the default triangle as the editor does; its points are world points, wherever its object stands.</summary>
        static NavMesh2D UFloor()
        {
            NavMesh2D floor = new GameObject("Floor").AddComponent<NavMesh2D>();
            floor.transform.position = new Vector3(3, -2, 0);
            Vector2[] u = { new Vector2(0, 0), new Vector2(6, 0), new Vector2(6, 4), new Vector2(4, 4), new Vector2(4, 1), new Vector2(2, 1), new Vector2(2, 4), new Vector2(0, 4) };
            // The outline starts with three points, so those are moved and the other five are
            // inserted at their own index, which appends them in order.
            for (int i = 0; i < 3; i++)
            {
                floor.SetPoint(i, u[i]);
            }
            for (int i = 3; i < u.Length; i++)
            {
                floor.AddPoint(i, u[i]);
            }
            floor.Bake();
            return floor;
        }

        static void AssertPath(List<Vector2> path, params Vector2[] expected)
        {
            Assert.NotNull(path);
            Assert.Equal(expected.Length, path.Count);
            for (int i = 0; i < expected.Length; i++)
            {
                Assert.True(Vector2.Distance(expected[i], path[i]) < 0.001f, "point " + i + ": " + path[i]);
            }
        }

        [Fact]
        public void PathsGoAroundTheFloorsCornersThroughItsWaypoints()
        {
            NavMesh2D floor = UFloor();
            Assert.True(floor.IsBaked);

            // The two concave corners of the U get waypoints.
            List<Vector2> waypoints = new List<Waypoint>(floor.GetComponentsInChildren<Waypoint>()).ConvertAll(w => (Vector2)w.transform.position);
            // (4, 1) and (2, 1) are the inner corners of the notch, and they are the only
            // waypoints.
            Assert.Equal(new[] { new Vector2(4, 1), new Vector2(2, 1) }, waypoints);

            // A path from the left arm to the right arm goes down around both corners.
            AssertPath(floor.GetPath(new Vector2(1, 3), new Vector2(5, 3)), new Vector2(1, 3), new Vector2(2, 1), new Vector2(4, 1), new Vector2(5, 3));
        }

        [Fact]
        public void PathsAreStraightInSightAndStartFromTheFloorsClosestPoint()
        {
            NavMesh2D floor = UFloor();

            // (1.5, 0.5) is in sight of (1, 3), so the path holds only the two end points.
            AssertPath(floor.GetPath(new Vector2(1, 3), new Vector2(1.5f, 0.5f)), new Vector2(1, 3), new Vector2(1.5f, 0.5f));
            Step();
            // (-2, 3) lies off the floor, so the path starts from its closest floor point, (0, 3).
            AssertPath(floor.GetPath(new Vector2(-2, 3), new Vector2(1, 0.5f)), new Vector2(0, 3), new Vector2(1, 0.5f));
            Step();
            // The target (3, -2) lies below the floor and becomes (3, 0) on the bottom edge; the
            // straight line to it would cut through the notch, so the path turns at (2, 1).
            AssertPath(floor.GetPath(new Vector2(1, 3), new Vector2(3, -2)), new Vector2(1, 3), new Vector2(2, 1), new Vector2(3, 0));

            // Moving a point clears the bake, and an unbaked floor returns null instead of a path.
            floor.SetPoint(0, new Vector2(0, -1));
            Assert.False(floor.IsBaked);
            Assert.Null(floor.GetPath(new Vector2(1, 3), new Vector2(3, 0.5f)));
        }

        [Fact]
        public void PointIndicesWrapAroundTheOutline()
        {
            NavMesh2D floor = new GameObject("Floor").AddComponent<NavMesh2D>();
            floor.Bake();

            // The default outline is (0, 1), (-1, 0), (1, 0), so -1 reads the last point and 3
            // wraps to the first.
            Assert.Equal(new Vector2(1, 0), floor.GetPoint(-1));
            Assert.Equal(new Vector2(0, 1), floor.GetPoint(3));
            floor.SetPoint(-1, new Vector2(2, 0));
            Assert.False(floor.IsBaked);
            Assert.Equal(new Vector2(2, 0), floor.GetPoint(2));
            // Adding at 1 inserts before the old point 1 and makes four points; removing at -1
            // takes out the last, (2, 0), which leaves (-1, 0) last.
            floor.AddPoint(1, new Vector2(-1, 1));
            Assert.Equal(new Vector2(-1, 1), floor.GetPoint(1));
            floor.RemovePoint(-1);
            Assert.Equal(3, floor.PointCount);
            Assert.Equal(new Vector2(-1, 0), floor.GetPoint(-1));
        }
    }
}
