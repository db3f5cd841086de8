/*
 * Displays a received amount in a TextMeshPro label, with a plus sign prepended.
 */
using UnityEngine;
using TMPro;
using VRMeeting.Menu;


namespace VRMeeting.NoneVR.UICanvas
{
	public class UserProfile2DAmountView : MenuView
	{
		[SerializeField]
		private TextMeshProUGUI amountTextUGUI;

		public void ChangeLanguage()
		{

		}

		public void SetAmount(string data)
		{
			// Prepends a plus to the text unchanged; for example, "30" becomes "+30".
			this.amountTextUGUI.text = "+" + data;
		}
	}
}
