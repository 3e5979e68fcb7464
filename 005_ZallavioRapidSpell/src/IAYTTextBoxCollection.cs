/*
 * Holds an ordered, untyped list whose entries are either IAYTTextBox controls added by the
 * designer editor or strings split from a comma-separated constructor argument. ToString joins
 * entries with commas and the string constructor splits that same format. The converter's
 * InstanceDescriptor relies on this pair.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
namespace Zallavio.RapidSpell
{
    [Editor(typeof(Zallavio.RapidSpell.Design.IAYTTextBoxCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))] //this line gets the collection to use the collections editor in the designer
    internal class IAYTTextBoxCollection
    {
        private ArrayList list = new ArrayList();

        public IAYTTextBoxCollection() { }

        /// <summary>
        /// Null or empty input gives an empty list; "a,b" gives two strings, and ",," gives three
        /// empty strings.
        /// </summary>
        public IAYTTextBoxCollection(string members)
        {
            if (!string.IsNullOrEmpty(members))
                foreach (string person in members.Split(','))
                    list.Add(person);
        }

        public IEnumerator GetEnumerator()
        {
            return list.GetEnumerator();
        }

        public void Add(object ID)
        {
            list.Add(ID);
        }

        /// <summary>
        /// Hidden so the designer does not serialize Count or the indexer as properties of their
        /// own.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Count
        {
            get { return list.Count; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object this[int index]
        {
            get
            {
                return list[index];
            }

            set
            {
                list[index] = value;
            }
        }

        /// <summary>
        /// Joins with commas and no trailing separator: entries "a" and "b" give "a,b", and an
        /// empty list gives "".
        /// </summary>
        public override string ToString()
        {
            string result = "";

            for (int i = 0; i < Count; i++)
            {
                result += this[i];
                if (i < Count - 1)
                    result += ",";
            }
            return result;
        }
    }
}
