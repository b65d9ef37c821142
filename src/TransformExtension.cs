/*
 * Extension helpers on Transform for building and resolving slash-separated hierarchy paths,
 * searching descendants by name or ancestors by component, and changing one axis of position,
 * rotation or scale at a time. GetPath and FindPath share the '/' separator, so a path from
 * GetPath can be resolved by FindPath once it is prefixed with '/'.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class TransformExtension {

	/// <summary>
	/// Walks up to the root, prepending each parent name, so C under B under A yields "A/B/C" with
	/// no leading slash.
	/// </summary>
	public static string GetPath( this Transform self ) {
		var stringBuilder = new StringBuilder();

		stringBuilder.Append( self.name );
		for ( var parent = self.parent ; parent != null ; parent = parent.parent ) {
			stringBuilder.Insert( 0, "/" );
			stringBuilder.Insert( 0, parent.name );
		}

		return stringBuilder.ToString();
	}

	public static Transform FindPath( this Transform self, string path ) {
		// Empty entries are dropped, so "a//b" equals "a/b" and a path made only of slashes
		// returns null.
		var descendantNames = new List<string>( path.Split( new[] { '/' }, System.StringSplitOptions.RemoveEmptyEntries ) );
		if ( descendantNames.Count == 0 ) {
			return null;
		}

		Transform descendant = null;
		// A leading slash resolves the first name against active root objects, taking the first
		// match; otherwise the walk starts at self.
		if ( path.StartsWith( "/" ) ) {
			var gameObjects = Object.FindObjectsOfType( typeof( GameObject ) ) as GameObject[];
			foreach ( var gameObject in gameObjects ) {
				if ( gameObject.transform.parent == null && gameObject.name == descendantNames[0] ) {
					descendantNames.RemoveAt( 0 );
					descendant = gameObject.transform;
					break;
				}
			}
		}
		else {
			descendant = self;
		}

		if ( descendant == null ) {
			return null;
		}

		foreach ( var name in descendantNames ) {
			// ".." climbs one level; climbing past a root, or a missing child, ends the walk with
			// null. For example, from Hand under Body/Arm, "../../Leg" goes to Arm, then Body,
			// then Body's child Leg.
			if ( name == ".." ) {
				descendant = descendant.parent;
			}
			else {
				descendant = descendant.FindChild( name );
			}
			if ( descendant == null ) {
				return null;
			}
		}

		return descendant;
	}

	public static Transform FindName( this Transform self, string name ) {
		// Checks direct children first, then recurses into each child in order, returning the
		// first hit of this depth-first search; self is never matched.
		var result = self.FindChild( name );
		if ( result == null ) {
			foreach ( Transform child in self ) {
				result = child.FindName( name );
				if ( result != null ) {
					break;
				}
			}
		}
		return result;
	}

	public static T FindParentComponent<T>( this Transform self ) where T : Component {
		// Starts at the parent, so a component on self is ignored.
		for ( var parent = self.parent ; parent != null ; parent = parent.parent ) {
			var result = parent.GetComponent<T>();
			if ( result != null ) {
				return result;
			}
		}

		return null;
	}

	public static void SetPositionX( this Transform self, float x ) {
		// position is a struct copy, so the axis is edited on a local copy and written back; the
		// same pattern holds for every setter below.
		var v = self.position;
		v.x = x;
		self.position = v;
	}
	public static void SetPositionY( this Transform self, float y ) {
		var v = self.position;
		v.y = y;
		self.position = v;
	}
	public static void SetPositionZ( this Transform self, float z ) {
		var v = self.position;
		v.z = z;
		self.position = v;
	}
	public static void SetLocalPositionX( this Transform self, float x ) {
		var v = self.localPosition;
		v.x = x;
		self.localPosition = v;
	}
	public static void SetLocalPositionY( this Transform self, float y ) {
		var v = self.localPosition;
		v.y = y;
		self.localPosition = v;
	}
	public static void SetLocalPositionZ( this Transform self, float z ) {
		var v = self.localPosition;
		v.z = z;
		self.localPosition = v;
	}

	/// <summary>
	/// Adds to the current world coordinate rather than replacing it.
	/// </summary>
	public static void AddPositionX( this Transform self, float x ) {
		var v = self.position;
		v.x += x;
		self.position = v;
	}
	public static void AddPositionY( this Transform self, float y ) {
		var v = self.position;
		v.y += y;
		self.position = v;
	}
	public static void AddPositionZ( this Transform self, float z ) {
		var v = self.position;
		v.z += z;
		self.position = v;
	}
	public static void AddLocalPositionX( this Transform self, float x ) {
		var v = self.localPosition;
		v.x += x;
		self.localPosition = v;
	}
	public static void AddLocalPositionY( this Transform self, float y ) {
		var v = self.localPosition;
		v.y += y;
		self.localPosition = v;
	}
	public static void AddLocalPositionZ( this Transform self, float z ) {
		var v = self.localPosition;
		v.z += z;
		self.localPosition = v;
	}

	public static void SetEulerAnglesX( this Transform self, float x ) {
		// Euler angles are read back from the stored rotation, so the untouched axes may come back
		// as different but equivalent values.
		var v = self.eulerAngles;
		v.x = x;
		self.eulerAngles = v;
	}
	public static void SetEulerAnglesY( this Transform self, float y ) {
		var v = self.eulerAngles;
		v.y = y;
		self.eulerAngles = v;
	}
	public static void SetEulerAnglesZ( this Transform self, float z ) {
		var v = self.eulerAngles;
		v.z = z;
		self.eulerAngles = v;
	}

	public static void AddEulerAnglesX( this Transform self, float x ) {
		var v = self.eulerAngles;
		v.x += x;
		self.eulerAngles = v;
	}
	public static void AddEulerAnglesY( this Transform self, float y ) {
		var v = self.eulerAngles;
		v.y += y;
		self.eulerAngles = v;
	}
	public static void AddEulerAnglesZ( this Transform self, float z ) {
		var v = self.eulerAngles;
		v.z += z;
		self.eulerAngles = v;
	}

	public static void SetLocalEulerAnglesX( this Transform self, float x ) {
		var v = self.localEulerAngles;
		v.x = x;
		self.localEulerAngles = v;
	}
	public static void SetLocalEulerAnglesY( this Transform self, float y ) {
		var v = self.localEulerAngles;
		v.y = y;
		self.localEulerAngles = v;
	}
	public static void SetLocalEulerAnglesZ( this Transform self, float z ) {
		var v = self.localEulerAngles;
		v.z = z;
		self.localEulerAngles = v;
	}

	public static void AddLocalEulerAnglesX( this Transform self, float x ) {
		var v = self.localEulerAngles;
		v.x += x;
		self.localEulerAngles = v;
	}
	public static void AddLocalEulerAnglesY( this Transform self, float y ) {
		var v = self.localEulerAngles;
		v.y += y;
		self.localEulerAngles = v;
	}
	public static void AddLocalEulerAnglesZ( this Transform self, float z ) {
		var v = self.localEulerAngles;
		v.z += z;
		self.localEulerAngles = v;
	}

	/// <summary>
	/// Local scale only; the world-space lossyScale is read-only.
	/// </summary>
	public static void SetLocalScaleX( this Transform self, float x ) {
		var v = self.localScale;
		v.x = x;
		self.localScale = v;
	}
	public static void SetLocalScaleY( this Transform self, float y ) {
		var v = self.localScale;
		v.y = y;
		self.localScale = v;
	}
	public static void SetLocalScaleZ( this Transform self, float z ) {
		var v = self.localScale;
		v.z = z;
		self.localScale = v;
	}
}
