/*
 * A node in the hint graph: a location or a zoom inside one, with transitions to other locations,
 * zooms into sub-locations and the hintable actions that can be done there. GetHint searches this
 * node's actions first, then its zooms, then, from inside a zoom, the neighbouring locations, and
 * otherwise closes the zoom or leaves the item scene and restarts the search through HintManager.
 * Used actions are tracked in WasUsed, written out as a semicolon list by SaveData and restored by
 * LoadSavedData.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Hints {
	public class HintLocation {
		public string ID;
		public string LocationName;
		public string ZoomName;
		
		/// <summary>
		/// An ID such as "Hall/Desk" gives location "Hall" and zoom "Desk"; an ID without a slash
		/// is a plain location with no zoom. Extra parts, as in "Hall/Desk/Drawer", only raise a
		/// warning and are ignored.
		/// </summary>
		public HintLocation(string id) {
			ID = id;
			if(id.Contains("/")) {
				var names = id.Split('/');
				LocationName = names[0];
				ZoomName = names[1];
				if(names.Length > 2) {
					Debug.LogWarning("Possibly wrong name " + id);
				}
			} else {
				LocationName = id;
			}
		}
		
		public List<HintTransition> Transitions = new List<HintTransition>();
		public List<HintTransition> Zooms = new List<HintTransition>();
		public Dictionary<string,HintableAction> Actions = new Dictionary<string,HintableAction>();
		public static bool ReportFoundAction = false;
		
		public bool HasOpenTransition() {
			foreach(var tran in Transitions) {
				if(tran.IsEnabled) return true;
			}
			return false;
		}
		
		public HintTransition GetTransition(HintLocation loc) {
			foreach(var tran in Transitions) {
				if(tran.Location == loc) return tran;
			}
			return null;
		}
		
		public bool IsZoom { get { return !string.IsNullOrEmpty(ZoomName);}}
		public bool IsItemLocation { get { return ID.StartsWith("Item_");}}
		
		/// <summary>
		/// Returns false only when no action, zoom or transition gives a hint and this node is
		/// neither an item location nor a zoom. When it points to a zoom or transition trigger, ob2
		/// is null and the hint timer is told not to reset on use.
		/// </summary>
		public bool GetHint(out ScreenObject ob1,out ScreenObject ob2, bool randomized = false) {
			var action = GetHintAction(true, randomized);
			if(action!=null) return action.GetHint(out ob1, out ob2);
			
			if(IsItemLocation) {
				GameMaster.ReturnFromItemScene();
				return HintManager.Instance.GetHint(out ob1, out ob2, false);
			}
			
			//check zooms
			
			foreach(var zoom in Zooms) {
				if(!zoom.IsEnabled) continue;
				// The zoom's own check includes its direct transitions and voluntary actions,
				// while the transition check below is narrower.
				if(zoom.Location.HasHint(true, true)) {
					GameMaster.ResetHintTimerOnUse = false;
					ob1 = GameMaster.GetZoomTrigger(zoom.Location.ZoomName);
					ob2 = null;
					return true;					
				}
			}
			
			if(IsZoom) {
				
				foreach(var t in Transitions) {
					if(!t.IsEnabled) continue;
					if(t.Location.HasHint(false)) {
						GameMaster.ResetHintTimerOnUse = false;
						ob1 = GameMaster.GetTransitionTrigger(t.Location.LocationName, true);
						ob2 = null;
						return true;
					}
				}
				
				GameMaster.CloseZoom();
				return HintManager.Instance.GetHint(out ob1, out ob2, false);
			}
			
			ob1 = null;
			ob2 = null;
			return false;
		}
		
		public bool HasHint(bool checkDirectTransitionsToo = false, bool includeVoluntary = false) {
			var action = GetHintAction(includeVoluntary);
			if(action != null) {
				Debug.Log("Hint " + action.ID);
				return true;
			}
			foreach(var zoom in Zooms) {
				if(!zoom.IsEnabled) continue;
				if(zoom.Location.HasHint()) return true;
			}
			if(checkDirectTransitionsToo) {
				foreach(var t in Transitions) {
					if(!t.IsEnabled) continue;
					if(t.Location.HasHint()) return true;
				}					
			}
			
			return false;
		}
		
		/// <summary>
		/// Without randomization, the first available action in dictionary order is returned; with
		/// it, one available action is picked uniformly, since Random.Range with ints excludes the
		/// upper bound.
		/// </summary>
		protected HintableAction GetHintAction(bool includingVoluntary = true, bool randomized = false) {
			List<HintableAction> found = new List<HintableAction>();
			foreach(var act in Actions) {
				if(act.Value.IsAvailable) {
					if(!includingVoluntary && act.Value.Voluntary) continue;
					if(ReportFoundAction) Debug.Log("Hint action found: " + act.Value.ID);
					if(!randomized) return act.Value;
					found.Add(act.Value);
				}
			}
			if(found.Count == 0) return null;
			return found[UnityEngine.Random.Range(0,found.Count)];
		}
		
		public void ReportAction(string action, bool doReset = false) {
			var aact = GetByID(action);
			if(aact == null) {
				Debug.LogError(action + "was not found in the location " + ID);
			} else {
				// The warning fires when the action is already in the requested state, such as
				// marking a used action used again; the flag is set either way.
				if(aact.WasUsed && !doReset || !aact.WasUsed && doReset) {
					Debug.LogWarning(action + " was used repeatedly!");
				}
				aact.WasUsed = !doReset;
			}
		}
		
		public int HintActionIDCount(string id) {
			int result = 0;
			foreach(var act in Actions) {
				if(act.Key == id) result++;
			}
			return result;
		}
		
		public HintableAction GetByID(string id) {
			HintableAction result = null;
			Actions.TryGetValue(id, out result);
			return result;
		}
		
		#region Storage
		
		public void LoadSavedData(XMLNode node) {
			var text = node.Content;
			var data = text.Split(';');
			foreach(var used in data) {
				if(string.IsNullOrEmpty(used)) continue;
				var act = GetByID(used);
				if(act!=null) {
					act.WasUsed = true;
				} else {
					Debug.LogError("Unknown action " + used);
				}
			}
		}
		/// <summary>
		/// Writes nothing when no action was used; otherwise used keys are joined with a trailing
		/// semicolon, as in "a;b;", and LoadSavedData skips the empty last piece.
		/// </summary>
		public void SaveData(XMLNode node) {
			bool has = false;
			string used = string.Empty;
			foreach(var act in Actions) {
				if(act.Value.WasUsed) {
					used += act.Key + ";";
					has = true;
				}
			}
			if(!has) return;
			XMLNode loc = node.AddNode("HintLocation");
			loc.AddString("ID",ID);
			loc.AddString("Used",used);
		}
		
		public void CheckValidity() {
			foreach(var zoom in Zooms) {
				if(HintManager.Instance.GetLocation(zoom.TargetID) == null) {
					Debug.LogError("Missing zoom "  + zoom.TargetID);
				}
				if(zoom.Condition!=null) zoom.Condition.CheckValidity();
			}
			foreach(var tran in Transitions) {
				if(HintManager.Instance.GetLocation(tran.TargetID) == null) {
					Debug.LogError("Missing location "  + tran.TargetID);
				}
				if(tran.Condition != null) tran.Condition.CheckValidity();
			}
			
			foreach(var act in Actions) {
				if(!string.IsNullOrEmpty(act.Value.RequiredItem) && !IcarusProjectSettings.IsValidInventoryItem(act.Value.RequiredItem)) {
					Debug.LogError(act.Value.RequiredItem + " is not valid item!");
				}
				if(act.Value.Condition != null) act.Value.Condition.CheckValidity();
			}
		}
		/// <summary>
		/// Clears the used flags here and recursively in zoom locations, but not in locations
		/// reached through transitions.
		/// </summary>
		public void Reset() {
			foreach(var act in Actions) {
				act.Value.WasUsed = false;
			}
			foreach(var zoom in Zooms) {
				var loc = zoom.Location;
				if(loc != null) loc.Reset();
			}
		}
		#endregion
	}
}
