/*
 * Loads the hint graph from the Settings/HintData text resource into a lazily created singleton
 * and answers hint requests against it. HintParser turns the indented text into HintLocation
 * objects keyed by ID, each holding actions, zooms and transitions with optional conditions. A
 * query first resolves the player's current location from the item scene, the open zoom or the
 * loaded scene. It then picks an action there, or falls back to clue buttons, inventory item
 * scenes and a path search over enabled transitions. Reported actions, resets and save/load update
 * the per-location used state.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Hints
{
  public class HintManager
  {
    protected static HintManager _instance;
    
    /// <summary>
    /// Keyed by location ID: a scene name, an item scene name, or scene/zoom as built by
    /// LocationID. At initialization it is replaced wholesale by the parser's result.
    /// </summary>
    Dictionary<string, HintLocation> AllLocations = new Dictionary<string, HintLocation>();
    /// <summary>
    /// Holds the locations named Clueboard1 to Clueboard3. GetHint checks them so that the clue
    /// button can be suggested when any of them still has a hint.
    /// </summary>
    List<HintLocation> SpecialLocations = new List<HintLocation>();

    protected HintManager() {}
    
    public static HintManager Instance
    {
      get
      {
        // InitializeHints runs right after construction, so the first access to Instance pays for
        // loading and parsing the hint file.
        if (_instance == null)
        {
          _instance = new HintManager();
          _instance.InitializeHints();
        }
        
        return _instance;
      }
    }

    protected void InitializeHints()
    {
      TextAsset hintfile = Resources.Load("Settings/HintData", typeof(TextAsset)) as TextAsset;
      
      // If the resource is missing, AllLocations stays the empty dictionary from its initializer,
      // and every later lookup fails.
      if (hintfile == null)
      {
        Debug.LogError("Can't load HINTDATA!!!");
        return;
      }
      
      HintParser compiler = new HintParser();
      AllLocations = compiler.Compile(hintfile.text);
      
      SpecialLocations.Clear();
      
      foreach (KeyValuePair<string, HintLocation> loc in AllLocations)
      {
        loc.Value.CheckValidity();
        
        switch (loc.Value.LocationName)
        {
          case "Clueboard1":
          case "Clueboard2":
          case "Clueboard3":
            SpecialLocations.Add(loc.Value);
            break;
        }
      }
    }
    
    private HintLocation CurrentLocation
    {
      get
      {
        // Resolution order is item scene, then open zoom, then the loaded scene itself. An item
        // scene without a location logs an error and falls through to the scene lookup.
        HintLocation loc;
        ItemScene itemLocation = GameMaster.Instance.currentItemScene; 
        
        if (itemLocation != null)
        {
          string id = itemLocation.name;
          if (AllLocations.TryGetValue(id, out loc))
            return loc;
          else
          {
            Debug.LogError("Current item scene "+id+" doesn't have defined location!");
          }
        }
        
        string sceneid = Application.loadedLevelName;
        ZoomView zoomView = GameMaster.CurrentZoom;
        
        if (sceneid == null)
          return null;
        
        // With a zoom open, only the scene/zoom key is tried. A missing zoom location returns null
        // rather than falling back to the plain scene.
        if (zoomView != null)
        {
          string locid = LocationID(sceneid, zoomView.name);

          if (AllLocations.TryGetValue(locid, out loc))
            return loc;
          else
          {
            Debug.LogError("Currently loaded scene "+sceneid+" has opened zoom "+zoomView.name+" that has no assigned hint location!", zoomView);
            return null;
          }           
        }
        
        if (AllLocations.TryGetValue(sceneid, out loc))
          return loc;
        
        Debug.LogError("Current scene "+sceneid+" has no defined hint location!");
        
        return null;
      }
    }

    /// <summary>
    /// For scene Hall and zoom Desk this returns Hall/Desk. A null or empty zoom returns the scene
    /// ID unchanged. The parser uses the same method to key zoom transitions.
    /// </summary>
    public static string LocationID(string scene, string zoom)
    {
      if (string.IsNullOrEmpty(zoom))
        return scene;
      
      return scene + "/" + zoom;
    }
    
    public HintLocation GetLocation(string id)
    {
      HintLocation loc;
      AllLocations.TryGetValue(id, out loc);
      return loc;
    }
    
    public bool HasHints(string location)
    {
      HintLocation loc;
      if (AllLocations.TryGetValue(location, out loc))
      {
        return loc.HasHint(false, false);
      }
      
      Debug.LogError(location+" is not valid hint location!");
      return false;
    }
    
    /// <summary>
    /// Gathers every candidate target at once and picks one uniformly, rather than using the
    /// priority order of GetHint. Each candidate is a pair: the object to point at, plus an
    /// optional second object such as the inventory item an action needs.
    /// </summary>
    public bool GetRandomHint(out ScreenObject ob1, out ScreenObject ob2)
    {
      HintLocation loc = CurrentLocation;
      
      if (loc == null)
      {
        Debug.LogError("No current location!!!");
        ob1 = null;
        ob2 = null;
        return false;
      }
      
      List<ScreenObject[]> available = new List<ScreenObject[]>();
      
      if (GameMaster.Instance.UnassignedClues > 0)
      {
        available.Add(new ScreenObject[2] {GameMaster.Instance.ClueButton, null});
      }
      
      // Every available action in the current location contributes the pair of objects that its
      // own GetHint finds in the scene.
      foreach (KeyValuePair<string, HintableAction> ha in loc.Actions)
      {
        if (ha.Value.IsAvailable)
        {
          ha.Value.GetHint(out ob1, out ob2);
          available.Add(new ScreenObject[2] {ob1, ob2});
        }
      }
      
      if (loc.IsZoom)
      {
        available.Add(new ScreenObject[2] {Object.FindObjectOfType<CloseZoomButton>(), null});
      }
      
      if (loc.IsItemLocation)
      {
        available.Add(new ScreenObject[2] {GameMaster.Instance.AdventureHUD.ItemSceneClose, null});
      }

      // An inventory item that opens an item scene is suggested when that scene's location still
      // has hints.
      foreach (InventoryItemInstance item in GameMaster.Instance.Inventory.Items)
      {
        if (item.Data.ObjectScene != null)
        {
          HintLocation itemloc = HintManager.Instance.GetLocation(item.Data.ObjectScene.name);
          if (itemloc == null)
          {
            Debug.LogError("item "+item.ItemID+" is item scene but no location found!");
            continue;
          }
          else if (itemloc.HasHint(false, false))
          {
            available.Add(new ScreenObject[2] {GameMaster.GetInventoryHint(item.ItemID), null});
          }
        }
      }

      foreach (HintTransition ht in loc.Zooms)
      {
        if (!ht.IsEnabled)
          continue;
        
        if (ht.Location.HasHint(true, false))
        {
          available.Add(new ScreenObject[2] {GameMaster.GetZoomTrigger(ht.Location.ZoomName), null});
        }
      }
      
      // Enabled transitions are suggested whenever a trigger for the target location exists in the
      // scene, without checking whether that location has any hints.
      foreach (HintTransition ht in loc.Transitions)
      {
        if (!ht.IsEnabled)
          continue;
        
        ScreenObject transtrigger = GameMaster.GetTransitionTrigger(ht.Location.LocationName, false);
        if (transtrigger != null)
        {
          available.Add(new ScreenObject[2] {transtrigger, null});
        }
      }
      
      if (available.Count == 0)
      {
        ob1 = null;
        ob2 = null;
        Debug.LogError ("Hint manager - no hints can be found!");
        return false;
      }
      
      // The pick below uses Random.Range with integer bounds, whose upper bound is excluded, so
      // with 3 candidates the index is 0, 1 or 2.
      Debug.Log("Total "+available.Count+" available actions");
      
      // Return a random specified action
      ScreenObject[] cmd = available[Random.Range(0, available.Count)];
      ob1 = cmd[0];
      ob2 = cmd[1];
      return true;
    }
    
    /// <summary>
    /// Tries the fallbacks in a fixed priority order and returns at the first one that yields a
    /// target. The last fallback is the first step of the shortest path to any other location with
    /// hints. locationRandom is passed straight to the location's own GetHint.
    /// </summary>
    public bool GetHint(out ScreenObject ob1, out ScreenObject ob2, bool locationRandom = false)
    {
      HintLocation loc = CurrentLocation;
      
      if (loc == null)
      {
        Debug.LogError("No current location!!!");
        ob1 = null;
        ob2 = null;
        return false;
      }
      
      // Only this first case leaves GameMaster.ResetHintTimerOnUse untouched; every fallback below
      // sets it to false before returning.
      if (loc.GetHint(out ob1, out ob2, locationRandom))
      {
        Debug.Log ("in location");
        return true;
      }
      
      // Nothing left in the current location, see if there are easy options to return to main quest
      
      // Are there clueboard triggers to use the clues?
      foreach (HintLocation sloc in SpecialLocations)
      {
        if (sloc.HasHint(false, false))
        {
          Debug.Log ("Clueboard trigger");
          GameMaster.ResetHintTimerOnUse = false;
          ob1 = GameMaster.Instance.ClueButton;
          ob2 = null;
          return true;
        }
      }
      
      // Are there unassigned clues?
      if (GameMaster.Instance.UnassignedClues > 0)
      {
        Debug.Log ("Unassigned clue");
        GameMaster.ResetHintTimerOnUse = false;
        ob1 = GameMaster.Instance.ClueButton;
        ob2 = null;
        return true;
      }
      
      // Is there an unused item record in the inventory?
      foreach (InventoryItemInstance item in GameMaster.Instance.Inventory.Items)
      {
        if (item.Data.ObjectScene != null)
        {
          HintLocation itemloc = HintManager.Instance.GetLocation(item.Data.ObjectScene.name);
          if (itemloc == null)
          {
            Debug.LogError("item "+item.ItemID+" is item scene but no location found!");
            continue;
          }
          else if (itemloc.HasHint(false, false))
          {
            GameMaster.ResetHintTimerOnUse = false;
            ob1 = GameMaster.GetInventoryHint(item.ItemID);
            ob2 = null;
            Debug.Log ("item location hint");
            return true;
          }
        }
      }
      
      // Anywhere we can walk to with no other requirement?
      foreach (HintTransition path in loc.Transitions)
      {
        if (!path.IsEnabled)
          continue;
        
        // Unlike GetRandomHint, a neighbour counts here only if it has a hint itself, and the
        // trigger is fetched with true as the second argument.
        if (path.Location.HasHint(false, false))
        {
          GameMaster.ResetHintTimerOnUse = false;
          ob1 = GameMaster.GetTransitionTrigger(path.Location.LocationName, true);
          ob2 = null;
          Debug.Log ("direct walk hint");
          return true;
        }
      }
      
      // Find the closest location outside of the current one with an action that can be triggered
      int bestScore = int.MaxValue;
      HintTransition bestTransition = null;
      
      // The current location, zoom locations and locations without an open transition are
      // excluded. Among the remaining locations that have a hint, the lowest path score wins, and
      // on a tie the first one enumerated is kept.
      foreach (KeyValuePair<string, HintLocation> pair in AllLocations)
      {
        if (pair.Value == loc)
          continue;
        
        if (pair.Value.IsZoom)
          continue;
        
        if (!pair.Value.HasOpenTransition())
          continue;
        
        if (pair.Value.HasHint(false, false))
        {
          HintTransition transition;
          int score = PathFinding(loc, pair.Value, out transition);
          
          Debug.Log("Pathfinding from "+loc.ID+" to "+pair.Value.ID + (score==int.MaxValue ? " no path" : " is "+score));
          
          // An unreachable target scores int.MaxValue, which never beats the initial bestScore, so
          // bestTransition stays null unless some target is reachable.
          if (score < bestScore)
          {
            bestScore = score;
            bestTransition = transition;
          }
        }
      }
      
      if (bestTransition != null)
      {
        Debug.Log ("Pathfinding hint to "+bestTransition.Location.LocationName);
        GameMaster.ResetHintTimerOnUse = false;
        // bestTransition is a transition out of the current location, so the hint points at the
        // next step rather than at the distant goal.
        ob1 = GameMaster.GetTransitionTrigger(bestTransition.Location.LocationName, true);
        ob2 = null;
        return true;
      }
      
      ob1 = null;
      ob2 = null;
      Debug.LogError ("Hint manager - no hints can be found!");
      return false;
    }
    
    /// <summary>
    /// A path-search node. G is the number of steps from the source, F adds the fixed heuristic,
    /// and Parent links back toward the source for path reconstruction. CompareTo is reversed, so a
    /// node with a lower F compares as greater.
    /// </summary>
    protected class SearchNode : System.IComparable<SearchNode>
    {
      public SearchNode Parent;
      public HintLocation Location;
      public float F;
      public float G;
      
      public SearchNode(SearchNode parent, float g, float f, HintLocation loc)
      {
        Parent = parent;
        Location = loc;
        F = f;
        G = g;
      }
      
      public int CompareTo (SearchNode other)
      {
        return other.F.CompareTo(F);
      }
    }
    
    /// <summary>
    /// Searches over enabled transitions from source to target. It returns the number of locations
    /// on the found path, counting both ends, or int.MaxValue with a null way when the target is
    /// unreachable. Every step costs 1 and the heuristic is a constant 1, so a node's F is its
    /// depth plus one; only the start node has F 0.
    /// </summary>
    protected int PathFinding(HintLocation source, HintLocation target, out HintTransition way)
    {
      PriorityQueue<float, SearchNode> open = new PriorityQueue<float, SearchNode>();
      HashSet<HintLocation> closed = new HashSet<HintLocation>();
      // Tracks, by location, which nodes are currently queued, so membership and the queued node
      // are found without searching the queue. It is updated on every enqueue and dequeue.
      Dictionary<HintLocation, SearchNode> inOpen = new Dictionary<HintLocation, SearchNode>();
      
      SearchNode start = new SearchNode(null, 0, 0, source);
      open.Enqueue(start, 0);
      inOpen.Add(source, start);
      
      while (!open.IsEmpty)
      {
        SearchNode node = open.Dequeue();
        inOpen.Remove(node.Location);
        
        // Walking the Parent links from the target back to the source counts the nodes, and the
        // last non-source location seen is the first step. For source, A, target, the count is 3
        // and finalWay is A.
        if (node.Location.Equals(target))
        {
          HintLocation finalWay = null;
          int count = 0;
          for ( ; node != null; node = node.Parent)
          {
            count++;
            if (node.Location != source)
            {
              finalWay = node.Location;
            }
          }
          
          // finalWay is null only when source equals target, a case that GetHint excludes before
          // calling.
          way = source.GetTransition(finalWay);
          
          if (way == null)
            Debug.LogError("Transition finding failed!");
          
          return count;
        }
        
        closed.Add(node.Location);
        
        foreach (HintTransition trans in node.Location.Transitions)
        {
          if (!trans.IsEnabled)
            continue;
          
          HintLocation child = trans.Location;
          SearchNode openNode = null;
          bool inOP = inOpen.TryGetValue(child, out openNode);
          
          // neither open nor closed
          if (!closed.Contains(child) && !inOP)
          {
            SearchNode searchChild = CreateSearchNode(node, child, target);
            open.Enqueue(searchChild, searchChild.F);
            inOpen.Add(child, searchChild);
          }
          else if (inOP)
          {
            SearchNode searchChild = CreateSearchNode(node, child, target);
            
            if (openNode.F > searchChild.F)
            {
              open.Replace(openNode, openNode.F, searchChild.F);
            }
          }
        }
      }
      
      way = null;
      return int.MaxValue;
    }
    
    private SearchNode CreateSearchNode(SearchNode node, HintLocation child, HintLocation toState)
    {
      const float PathCost = 1f;
      const float HeuValue = 1f;
      
      // For a parent with G 2, the child gets G 3 and F 4.
      return new SearchNode(node, node.G + PathCost, node.G + PathCost + HeuValue, child);
    }

    /// <summary>
    /// Resets all Hint Locations and marks all Hints as unused.
    /// </summary>
    public void Reset()
    {
      foreach (KeyValuePair<string, HintLocation> pair in AllLocations)
      {
        pair.Value.Reset();
      }
    }
    
    /// <summary>
    /// Resets a single Hint Location and marks all its Hints as unused.
    /// </summary>
    public void ResetLocation(string loc)
    {
      HintLocation hint;
      if (AllLocations.TryGetValue(loc, out hint))
      {
        hint.Reset();
      }
    }
    
    /// <summary>
    /// Reports an action through Hint Manager according to the HintID set on the action button or game message/trigger.
    /// </summary>
    /// <param name="hintID">HintID for a given action</param>
    /// <param name="doReset">Should the hint reset when this action is used?</param>
    /// <param name="optional">Is this an optional hinting action, eg. can be ignored if not used?</param>
    public void ReportAction(string hintID, bool doReset = false, bool optional = false)
    {
      if (string.IsNullOrEmpty(hintID))
      {
        Debug.LogWarning ("Null action reported");
        return;
      }
      
      // Optional actions are looked up across all locations and simply marked used, wherever the
      // player currently is. An unknown ID is logged.
      if (optional)
      {
        HintableAction ha = FindActionByID(hintID);
        if (ha == null)
          Debug.LogError("Can't find optional action "+hintID);
        else
          ha.WasUsed = true;
        return;
      }
      
      HintLocation loc = CurrentLocation;
      if (loc == null)
      {
        Debug.LogError("Hint in null current location!");
        return;
      }

      // Other actions are reported only to the current location, with doReset passed through.
      loc.ReportAction(hintID, doReset);
    }
  
    public int HintActionIDCount(string id)
    {
      int count = 0;
      
      foreach (KeyValuePair<string, HintLocation> loc in AllLocations)
      {
        count += loc.Value.HintActionIDCount(id);
      }
      
      return count;
    }
    
    /// <summary>
    /// Returns the first match in dictionary enumeration order, so if the same action ID exists in
    /// several locations, only one of them is found.
    /// </summary>
    public HintableAction FindActionByID(string id)
    {
      foreach (KeyValuePair<string, HintLocation> loc in AllLocations)
      {
        HintableAction ha = loc.Value.GetByID(id);
        if (ha != null)
          return ha;
      }
      
      return null;
    }
    
    public void Save(XMLNode node)
    {
      // Always delete first in case we are overwriting old save on disk!
      node.DeleteNode("Hints", true);
      XMLNode hints = node.AddNode("Hints");
      
      foreach (KeyValuePair<string, HintLocation> loc in AllLocations)
      {
        loc.Value.SaveData(hints);
      }
    }
    
    public void Load(XMLNode node)
    {
      // Resetting first means a location that is absent from the save keeps no used marks from the
      // current session.
      Reset(); // Just in case
      
      // node is expected to be the saved Hints node itself. Each child must be a HintLocation with
      // an ID value and a Used child; anything else is logged and skipped.
      foreach (XMLNode subnode in node.Nodes)
      {
        switch (subnode.Name)
        {
        case "HintLocation":
          string id = subnode.FindValue("ID", false);
          
          if (!string.IsNullOrEmpty(id))
          {
            HintLocation loc;
            if (AllLocations.TryGetValue(id, out loc))
            {
              XMLNode used = subnode.FindNode("Used");
              if (used != null)
                loc.LoadSavedData(used);
              else
                Debug.LogError("Can't find used data for the location "+id);
            }
            else
              Debug.LogError("Unknown location "+id);
          }
          else
            Debug.LogError("Can't find ID value in the saved hint!");
          break;
        default:
          Debug.LogError ("Unknown node type in Hints XML "+subnode.Name);
          break;
        }
      }
    }
  }//hint manager
  
  /// <summary>
  /// Turns hint text, which StringTree parses into a tree of lines, into HintLocation objects. Root
  /// children are locations, their children are Zoom, Transition, Hint or VoluntaryHint entries,
  /// and an entry's children are its condition lines.
  /// </summary>
  class HintParser
  {
    public HintParser()
    {      
    }
    
    Dictionary<string, HintLocation> AllLocations = new Dictionary<string, HintLocation>();

    public Dictionary<string, HintLocation> Compile(string source)
    {
      // The returned dictionary is this field itself, so a second Compile on the same parser
      // clears the result of the first.
      AllLocations.Clear();
      
      StringTree root = StringTree.ParseString(source, "//");
      
      // Child of root must be Location
      foreach (StringTree loc in root.Children)
      {
        HintLocation location = CompileLocation(loc);
        
        // A duplicate ID is logged, and the Add below then throws ArgumentException for the same
        // key.
        if (AllLocations.ContainsKey(location.ID))
        {
          Debug.LogError(location.ID+" location id is duplicatd!");
        }
        AllLocations.Add(location.ID, location);
      }
      
      return AllLocations;
    }
    
    protected HintLocation CompileLocation(StringTree line)
    {
      string id = line.Value;
      HintLocation location = new HintLocation(id);
      
      HintCondition cond = null;
      
      // Children of a location are hints, zooms and transitions
      foreach (StringTree entry in line.Children)
      {
        // Hint, Zoom, Transition
        string[] clause = entry.Value.Split(' ');
        
        if (clause.Length < 2)
        {
          Debug.LogError("Ignoring: Not enough parameters on line "+entry.Value);
          continue;
        }
        
        switch (clause[0])
        {
        case "Zoom":
          string zoom = clause[1];          
          cond = CompileHintCondition(entry);
          
          // Exception! We want to enter Zoom location, not exit current one when clearing...
          string zoomloc = HintManager.LocationID(id, zoom);
          // For location Hall and zoom Desk, the transition targets Hall/Desk, the key that
          // LocationID produces for that zoom.
          HintTransition zoomtrans = new HintTransition(zoomloc, cond);
          location.Zooms.Add(zoomtrans);
          
          if (clause.Length > 2)
            Debug.LogWarning("Too many parameters on line "+entry.Value);
          break;
        case "Transition":
          string trans = clause[1];
          cond = CompileHintCondition(entry);
          HintTransition transition = new HintTransition(trans, cond);
          location.Transitions.Add(transition);
          
          if (clause.Length > 2)
            Debug.LogWarning("Too many parameters on line "+entry.Value);
          break;
        case "VoluntaryHint":
        case "Hint":
          string action = clause[1];
          
          // The optional third word names the inventory item the action needs. Without it, item
          // stays null and IsAvailable skips the item check.
          string item = null;
          if (clause.Length > 2)
            item = clause[2];
          
          if (clause.Length > 3)
            Debug.LogWarning("Too many parameters on line "+entry.Value);
          
          cond = CompileHintCondition(entry);
          
          HintableAction act = new HintableAction(action, item, cond);
          act.Voluntary = (clause[0] == "VoluntaryHint");
          
          location.Actions.Add(action, act);
          break;
        default:
          Debug.LogError("Unknown type "+entry.Value);
          break;  
        }
      }
      
      return location;
    }

    /// <summary>
    /// Reads one condition line word by word. Item, Trigger, Clue and Diary take the following word
    /// as their argument, any other word becomes a DependentAction on itself, and not negates the
    /// condition that follows. All conditions go into one JoinedCondition, which collapses to the
    /// single condition, or to null when there are none.
    /// </summary>
    protected HintCondition CompileHintCondition(string line)
    {
      string[] words = line.Split(' ');
      
      // We will run into operators (and/or), so let's build the AST like that
      
      JoinedCondition root = new JoinedCondition();
      
      int i = 0;
      
      while (i < words.Length)
      {
        string next = words[i];
        i++;
        
        bool negated = false;
        
        if (next == "not")
        {
          negated = true;
          next = words[i];
          i++;
        }
        
        HintCondition cond = null;
        
        switch (next)
        {
        case "Item": // Verifies if item is in the inventory
          next = words[i]; i++;
          cond = new ItemCondition(next, 1);
          break;
        case "Trigger":  // Verifies if trigger was pressed (BEFORE the scene)
          next = words[i];
          i++;
          cond = new TriggerCondition(next);
          break;
        case "Clue":  // Verifies if this clue was assigned to another location
          next = words[i]; i++;
          cond = new ClueCondition(next);
          break;
        case "Diary":  // Verifies if this diary is in the journal
          next = words[i]; i++;
          cond = new DiaryCondition(next);
          break;
        default:
          cond = new DependentAction(next);
          break;
        }

        if (cond == null)
        {
          Debug.LogError ("no condition on line "+line);
        }
        else
        {
          // For the line not Item Key Lever, this pass adds a negated ItemCondition for Key, and
          // the next pass adds a DependentAction for Lever.
          if (negated)
          {
            root.Add(new NegatedHintCondition(cond));
          }
          else
          {
            root.Add(cond);
          }
          
          negated = false;
        }
      }
      
      if (root.Conditions.Count == 0)
        return null;
      
      if (root.Conditions.Count == 1)
        return root.Conditions[0];
      
      return root;
    }
    
    /// <summary>
    /// Builds an entry's condition from its child lines. No children gives null, which the callers
    /// treat as always enabled. One line is parsed directly; several are joined, with any line's
    /// null result dropped.
    /// </summary>
    protected HintCondition CompileHintCondition(StringTree forLine)
    {
      // No children so no condition required
      if (forLine.Children.Count == 0)
        return null;
      
      if (forLine.Children.Count > 1)
      {
        JoinedCondition root = new JoinedCondition();
        
        foreach (StringTree subline in forLine.Children)
        {
          HintCondition cond = CompileHintCondition(subline.Value);
          if (cond != null)
            root.Add (cond);
        }
        
        if (root.Conditions.Count == 0)
          return null;
        
        if (root.Conditions.Count == 1)
          return root.Conditions[0];
        
        return root;
      }
      
      return CompileHintCondition(forLine.Children[0].Value);
    }
  }//parser
}//namespace
