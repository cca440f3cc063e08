/*
 * SQLite row holding the quantity stored for one item id.
 */
using System;
using SQLite4Unity3d;

[Serializable]
public class CollectedDataItem
{
    [PrimaryKey, AutoIncrement]
    public int id { get; set; }
    public int itemId { get; set; }
    public int quantity { get; set; }

    public override string ToString()
    {
        // The id printed here is itemId, not the row's primary key id.
        return string.Format("[CollectedDataItem: id = {0}, quantity = {1}]", itemId, quantity);
    }
}
