/*
 * Builds a level-editor menu with one button per task, stacked 100 units apart, and lets the user
 * choose the active task. The chosen index is stored in GameEvents under activeTask and
 * hintSetToPlay. On start, the stored activeTask is restored; otherwise the last task is chosen. A
 * click stores the new index and reloads LevelCreator, which rebuilds this menu from that index.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LSEditorMenu : MonoBehaviour
{
	public List<TaskSet> sets;
	
	public GameObject template;
	public GameObject mapStuff;
	
	private GameObject lastBtn;
	
	// Use this for initialization
	void Start ()
	{
		if(mapStuff != null)
			mapStuff.SetActive(false);
		InitTaskSets();
	}
	
	void InitTaskSets()
	{
		TaskManager tm = GameManager.Instance.GetTaskManager();
		// The editor collected its goals before its level was read in: collect them again.
		if(tm != null) tm.Initialize();
		
		if(tm == null || tm.tasks.Count == 0)
		{
			return;
		}
		
		float yPos = 100;

		TaskBase currentTask = null;
		
		if(GameEvents.GetData("activeTask") != null)
		{
			// The stored index is used directly, so it must be within tm.tasks.
			int i = (int) GameEvents.GetData("activeTask");
			currentTask = tm.tasks[i];
		}
		
		TaskSet current = null;

		int cap = 0;
				
		foreach(TaskBase t in tm.tasks)
		{
			cap++;
			
			GameObject btn = Instantiate(template) as GameObject;
			
			lastBtn = btn;
			
			btn.transform.parent = template.transform.parent;
			btn.transform.localScale = Vector3.one;
			btn.transform.localPosition = new Vector3(0, yPos, 0);	
			
			yPos += 100;
			
			TaskSet ts = btn.GetComponent<TaskSet>();
			
			ts.task = t;
			
			t.isActive = false;
			
			sets.Add(ts);
			
			btn.SetActive(true);
			
			// A matching stored task wins. Otherwise the last button becomes current: with 3 tasks
			// and no match, cap reaches 3 on the third.
			if(currentTask != null && t == currentTask)
			{				
				current = ts;
			}
			else if(current == null && cap == tm.tasks.Count)
			{
				current = ts;
			}
			
			t.isActive = true;
		}
		SetTask(current, true);
	}
	
	public void TaskSetClicked(GameObject o)
	{
		TaskSet ts = o.GetComponent<TaskSet>();
		
		SetTask(ts, false);
	}
	
	void SetTask(TaskSet ts, bool fromStart)
	{		
		TaskManager tm = GameManager.Instance.GetTaskManager();
		
		foreach(TaskBase tb in tm.tasks)
		{
			bool dontHide = false;
			// Every task is deactivated except a selected ragdoll object goal, which stays visible
			// before being reactivated below.
			if( ts.task == tb && tb is TaskObjectGoal)
			{
				TaskObjectGoal tog = (TaskObjectGoal)ts.task;
				if(tog.objectTaskPrefabName.ToLower() == "ragdoll")
				{
					dontHide = true;
				}
			}
			if(!dontHide){
				tb.SetTaskActive(false);
			}
			
			tb.isActive = false;
		}
		
		// Only icons whose task matches the selection stay visible.
		foreach(GameObject s in GameManager.Instance.taskPipe.generatedIcons)
		{
			TaskButton butt = s.GetComponent<TaskButton>();
			
			s.SetActive(false);
			
			if(butt.task == ts.task)
			{
				s.SetActive(true);
			}
			
		}

		
		ts.task.SetTaskActive(true);

		//need to set data each time
		GameEvents.SetData("activeTask", tm.tasks.IndexOf(ts.task));
		GameEvents.SetData("hintSetToPlay", tm.tasks.IndexOf(ts.task));
		
		// Clicks reload LevelCreator; fromStart skips the reload.
		if(!fromStart)
			Application.LoadLevel("LevelCreator");
	}
	
	
	
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
