/*
 * Builds and splits the text format for network messages: a name, then a colon and parameters
 * joined by semicolons. Array values inside one parameter are joined by commas, so they don't
 * clash with the parameter separator.
 */
using System;

namespace BRADEVIO.Network
{
	public static class NetworkMessageTools
	{
		public static string BuildMessage( string name, params object[] parameters )
		{
			string message = name;

			// With no parameters the name goes out bare, with no colon; e.g. BuildMessage("ping")
			// gives "ping", while BuildMessage("move", 3, 4) gives "move:3;4".
			if( parameters.Length == 0 )
			{
				return message;
			}
			
			message += ":";
			
			for( int i = 0; i < parameters.Length; i++ )
			{
				message += parameters[i].ToString();

				if( i < parameters.Length - 1 )
				{
					message += ";";
				}
			}
			return message;
		}

		/// <summary>
		/// The ':' and ';' passed here must match the separators that BuildMessage writes.
		/// </summary>
		public static Command GetCommand( string netMessage )
		{
			return new Command( netMessage, ':', ';' );
		}

		public static string ArrayToString<T>( T[] parameterArray )
		{
			string parameterString			= "";

			for( int i = 0; i < parameterArray.Length; i++ )
			{
				parameterString				+= parameterArray[i].ToString();
				if( i < parameterArray.Length - 1 )
				{
					parameterString			+= ",";
				}
			}
			return parameterString;
		}
		public static string ArrayToString<T>( System.Collections.Generic.List<T> parameterArray )
		{
			string parameterString			= "";

			for( int i = 0; i < parameterArray.Count; i++ )
			{
				parameterString				+= parameterArray[i].ToString();
				if( i < parameterArray.Count - 1 )
				{
					parameterString			+= ",";
				}
			}
			return parameterString;
		}
        
		/// <summary>
		/// Reverses ArrayToString and ToStringArray, but every item comes back as a string; an
		/// empty input yields a one-element array holding an empty string.
		/// </summary>
		public static string[] StringToArray( string array )
		{
			return array.Split( ',' );
		}
		
		public static string ToStringArray( params object[] arrayObjs )
		{
			string str = "";
			for( int i = 0; i < arrayObjs.Length; i++ )
			{
				str += arrayObjs[i].ToString();
				if( i != arrayObjs.Length - 1 )
				{
					str += ",";
				}
			}
			return str;
		}
	}
}
