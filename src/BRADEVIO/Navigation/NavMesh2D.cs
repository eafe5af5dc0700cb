using System;
using System.Collections.Generic;
using UnityEngine;
using BRADEVIO.Pathfinding;

namespace BRADEVIO.Navigation
{
	/// <summary>
	/// Walkable area is the polygon through the vertices, in order. Bake puts a Waypoint child at
	/// each concave vertex and links every pair that can see each other; GetPath searches that
	/// graph.
	/// </summary>
	public class NavMesh2D : MonoBehaviour
	{
		[SerializeField] private bool debug;

		[SerializeField, HideInInspector] private bool				baked;
		/// <summary>
		/// Starts as the triangle (0,1), (-1,0), (1,0), which is counter-clockwise and has no
		/// concave vertex, so it bakes to no waypoints.
		/// </summary>
		[SerializeField, HideInInspector] private List< Vector2 >	vertices = new List< Vector2 >()
		{ new Vector2( 0f, 1f ), new Vector2( -1f, 0f ), new Vector2( 1f, 0f ) };
		[SerializeField, HideInInspector] private List< Waypoint > waypoints;

		private List< Vector2 >									lastPath;

        public bool IsBaked
        {
			get { return baked; }
        }

		public Vector2 GetPoint( int i )
		{
			// Neighbor code passes i+1 and i-1 through WrapIndex, so the first and last vertex
			// close the polygon.
			return vertices[MathTools.WrapIndex( i, vertices.Count )];
		}
		public void SetPoint( int i, Vector2 point )
		{
			vertices[MathTools.WrapIndex( i, vertices.Count )] = point;
			// Bake returns early while baked is set, so every shape change must clear it or old
			// waypoints would stay in use.
			baked = false;
		}
		public void RemovePoint( int i )
		{
			vertices.RemoveAt( MathTools.WrapIndex( i, vertices.Count ) );
			baked = false;
		}
		public void AddPoint( int i, Vector2 point )
		{
			// Unlike the other accessors, i is not wrapped here; it must be in 0..PointCount.
			vertices.Insert( i, point );
			baked = false;
		}

		public int PointCount { get { return vertices.Count; } }

		private void Awake()
		{
			if( !baked )
			{
				Debug.LogWarning( "NavMesh2D is not baked, please bake it on the editor before using it" );
			}
		}

		public void Clear()
		{
			if( waypoints != null && waypoints.Count > 0 )
			{ 
				// Clear the Waypoint gameObjects created from this component
				foreach( Waypoint wp in waypoints )
				{
					// Removes the children now rather than at frame end, so a Bake that follows
					// does not see them.
					DestroyImmediate( wp.gameObject );
				}
				waypoints.Clear();
			}
			baked = false;
		}

		public void Bake()
		{
			// Avoid unnecessary calls
			if( baked )
			{
				return;
			}
			
			// Also clears baked, which the early return above has already checked.
			Clear();
			// Evaluate each vertex returning the potentially concave ones
			for( int i = 0; i < vertices.Count; i++ )
			{
				// If the vertex is concave create a waypoint
				if( IsVertexConcave( i ) )
				{
					Waypoint wp		= new GameObject( "Waypoint" + i ).AddComponent< Waypoint >();
					wp.transform.SetParent( transform );
                    wp.transform.position = vertices[i];
					waypoints.Add( wp );
				}
			}
			// Fill the created waypoint neighbors
			foreach( Waypoint wp in waypoints )
			{
				// A waypoint is also tested against itself; identical points are always in sight,
				// so each lists itself as a neighbor.
				foreach( Waypoint wp2 in waypoints )
				{
					if( InLineOfSight( wp.transform.position, wp2.transform.position ) )
					{
						wp.Neighbors.Add( wp2 );
					}
				}
			}
			baked			= true;
		}

