using UnityEngine;
using System.Collections.Generic;
using System.Text;

namespace PRIDETIX.Common.Utility
{
	/// <summary>
	/// Static helper; settings must be assigned before Log runs in the editor.
	/// </summary>
	public class Logster
	{

		/// <summary>
		/// Settings for the Logster
		/// </summary>
		[System.Serializable]
		public class LogsterSettings 
		{
			/// <summary>
			/// Bool to show all tagged debug messages
			/// </summary>
			public bool showAll;
			
			/// <summary>
			/// Bool to show debug messages with no tag specified
			/// </summary>
			public bool showUntagged;

			/// <summary>
			/// Bool to display actual tag name 
			/// </summary>
			public bool displayTags;

			/// <summary>
			/// List of tags to build 
			/// </summary>
			public List<LogsterTag> tags;
			
			[System.Serializable]
			public class LogsterTag
			{
				/// <summary>
				/// Tag string
				/// </summary>
				public string tag;
				/// <summary>
				/// Is this tag enabled?
				/// </summary>
				public bool enabled;
				/// <summary>
				/// Html color, set to black by default
				/// </summary>
				public Color tagColor;
				
				/// <summary>
				/// Constructor to create default tag
				/// </summary>
				public LogsterTag(){
					// An empty tag matches untagged calls, so its colour is used for them.
					tag = "";
					enabled = true;
					tagColor = Color.black;
				}
			}

			/// <summary>
			/// Constructor to set default settings
			/// </summary>
			public LogsterSettings(){
				showAll = false;
				showUntagged = true;
				displayTags = true;
				tags = new List<LogsterTag>();
			}
		}

		/// <summary>
		/// Settings object, can be accessed by dynamically by code
		/// </summary>
		public static LogsterSettings settings;

		/// <summary>
		/// Serializes the tag list.
		/// </summary>
		/// <returns>The tag list.</returns>
		/// <param name="tagList">Tag list.</param>
		public static string SerializeTagList(List<string> tagList)
		{
			StringBuilder stringBuilder = new StringBuilder ();
			// Newline goes between entries only, so ["a","b"] gives "a\nb" and an empty list gives
			// "".
			for (int i=0; i<tagList.Count; i++) {
				if (i > 0) {
					stringBuilder.Append ("\n");
				}
				stringBuilder.Append (tagList [i]);
			}
			return stringBuilder.ToString ();
		}

		public static List<string> DeserializeTagList(string data)
		{
			// Inverse of SerializeTagList only for tags without a newline; an empty string gives a
			// list holding one empty tag, not an empty list.
			return new List<string>(data.Split ('\n'));
		}

		/// <summary>
		/// Debug log with null tag
		/// </summary>
		public static void Log(object text){
			// An empty tag counts as untagged, so showUntagged decides whether this is shown.
			Log ("", text);
		}

		/// <summary>
		/// Debug log with tag specified
		/// </summary>
		public static void Log(string tag, object text){
			//only debug in Unity Editor by default
			if (!Application.isEditor) {
				// Outside the editor this returns before settings is read, so an unset settings
				// object only throws inside the editor.
				return;
			}
			
			bool showMessage = false;
			string tagHtmlColor = "000000";
			
			//check to see if we want to show this message
			if (settings.showAll) {
				//show all by default
				showMessage = true;
			} else {
				//get tag setting obect
				if(string.IsNullOrEmpty(tag) && settings.showUntagged){
					//show untagged
					showMessage = true;
				}else if(settings.tags.Find(x => x.tag == tag) != null && settings.tags.Find(x => x.tag == tag).enabled){
					//get the tag object from the list
					showMessage = true;
				}
			}
			
			//we found the tag in the config, get its details
			if (showMessage) {
				// Looked up again even when shown through showAll or as untagged, so a configured
				// tag keeps its colour in every case; if several entries share a tag, Find returns
				// the first.
				LogsterSettings.LogsterTag foundTag = settings.tags.Find(x => x.tag == tag);
				if (foundTag != null) {
					showMessage = true;
					tagHtmlColor = ColorUtility.ToHtmlStringRGB (foundTag.tagColor);
				}

				//build out debug string
				StringBuilder debugTextBuilder = new StringBuilder();
				// Untagged messages never get a prefix, and tags not in the list keep the fallback
				// colour 000000.
				if(settings.displayTags && !string.IsNullOrEmpty(tag)){
					debugTextBuilder.Append ("<color=#");
					debugTextBuilder.Append (tagHtmlColor);
					debugTextBuilder.Append (">[");
					debugTextBuilder.Append (tag);
					debugTextBuilder.Append ("]</color> ");
				}
				// A null text throws here, after the show check.
				debugTextBuilder.Append (text.ToString());

				//output debug string
				Debug.Log (debugTextBuilder.ToString ());
			}

		}



	}

}
