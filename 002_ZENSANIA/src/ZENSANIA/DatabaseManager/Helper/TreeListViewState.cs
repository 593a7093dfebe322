using System.Collections;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;


namespace ZENSANIA.DatabaseManager.Helper;

/// <summary>
/// Solution from: https://www.devexpress.com/Support/Center/Question/Details/Q550003/preserve-expanded-nodes-in-a-tree-list-for-xtragrid
/// </summary>
public class TreeListViewState {
    // Keys (i.e. unique values for each row used to identify them) of expanded nodes
    private ArrayList?  expanded;
    private ArrayList?  selected;
    private TreeListView? treeList;

    /// <summary>
    /// Null until a TreeListView attached to a GridControl is set.
    /// </summary>
    public GridControl? Grid => (GridControl?)TreeList?.DataControl;

    public TreeListView? TreeList {
        get => treeList;
        set {
            // Assigning a new view drops saved keys, since they belong to the previous tree's
            // data.
            treeList = value;
            Clear();
        }
    }

    public TreeListViewState() : this(null) { }

    public TreeListViewState(TreeListView? treeList) {
        this.treeList = treeList;
        expanded      = new ArrayList();
        selected      = new ArrayList();
    }

    public void Clear() {
        expanded?.Clear();
        selected?.Clear();
    }

    /// <summary>
    /// Expand all nodes, which were previously expanded, and select rows,
    /// which we previously selected.
    /// </summary>
    /// <remarks>
    /// If there are newly added nodes, they won't be expanded (since they weren't
    /// expanded during the last iteration and are not recorded in our list of
    /// expanded nodes).
    /// <br></br>
    /// Note that things will not work if you reload the table (with new data), since
    /// the nodes will not be the same, even if the tables themselves have 
    /// the same data!
    /// </remarks>
    public void LoadState() {
        // Collapses and unselects first so that only saved nodes end up expanded or selected.
        TreeList!.CollapseAllNodes();
        Grid!.UnselectAll();

        // Parents appear before children in the saved order, so expanding in this sequence opens
        // nested nodes too.
        foreach (object n in expanded!) {
            TreeListNode temp = TreeList.GetNodeByKeyValue(n);
            // A key whose row no longer exists is skipped silently.
            if (temp != null) {
                temp.IsExpanded = true;
            }
        }

        foreach (object n in selected!) {
            TreeListNode temp = TreeList.GetNodeByKeyValue(n);
            if (temp != null) {
                Grid.SelectItem(temp.RowHandle);
            }
        }
    }

    /// <summary>
    /// Save the current expanded / selected state
    /// </summary>
    public void SaveState() {
        // Replaces the lists rather than merging, so nodes collapsed since the last save are
        // forgotten.
        expanded = GetExpanded();
        selected = GetSelected();
    }

    /// <summary>
    /// Iterate through all the nodes in the table and find which ones are
    /// expanded.  Rather than returning an array of the actual nodes we
    /// save space by simply storing an array of their unique identifiers
    /// using grid's KeyFieldName.
    /// </summary>
    private ArrayList GetExpanded() {
        ArrayList keys = [];

        // true makes the iterator visit nested nodes, not only the roots.
        TreeListNodeIterator iterator = new TreeListNodeIterator(TreeList!.Nodes, true );
        while (iterator.MoveNext()) {
            if (iterator.Current.IsExpanded) {
                // Stores key values rather than nodes, so state survives node recreation as long
                // as keys stay stable.
                keys.Add(Grid!.GetCellValue(iterator.Current.RowHandle, TreeList.KeyFieldName));
            }
        }

        return keys;
    }

    /// <summary>
    /// Grab all the selected items in the grid.
    /// </summary>
    private ArrayList GetSelected() {
        ArrayList keys = [];

        foreach (int rowHandle in Grid!.GetSelectedRowHandles()) {
            // Row handles change when the tree is rebuilt, so keys are stored instead.
            keys.Add(Grid!.GetCellValue(rowHandle, TreeList!.KeyFieldName));
        }

        return keys;
    }
}
