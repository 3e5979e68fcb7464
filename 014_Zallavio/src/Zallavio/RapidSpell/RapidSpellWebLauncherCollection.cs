/*
 * An ordered list of launcher IDs that round-trips through a comma-separated string: the string
 * constructor splits on commas and ToString joins with commas. Internal static helpers walk a
 * control tree: FindRecursive locates a control by ID depth-first, FindAllLaunchers gathers
 * RapidSpellWebLauncher and RapidSpellWInline controls, and two predicates classify container
 * types.
 */
namespace Zallavio.RapidSpell {
    using System.Collections;
    using System.Web;
    using System.Web.UI;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Web.UI.WebControls;
    

    [TypeConverter(typeof(Zallavio.RapidSpell.Design.RapidSpellWebLauncherCollectionConverter)), Editor("Zallavio.RapidSpell.Design.RapidSpellWebLauncherCollectionEditor", typeof(System.Drawing.Design.UITypeEditor))]
    public class RapidSpellWebLauncherCollection
    {


        /// <summary>
        /// Entries are stored as objects; Add takes strings, but the indexer setter accepts any
        /// object and ToString concatenates each entry's string form.
        /// </summary>
        private ArrayList list = new ArrayList();

        public RapidSpellWebLauncherCollection()
        {
        }

        /// <summary>
        /// "a,b" gives entries "a" and "b"; spaces are kept, so "a, b" gives "a" and " b"; "" gives
        /// one empty entry, and null leaves the list empty.
        /// </summary>
        public RapidSpellWebLauncherCollection(string members)
        {
            if (members != null)
            {
                string[] memberlist = members.Split(',');
                for (int i = 0; i < memberlist.Length; i++)
                {
                    list.Add(memberlist[i]);
                }
            }
        }

        public IEnumerator GetEnumerator()
        {
            return list.GetEnumerator();
        }

        public void Add(string ID)
        {
            list.Add(ID);
        }

        /// <summary>
        /// ArrayList.Remove drops only the first matching entry and does nothing when the ID is
        /// absent.
        /// </summary>
        public void Remove(string ID)
        {
            list.Remove(ID);
        }

        /// <summary>
        /// Tries FindControl on the container first, then recurses into each child in order and
        /// returns the first match; a null container or no match anywhere returns null.
        /// </summary>
        internal static  Control FindRecursive(Control container, string controlToBeFoundID)
        {
            Control toBeFound = null;
            if (container == null) return null;
            toBeFound = container.FindControl(controlToBeFoundID);
            if (toBeFound != null)
            {
                return toBeFound;
            }
            else if ( container.Controls != null )
            {
                foreach (Control child in container.Controls)
                {
                    Control found = RapidSpellWebLauncherCollection.FindRecursive(child, controlToBeFoundID);
                    if (found != null) return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Pre-order walk: the container itself comes first, then its descendants, so nested
        /// launchers are all included.
        /// </summary>
        internal static  ArrayList FindAllLaunchers(Control container)
        {
            ArrayList launcherList = new ArrayList();
            if (container == null) return launcherList;
            if (container is RapidSpellWebLauncher || container is RapidSpellWInline)
                launcherList.Add(container);
            foreach (Control control in container.Controls)
                launcherList.AddRange(FindAllLaunchers(control));
            return launcherList;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Count
        {
            get
            {
                return list.Count;
            }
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
        /// Entries "a", "b", "c" give "a,b,c"; an empty list gives "".
        /// </summary>
        public override string ToString()
        {
            string str = "";
            for (int i = 0; i < this.Count; i++)
            {
                str += this[i];
                if (i < this.Count - 1) str += ",";
            }
            return str;
        }
        /// <summary>
        /// True only for DataGrid, DataList, Repeater, Panel, PlaceHolder and Table; false for
        /// null.
        /// </summary>
        internal static bool IsSupportedContainer(Control c)
        {
            return ((c!= null && ( c is DataGrid || c is DataList || c is Repeater || c is System.Web.UI.WebControls.Panel || c is PlaceHolder || c is Table )));
        }
        /// <summary>
        /// True only for the three data-bound types, DataGrid, DataList and Repeater; false for
        /// null.
        /// </summary>
        internal static bool IsContainerDataBinder(Control c)
        {
            return ((c!= null && ( c is System.Web.UI.WebControls.DataGrid || c is DataList || c is Repeater)));
        }
    }
}
