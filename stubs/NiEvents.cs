// Stand-in for the ni engine's events, written from the game's calls: listeners by event type.
using System;
using System.Collections.Generic;
using ni.utils.str;
using ni.ui;

namespace ni.events
{
    public class AbstractEvent
    {
    }

    public delegate void EventCallback<T>(T evt);

    public interface IListenerHolder
    {
        void unlisten();
    }

    public class EventManager
    {
        class Holder : IListenerHolder
        {
            public EventManager manager;
            public Type type;
            public Delegate callback;

            public void unlisten()
            {
                manager.myListeners[type].Remove(this);
            }
        }

        readonly Dictionary<Type, List<Holder>> myListeners = new Dictionary<Type, List<Holder>>();

        public IListenerHolder registerListener<T>(EventCallback<T> callback) where T : AbstractEvent
        {
            if (!myListeners.TryGetValue(typeof(T), out List<Holder> list))
            {
                list = new List<Holder>();
                myListeners[typeof(T)] = list;
            }
            Holder holder = new Holder { manager = this, type = typeof(T), callback = callback };
            list.Add(holder);
            return holder;
        }

        public void fireEvent<T>(T evt) where T : AbstractEvent
        {
            if (myListeners.TryGetValue(evt.GetType(), out List<Holder> list))
            {
                foreach (Holder holder in list.ToArray())
                {
                    if (list.Contains(holder))
                    {
                        holder.callback.DynamicInvoke(evt);
                    }
                }
            }
        }
    }

    public class ActionEvent : AbstractEvent
    {
        public string ACTION;
        public object parameter;
        public ActionEvent(string action) : this(action, null) { }
        public ActionEvent(string action, object parameter) { ACTION = action; this.parameter = parameter; }
    }

    public class ChangePlayerEvent : AbstractEvent
    {
        public Str playerName;
        public ChangePlayerEvent(Str playerName) { this.playerName = playerName; }
    }

    public class ChangeResolutionEvent : AbstractEvent { }
    public class ResolutionAdjustedEvent : AbstractEvent { }
    public class ScreenSizeChangedEvent : AbstractEvent { }

    public class MouseClickEvent : AbstractEvent { }

    public class PauseWindowEvent : AbstractEvent
    {
        public bool isPaused;
        public PauseWindowEvent(bool isPaused) { this.isPaused = isPaused; }
    }

    public class UIWindowLoadedEvent : AbstractEvent
    {
        public Str windowPath;
        public UIWindowBaseObject windowObject;
        public UIWindowLoadedEvent(Str windowPath, UIWindowBaseObject windowObject) { this.windowPath = windowPath; this.windowObject = windowObject; }
    }
}
