/*
 * Keeps an ordered list of tasks keyed by ID, each holding a localization key for its description,
 * and moves that list to and from XML. Tasks are created through AddTask, which rejects duplicate
 * IDs, so loading and manual adds both keep IDs unique; description text is looked up through
 * TextBase only when it is read.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Object for holding one task the player is to accomplish
/// </summary>
[System.Serializable]
public class GameTask {
	/// <summary>
	/// ID for localization
	/// </summary>
	public string ID;
	/// <summary>
	/// Localization key for description
	/// </summary>
	public string DescriptionID;
	public string Description { get {
			return TextBase.GetText(DescriptionID);}}
	
	public GameTask() {
		
	}
	public GameTask(GameTask source) {
		CopyFrom(source);
	}
	
	public void CopyFrom(GameTask source) {
		ID = source.ID;
		DescriptionID = source.DescriptionID;
	}
}
/// <summary>
/// Object that holds all of the current tasks
/// </summary>
public class GameTaskManager {
	public List<GameTask> AllTasks = new List<GameTask>();
	
	public bool HasTask(string ID) { return GetTaskIndex(ID)!=-1;}
	
	protected int GetTaskIndex(string ID) {
		for(int i = 0; i < AllTasks.Count;i++) {
			var task = AllTasks[i];
			if(task.ID == ID) return i;
		}
		return -1;
	}
	
	/// <summary>
	/// Returns null and adds nothing when the ID is already present; otherwise the description key
	/// is built from the ID, so "Key" becomes "TASK_Key".
	/// </summary>
	public GameTask AddTask(string ID) {
		if(HasTask(ID)) return null;
		
		GameTask task = new GameTask();
		task.ID = ID;
		task.DescriptionID = "TASK_" + ID;
		AllTasks.Add(task);
		return task;
	}
	public GameTask GetTask(string id) {
		foreach(var task in AllTasks) {
			if(task.ID == id) return task;
		}
		return null;
	}
	public bool RemoveTask(string ID) {
		int index = GetTaskIndex(ID);
		if(index!=-1) {
			AllTasks.RemoveAt(index);
			return true;
		}
		return false;
	}
	public void Clear() { AllTasks.Clear();	}
	/// <summary>
	/// Each description is followed by a newline and the last one is cut off, so tasks "A" and "B"
	/// give "A\nB"; the empty check keeps Substring from getting a length of -1.
	/// </summary>
	public string GetAllDescriptions() {
		if(AllTasks.Count == 0) return string.Empty; 
		string result = string.Empty;
		foreach(var task in AllTasks) {
			result += task.Description + "\n";
		}
		return result.Substring(0,result.Length-1);
	}
	
	/// <summary>
	/// Replaces the current list with one task per child node, using the child's text as the ID;
	/// repeated IDs are dropped by AddTask.
	/// </summary>
	public void LoadFromXML(XMLNode taskNode) {
		Clear();
		for(int i = 0; i < taskNode.NodeCount; i++) {
			XMLNode node = taskNode.Nodes[i];
			var taskID = node.Content;
			AddTask(taskID);
		}
	}
	public void SaveToXML(XMLNode holder) {
		holder.DeleteNode("Tasks",true);
		XMLNode task = holder.AddNode("Tasks");
		foreach(var t in AllTasks) {
			task.AddString("TASK",t.ID);
		}
	}
}
