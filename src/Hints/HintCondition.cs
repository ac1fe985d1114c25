/*
 * Composable conditions that decide whether a hint is currently allowed, each reading game state
 * through GameMaster or HintManager when Enabled is read. JoinedCondition and NegatedHintCondition
 * wrap other conditions so a tree can be built, and CheckValidity walks the same tree to log IDs
 * that the project settings or the hint manager do not recognise. Problems are only reported
 * through Debug.LogError, so validation never stops the game.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Hints {
	public abstract class HintCondition {
		public abstract bool Enabled {get;}
		public abstract void CheckValidity();
	}
	
	public class JoinedCondition : HintCondition {
		public bool OR;
		
		public List<HintCondition> Conditions = new List<HintCondition>();
		
		public override void CheckValidity() {
			foreach(var cond in Conditions) {
				cond.CheckValidity();
			}	
		}
		
		/// <summary>
		/// With OR set, it stops at the first enabled child and returns true; otherwise it stops at
		/// the first disabled one and returns false. An empty list gives false under OR and true
		/// otherwise.
		/// </summary>
		public override bool Enabled {
			get { 
				foreach(var cond in Conditions) {
					if(OR) {
						if(cond.Enabled) return true;
					} else {
						if(!cond.Enabled) return false;
					}
				}
				if(OR) return false;
				return true;
			}
		}
		public void Add(HintCondition cond) {
			Conditions.Add(cond);	
		}
	}
	
	public class NegatedHintCondition : HintCondition {
		public HintCondition Condition;
		public NegatedHintCondition() {}
		public NegatedHintCondition(HintCondition cond) {
			Condition = cond;
		}
		
		/// <summary>
		/// Condition has to be assigned before this is read, as the parameterless constructor
		/// leaves it null.
		/// </summary>
		public override bool Enabled {
			get {
				return !Condition.Enabled;
			}
		}
		
		public override void CheckValidity() {
			Condition.CheckValidity();
		}
	}
	
	public class ClueCondition : HintCondition {
		
		public string ClueID;
		
		public ClueCondition(string clue) {
			ClueID = clue;
		}
		
		public override bool Enabled {
			get { return GameMaster.HasClue(ClueID);}
		}

		
		public override void CheckValidity() {
			if(!IcarusProjectSettings.IsValidClue(ClueID)) {
				Debug.LogError(ClueID + " is not valid clue!");
			}
		}
	}
	
	public class DiaryCondition : HintCondition {
		
		public string EntryID;
		
		public DiaryCondition(string entry) {
			EntryID = entry;
		}
		
		public override bool Enabled {
			get { return GameMaster.HasDiaryEntry(EntryID);}
		}
		public override void CheckValidity() {
			if(!IcarusProjectSettings.IsValidDiaryEntry(EntryID)) {
				Debug.LogError(EntryID + " is not valid diary entry!");
			}
		}
	}
	
	public class ItemCondition : HintCondition {
		public string ItemID;
		public int Count;
		
		public ItemCondition(string id, int count = 1) {
			ItemID = id;
			Count = count;
		}
		
		public override bool Enabled {
			get { 
				return GameMaster.HasItem(ItemID,Count);
			}
		}
		public override void CheckValidity() {
			if(!IcarusProjectSettings.IsValidInventoryItem(ItemID)) {
				Debug.LogError(ItemID + " is not valid item!");
			}
		}
	}
	
	public class TriggerCondition : HintCondition {
		
		public string TriggerID;
		
		public TriggerCondition() {}
		
		public TriggerCondition(string trigger) {
			TriggerID = trigger;
		}
	
		public override bool Enabled {
			get { 
				return GameMaster.EvalTrigger(TriggerID);			
			}
		}
		public override void CheckValidity() {
			if(!IcarusProjectSettings.IsTrigger(TriggerID)) {
				Debug.LogError(TriggerID + " is not valid item!");
			}
		}
	}
	
	public class DependentAction : HintCondition {
		public string ActionID;
		protected HintableAction _action;
		
		public DependentAction(string id) { ActionID = id;}
		
		/// <summary>
		/// The action is looked up once through HintManager and cached; while the lookup returns
		/// null it is retried on each read.
		/// </summary>
		public HintableAction Action { 
			get {
				if(_action == null) _action = HintManager.Instance.FindActionByID(ActionID);
				return _action;
			}
		}
		
		/// <summary>
		/// A missing action is logged and counted as satisfied, so it does not hold the hint back;
		/// otherwise the condition holds once the action has been used.
		/// </summary>
		public override bool Enabled {
			get { 
				if(Action == null) {
					Debug.LogError(ActionID + " action not found!");
					return true;
				} else return Action.WasUsed;
			}
		}

		
		public override void CheckValidity() {
			int count = HintManager.Instance.HintActionIDCount(ActionID);
			// Exactly one action with this ID is expected; a count of zero or more than one is
			// logged as an error.
			switch(count) {
			case 0:
				Debug.LogError(ActionID + " is not valid action ID");
				break;
			case 1:
				break;
			default:
				Debug.LogError(ActionID + " is dependent and is duplicated! Total count " + count);
				break;
			}
			if(Action == null) {
				Debug.LogError(ActionID + " is not valid action ID");
			}
		}
	}
}
