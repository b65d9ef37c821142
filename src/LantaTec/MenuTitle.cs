/*
 * Holds a menu title given as fixed text, or else fetched through textType and textID.
 */
using UnityEngine;

namespace LantaTec{
	[System.Serializable]
	public class MenuTitle {
		
		//forced text
		public string text;
		
		//textdb text
		public string textType;
		public int textID;
		
		public MenuTitle (string _text){
			text = _text;
		}
		
		public string Text{
			get {
				// Null or empty text falls back to the lookup.
				if(string.IsNullOrEmpty(text)){
					return DrariLia.TextData.GetText(textType, textID);
				}
				return text;
			}
		}
	}
}
