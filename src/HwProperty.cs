/*
 * Loads hardware description tables from Unity Resources text assets and answers lookups against
 * them. Initialize first fills a control-item table from one XML file. It then reads the
 * controller list and the Dynamixel list, whose semicolon-separated lines name per-version XML
 * control tables that are parsed into separate version-1 and version-2 maps. Paths get an optional
 * language code, lose their extension and are loaded through Resources.Load. Most lookups pick the
 * map for TSKCommon.PlatformVersion and, for controller data, the entry for TSKCommon.Platform, so
 * Initialize must run before them.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;


public class HwProperty
{
    public static bool ReadOnly { get; set; }

    /// <summary>
    /// Control items keyed by itemidx; filled only by _LoadProcessControlItem and read by
    /// ContainsCtItem and FindCtItem.
    /// </summary>
    private static Dictionary<string, HwMap.ControlItem> controlTables = new Dictionary<string, HwMap.ControlItem>();
    /// <summary>
    /// Controller maps hold per-platform device entries and products, split by the version field of
    /// each controller list line ("1.0" or anything else).
    /// </summary>
    private static HwMap controllerMapVersion1 = new HwMap();
    private static HwMap controllerMapVersion2 = new HwMap();
    /// <summary>
    /// Dynamixel device maps, split the same way from the Dynamixel list; lookups consult these
    /// before the controller maps.
    /// </summary>
    private static HwMap.Device devicesMapVersion1 = new HwMap.Device();
    private static HwMap.Device devicesMapVersion2 = new HwMap.Device();

    /// <summary>
    /// Root folder under Resources; the controller and Dynamixel paths are built on it.
    /// </summary>
    private static string ConfigPath
    {
        get
        {
            return "Config";
        }
    }
    private static string ControllerPath
    {
        get
        {
            return ConfigPath + "/Controller";
        }
    }
    private static string DynamixelPath
    {
        get
        {
            return ConfigPath + "/Dynamixel";
        }
    }

    /// <summary>
    /// Splits at the last '/', so filepath must contain one: without it LastIndexOf returns -1 and
    /// Substring(0, -1) throws ArgumentOutOfRangeException. "Config/Controller/list" becomes path
    /// "Config/Controller" and name "list".
    /// </summary>
    private static string _GetFilePathFromAsset(string filepath, bool withoutLanguageCode)
    {
        var filepath_ = filepath.Substring(0, filepath.LastIndexOf("/"));
        var filename_ = filepath.Substring(filepath.LastIndexOf("/") + 1);
        return _GetFilePathFromAsset(filepath_, filename_, withoutLanguageCode);
    }

    /// <summary>
    /// Builds a file path, inserting the current language code before the last extension unless
    /// withoutLanguageCode is true; a name with no dot gets ".xml" appended.
    /// </summary>
    private static string _GetFilePathFromAsset(string path, string fileName, bool withoutLanguageCode)
    {
        var langageCode = Localization.Instance.currentLanguageCode;
        var langageCodedPath = string.Empty;

        // A trailing slash is added so the name can be appended directly.
        if (path.EndsWith("/") == false)
        {
            path += "/";
        }

        var splittedName = fileName.Split('.');
        // With three or more dot parts the code goes before the last one: "a.b.ini" gives
        // "path/a.b.<code>.ini", or "path/a.b.ini" when withoutLanguageCode is true.
        if (splittedName.Length > 2)
        {
            langageCodedPath = path + splittedName[0];
            for (int i = 1; i < splittedName.Length; i++)
            {
                if (i == splittedName.Length - 1)
                {
                    langageCodedPath += withoutLanguageCode ? string.Format(".{0}", splittedName[i]) : string.Format(".{0}.{1}", langageCode, splittedName[i]);
                }
                else
                {
                    langageCodedPath += "." + splittedName[i];
                }
            }
        }
        else if (splittedName.Length == 2)
        {
            // Exactly one dot: "list.txt" gives "path/list.<code>.txt", or "path/list.txt" without
            // the code.
            langageCodedPath = path + (withoutLanguageCode ? string.Format("{0}.{1}", splittedName[0], splittedName[1]) : string.Format("{0}.{1}.{2}", splittedName[0], langageCode, splittedName[1]));
        }
        else
        {
            // No dot: "controlitem" with withoutLanguageCode true gives "Config/controlitem.xml",
            // as used by _LoadProcessControlItem.
            langageCodedPath = path + (withoutLanguageCode ? string.Format("{0}.xml", splittedName[0]) : string.Format("{0}.{1}.xml", splittedName[0], langageCode));
        }

        if (System.IO.File.Exists(langageCodedPath) == false && withoutLanguageCode == false)
        {
            var targetString = string.Format(".{0}.", langageCode);
            var idx = langageCodedPath.IndexOf(targetString);
            if (idx > 0)
            {
                langageCodedPath.Substring(idx, targetString.Length);
                langageCodedPath.Insert(idx, ".en.");
            }

            if (System.IO.File.Exists(langageCodedPath) == false)
            {
                targetString = ".en.";
                idx = langageCodedPath.IndexOf(targetString);
                if (idx > 0)
                {
                    langageCodedPath.Substring(idx, targetString.Length);
                    langageCodedPath.Insert(idx, ".");
                }
            }
        }

        // The returned path still carries its extension; callers pass it through _RetargetPath
        // before loading.
        return langageCodedPath;
    }

    /// <summary>
    /// Same split as the path overload, with the same requirement that filepath contains '/'.
    /// </summary>
    private static XmlDocument _GetDocumentFromAsset(string filepath, bool withoutLanguageCode)
    {
        var filepath_ = filepath.Substring(0, filepath.LastIndexOf("/"));
        var filename_ = filepath.Substring(filepath.LastIndexOf("/") + 1);
        return _GetDocumentFromAsset(filepath_, filename_, withoutLanguageCode);
    }

    /// <summary>
    /// Resolves the path, strips its extension and parses the text asset as XML. Any failure, such
    /// as a missing asset or malformed XML, is logged with the path and an empty XmlDocument is
    /// returned, so an element indexer like doc["Device"] yields null instead of an exception
    /// reaching the caller.
    /// </summary>
    private static XmlDocument _GetDocumentFromAsset(string path, string fileName, bool withoutLanguageCode)
    {
        var processedFilepath = _GetFilePathFromAsset(path, fileName, withoutLanguageCode);
        XmlDocument document = new XmlDocument();
        try
        {
            processedFilepath = _RetargetPath(processedFilepath);
            document.LoadXml(_GetText(processedFilepath));
        }
        catch (System.Exception e)
        {
            Debug.LogError(processedFilepath + ":" + e);
        }
        return document;
    }

    /// <summary>
    /// Loads control items, then controller tables, then Dynamixel tables. Localization.Instance
    /// must be ready first, since paths and item names use its current language.
    /// </summary>
    public static void Initialize()
    {
        _LoadProcessControlItem();

        _LoadProcessController();

        _LoadProcessDynamixel();
    }

    private static void _LoadProcessControlItem()
    {
        // Cleared first so a repeated call rebuilds the table instead of hitting duplicate keys in
        // Add.
        controlTables.Clear();

        // Read without a language code; the Resources path becomes "Config/controlitem".
        var doc = _GetDocumentFromAsset(ConfigPath, "controlitem", true);
        var nodeList = doc.GetElementsByTagName("Item");
        // Each Item element needs itemidx, rw, icon, name and const attributes; a missing one
        // makes GetNamedItem return null and the Value access throw. A repeated itemidx makes
        // Dictionary.Add throw ArgumentException.
        for (int i = 0; i < nodeList.Count; i++)
        {
            HwMap.ControlItem ct = new HwMap.ControlItem();
            var fd = nodeList.Item(i).Attributes;
            ct.itemidx = fd.GetNamedItem("itemidx").Value;
            ct.rw = fd.GetNamedItem("rw").Value;
            ct.icon = fd.GetNamedItem("icon").Value;
            // The name attribute is a localization key, resolved once at load time.
            ct.name = Localization.Instance.Get(fd.GetNamedItem("name").Value);
            ct.constant = fd.GetNamedItem("const").Value;
            controlTables.Add(ct.itemidx, ct);
        }
    }

    private static void _LoadProcessController()
    {
        // The controller list is language-specific: "Config/Controller/list.<code>.xml" before
        // retargeting.
        var filename = _GetFilePathFromAsset(ControllerPath + "/list", false);
        string[] lines = null;
        try
        {
            filename = _RetargetPath(filename);
            lines = _GetText(filename).Split('\n');
        }
        catch (System.IO.FileNotFoundException)
        {
            return;
        }

        // Only the first line can start with a byte order mark, so it is stripped from that line
        // alone.
        bool _noBOM = true;
        string replaceLine = null;
        foreach (var line in lines)
        {
            replaceLine = line;
            if (_noBOM)
            {
                replaceLine = line.Replace("\ufeff", string.Empty);
                _noBOM = false;
            }

            // Each line is "version;platform;controlTablePath"; lines with fewer than three
            // fields, such as an empty last line, are skipped.
            var splittedFilePaths = replaceLine.Split(';');
            if (splittedFilePaths.Length > 2)
            {
                var ver = splittedFilePaths[0];
                var platform = splittedFilePaths[1];
                var controlTablePath = splittedFilePaths[2];
                // Only the exact string "1.0" selects version 1; every other version value goes to
                // version 2.
                if (ver == "1.0")
                {
                    // For version "1.0" and platform P the table is
                    // "Config/Controller/Controltable/1.0/P.xml", loaded without a language code.
                    string p = ControllerPath + "/Controltable/1.0/" + platform + ".xml";
                    var doc = _GetDocumentFromAsset(p, true);
                    controllerMapVersion1.AddItems(platform, controlTablePath, doc["Device"]);
                }
                else
                {
                    string p = ControllerPath + "/Controltable/2.0/" + platform + ".xml";
                    var doc = _GetDocumentFromAsset(p, true);
                    controllerMapVersion2.AddItems(platform, controlTablePath, doc["Device"]);
                }
            }
        }
    }

    /// <summary>
    /// Same flow as _LoadProcessController over the Dynamixel list, but the list has no language
    /// code, the second field names the model file, and the third field must be present though it
    /// is not read.
    /// </summary>
    private static void _LoadProcessDynamixel()
    {
        var filename = _GetFilePathFromAsset(DynamixelPath + "/list", true);
        string[] lines = null;
        try
        {
            filename = _RetargetPath(filename);
            lines = _GetText(filename).Split('\n');
        }
        catch (System.IO.FileNotFoundException)
        {
            return;
        }

        bool _noBOM = true;
        string replaceLine = null;
        for (int i = 0, n = lines.Length; i < n; i++)
        {
            var line = lines[i];

            replaceLine = line;
            if (_noBOM)
            {
                replaceLine = line.Replace("\ufeff", string.Empty);
                _noBOM = false;
            }

            var splittedFilePaths = replaceLine.Split(';');
            if (splittedFilePaths.Length > 2)
            {
                var ver = splittedFilePaths[0];
                var path = splittedFilePaths[1];
                if (ver == "1.0")
                {
                    string p = DynamixelPath + "/Controltable/1.0/" + path + ".xml";
                    var doc = _GetDocumentFromAsset(p, true);
                    devicesMapVersion1.AddItems(doc["Device"]);
                }
                else
                {
                    string p = DynamixelPath + "/Controltable/2.0/" + path + ".xml";
                    var doc = _GetDocumentFromAsset(p, true);
                    devicesMapVersion2.AddItems(doc["Device"]);
                }
            }
        }
    }



    /// <summary>
    /// Resources.Load takes a path relative to a Resources folder without extension; a null asset
    /// becomes FileNotFoundException, which the list loaders catch.
    /// </summary>
    private static string _GetText(string filePath)
    {
        TextAsset asset = Resources.Load<TextAsset>(filePath);
        if (asset == null)
        {
            throw new System.IO.FileNotFoundException(filePath);
        }
        return asset.text;
    }

    /// <summary>
    /// Normalizes separators and drops a trailing ".ini" or ".xml": "Config\\controlitem.xml"
    /// becomes "Config/controlitem". Other extensions are kept.
    /// </summary>
    private static string _RetargetPath(string filePath)
    {
        filePath = filePath.Replace('\\', '/');

        string resourcePath = filePath;
        if (resourcePath.EndsWith(".ini") || resourcePath.EndsWith(".xml"))
        {
            resourcePath = resourcePath.Remove(resourcePath.Length - 4);
        }

        return resourcePath;
    }

    /// <summary>
    /// Checks the Dynamixel map of the active version first, then the controller entry for
    /// TSKCommon.Platform; that fallback indexes platform and group directly, with no ContainsKey
    /// check.
    /// </summary>
    public static HwMap.Group FindGroup(string groupKey)
    {
        if (TSKCommon.PlatformVersion == "1.0")
        {
            if (devicesMapVersion1.groups.ContainsKey(groupKey))
            {
                return devicesMapVersion1.groups[groupKey];
            }
            else
            {
                return controllerMapVersion1.devices[TSKCommon.Platform].groups[groupKey];
            }
        }
        else
        {
            if (devicesMapVersion2.groups.ContainsKey(groupKey))
            {
                return devicesMapVersion2.groups[groupKey];
            }
            else
            {
                return controllerMapVersion2.devices[TSKCommon.Platform].groups[groupKey];
            }
        }
    }

    /// <summary>
    /// Returns the first non-null hit from three maps in order, or null: the Dynamixel map of the
    /// active version, that version's controller entry for TSKCommon.Platform, then the Dynamixel
    /// map of the other version. forwardOrBackward selects FindSubGroup or FindSubGroupBackward on
    /// each map.
    /// </summary>
    public static HwMap.SubGroup FindSubGroup(string subGroupKey, bool forwardOrBackward = true)
    {
        HwMap.SubGroup ret = null;

        if (forwardOrBackward == true)   // forward
        {
            if (TSKCommon.PlatformVersion == "1.0")
            {
                ret = devicesMapVersion1.FindSubGroup(subGroupKey);

                if(ret == null)
                {
                    ret = controllerMapVersion1.devices[TSKCommon.Platform].FindSubGroup(subGroupKey);

                    if (ret == null)
                    {
                        ret = devicesMapVersion2.FindSubGroup(subGroupKey);
                    }
                }
            }
            else
            {
                ret = devicesMapVersion2.FindSubGroup(subGroupKey);

                if (ret == null)
                {
                    ret = controllerMapVersion2.devices[TSKCommon.Platform].FindSubGroup(subGroupKey);

                    if (ret == null)
                    {
                        ret = devicesMapVersion1.FindSubGroup(subGroupKey);
                    }
                }
            }
        }
        else    // backward
        {
            if (TSKCommon.PlatformVersion == "1.0")
            {
                ret = devicesMapVersion1.FindSubGroupBackward(subGroupKey);

                if (ret == null)
                {
                    ret = controllerMapVersion1.devices[TSKCommon.Platform].FindSubGroupBackward(subGroupKey);

                    if (ret == null)
                    {
                        ret = devicesMapVersion2.FindSubGroupBackward(subGroupKey);
                    }
                }
            }
            else
            {
                ret = devicesMapVersion2.FindSubGroupBackward(subGroupKey);

                if (ret == null)
                {
                    ret = controllerMapVersion2.devices[TSKCommon.Platform].FindSubGroupBackward(subGroupKey);

                    if (ret == null)
                    {
                        ret = devicesMapVersion1.FindSubGroupBackward(subGroupKey);
                    }
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// Picks the group as FindGroup does, then finds the subgroup inside it by itemidx.
    /// </summary>
    public static HwMap.SubGroup FindSubGroupByItemidx(string groupKey, string itemidx)
    {
        if (TSKCommon.PlatformVersion == "1.0")
        {
            if (devicesMapVersion1.groups.ContainsKey(groupKey))
            {
                return devicesMapVersion1.groups[groupKey].FindSubGroup(itemidx);
            }
            else
            {
                return controllerMapVersion1.devices[TSKCommon.Platform].groups[groupKey].FindSubGroup(itemidx);
            }
        }
        else
        {
            if (devicesMapVersion2.groups.ContainsKey(groupKey))
            {
                return devicesMapVersion2.groups[groupKey].FindSubGroup(itemidx);
            }
            else
            {
                return controllerMapVersion2.devices[TSKCommon.Platform].groups[groupKey].FindSubGroup(itemidx);
            }
        }
    }

    public static bool ContainsCtItem(string itemidx)
    {
        return controlTables.ContainsKey(itemidx);
    }

    /// <summary>
    /// Dictionary indexer: an unknown itemidx throws KeyNotFoundException, so callers check
    /// ContainsCtItem first.
    /// </summary>
    public static HwMap.ControlItem FindCtItem(string itemidx)
    {
        return controlTables[itemidx];
    }

    /// <summary>
    /// oldParam1 selects the source: a controller category searches the whole controller map of the
    /// active version for address oldParam2; otherwise oldParam1 names a Dynamixel subgroup
    /// searched for that address.
    /// </summary>
    public static HwMap.Item FindHwItemByAddress(string oldParam1, string oldParam2)
    {
        if (TSKCommon.PlatformVersion == "1.0")
        {
            if (TSKCommon.IsControllerCategory(oldParam1))
            {
                return controllerMapVersion1.FindItemByAddress(oldParam2);
            }
            else
            {
                // The subgroup result is dereferenced directly, so oldParam1 must name an existing
                // subgroup.
                return devicesMapVersion1.FindSubGroup(oldParam1).FindItemByAddress(oldParam2);
            }
        }
        else
        {
            if (TSKCommon.IsControllerCategory(oldParam1))
            {
                return controllerMapVersion2.FindItemByAddress(oldParam2);
            }
            else
            {
                return devicesMapVersion2.FindSubGroup(oldParam1).FindItemByAddress(oldParam2);
            }
        }
    }

    /// <summary>
    /// Searches only the controller map of the active version, not the Dynamixel maps.
    /// </summary>
    public static HwMap.Item GetHwItemByAuxkey(string auxKey)
    {
        HwMap.Item ret = null;

        if (TSKCommon.PlatformVersion == "1.0")
        {
            ret = controllerMapVersion1.FindItemByAuxkey(auxKey);
        }
        else
        {
            ret = controllerMapVersion2.FindItemByAuxkey(auxKey);
        }

        return ret;
    }

    public static HwMap.Item FindControllerItem(string itemidx)
    {
        HwMap.Item ret = null;

        if (TSKCommon.PlatformVersion == "1.0")
        {
            ret = controllerMapVersion1.FindItem(itemidx);
        }
        else
        {
            ret = controllerMapVersion2.FindItem(itemidx);
        }

        return ret;
    }

    /// <summary>
    /// Searches only the Dynamixel map of the active version.
    /// </summary>
    public static HwMap.Item FindDeviceItem(string itemidx)
    {
        HwMap.Item ret = null;

        if (TSKCommon.PlatformVersion == "1.0")
        {
            ret = devicesMapVersion1.FindItem(itemidx);
        }
        else
        {
            ret = devicesMapVersion2.FindItem(itemidx);
        }

        return ret;
    }

    /// <summary>
    /// The version comes from the argument rather than TSKCommon.PlatformVersion; values other than
    /// Ver1 and Ver2 throw ArgumentOutOfRangeException.
    /// </summary>
    public static List<HwMap.Product> GetProducts(Index.ControllerVersion version)
    {
        switch (version)
        {
            case Index.ControllerVersion.Ver1:
                return controllerMapVersion1.products;
            case Index.ControllerVersion.Ver2:
                return controllerMapVersion2.products;
            default:
                throw new System.ArgumentOutOfRangeException("version");
        }
    }

    /// <summary>
    /// Returns the map's own list for the current platform, not a copy.
    /// </summary>
    public static List<HwMap.AuxPort> GetAuxPorts()
    {
        if (TSKCommon.PlatformVersion == "1.0")
        {
            return controllerMapVersion1.devices[TSKCommon.Platform].auxPorts;
        }
        else
        {
            return controllerMapVersion2.devices[TSKCommon.Platform].auxPorts;
        }
    }

    /// <summary>
    /// A new list over the group values, so adding or removing entries leaves the map unchanged;
    /// the Group objects themselves are shared.
    /// </summary>
    public static List<HwMap.Group> GetControllerDeviceGroups()
    {
        if (TSKCommon.PlatformVersion == "1.0")
        {
            return new List<HwMap.Group>(controllerMapVersion1.devices[TSKCommon.Platform].groups.Values);
        }
        else
        {
            return new List<HwMap.Group>(controllerMapVersion2.devices[TSKCommon.Platform].groups.Values);
        }
    }

    public static HwMap.TaskLimit GetTaskLimit()
    {
        if (TSKCommon.PlatformVersion == "1.0")
        {
            return controllerMapVersion1.devices[TSKCommon.Platform].taskLimit;
        }
        else
        {
           return controllerMapVersion2.devices[TSKCommon.Platform].taskLimit;
        }
    }
}
