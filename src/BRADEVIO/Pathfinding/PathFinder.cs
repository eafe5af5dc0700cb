using System.Collections.Generic;
using UnityEngine;

namespace BRADEVIO.Pathfinding
{
	/// <summary>
	///     A* search over the waypoints' neighbours.
	/// </summary>
	public static class PathFinder
	{
		/// <summary>
		///     The cheapest path from start to end (both included), or null when end cannot be reached.
		///     A step costs the distance between the waypoints times the cost of the one stepped on.
		/// </summary>
		public static List< Waypoint > GetPath( Waypoint start, Waypoint end )
		{
			List< Waypoint > open		= new List< Waypoint >() { start };
			HashSet< Waypoint > seen	= new HashSet< Waypoint >() { start };
			HashSet< Waypoint > closed	= new HashSet< Waypoint >();
			start.Reset();
			start.FScore = Distance( start, end );

			while( open.Count > 0 )
			{
				Waypoint current = open[0];
				foreach( Waypoint wp in open )
				{
					if( wp.CompareTo( current ) < 0 )
					{
						current = wp;
					}
				}
				if( current == end )
				{
					List< Waypoint > path = new List< Waypoint >();
					for( Waypoint wp = end; wp != null; wp = wp.PathParent )
					{
						path.Add( wp );
					}
					path.Reverse();
					return path;
				}
				open.Remove( current );
				closed.Add( current );

				foreach( Waypoint next in current.Neighbors )
				{
					if( next == null || !next.IsWalkable || closed.Contains( next ) )
					{
						continue;
					}
					float g		= current.GScore + Distance( current, next ) * next.Cost;
					bool isNew	= seen.Add( next );
					if( isNew )
					{
						next.Reset();
						open.Add( next );
					}
					else if( g >= next.GScore )
					{
						continue;
					}
					next.PathParent	= current;
					next.GScore		= g;
					next.FScore		= g + Distance( next, end );
				}
			}
			return null;
		}

		private static float Distance( Waypoint a, Waypoint b )
		{
			return Vector3.Distance( a.transform.position, b.transform.position );
		}
	}
}
