using System.Collections.Generic;

namespace IXRANEX.Managed.DAFUL.DOE.Tests
{
    // The host's object that holds the DOE attribute: it records the notices passed on to it.
    class HostObject : LinkContainer
    {
        public List<NotifyReason> Told = new List<NotifyReason>();

        public override void LinkRequestUpdate(object objNotifier, LinkEventArgs arg)
        {
            // Reasons are kept in the order the notices came in.
            Told.Add(arg.Reason);
        }
    }
}
