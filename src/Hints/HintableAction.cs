/*
 * Represents one hintable action in a location. IsAvailable decides whether the action can still
 * be hinted, using its used flag, an optional required inventory item and an optional condition.
 * GetHint finds the scene object that carries the action's ID and pairs it with the inventory icon
 * of the required item, if there is one.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Hints 
{
  public class HintableAction
  {
    public string ID;
    public HintCondition Condition;
    public string RequiredItem;
    public bool Voluntary;
    
    public HintableAction(string id, string item, HintCondition cond)
    {
      ID = id;
      RequiredItem = item;
      Condition = cond;
    }
    
    public bool IsAvailable
    {
      get
      {
        // The checks run in order, so a used action is unavailable even when its item and
        // condition are satisfied.
        if (WasUsed)
          return false;
        
        if (!string.IsNullOrEmpty(RequiredItem) && !GameMaster.HasItem(RequiredItem, 1))
          return false;
        
        if (Condition == null)
          return true;
        
        return Condition.Enabled;
      }
    }
    
    protected bool _wasUsed;
    public bool WasUsed
    {
      get
      {
        return _wasUsed;
      }
      set
      {
        _wasUsed = value;
      }
    }
    
    protected ScreenObject GetInventoryItem()
    {
      if (string.IsNullOrEmpty(RequiredItem))
        return null;
      
      return GameMaster.GetInventoryHint(RequiredItem);
    }
    
    public bool GetHint(out ScreenObject ob1, out ScreenObject ob2)
    {
      Debug.Log("Showing hint for action "+ID);
      
      foreach (ScreenObject screenObject in GameMaster.Instance.ActiveObjects)
      {
        // An object matches either by its own HintIdentifier or by any HintCommand in its custom
        // script that has this action ID and is not marked HintBlock. The first match in
        // ActiveObjects wins.
        if (screenObject.HintIdentifier == ID)
        {
          ob1 = screenObject;
          ob2 = GetInventoryItem();
          return true;
        }
        else if (screenObject.CustomScript == null)
          continue;
        else
        {
          List<GameCommands.HintCommand> hCommands = screenObject.CustomScript.GetAllCommands<GameCommands.HintCommand>();
          foreach (var cmd in hCommands)
          {
            if (cmd.HintActionID == ID && !cmd.HintBlock)
            {
              ob1 = screenObject;
              ob2 = GetInventoryItem();
              return true;
            }
          }
        }
      }
      
      Debug.LogError ("HINT "+ID+" was not found in the scene!!!!");
      ob1 = null;
      ob2 = null;
      return false;
    }
  }//class
}//namespace
