// The player's `dump` of the sound: the global volume, the Music category's, and what plays.
using System.Linq;
using System.Text;
using UnityEngine;

public static partial class Dump
{
	static void Effects(StringBuilder sb)
	{
		if (EffectManager.Instance == null) return;
		sb.AppendLine("sound: volume " + AudioController.GetGlobalVolume().ToString("0.00") + ", music category " + AudioController.GetCategory("Music").Volume.ToString("0.##")
			+ ", playing [" + string.Join(", ", AudioController.GetPlayingAudioObjects(true).Select(a => a.audioID + (a.loop ? " (loop)" : ""))) + "]");
	}
}
