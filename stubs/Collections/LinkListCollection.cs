// Stand-in of the host program's framework (IXRANEX.Managed.Collections): a list of children
// that belong to an owner, with only the members that the DOE library calls. Not the host's code.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace IXRANEX.Managed.Collections
{
    public class LinkListCollection<T, TChild, TList> : IEnumerable<T>
        where T : LinkContainer
        where TChild : Child<T, LinkContainer.Update>, new()
        where TList : List<TChild>, new()
    {
        LinkContainer m_Owner;
        TList m_List;

        public LinkListCollection(LinkContainer owner) : this(owner, new TList())
        {
        }
        public LinkListCollection(LinkContainer owner, TList list)
        {
            m_Owner = owner;
            m_List = list;
            foreach (TChild child in m_List)
            {
                child.Object.Container = owner;
            }
        }
        public int Count
        {
            get { return m_List.Count; }
        }
        public T this[int index]
        {
            get { return m_List[index].Object; }
        }
        public void Add(T item)
        {
            item.Container = m_Owner;
            m_List.Add(new TChild { Object = item });
        }
        public void Clear()
        {
            m_List.Clear();
        }
        public T[] ToArray()
        {
            return m_List.Select(child => child.Object).ToArray();
        }
        public IEnumerator<T> GetEnumerator()
        {
            return m_List.Select(child => child.Object).GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
