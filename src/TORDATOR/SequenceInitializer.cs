/*
 * Runs startup actions in priority order. Other components call AddInitialization, for example
 * from Awake, to queue an action in a static list. This component's Start takes that list, sorts
 * it by Priority and invokes each action, logging before each step. If one throws, the remaining
 * actions are skipped and the error is logged with the list and the failing index; disabling or
 * destroying the component discards queued actions.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace TORDATOR
{
    public class SequenceInitializer : MonoBehaviour
    {
        private static List<Initialization> sequence = new List<Initialization>();

        public static void AddInitialization(Priority initPriority, string logMessage, Action initAction)
        {
            Initialization item = new Initialization();
            item.InitPriority = initPriority;
            item.InitAction = initAction;
            item.LogMessage = logMessage;
            sequence.Add(item);
        }

        private void log()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("(97e781) SequenceInitializer.log\n");
            stringBuilder.Append("Sequence.Count : ").Append(sequence.Count).Append('\n');
            this.log(stringBuilder, sequence, -1);
            Debug.Log(stringBuilder.ToString());
        }

        /// <summary>
        /// current marks one entry as the failing step; the default -1 marks none.
        /// </summary>
        private void log(StringBuilder sb, List<Initialization> sequence, int current = -1)
        {
            if (sequence == null)
            {
                sb.Append("sequence is null\n");
            }
            else
            {
                sb.Append("Sequence.Count : ").Append(sequence.Count).Append('\n');
                for (int i = 0; i < sequence.Count; i++)
                {
                    Initialization initialization = sequence[i];
                    sb.Append(i).Append(' ').Append(initialization.InitPriority.ToString()).Append(' ').Append(initialization.LogMessage);
                    if (current == i)
                    {
                        sb.Append(" <- current");
                    }
                    sb.Append('\n');
                }
            }
        }

        private void OnDestroy()
        {
            sequence.Clear();
        }

        private void OnDisable()
        {
            sequence.Clear();
        }

        private void Start()
        {
            Debug.Log("(3924d) SequenceInitializer Start Initialization");
            this.log();
            List<Initialization> list = sequence;
            // Swapping in a fresh list before running means actions queued during this run land in
            // the new list and do not run in this pass.
            sequence = new List<Initialization>();
            string str = "[ERROR]";
            // Stays -1, and str stays "[ERROR]", if sorting throws, so the report then marks no
            // entry as current.
            int num = -1;
            try
            {
                // List.Sort is not stable, so actions sharing a priority may run in any order
                // relative to registration. With priorities from 1 to 3, the difference stays
                // between -2 and 2.
                list.Sort((Comparison<Initialization>)((a, b) => ((int)a.InitPriority) - ((int)b.InitPriority)));
                for (num = 0; num < list.Count; num++)
                {
                    Initialization initialization = list[num];
                    str = initialization.LogMessage;
                    Debug.Log((object) ("(7fdb9b4c) TORDATOR SI " + initialization.LogMessage));
                    initialization.InitAction();
                }
                Debug.Log("(e1b41e8) SequenceInitializer End Initialization");
            }
            catch (Exception exception)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("(7a3288) SequenceInitializer.Start Error on ").Append(str).Append('\n');
                // Marks the failing action with "<- current"; no action after it has run.
                this.log(sb, list, num);
                sb.Append("Exception log\n------------------------------\n");
                sb.Append(exception.ToString());
                sb.Append("------------------------------\n");
                Debug.LogError(sb.ToString());
            }
        }

        private struct Initialization
        {
            public SequenceInitializer.Priority InitPriority;
            public Action InitAction;
            public string LogMessage;
        }

        /// <summary>
        /// The numeric values drive the sort: first runs before second, and second before last.
        /// </summary>
        public enum Priority
        {
            first = 1,
            second = 2,
            last = 3
        }
    }
}
