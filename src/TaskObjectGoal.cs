/*
 * Completes when listed objects enter this object's trigger: goalType 0 needs every object, and
 * goalType 1 needs any single one. Initialize, called from Start, copies objects into a pending
 * list, and each object counts once as it moves from pending to goaledObjects. WriteXmlData and
 * ReadXmlData save and restore the local position and rotation of each non-null object in list
 * order. toolsUsed counts tool-count notifications since the object was last enabled or
 * initialized.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System;

public class TaskObjectGoal : TaskBase {
	
	public List<GameObject> objects;
	List<GameObject> objectsToGoal;
	public List<GameObject> goaledObjects;
	public int totalObjects;
	public Transform centerOfGoal;
	public FollowArrow followArrow;
	
	public int goalType = 0;// 0: all objects into goal, 1: one object into goal

	public Transform objectTransform;
	
	public string objectTaskPrefabName = string.Empty;
	
	public int toolsUsed = 0;

	bool completed;
	
	void Start()
	{
		Initialize();
		NotificationCenter.DefaultCenter.AddObserver(this, "OnToolCountChanged");
	}
	
	void OnEnable()
	{
		toolsUsed = 0;
	}
	
	void OnToolCountChanged()
	{
		toolsUsed++;
	}
	
	public void Initialize()
	{
		goaledObjects = new List<GameObject>();
		totalObjects = objects.Count;
		objectsToGoal = new List<GameObject>();
		objectsToGoal.AddRange(objects);
		toolsUsed = 0;
	}
	
	public override void WriteXmlData(XmlWriter w)
	{

		w.WriteElementString("objectTaskPrefabName", objectTaskPrefabName);

		foreach(GameObject o in objects)
		{
			if(o == null) continue;

			w.WriteStartElement("objectTransform");
			w.WriteElementString("pos", XmlHelpers.ConvertVector3ToString(o.transform.localPosition));
			w.WriteElementString("rot", XmlHelpers.ConvertQuaternionToString(o.transform.localRotation));
			w.WriteEndElement();
		}
	}
	
	public override void ReadXmlData(XElement n)
	{
		Debug.Log ("Luetaan TaskObjectGoal task node = " + n.Value);

		// Saved transforms are applied by position, skipping the empty slots the writer skips; more
		// saved entries than objects throws.
		int i = 0;
		foreach(XElement e in n.Elements( "objectTransform" ) )
		{
			while(objects[i] == null) i++;
			objects[i].transform.localPosition = XmlHelpers.ConvertStringToVector3(e.Element("pos").Value);
			objects[i].transform.localRotation = XmlHelpers.ConvertStringToQuaternion(e.Element("rot").Value);
			i++;
		}
	}
	
	void Update()
	{
		
		// Colors are not updated while hint mode is on or when no GameManager exists.
		if(GameManager.Instance == null || GameManager.Instance.HintMode) return;

		UpdateColor();
	}

	#region implemented abstract members of TaskBase

	/// <summary>
	/// Includes totalObjects, which Initialize sets from objects.Count, so the code follows the
	/// number of listed objects.
	/// </summary>
	public override string CodeString {
		get {
			return "TaskObjectGoal_" + objectTaskPrefabName + "_" + totalObjects;
		}
	}

	public override void SetTaskActive (bool v)
	{
		base.SetTaskActive (v);
		foreach(GameObject o in objects)
		{
			o.SetActive(v);
		}
		foreach(GameObject o in objectsToGoal)
		{
			o.SetActive(v);
		}
	}
	#endregion
	
	void OnTriggerEnter(Collider c)
	{
		if(!this.isActive) return;

		// Only pending objects count, so an object that already scored is ignored when it enters
		// again.
		if(this.isActive && objectsToGoal.Contains(c.gameObject))
		{
			if(IsBasketball())
			{
				// For a basketball an object still moving up does not count yet; it stays in the
				// to-goal list, so it counts when it enters again on its way down.
				float velY = c.gameObject.rigidbody.velocity.y;
				Debug.Log("Basketball velocity Y: " + velY);
				if(velY > 0f)
				{
					return;
				}
			}
			objectsToGoal.Remove(c.gameObject);
			goaledObjects.Add(c.gameObject);
			if(goalType == 0)
			{
				if(objectsToGoal.Count > 0)
				{	
					// Progress falls as objects arrive; with 4 objects and 1 in goal it is 1 - 1/4
					// = 0.75.
					progress = 1.0f - ((float)goaledObjects.Count / totalObjects);
				} 
				else 
				{
					// The last object ends the task with progress 0, completion 1 and a completion
					// notification.
					progress = 0f;
					completion = 1.0f;
					NotifyTaskCompletionChange();
					if(objectTaskPrefabName == "RagDoll")
					{
						GameManager.Instance.ragdoll.FreezeBody();
					}
				}
			}
			else if(goalType == 1)
			{
				// The first qualifying object notifies completion without waiting for the rest.
				NotifyTaskCompletionChange();
				if(objectTaskPrefabName == "RagDoll")
				{
					GameManager.Instance.ragdoll.FreezeBody();
				}
				completed = true;
			}
		}
	}
}
