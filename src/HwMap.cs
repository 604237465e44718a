/*
 * Builds a map of device hardware from XML control table nodes. AddItems reads one Device element
 * per platform into groups, sub-groups and items, and records a Product for it. Lookups by
 * address, by key or by item index walk the devices, then each group's sub-groups in list order,
 * and return the first match or null. A second Device for the same platform replaces the first in
 * devices, while products keeps both entries. Attribute values stay strings; only TaskLimit turns
 * them into numbers, with 0 for a missing or unreadable value.
 */
using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// The hardware description of one kind of device, read from its control table files: per platform
/// a Device of groups, sub-groups and items, and the products in the order they were loaded.
/// </summary>
public class HwMap
{
    /// <summary>
    /// Keyed by platform; a later AddItems for the same platform replaces the earlier Device.
    /// </summary>
    public Dictionary<string, Device> devices = new Dictionary<string, Device>();
    /// <summary>
    /// Gets one entry per AddItems call that has a node, so a platform loaded twice appears here
    /// twice.
    /// </summary>
    public List<Product> products = new List<Product>();

    /// <summary>
    /// A missing file (no Device element) adds nothing.
    /// </summary>
    public void AddItems(string platform, string controlTablePath, XmlNode node)
    {
        if (node == null)
        {
            return;
        }
        // Each call builds a new Device, so sub-groups merge by group key only within one Device
        // element, never across calls.
        Device device = new Device();
        device.AddItems(node);
        devices[platform] = device;
        products.Add(new Product(platform, controlTablePath, node));
    }

    public Item FindItemByAddress(string address)
    {
        // SubGroup.FindItemByAddress parses the address itself; text that is not an integer
        // matches nothing in any sub-group.
        return _FindItem(subGroup => subGroup.FindItemByAddress(address));
    }

    public Item FindItemByAuxkey(string auxKey)
    {
        // Matches the item's key attribute, not its index.
        return _FindItem(subGroup => subGroup.items.Find(item => item.key == auxKey));
    }

    public Item FindItem(string itemidx)
    {
        return _FindItem(subGroup => subGroup.items.Find(item => item.itemidx == itemidx));
    }

    // The first item that find gives, over the devices in load order.
    private Item _FindItem(Func<SubGroup, Item> find)
    {
        // Walks devices.Values, and within each device its groups and sub-groups in list order,
        // stopping at the first non-null result.
        foreach (Device device in devices.Values)
        {
            Item item = device.FindItem(find);
            if (item != null)
            {
                return item;
            }
        }
        return null;
    }

    private static string Attribute(XmlNode node, string name)
    {
        // The indexer gives null for a missing attribute, and that null is returned as the value.
        XmlAttribute attribute = node.Attributes[name];
        return attribute == null ? null : attribute.Value;
    }

    private static int IntAttribute(XmlNode node, string name)
    {
        int value;
        // TryParse sets value to 0 for null or non-numeric text, so a missing or bad attribute
        // reads as 0; "12a" gives 0.
        int.TryParse(Attribute(node, name), out value);
        return value;
    }

    /// <summary>
    /// What controlitem says of an item: filled by HwProperty.
    /// </summary>
    public class ControlItem
    {
        public string itemidx;
        public string rw;
        public string icon;
        public string name;
        public string constant;
    }

    public class Item
    {
        public string itemidx;
        public string address;
        public string length;
        public string combolist;
        public string key;

        public Item(XmlNode node)
        {
            // Any attribute that the element lacks stays null.
            itemidx = Attribute(node, TSK.KEYWORD.XML.itemidx);
            address = Attribute(node, TSK.KEYWORD.XML.address);
            length = Attribute(node, TSK.KEYWORD.XML.length);
            combolist = Attribute(node, TSK.KEYWORD.XML.combolist);
            key = Attribute(node, TSK.KEYWORD.XML.key);
        }
    }

    public class SubGroup
    {
        public string key;
        public List<Item> items = new List<Item>();

        public SubGroup(XmlNode node)
        {
            key = Attribute(node, TSK.KEYWORD.XML.key);
            foreach (XmlNode child in node.ChildNodes)
            {
                // Only Item children count; other child nodes, such as comments, are skipped.
                if (child.Name == TSK.KEYWORD.XML.Item)
                {
                    items.Add(new Item(child));
                }
            }
        }

        /// <summary>
        /// The item whose bytes hold the address: length bytes from its address, once for each entry
        /// of its combo list if it has one.
        /// </summary>
        public Item FindItemByAddress(string address)
        {
            int target;
            if (!int.TryParse(address, out target))
            {
                return null;
            }
            // Every item searched needs numeric address and length attributes, since int.Parse
            // throws on null or non-numeric text.
            foreach (Item item in items)
            {
                int start = int.Parse(item.address);
                // Example: address "10", length "2" and combolist "a,b,c" give count 3 and the
                // range 10 to 15, so 15 matches and 16 does not. With no combolist the count is 1
                // and the range is address to address + length - 1.
                int count = string.IsNullOrEmpty(item.combolist) ? 1 : Tool.SplitComma(item.combolist).Length;
                if (target >= start && target < start + count * int.Parse(item.length))
                {
                    return item;
                }
            }
            return null;
        }
    }

