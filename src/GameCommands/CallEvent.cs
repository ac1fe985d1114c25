/*
 * Script command that fires a named custom event with string arguments on a script owner. Compile
 * records the event name and arguments from either "Call target event args..." with an explicit
 * scene object or a bare "event args..." line, then registers a post-compile task. PostCompile
 * resolves the owner script. For an explicit target it only checks and warns. For the bare form it
 * walks from the compiling object up its Master chain until a script with that event is found, and
 * throws if none has it. Execute fires the event on the resolved owner each time it runs.
 */
using UnityEngine;
using System;

namespace GameCommands
{
        [CommandCompilerData("Call", 2)]
        class CallEvent : GameCommand
        {
                public CodeClass Owner;
                public ScreenObject OwnerHolder;
                public string EventName;
                public string[] Params;
                public int codeLine;

                public CallEvent()
                        : base()
                {
                }

                public override bool Execute()
                {
                        // Owner is set by PostCompile, so this relies on that step having run.
                        Owner.FireEvent(EventName, Params);
                        return true;
                }

                public override void Compile(Compiler cc, string[] words)
                {
                        int paramCount;
                        int firstParam;

                        if (words[0] == "Call")
                        {
                                OwnerHolder = cc.FindSceneObject<ScreenObject>(words[1]);
                                if (OwnerHolder == null)
                                {
                                        Debug.LogError("Couldn't find target for event call " + words[1]);
                                        return;
                                }
                                EventName = words[2];
                                // Arguments follow the event name. For example, "Call door Open a
                                // b" gives paramCount 2, and Params becomes {a, b} from words[3]
                                // onward.
                                paramCount = words.Length - 3;
                                firstParam = 3;
                        }
                        else
                        {
                                // Any first word other than "Call" is taken as the event name
                                // itself; for example, "Open a b" gives EventName Open and Params
                                // {a, b}.
                                EventName = words[0];
                                paramCount = words.Length - 1;
                                firstParam = 1;
                        }

                        // With no arguments, paramCount is 0 and Params is an empty array.
                        Params = new string[paramCount];
                        for (int i = 0; i < paramCount; ++i)
                        {
                                Params[i] = words[firstParam + i];
                        }


                        // Owner is not resolved here; PostCompile does it later for this command.
                        cc.AddPostCompileTask(this);
                }

                protected bool CheckOwner()
                {
                        if (Owner == null)
                        {
                                return false;
                        }

                        // Returns false both when there is no owner script and when the script
                        // lacks the event.
                        return Owner.HasEvent(EventName, false, false);
                }


                public override void PostCompile(Compiler cc, ScreenObject scrObject, object codeContext)
                {
                        // if we have an owner object specified
                        if (OwnerHolder != null)
                        {
                                // Only the named object's own script is checked. Unlike the bare
                                // form, no fallback up the Master chain is tried, and a miss only
                                // warns.
                                Owner = OwnerHolder.CustomScript;

                                if (!CheckOwner())
                                {
                                        // Lists the owner's known events to help spot a misspelled
                                        // name; an object with no script has none.
                                        if (Owner != null)
                                        {
                                                foreach (var kv in Owner.Events)
                                                {
                                                        Debug.Log(kv.Key);
                                                }
                                        }

                                        Debug.LogWarning("Can't locate custom event " + EventName + " in object script " + OwnerHolder.FullName, OwnerHolder);
                                }

                                return;
                        }

                        // OwnerHolder keeps the starting object, so the exception below names
                        // where the search began.
                        OwnerHolder = scrObject;
                        Owner = scrObject.CustomScript;

                        // For example, an event defined on a parent's script but called from a
                        // child is found on the second pass, after scrObject moves up to the
                        // child's Master.
                        while (!CheckOwner())
                        {
                                scrObject = scrObject.Master;

                                if (scrObject == null)
                                {
                                        throw new Exception("Can't locate custom event " + EventName + " in object script " + OwnerHolder.FullName);
                                }

                                Owner = scrObject.CustomScript;
                        }
                }
        }
}
