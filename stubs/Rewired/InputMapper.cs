// Stand-in for the Rewired input asset's InputMapper: once started, it waits for a key press on
// the keyboard and binds that key to the context's action in the context's map, replacing the
// context's binding if it has one.
using System;
using UnityEngine;

namespace Rewired
{
    public class InputMapper
    {
        private Context context;
        private float startTime;
        private bool running;

        public Options options { get; } = new Options();

        public event Action<InputMappedEventData> InputMappedEvent;

        public event Action<StoppedEventData> StoppedEvent;

        public bool Start(Context mappingContext)
        {
            Stop();
            context = mappingContext;
            startTime = Time.time;
            running = true;
            Engine.Updated += Poll;
            return true;
        }

        /// <summary>Stops a running mapper and raises StoppedEvent; does nothing when idle.</summary>
        public void Stop()
        {
            if (!running)
            {
                return;
            }
            running = false;
            Engine.Updated -= Poll;
            StoppedEvent?.Invoke(new StoppedEventData());
        }

        public void RemoveAllEventListeners()
        {
            InputMappedEvent = null;
            StoppedEvent = null;
        }

        private void Poll()
        {
            if (options.timeout > 0f && Time.time - startTime >= options.timeout)
            {
                Stop();
                return;
            }
            foreach (KeyCode key in Enum.GetValues<KeyCode>())
            {
                if (key == KeyCode.None || key >= KeyCode.Mouse0 || !Input.GetKeyDown(key))
                {
                    continue;
                }
                var polled = new ControllerPollingInfo(ControllerType.Keyboard, key);
                if (options.isElementAllowedCallback != null && !options.isElementAllowedCallback(polled))
                {
                    continue;
                }
                Map(key);
                return;
            }
        }

        private void Map(KeyCode key)
        {
            Pole contribution = context.actionRange == AxisRange.Negative ? Pole.Negative : Pole.Positive;
            ActionElementMap elementMap = context.actionElementMapToReplace;
            if (elementMap != null && context.controllerMap.ContainsElementMap(elementMap.id))
            {
                elementMap.Bind(contribution, key);
            }
            else
            {
                elementMap = context.controllerMap.CreateElementMap(context.actionId, contribution, key);
            }
            InputMappedEvent?.Invoke(new InputMappedEventData(elementMap));
            Stop();
        }

        public class Options
        {
            /// <summary>Seconds until the mapper stops by itself; 0 waits without end.</summary>
            public float timeout { get; set; }

            /// <summary>The mapper polls keyboard keys only, so mouse axes are never bound either way.</summary>
            public bool ignoreMouseXAxis { get; set; }

            public bool ignoreMouseYAxis { get; set; }

            /// <summary>Asked about each polled key; a key it refuses is not bound.</summary>
            public Predicate<ControllerPollingInfo> isElementAllowedCallback { get; set; }
        }

        /// <summary>What to bind: the action, the side of it, the map, and the binding to replace (or null).</summary>
        public class Context
        {
            public int actionId { get; set; }

            public AxisRange actionRange { get; set; }

            public ControllerMap controllerMap { get; set; }

            public ActionElementMap actionElementMapToReplace { get; set; }
        }

        public class InputMappedEventData
        {
            internal InputMappedEventData(ActionElementMap actionElementMap)
            {
                this.actionElementMap = actionElementMap;
            }

            public ActionElementMap actionElementMap { get; }
        }

        public class StoppedEventData
        {
        }
    }
}