		// Check if a line between 2 points is outside the polygon
		private bool InLineOfSight( Vector2 start, Vector2 end )
		{
			//Edge cases
			if( (start - end).magnitude < Mathf.Epsilon )
			{
				return true;
			}
			// Points on or within tolerance of an edge count as inside here.
			if( !PointInsideMesh( start ) || !PointInsideMesh( end ) )
			{
				return false;
			}

			// A squared distance, so ends within about 0.032 units of an edge do not block.
			float tolerance = 0.001f;

			//Compares for every segment in the polygon to see if any is crossed by the line
			//To do this we also exclude the vertex that is common
			for( int i = 0; i < vertices.Count; i++ )
			{
				Vector2 point1 = vertices[MathTools.WrapIndex( i, vertices.Count )];
				Vector2 point2 = vertices[MathTools.WrapIndex( i + 1, vertices.Count )];

				if( MathTools.LineSegmentCross( start, end, point1, point2 ) )
				{
					// A crossing counts only when both ends are off that edge, so a segment that
					// starts or ends on a vertex or edge is not blocked by it.
					if( MathTools.SqrDistanceToSegment( start, point1, point2 ) > tolerance &&
					    MathTools.SqrDistanceToSegment( end, point1, point2 ) > tolerance )
					{
						//We had an intersection! line is not in the polygon
						return false;
					}
				}
			}

			// miramos si pasa por el mediopunto
			var midPoint = (start + end) / 2;
			// Catches segments that cross no edge but lie outside, such as a chord across a
			// concave notch between two vertices.
			return PointInsideMesh( midPoint );
		}

		/// <summary>
		/// Returns true if the point is inside the polygon
		/// </summary>
		private bool PointInsideMesh( Vector2 point, bool toleranceOutside = true )
		{
			// If point is close to any of the vertices then it's automatically in the polygon
			Vector2 p1			= vertices[vertices.Count - 1];
			// Seeding with the last vertex makes the first pass test the closing edge.
			float p1d			= (p1 - point).sqrMagnitude;

			// Initial polygon could be CW or CCW, start at any edge and turn it around
			bool inPoly			= false;

			float tolerancia	= 0.001f;
			foreach( Vector2 p2 in vertices )
			{
				// (d1+d2)² - L² is never below zero and is near zero only when the point lies on
				// the edge. Example: edge of length 2, point at its middle: d1=d2=1, (1+1)² - 4 =
				// 0.
				float p2d = (p2 - point).sqrMagnitude;

				// Calculate distance from the edge to the point 
				// using law of cosines to derive the sinus
				if( p1d + p2d + 2*Mathf.Sqrt( p1d*p2d ) - (p2-p1).sqrMagnitude < tolerancia )
				{
					// Points on the boundary return the flag; the default treats them as inside.
					return toleranceOutside;
				}

				Vector2 v1, v2;
				// Ordering the ends by x makes the test independent of winding.
				if( p2.x > p1.x )
				{
					v1 = p1;
					v2 = p2;
				}
				else
				{
					v1 = p2;
					v2 = p1;
				}

				// Check if point is in polygon
				if( v1.x < point.x && point.x <= v2.x && (point.y - v1.y) * (v2.x - v1.x) < (v2.y - v1.y) * (point.x - v1.x) )
				{
					// The half-open range v1.x < x <= v2.x counts a shared vertex once; vertical
					// edges never toggle.
					inPoly = !inPoly;
				}
				
				p1  = p2;
				p1d = p2d;
			}
			return inPoly;
		}

		//https://gamedev.stackexchange.com/questions/44484/how-do-i-calculate-the-closest-point-on-a-polygon-to-a-point-inside-it
		//find closest point around the edges and return it
		private Vector2 GetClosestPoint( Vector2 outsidePoint )
		{
			// Needs at least one vertex; with none, i1 stays -1.
			int i1		= -1;
			int i2		= -1;
			float dist	= Mathf.Infinity;

            for( int i = 0; i < vertices.Count; i++ )
			{
				int j	= MathTools.WrapIndex( (i + 1), vertices.Count );
				float newDist = MathTools.SqrDistanceToSegment( outsidePoint, vertices[i], vertices[j] );

				if( newDist < dist )
				{
					dist	= newDist;
					i1		= i;
					i2		= j;
				}
			}

			// Find normal projection closest point
			Vector2 a	= vertices[i1];
			Vector2 v	= vertices[i2] - a;
			float vv	= Vector2.Dot( v, v );
			// Projection onto the nearest edge, clamped to its ends. Example: a=(0,0), v=(2,0),
			// point (3,1): t=1.5, clamped to 1, giving (2,0).
			float t		= Mathf.Clamp01( ((outsidePoint.x - a.x) * v.x + (outsidePoint.y - a.y) * v.y) / vv );
			
			return new Vector2( a.x + t * v.x, a.y + t * v.y );
		}

