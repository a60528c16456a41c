// Stand-in for the NotificationCenter plug-in: a scene-owned message hub that delivers a named notification to every live observer through SendMessage.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Observers register for a notification name; PostNotification sends that name as a message to
/// each registered observer that still exists, with the Notification as the argument. The center
/// lives on its own GameObject in the scene, so a scene load drops it together with its
/// registrations and the next DefaultCenter call makes a fresh one.
/// </summary>
public class NotificationCenter : MonoBehaviour
{
	/// <summary>
	/// What an observer receives: who posted it, the name it was posted under and the optional
	/// data table (null when the poster gave none).
	/// </summary>
	public class Notification
	{
		public Component sender;
		public string name;
		public Hashtable data;

		public Notification(Component aSender, string aName)
		{
			sender = aSender;
			name = aName;
			data = null;
		}

		public Notification(Component aSender, string aName, Hashtable aData)
		{
			sender = aSender;
			name = aName;
			data = aData;
		}

		public override string ToString()
		{
			return "Notification " + name + " from " + (sender != null ? sender.ToString() : "null");
		}
	}

	static NotificationCenter defaultCenter;

	readonly Dictionary<string, List<Component>> observers = new Dictionary<string, List<Component>>();

	public static NotificationCenter DefaultCenter
	{
		get
		{
			if (defaultCenter == null)
			{
				GameObject go = new GameObject("Default Notification Center");
				defaultCenter = go.AddComponent<NotificationCenter>();
			}
			return defaultCenter;
		}
	}

	/// <summary>
	/// Registers observer for name; registering the same pair twice keeps one entry.
	/// </summary>
	public void AddObserver(Component observer, string name)
	{
		if (observer == null || string.IsNullOrEmpty(name))
		{
			Debug.Log("NotificationCenter: AddObserver needs an observer and a name");
			return;
		}
		List<Component> list;
		if (!observers.TryGetValue(name, out list))
		{
			list = new List<Component>();
			observers[name] = list;
		}
		if (!list.Contains(observer))
		{
			list.Add(observer);
		}
	}

	public void PostNotification(Component aSender, string aName)
	{
		PostNotification(new Notification(aSender, aName));
	}

	public void PostNotification(Component aSender, string aName, Hashtable aData)
	{
		PostNotification(new Notification(aSender, aName, aData));
	}

	/// <summary>
	/// Delivers to a snapshot of the observers, so observers added or removed by a handler take
	/// effect from the next post. Destroyed observers are dropped from the list.
	/// </summary>
	public void PostNotification(Notification aNotification)
	{
		if (aNotification == null || string.IsNullOrEmpty(aNotification.name))
		{
			Debug.Log("NotificationCenter: a notification needs a name");
			return;
		}
		List<Component> list;
		if (!observers.TryGetValue(aNotification.name, out list))
		{
			return;
		}
		Component[] snapshot = list.ToArray();
		bool sawDead = false;
		foreach (Component observer in snapshot)
		{
			if (observer == null)
			{
				sawDead = true;
				continue;
			}
			observer.SendMessage(aNotification.name, aNotification, SendMessageOptions.DontRequireReceiver);
		}
		if (sawDead)
		{
			list.RemoveAll(o => o == null);
		}
	}
}
