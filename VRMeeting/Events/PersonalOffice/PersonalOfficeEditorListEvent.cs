/*
 * Message carrying a list of string and bool tuples.
 */
using System.Collections.Generic;
using System;

namespace VRMeeting.Events.PersonalOffice
{
	public class PersonalOfficeEditorListEvent
	{
		/// <summary>
		/// Field initializers run before the constructor body, so this empty list is always
		/// replaced by the argument; a null argument leaves the field null.
		/// </summary>
		public List<Tuple<string, bool>> editorList = new List<Tuple<string, bool>>();
		public PersonalOfficeEditorListEvent(List<Tuple<string, bool>> editorList)
		{
			this.editorList = editorList;
		}
	}
}
