// Stand-in for the grid types of the ProD procedural dungeon package the game used (Address, Cell
// and the open-list Heap of its path search). Written here from the game's calls, not the maker's
// code.
using System;
using System.Collections.Generic;

namespace ProD
{
    /// <summary>A grid address; two addresses are equal when x and y are.</summary>
    public class Address
    {
        public int x;
        public int y;

        public Address(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public override bool Equals(object obj)
        {
            Address other = obj as Address;
            return other != null && other.x == x && other.y == y;
        }

        public override int GetHashCode()
        {
            return x * 397 ^ y;
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ")";
        }
    }

    /// <summary>
    /// A grid cell with path-search costs (g so far, h estimate, f for ordering) and the cell it
    /// was reached from. Cells compare by f; equality stays by reference.
    /// </summary>
    public class Cell : IComparable<Cell>
    {
        public Address address = new Address(0, 0);
        public int g, h, f;
        public Cell parent;

        public Cell() { }

        public Cell(Address address)
        {
            this.address = address;
        }

        public int x { get { return address.x; } }
        public int y { get { return address.y; } }

        public void SetCellAddress(int x, int y)
        {
            address.x = x;
            address.y = y;
        }

        public int CompareTo(Cell other)
        {
            return other == null ? 1 : f.CompareTo(other.f);
        }
    }

    /// <summary>
    /// Open list of a path search: Pop returns the smallest item. Items may change their order
    /// while inside, so Pop scans for the minimum (the earliest pushed wins a tie). Pop on an empty
    /// heap throws IndexOutOfRangeException.
    /// </summary>
    public class Heap<T> where T : IComparable<T>
    {
        readonly List<T> items = new List<T>();

        public void Push(T item)
        {
            items.Add(item);
        }

        public T Pop()
        {
            if (items.Count == 0) throw new IndexOutOfRangeException("The heap is empty.");
            int best = 0;
            for (int i = 1; i < items.Count; i++)
            {
                if (items[i].CompareTo(items[best]) < 0) best = i;
            }
            T item = items[best];
            items.RemoveAt(best);
            return item;
        }

        public bool Contains(T item)
        {
            return items.Contains(item);
        }
    }
}
