/*
 * Extension helpers on GameObject for recursive layer setting, component lookup that includes
 * inactive descendants, and activation toggles.
 */
using UnityEngine;

public static class GameObjectExtension {
	/// <summary>
	/// Recurses depth-first so every descendant, not just direct children, gets the layer.
	/// </summary>
	public static void SetLayer( this GameObject self, int layer ) {
		self.layer = layer;
		foreach ( Transform child in self.transform ) {
			SetLayer( child.gameObject, layer );
		}
	}
	public static T FindComponent<T>( this GameObject self ) where T : Component {
		T[] components = self.GetComponentsInChildren<T>( true );
		// Returns the first match, which may be on self, or null when none exist.
		if ( components.Length > 0 ) {
			return components[0];
		}
		return null;
	}
	public static T[] FindComponents<T>( this GameObject self ) where T : Component {
		return self.GetComponentsInChildren<T>( true );
	}
	public static void SetActiveEndOfFrame( this GameObject self, bool value ) {
		if ( value ) {
			self.SetActive( true );
		}
		else {
			InactiveEndOfFrame.Begin( self );
		}
	}
	public static void SafeActive( this GameObject self, bool flag ) {
		if ( self != null ) {
			self.SetActive( flag );
		}
	}
}
