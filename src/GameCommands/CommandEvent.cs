/*
 * A named event body: a command list that carries parameter names, an owner script and argument
 * values, and runs inside its own VM context.
 */
using UnityEngine;
using System.Collections.Generic;


namespace GameCommands
{
        public class CommandEvent : CommandList
        {
                public string Name;
                public Dictionary<string, int> ParamNames = new Dictionary<string, int>();
                public CodeClass Owner;
                public object[] Params;

                public CommandEvent()
                        : base()
                {
                }

                public override bool Execute()
                {
                        return base.Execute();
                }

                public void FireEvent(object[] values)
                {
                        // The arguments are stored before the context push, so they are in place
                        // while the body runs.
                        Params = values;
                        VM.Instance.PushContext(this);

                        // If the body cannot finish in one pass, the event is queued as pending
                        // with the VM. The context is returned in either case.
                        if (!Execute())
                        {
                                VM.Instance.AddPending(this);
                        }
                        VM.Instance.ReturnContext(this);
                }

                public override CodeClass GetClass()
                {
                        return Owner;
                }

                public override CommandEvent GetEvent()
                {
                        // The event answers GetEvent with itself, which is what the return command
                        // looks up.
                        return this;
                }

        }
}
