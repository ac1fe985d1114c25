using UnityEngine;
using System.Collections.Generic;

namespace GameCommands
{
	/// <summary>
	/// A compiled script: the events of one ScreenObject (its CustomScript).
	/// </summary>
	public class CodeClass
	{
		public delegate void QueryResponse(CodeClass script, object val);

		public ScreenObject Owner;
		public Dictionary<string, CommandEvent> Events = new Dictionary<string, CommandEvent>();

		// The query being answered: the event's name and the value its return gave.
		protected string queryEvent;
		protected object queryValue;

		/// <summary>
		/// Runs the event until a command is not done; the VM resumes it from there. An unknown
		/// event does nothing.
		/// </summary>
		public void FireEvent(string name, params object[] args)
		{
			CommandEvent evt;
			if (Events.TryGetValue(name, out evt))
			{
				evt.FireEvent(args);
			}
		}

		/// <summary>
		/// notEmpty: the event must hold a command; logMissing: warn when there is none.
		/// </summary>
		public bool HasEvent(string name, bool notEmpty = false, bool logMissing = false)
		{
			CommandEvent evt;
			bool found = Events.TryGetValue(name, out evt) && (!notEmpty || evt.Commands.Count > 0);
			if (!found && logMissing)
			{
				Debug.LogWarning("Script of " + (Owner != null ? Owner.name : "?") + " has no event " + name);
			}
			return found;
		}

		/// <summary>
		/// Fires the event with one argument and hands cb the value of the `return` reached while
		/// it ran now (null when none was).
		/// </summary>
		public void FireQuery(string name, object arg, QueryResponse cb)
		{
			string prevEvent = queryEvent;
			object prevValue = queryValue;
			queryEvent = name;
			queryValue = null;

			FireEvent(name, arg);

			object val = queryValue;
			queryEvent = prevEvent;
			queryValue = prevValue;
			cb(this, val);
		}

		/// <summary>
		/// Called by `return`; the value goes to the query waiting on that event, if any.
		/// </summary>
		public void ReturnValue(string eventName, object value)
		{
			if (eventName == queryEvent)
			{
				queryValue = value;
			}
		}

		public List<T> GetAllCommands<T>() where T : GameCommand
		{
			List<T> list = new List<T>();
			foreach (CommandEvent evt in Events.Values)
			{
				evt.GetAllCommands<T>(list);
			}
			return list;
		}
	}
}