		public List< Vector2 > GetPath( Vector2 start, Vector2 end )
		{
			if( !baked )
			{
				Debug.LogWarning( "NavMesh2D not baked, please bake it in the Editor before using it" );
				// Callers get null, not an empty list, when unbaked.
				return null;
			}

			List< Vector2 > vertexPath = null;

			// Check the start and end of the path, if they are outside
			// use the closest point to the edges
			if( !PointInsideMesh( start, true ) )
			{
				start	= GetClosestPoint( start );
			}
			if( !PointInsideMesh( end, true ) )
			{
				end		= GetClosestPoint( end );
			}

			// if the 2 points have a clear view between them is faster to
			// just return them and not to process the waypoints
			if( InLineOfSight( start, end ) )
			{
				// Debug data
				lastPath = new List< Vector2 >()
				{ start, end };

				// Direct sight needs no waypoints, so no temporary objects are made.
				return lastPath;
			}

			// Now we create 2 waypoints to try to insert them into the mesh
			// This point is transient so it is disposed after every path calculation
			DisposableWaypoint startPoint	= UnityTools.Instantiate< DisposableWaypoint >( start, transform );
			DisposableWaypoint endPoint		= UnityTools.Instantiate< DisposableWaypoint >( end, transform );

			// Evaluate each waypoint to see if it's line of sight from start and end
			// if so insert it in the temporal path finding waypoint list.
			foreach( Waypoint wp in waypoints )
			{
				// If in line of sight from start add to the Starting waypoint Neighbors
				// and the diferent waypoints from line of sight add to the temporal list to search for path
				if( InLineOfSight( start, wp.transform.position ) )
				{
					startPoint.Neighbors.Add( wp );
					// Links go both ways, so the baked waypoints gain these temporary neighbors
					// too.
					wp.Neighbors.Add( startPoint );
				}
				if( InLineOfSight( end, wp.transform.position ) )
				{
					endPoint.Neighbors.Add( wp );
					wp.Neighbors.Add( endPoint );
				}
			}

			// Find the path, by default it should use standard euclidean distances, this works for nongeographical stuff
			var waypointPath = PathFinder.GetPath( startPoint, endPoint );

			// A null search result makes this method return null.
			if( waypointPath != null )
			{
				vertexPath = new List< Vector2 >();
				for( int i = 0; i < waypointPath.Count; i++ )
				{
					vertexPath.Add( waypointPath[i].transform.position );
				}
                // Debug data
                if (debug)
				    lastPath		= vertexPath;
			}

			// destroy Gameobjects
			if( !debug )
			{
				// With debug on, the temporary waypoints stay in the scene for inspection.
				Destroy( startPoint.gameObject );
				Destroy( endPoint.gameObject );
			}
			return vertexPath;
		}

		// https://stackoverflow.com/questions/471962/how-do-i-determine-if-a-polygon-is-complex-convex-nonconvex
		private bool IsVertexConcave( int vertex )
		{
			Vector2	current	= vertices[vertex];
			Vector2	next	= vertices[MathTools.WrapIndex( vertex + 1, vertices.Count )];
			Vector2	prev	= vertices[MathTools.WrapIndex( vertex - 1, vertices.Count )];

			// cross product compares the 2 vectors direction of rotation
			Vector2 dif1	= (current - prev);
			Vector2 dif2	= (next - current);
			// Negative means a right turn. With counter-clockwise vertices that is a concave
			// corner; with clockwise order the convex ones are picked instead.
			return (dif1.x * dif2.y - dif1.y * dif2.x) < 0;
		}

		private void OnDrawGizmos()
		{
            if (!debug) return;
			// Cannot render with less than 3 vertex
			if( vertices.Count < 3 )
			{
				return;
			}

			// Draw the polygon
			Gizmos.color = Color.green;
			for( int i = 0; i < vertices.Count; i++ )
			{
				Gizmos.DrawLine( vertices[i],
					vertices[MathTools.WrapIndex( i + 1, vertices.Count )] );
			}

			// Draw last path generated as part of the debug data
			if( lastPath != null )
			{
				Gizmos.color = Color.blue;
				// Needs two points per segment, so a single point draws nothing.
				for( int i = 0; i < lastPath.Count - 1; i++ )
				{
					Gizmos.DrawLine( lastPath[i],
						lastPath[i + 1] );
				}
			}
		}
	}
}
