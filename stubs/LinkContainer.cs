// Stand-in of the host program's framework (IXRANEX.Managed): the link containers that the
// DOE library derives from, with only the members that it calls. Not the host's code.
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace IXRANEX.Managed
{
    public enum NotifyReason { GeometryChanged, ParameterChanged, ValueChange, NameChanged, BeDeleted }

    public class LinkEventArgs : EventArgs
    {
        public LinkEventArgs(NotifyReason reason)
        {
            Reason = reason;
        }
        public NotifyReason Reason { get; private set; }
    }

    public class LinkContainer
    {
        public class Update { }
        public class Destroy { }
        public class None { }

        [XmlIgnore()]
        public LinkContainer Container { get; set; }
        [XmlIgnore()]
        public bool IsModified { get; private set; }

        public void SetModified()
        {
            IsModified = true;
            if (Container != null)
            {
                Container.SetModified();
            }
        }
        public virtual void LinkRequestUpdate(object objNotifier, LinkEventArgs arg)
        {
            if (Container != null)
            {
                Container.LinkRequestUpdate(objNotifier, arg);
            }
        }
    }

    public class AttributeBase : LinkContainer, IDeserializationCallback
    {
        protected virtual void OnDeserialization(object sender)
        {
        }
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            OnDeserialization(sender);
        }
    }

    public class Link<T, U, D, N>
    {
        public Link(LinkContainer owner)
        {
        }
        public T Object { get; set; }
    }

    public class Child<T, U>
    {
        public T Object { get; set; }
    }
}
