/*
 * Describes a link from one hint location to another, given by the target's ID and optionally
 * gated by a condition. The target HintLocation is looked up through HintManager on first use and
 * then cached.
 */
using UnityEngine;

namespace Hints 
{
  public class HintTransition
  {
    public string TargetID;
    protected HintLocation _location;
    public HintCondition Condition;
    
    public HintTransition(string id)
    {
      TargetID = id;
    }
    
    public HintTransition(string id, HintCondition condition)
    {
      TargetID = id;
      Condition = condition;
    }

    public HintLocation Location
    {
      get
      {
        // A failed lookup leaves the cache null, so every later access repeats the lookup and logs
        // the error again.
        if (_location == null)
        {
          _location = HintManager.Instance.GetLocation(TargetID);
          if (_location == null)
          {
            Debug.LogError("Hint location "+TargetID+" is not in the system!");
          }
        }
        
        return _location;
      }
    }
    
    public bool IsEnabled
    {
      get
      {
        if (Condition == null)
          return true;
        
        return Condition.Enabled;
      }
    }
  }//class
}
