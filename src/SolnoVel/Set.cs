/*
 * Keeps distinct items as the keys of a Dictionary whose bool values are never read, so adding an
 * item already present does nothing. Enumeration, Count and ToString all work over those keys.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using Go9Resources;

namespace SolnoVel
{
    public class Set<T> : IEnumerable<T>
    {
        public void Add(T item)
        {
            bool dummy;
            // Checking first avoids Dictionary.Add, which throws on a duplicate key; a null key
            // throws ArgumentNullException from the dictionary.
            if (!m_d.TryGetValue(item, out dummy))
            {
                m_d.Add(item, false);
            }
        }

        public bool Exists(T item)
        {
            bool dummy;
            return m_d.TryGetValue(item, out dummy);
        }

        private Dictionary<T, bool> m_d = new Dictionary<T, bool>();

        public override string ToString()
        {
            List<string> tmp = new List<string>();

            foreach (T v in m_d.Keys)
            {
                tmp.Add(v.ToString());
            }

            // Items are joined with commas and no spaces, so a and b give "a,b"; order follows the
            // dictionary and is not guaranteed, and an empty set gives an empty string.
            return String.Join(",", tmp.ToArray());
        }

        public int Count
        {
            get
            {
                return m_d.Keys.Count;
            }
        }

        #region IEnumerable<T> Members

        public IEnumerator<T> GetEnumerator()
        {
            return ((IEnumerable<T>)(m_d.Keys)).GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// Goes through Add, so repeats within items and items already present are skipped.
        /// </summary>
        public void AddRange(IEnumerable<T> items)
        {
            foreach (T i in items)
            {
                this.Add(i);
            }
        }

        #endregion
    }
}
