// The player's `dump` of the editor helpers: the input group's fields, by key and label.
using System.Linq;
using System.Text;
using UnityEngine;

public static partial class Dump
{
	static void InputFields(StringBuilder sb)
	{
		KInputField[] fields = Object.FindObjectsOfType(typeof(KInputField)).Cast<KInputField>().ToArray();
		if (fields.Length > 0)
			sb.AppendLine("input fields: " + string.Join(", ", fields.Select(f => f.valueKey + " '" + f.label.text + "'")));
	}
}
