// Stand-in for Prime31's MonoBehaviourGUI: a MonoBehaviour base for test screens that lays OnGUI buttons out in one or two columns with GUILayout.
using UnityEngine;

namespace Prime31
{
	public class MonoBehaviourGUI : MonoBehaviour
	{
		/// <summary>
		/// Opens the left column: a GUILayout area over the left half of the screen.
		/// </summary>
		protected void beginColumn()
		{
			GUILayout.BeginArea(new Rect(10f, 10f, Screen.width / 2f - 15f, Screen.height - 20f));
			GUILayout.BeginVertical();
		}

		/// <summary>
		/// Closes the open column; with hasSecondColumn the right column (the right half of the
		/// screen) opens, to be closed by endColumn().
		/// </summary>
		protected void endColumn(bool hasSecondColumn)
		{
			GUILayout.EndVertical();
			GUILayout.EndArea();
			if (hasSecondColumn)
			{
				GUILayout.BeginArea(new Rect(Screen.width / 2f + 5f, 10f, Screen.width / 2f - 15f, Screen.height - 20f));
				GUILayout.BeginVertical();
			}
		}

		protected void endColumn()
		{
			endColumn(false);
		}
	}
}