    public class Group
    {
        public string key;
        public List<SubGroup> subGroups = new List<SubGroup>();

        public Group(string key)
        {
            this.key = key;
        }

        /// <summary>
        /// The sub-group that holds the item.
        /// </summary>
        public SubGroup FindSubGroup(string itemidx)
        {
            // The first sub-group in list order whose items include the index, or null.
            return subGroups.Find(subGroup => subGroup.items.Exists(item => item.itemidx == itemidx));
        }
    }

    public class Device
    {
        /// <summary>
        /// Groups are keyed by their key attribute; auxPorts collects every port of every PortInfo,
        /// and taskLimit holds the last TaskLimit element read.
        /// </summary>
        public Dictionary<string, Group> groups = new Dictionary<string, Group>();
        public List<AuxPort> auxPorts = new List<AuxPort>();
        public TaskLimit taskLimit;

        /// <summary>
        /// Reads one Device element; a group already here takes the new element's sub-groups too.
        /// </summary>
        public void AddItems(XmlNode node)
        {
            if (node == null)
            {
                return;
            }
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.Name == TSK.KEYWORD.XML.PortInfo)
                {
                    foreach (XmlNode port in child.ChildNodes)
                    {
                        if (port.Name == TSK.KEYWORD.XML.port)
                        {
                            auxPorts.Add(new AuxPort(port));
                        }
                    }
                }
                else if (child.Name == TSK.KEYWORD.XML.TaskLimit)
                {
                    taskLimit = new TaskLimit(child);
                }
                else if (child.Name == TSK.KEYWORD.XML.Group)
                {
                    // Every Group element needs a key attribute, because a null key makes the
                    // dictionary lookup throw.
                    string key = Attribute(child, TSK.KEYWORD.XML.key);
                    Group group;
                    // A key already present reuses its group, so two Group elements with one key
                    // append their sub-groups to one list.
                    if (!groups.TryGetValue(key, out group))
                    {
                        group = new Group(key);
                        groups.Add(key, group);
                    }
                    foreach (XmlNode subGroup in child.ChildNodes)
                    {
                        if (subGroup.Name == TSK.KEYWORD.XML.SubGroup)
                        {
                            group.subGroups.Add(new SubGroup(subGroup));
                        }
                    }
                }
            }
        }

        public SubGroup FindSubGroup(string key)
        {
            // Goes through groups.Values in order and takes the first sub-group with the key in
            // each.
            foreach (Group group in groups.Values)
            {
                SubGroup subGroup = group.subGroups.Find(s => s.key == key);
                if (subGroup != null)
                {
                    return subGroup;
                }
            }
            return null;
        }

        /// <summary>
        /// The same search from the last group and its last sub-group back.
        /// </summary>
        public SubGroup FindSubGroupBackward(string key)
        {
            // The values are copied into a list so they can be walked by index from the end;
            // FindLast then takes the last matching sub-group of each group.
            List<Group> list = new List<Group>(groups.Values);
            for (int i = list.Count - 1; i >= 0; i--)
            {
                SubGroup subGroup = list[i].subGroups.FindLast(s => s.key == key);
                if (subGroup != null)
                {
                    return subGroup;
                }
            }
            return null;
        }

        public Item FindItem(string itemidx)
        {
            return FindItem(subGroup => subGroup.items.Find(item => item.itemidx == itemidx));
        }

        /// <summary>
        /// The same walk as HwMap._FindItem, but over this device only; HwMap._FindItem calls it
        /// with its own finder.
        /// </summary>
        internal Item FindItem(Func<SubGroup, Item> find)
        {
            foreach (Group group in groups.Values)
            {
                foreach (SubGroup subGroup in group.subGroups)
                {
                    Item item = find(subGroup);
                    if (item != null)
                    {
                        return item;
                    }
                }
            }
            return null;
        }
    }

    /// <summary>
    /// A controller product: its list line and the name in its BaseInfo.
    /// </summary>
    public class Product
    {
        public string platform;
        public string controlTablePath;
        public string name;

        public Product(string platform, string controlTablePath, XmlNode node)
        {
            this.platform = platform;
            this.controlTablePath = controlTablePath;
            // The indexer takes the first child element named BaseInfo. Without one, the name
            // falls back to the platform; with one that lacks a name attribute, the name is null.
            XmlNode baseInfo = node[TSK.KEYWORD.XML.BaseInfo];
            name = baseInfo == null ? platform : Attribute(baseInfo, TSK.KEYWORD.XML.name);
        }
    }

    public class AuxPort
    {
        public string key;
        public string name;

        public AuxPort(XmlNode node)
        {
            key = Attribute(node, TSK.KEYWORD.XML.key);
            name = Attribute(node, TSK.KEYWORD.XML.name);
        }
    }

    public class TaskLimit
    {
        public int max_callback_size;
        public int max_num_of_var;
        public int max_task_size;

        public TaskLimit(XmlNode node)
        {
            // Through IntAttribute, each limit is 0 when its attribute is missing or not an
            // integer.
            max_callback_size = IntAttribute(node, TSK.KEYWORD.XML.max_callback_size);
            max_num_of_var = IntAttribute(node, TSK.KEYWORD.XML.max_num_of_var);
            max_task_size = IntAttribute(node, TSK.KEYWORD.XML.max_task_size);
        }
    }
}
